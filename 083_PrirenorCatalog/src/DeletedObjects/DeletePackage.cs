/*
 * Gathers deleted catalog objects, indices, references and tags into one package. The constructor
 * creates all four lists empty, so a new package can be filled without null checks.
 */
using System.Collections.Generic;

namespace Prirenor.Catalog.DeletedObjects
{
    public class DeletePackage
    {
        public List<DeletedCatalogObject> DeletedCatalogObjects { get; set; }
        public List<DeletedIndex> DeletedIndices { get; set; }
        public List<DeletedReference> DeletedReferences { get; set; }
        public List<DeletedTag> DeletedTags { get; set; }

        public DeletePackage()
        {
            DeletedCatalogObjects = new List<DeletedCatalogObject>();
            DeletedIndices = new List<DeletedIndex>();
            DeletedReferences = new List<DeletedReference>();
            DeletedTags = new List<DeletedTag>();
        }
    }
}
