/*
 * Services contract for UserfieldDescriptor that adds no members to
 * ICrudServices<UserfieldDescriptor>.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Rendering
{
    public interface IUserfieldDescriptorService : ICrudServices<UserfieldDescriptor>
    {

    }
}
