/*
 * Services contract for Area that adds no members to ICrudServices<Area>.
 */
using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.MD.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Organizations
{
    public interface IAreaServices : ICrudServices<Area>
    {

    }
}
