/*
 * Gives MappingResource a services interface of its own that declares no members, so an
 * implementation owes exactly what ICrudServices<MappingResource> requires.
 */
using Prirenor.Catalog.Tags;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Common
{
    public interface IMappingResourceServices : ICrudServices<MappingResource>
    {

    }
}
