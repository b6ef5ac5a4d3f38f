/*
 * Declares authorization operations. A credential yields a menu list or a case-creation permission
 * check for a process id, and a user preference dictionary takes no arguments.
 */
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.AuthorizationHandler.Model;
using PrireNor.Web.Services.Rest.AuthorizationHandler.Model.Response;
using Prirenor.Metadata.Authorization;
using Prirenor.Metadata.Authorization.SOAServices;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PrireNor.Web.Services.Rest.AuthorizationHandler.Facade
{
    public interface IAuthorizationHandlerFacade
    {
        List<MenuList> GetAllMenuAuthorization(ICredential credential);
        PermissionResponseInfo IsCaseCreationAuthorized(ICredential credential, int idWfClass);
        Dictionary<string, object> UserPreferencesByForm();
        /// <summary>
        /// The five Validate methods return void, so a caller gets no result value to branch on.
        /// They take a credential with a MethodBase, a SoaService or an object Guid, or no
        /// arguments at all.
        /// </summary>
        void ValidatePageAuthorization(ICredential credential, MethodBase method);
        void ValidatePageAuthorizationAny(ICredential credential, MethodBase method);
        void ValidateServiceAuthorization(ICredential credential, SoaService service);
        void ValidateUserEnumeration();
        void ValidateObjectAuthorization(ICredential credential, MethodBase method, Guid guidObject);
    }
}
