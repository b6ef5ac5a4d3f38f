/*
 * Declares page lookups: every web page, and the Guid that belongs to one AuthorizationPages
 * value.
 */
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using System;
using System.Collections.Generic;
using WebPage = Prirenor.Metadata.Webpage.WebPage;

namespace PrireNor.Authorization.Services
{
    public interface IAuthorizationPagesService
    {
        List<WebPage> GetAll();

        Guid GetGuidPageBy(AuthorizationPages PageEnum);
    }
}
