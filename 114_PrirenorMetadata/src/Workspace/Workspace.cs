using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Workspace
{
    /// <summary>
    /// A workspace, the top catalog object that objects without a parent are hung under.
    /// </summary>
    public class Workspace : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Workspace; }
        }
    }
}
