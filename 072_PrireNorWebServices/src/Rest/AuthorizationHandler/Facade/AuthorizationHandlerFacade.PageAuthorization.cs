using System;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.AuthorizationHandler.Model;
using Prirenor.MD.BusinessEntities.Security;

namespace PrireNor.Web.Services.Rest.AuthorizationHandler.Facade
{
    internal partial class AuthorizationHandlerFacade
    {
        /// <summary>
        /// The "Pages" entry of the menu list: every page the user may open, one sub-page each (as
        /// AddMenuAuth adds them), in the order of AuthorizationPages.
        /// </summary>
        private MenuList GetPageAuth(ICredential credential)
        {
            var pages = new List<MenuAuthorization>();
            foreach (AuthorizationPages page in Enum.GetValues(typeof(AuthorizationPages)))
            {
                if (page != AuthorizationPages.None)
                {
                    AddMenuAuth(credential, page, ref pages);
                }
            }

            return new MenuList("Pages", pages);
        }
    }
}
