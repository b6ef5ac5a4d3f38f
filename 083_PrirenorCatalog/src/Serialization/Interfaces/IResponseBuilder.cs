/*
 * Shapes query results into lists of catalog objects from the select items, the candidate objects
 * and a list of reference objects, with an IFileRepository passed in.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Serialization.Interfaces
{
    public interface IResponseBuilder
    {
        /// <summary>
        /// parentGuid is nullable, so a response can be built without a parent id.
        /// </summary>
        List<CatalogObject> BuildSelectResponse(SelectItem[] selectItems, List<CatalogObject> catalogObjects, List<CatalogObject> catalogObjectsRef, Guid? parentGuid, IFileRepository repository);

        /// <summary>
        /// In this variant a single reference object takes the place of the parent id.
        /// </summary>
        List<CatalogObject> BuildReferencesSelectResponse(SelectItem[] selectItem, List<CatalogObject> catalogObjects, List<CatalogObject> catalogObjectsRef, CatalogObject catalogObjectRef, IFileRepository repository);
    }
}
