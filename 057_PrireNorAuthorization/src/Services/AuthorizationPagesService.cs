using PrireNor.Web.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Organization;
using Prirenor.Metadata.Webpage;
using Prirenor.MD.BusinessEntities.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using WebPage = Prirenor.Metadata.Webpage.WebPage;

namespace PrireNor.Authorization.Services
{
    /// <summary>
    /// Singleton, so the page cache below is shared by every caller and is loaded once for the
    /// process lifetime.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class AuthorizationPagesService : IAuthorizationPagesService
    {
        private readonly IMetadataManager _metadataManager;
        public AuthorizationPagesService(IMetadataManager metadataManager)
        {
            _metadataManager = metadataManager;
        }

        private Dictionary<AuthorizationPages, WebPage> _pages;
        /// <summary>
        /// Retrieve all the webpages that are enable for authorization
        /// </summary>
        /// <returns>All the webpages</returns>
        public List<WebPage> GetAll()
        {
            // Lazy load without locking; two first callers at once may both load, and the last
            // assignment wins.
            if (_pages == null)
            {
                _pages = _metadataManager.LoadWebpagesAuthorization();
            }
            return _pages.Select(x => x.Value).ToList();
        }

        /// <summary>
        /// get the page guid by the page type
        /// </summary>
        /// <param name="PageEnum">The page type</param>
        /// <returns>The page guid</returns>
        public Guid GetGuidPageBy(AuthorizationPages PageEnum)
        {
            // Single throws when no page, or more than one page, has this type.
            var result = this.GetAll().Single(s => s.WebPageType == PageEnum);
            // Throws if the matched page has no Id.
            return result.Id.Value;
        }
    }
}
