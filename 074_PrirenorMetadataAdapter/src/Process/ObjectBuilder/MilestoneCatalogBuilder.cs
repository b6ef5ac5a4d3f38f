/*
 * Wraps the change-set content, unparsed, in a new milestone catalog object, creating a new object
 * on each call.
 */
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    internal class MilestoneCatalogBuilder : ICatalogObjectBuilder
    {
        public MetadataObjectAdapter MapChangeSetToCatalogObject(string content)
        {
            var milestoneObject = new MilestoneCatalog();
            milestoneObject.Content = content;
            return milestoneObject;
        }
    }
}
