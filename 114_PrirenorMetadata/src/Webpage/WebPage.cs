using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.MD.BusinessEntities.Security;

namespace Prirenor.Metadata.Webpage
{
    /// <summary>
    /// A web page of the work portal that can be authorized, as stored in the metadata catalog.
    /// ParentId is the page above it in the authorization tree.
    /// </summary>
    public class WebPage : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.WebPage; }
        }

        /// <summary>Which page this is.</summary>
        public AuthorizationPages WebPageType { get; set; }
    }
}
