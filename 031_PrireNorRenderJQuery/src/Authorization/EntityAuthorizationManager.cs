/*
 * Decides whether a credential may run an action on an entity; every entity type except System
 * passes without a check. System entities go to VerifySystemEntityAuthorizationBy, which handles
 * only entity Id 1 and denies every other id. For Id 1, the user admin and user preference actions
 * map to an authorization page. That page's guid comes from IAuthorizationPagesService, and
 * IWebAppAuthorizationManager is asked for Use permission on it; other actions pass. Both services
 * are fetched through the global lazy service locator on each call, so the class keeps no state of
 * its own, and EntityAuthorizationManagerServiceLocator gives a typed locator for the interface.
 */
using System;
using Prirenor.Metadata;
using Prirenor.Metadata.Authorization;
using PrireNor.Defs;
using PrireNor.Defs.Authorization;
using PrireNor.Render.JQuery.Model;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Entities;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.View;
using PrireNor.Authorization.Services;
using Prirenor.Injection;
using Prirenor.MD.BusinessEntities.Security;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Authorization
{
    /// <summary>
    /// Entity authorization manager to verify
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class EntityAuthorizationManager : IEntityAuthorizationManager
    {
        /// <summary>
        /// Starts from true, so Entity, Application, View and any unlisted type are allowed; only
        /// System defers to the system check. A null EntityInfo or Entity throws a
        /// NullReferenceException.
        /// </summary>
        public bool VerifyAuthorizationBy(Actions action, EntityScopeContext EntityInfo, PageCache scopeContext, ICredential userCredential)
        {
            bool ret = true;
            switch (EntityInfo.Entity.Type)
            {
                case EntityType.Entity:
                case EntityType.Application:
                case EntityType.View:
                    break;
                case EntityType.System:
                    ret = VerifySystemEntityAuthorizationBy(action, scopeContext, EntityInfo, userCredential);
                    break;
            }
            return ret;
        }

        public bool IsCaseContext(PageCache scopeContext)
        {
            // A null cache gives false instead of throwing; otherwise the result is true only when
            // the cache's scope context is a CaseScopeContext.
            return scopeContext == null ? false : scopeContext.Context.ScopeContext is CaseScopeContext;
        }

        /// <summary>
        /// Starts from false, so a system entity whose Id has no case below is denied.
        /// currentContext is accepted but not read.
        /// </summary>
        private bool VerifySystemEntityAuthorizationBy(Actions action, PageCache currentContext, EntityScopeContext EntityInfo, ICredential userCredential)
        {
            bool ret = false;

            switch(EntityInfo.Entity.Id) {
                case 1: 
                    ret = IsWFUserPermissonGrantedBy(action, userCredential);
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Defaults to true: any action other than the two user admin and the two user preference
        /// actions is granted without a permission lookup.
        /// </summary>
        private bool IsWFUserPermissonGrantedBy(Actions action, ICredential userCredential)
        {
            bool ret = true;

            if (action.Equals(Actions.LOADUSERADMINFORM) || action.Equals(Actions.SAVEUSER))
            {
                // A credential in role "BAAdmonViewer" may still load the user admin form, but
                // SAVEUSER is refused before any permission lookup.
                if (action.Equals(Actions.SAVEUSER) && userCredential.IsInRole("BAAdmonViewer"))
                {
                    ret = false;
                }
                else
                {
                    ret = VerifyUserAcessResource(AuthorizationPages.UserAdmin, userCredential); 
                }
               
            }
            else if (action.Equals(Actions.LOADUSERPREFERENCESFORM) || action.Equals(Actions.SAVEUSERPREFERENCES))
            {
                // The preference actions check the page for administering the current user, not
                // the user admin page.
                ret = VerifyUserAcessResource(AuthorizationPages.CurrentUserAdministration, userCredential);
            }
            return ret;
        }

        /// <summary>
        /// Resolves the page enum to its guid first, then asks for Use permission on that page
        /// object.
        /// </summary>
        private bool VerifyUserAcessResource(AuthorizationPages currentPage, ICredential userCredential)
        {
            bool allowQuery = false;

            var resourceId = GetIdPageBy(currentPage);

            // Only an explicit Allow on Use allows access; any other status denies it.
            if (ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppAuthorizationManager>.Service.IsPermissionGranted(
                AuthorizationObjectType.Pages, resourceId, AuthorizationPermissionType.Use, userCredential)
                .Equals(AuthorizationJsonPermissionStatus.Allow))
            {
                allowQuery = true;
            }

            return allowQuery;
        }

        /// <summary>
        /// The guid is fetched from the locator-provided pages service on every call; nothing is
        /// cached here.
        /// </summary>
        private Guid GetIdPageBy(AuthorizationPages pageName) 
        {
            return  ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthorizationPagesService>.Service.GetGuidPageBy(pageName);
        }

    }

    /// <summary>
    /// Service locator class
    /// </summary>
    public class EntityAuthorizationManagerServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityAuthorizationManager>
    {
    }
}
