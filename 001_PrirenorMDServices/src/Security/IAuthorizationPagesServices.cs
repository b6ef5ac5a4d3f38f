#region

using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Commons.Collections;

#endregion

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Contract for web pages used in authorization, with basic operations from ICrudServices of
    /// WebPage.
    /// </summary>
    public interface IAuthorizationPagesServices : ICrudServices<WebPage>
    {
        /// <summary>
        /// Dictionary of web pages authorization
        /// - Key: authorization object type.
        /// - Value: WebPage.
        /// </summary>
        CDictionary<AuthorizationPages, WebPage> Pages { get; }
        /// <summary>
        /// Looks up a page by the same AuthorizationPages value used as the key of Pages.
        /// </summary>
        WebPage GetByWebPageDefinition(AuthorizationPages definition);
    }
}
