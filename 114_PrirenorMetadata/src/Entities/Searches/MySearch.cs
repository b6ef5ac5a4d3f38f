using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Entities.Searches
{
    /// <summary>
    /// A search a user saved.
    /// </summary>
    public class MySearch : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.MySearch; }
        }
    }
}
