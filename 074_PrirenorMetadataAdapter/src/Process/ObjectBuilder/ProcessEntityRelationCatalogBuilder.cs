/*
 * Wraps the change-set content in a new process entity relation catalog object. The full type name
 * is needed because, inside this namespace, a bare ProcessEntityRelation would resolve to the
 * sibling namespace of that name.
 */
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class ProcessEntityRelationCatalogBuilder : ICatalogObjectBuilder
    {
        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            var processEntityRelationObject = new Prirenor.Metadata.Process.Catalog.ProcessEntityRelation();
            processEntityRelationObject.Content = content;
            return processEntityRelationObject;
        }
    }
}
