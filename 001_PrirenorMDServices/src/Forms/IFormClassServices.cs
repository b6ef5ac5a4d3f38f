/*
 * Services contract for FormClass with no members beyond those inherited from
 * ICrudServices<FormClass>.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Forms;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Forms
{
    public interface IFormClassServices : ICrudServices<FormClass>
    {

    }
}
