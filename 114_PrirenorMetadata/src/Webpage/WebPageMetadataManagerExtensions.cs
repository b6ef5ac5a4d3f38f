using System.Collections.Generic;
using System.Linq;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Webpage
{
    /// <summary>
    /// Web page queries of the metadata manager (057's AuthorizationPagesService).
    /// </summary>
    public static class WebPageMetadataManagerExtensions
    {
        /// <summary>
        /// Loads every web page of the catalog, keyed by its page type (one page per type).
        /// </summary>
        public static Dictionary<AuthorizationPages, WebPage> LoadWebpagesAuthorization(this IMetadataManager metadataManager)
        {
            return metadataManager.GetAll<WebPage>(LoadType.FullLoad).ToDictionary(page => page.WebPageType, page => page);
        }
    }
}
