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

        /// <summary>The query form the search was saved from (072's QueryHandlerFacade leaves those out of the shared list).</summary>
        public System.Guid? Form { get; set; }
    }
}
