/*
 * Loads object trees for given ids and the references to those objects.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;

namespace Prirenor.MD.Persistence
{
    public interface IDependencyLoader
    {
        List<CatalogObject> LoadTree(Guid[] ids);
        List<Reference> GetReferencesToObjects(Guid[] ids);
    }
}
