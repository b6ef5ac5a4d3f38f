using Prirenor.Metadata;
using Prirenor.Metadata.Webpage;
using System;
using System.Collections.Generic;

namespace PrireNor.Authorization.Services
{
    public interface IAuthorizationPagesService
    {
        List<WebPage> GetAll();

        /// <summary>
        /// Maps a page enum value to the Guid of its WebPage.
        /// </summary>
        Guid GetGuidPageBy(AuthorizationPages PageEnum);
    }
}
