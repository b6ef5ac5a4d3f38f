/*
 * Carries the result of a delete check: a yes/no flag, the changeset's objects and a list of
 * referenced object ids.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Common.References
{
    public class DeleteValidation
    {
        public bool ObjectsCanBeDeleted { get; set; }

        public List<CatalogObject> ChangeSetObjects { get; set; }

        public List<Guid> ReferencedObjects { get; set; }
    }
}
