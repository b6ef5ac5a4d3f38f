using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Authorization.Services;
using PrireNor.Cache;
using PrireNor.Defs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using WebPage = Prirenor.Metadata.Webpage.WebPage;

namespace PrireNor.Authorization
{
    /// <summary>
    /// Clase que implementa los metodos para verificar si un usuario tiene acceso a una pagina
    /// </summary>
    public class CPageAuthorizationManager : CObjectAuthorizationManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CPageAuthorizationManager() : base(AuthorizationObjectType.Pages, -1)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CPageAuthorizationManager(int idPage) : base(AuthorizationObjectType.Pages, idPage)
        {
        }

        /// <summary>
        /// Implementa su propio full control
        /// </summary>
        /// <param name="oCredential"></param>
        /// <returns></returns>
        public override bool HasFullControl(ICredential oCredential)
        {
            //Verificacion de permisos para una pagina comun
            return false;
        }

        /// <summary>
        /// Uses the GUID bound at construction; with the constructor without an ID it is
        /// Guid.Empty.
        /// </summary>
        public bool HasAccess(ICredential oCredential)
        {
            return IsPermissionGranted(oCredential, AuthorizationPermissionType.Use);
        }

        /// <summary>
        /// Tells us whether the user has access to a given webpage
        /// </summary>
        /// <param name="oCredential"></param>
        /// <returns></returns>
        public bool HasAccess(ICredential oCredential, WebPage page)
        {
            //Check the anonymous credential
            if (oCredential.IsInRole(9999))
            {
                // Anonymous users may only reach the cases manager, inbox and tasks manager pages;
                // every other page is refused without asking the permission service.
                if (page.WebPageType == AuthorizationPages.CasesManager || page.WebPageType == AuthorizationPages.Inbox || page.WebPageType == AuthorizationPages.TasksManager)
                {
                    return true;
                }
                return false;
            }
            // Throws if the page has no Id, because Value is read on a null Nullable.
            return IsPermissionGranted(oCredential, AuthorizationPermissionType.Use, page.Id.Value);
        }

        /// <summary>
        /// Gets all the pages, or an empty list when there are none
        /// </summary>
        public List<WebPage> GetAllPages()
        {
            // The service may return null; callers always get a list.
            List<WebPage> webPages = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthorizationPagesService>.Service.GetAll();

            if (webPages == null)
            {
                webPages = new List<WebPage>();
            }

            return webPages;
        }
    }
}
