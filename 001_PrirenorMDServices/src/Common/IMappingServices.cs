/*
 * Declares IMappingServices over ICrudServices<Mapping> with no members of its own; the same-named
 * interface in the DocumentTemplates namespace is a separate type.
 */
using Prirenor.Catalog.Tags;
using Prirenor.MD.BusinessEntities;
using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.Catalog;
using Vision.Trace;
using Prirenor.MD.Services.Common;
using Prirenor.MD.Services;
using Prirenor.MD.Services.Policies;
using Prirenor.MD.Persistence;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Services.Common
{
    public interface IMappingServices : ICrudServices<Mapping>
    {

    }
}
