/*
 * Decides whether a credential may use an object with a given permission type. Access is granted
 * outright when only one user exists, and also when no authorization configuration matches the
 * object. Otherwise the matching configuration items go to AuthorizationConfigurationManager,
 * which gives the verdict. The full shallow authorization list is loaded once into the global
 * cache under a lock and checked again inside it. Per-object matches are then computed from that
 * list for the current environment type. The class is registered as a singleton, and
 * WebAppAuthorizationManagerServiceLocator wraps IWebAppAuthorizationManager in
 * GlobalLazyComponentForLegacyCode.
 */
using PrireNor.Authorization.Services;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.Authorization;
using PrireNor.Organization;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata;
using Prirenor.MD.Services.Security;
using System;
using System.Collections.Generic;

namespace PrireNor.Authorization.Managers
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class WebAppAuthorizationManager : IWebAppAuthorizationManager
    {
        private readonly IAuthorizationManagerService _authorizationManagerService;
        private readonly IObjectGuidServiceFactory _objectGuidServiceFactory;
        private static readonly string m_sAllAuthConfigCacheKey = "ALL_AC";
        /// <summary>
        /// This is static and process-wide. It serializes only the first load of the authorization
        /// list into the cache; cache reads happen without it.
        /// </summary>
        private static object m_cacheLoadLock = new object();

        public WebAppAuthorizationManager(
            IAuthorizationManagerService authorizationManagerService,
            IObjectGuidServiceFactory objectGuidServiceFactory)
        {
            _authorizationManagerService = authorizationManagerService;
            _objectGuidServiceFactory = objectGuidServiceFactory;
        }

        /// <summary>
        /// Picks the object-GUID service for the object type from the factory and asks it to turn
        /// the integer id into the object's GUID.
        /// </summary>
        public Guid GetObjectGuid(AuthorizationObjectType authorizationObjectType, int objectId)
        {
            var result = (AuthorizationObjectType)Enum.Parse(typeof(AuthorizationObjectType),  authorizationObjectType.ToString());
            return _objectGuidServiceFactory.GetInstance(result).GetObjectGuid(objectId);
        }

        /// <summary>
        /// Checks if there's only one active user
        /// </summary>
        /// <returns>If only one user exists or not</returns>
        public bool ExistsOnlyOneUser()
        {
            var manager = new CUserManager();
            var result = manager.ExistsOnlyOneUser();
            manager.Dispose();

            return result;
        }

        /// <summary>
        /// Determines wether the object has permission of the specified permission type
        /// </summary>
        /// <param name="oObjectType">Authorization object type</param>
        /// <param name="iObjectId">Object ID</param>
        /// <param name="oPermission">Permission type</param>
        /// <param name="oCredential">Credentials</param>
        /// <returns>Authorization Status</returns>
        public AuthorizationJsonPermissionStatus IsPermissionGranted(AuthorizationObjectType oObjectType, Guid iObjectId, AuthorizationPermissionType oPermission, ICredential oCredential)
        {
            AuthorizationJsonPermissionStatus result;
            // With a single user in the system, the configuration is never consulted and the
            // answer is always Allow.
            if (ValidateOnlyOneUserAuthorization(oCredential))
            {
                result = AuthorizationJsonPermissionStatus.Allow;
            }
            else
            {
                List<AuthorizationJsonItem> authorizationConfigurationIds = GetAuthorizationConfigurationId(oObjectType, iObjectId);

                if (authorizationConfigurationIds.Count > 0)
                {
                    result =
                        AuthorizationConfigurationManager.GetAuthorizationConfigurationManager().AuthorizationGranted(
                            authorizationConfigurationIds,
                            oCredential,
                            oPermission);
                }
                else
                {
                    // An object with no matching configuration items is treated as unrestricted,
                    // so it gets Allow.
                    result = AuthorizationJsonPermissionStatus.Allow;
                }
            }
            return result;
        }

        public List<AuthorizationJsonItem> GetAuthorizationConfigurationId(AuthorizationObjectType oObjectType, Guid iObjectId)
        {
            var allAuthsObj = CCacheManager.GlobalCache.GetData("ACI", m_sAllAuthConfigCacheKey);

            var  allAuthorizations = allAuthsObj as List<AuthorizationData>;

            if (allAuthorizations == null)
            {
                // The cache is read again after taking the lock. Threads that waited while another
                // thread loaded the list then find it already cached and do not call the service
                // again.
                lock (m_cacheLoadLock)
                {
                    allAuthsObj = CCacheManager.GlobalCache.GetData("ACI", m_sAllAuthConfigCacheKey);
                    allAuthorizations = allAuthsObj as List<AuthorizationData>;

                    if (allAuthorizations == null)
                    {
                        allAuthorizations = _authorizationManagerService.GetAllShallowAuthorizationConfiguration();
                        // Added at low priority, so the cache may drop it before higher-priority
                        // items. The next call then reloads the list through the same locked path.
                        CCacheManager.GlobalCache.Add("ACI", m_sAllAuthConfigCacheKey, allAuthorizations, CacheItemPriority.Low);
                    }
                }
            }

            // The environment type is read on every call rather than cached, so matching always
            // uses the current environment.
            var environmentType = GlobalLazyComponentForLegacyCode<PrireNor.Defs.BAEnvironment.IBusinessEnvironmentService>.Service.GetCurrentEnvironment().EnvType;
            
            // A null result from the service becomes an empty list, so IsPermissionGranted can
            // test Count without a null check.
            return _authorizationManagerService.GetAuthorizationConfiguration(allAuthorizations, oObjectType, iObjectId, environmentType) ?? new List<AuthorizationJsonItem>();
        }

        private bool ValidateOnlyOneUserAuthorization(ICredential credential)
        {
            // Only a "more than one user" answer is cached per user GUID; a single-user answer is
            // requeried on every call.
            var dataValue = CCacheManager.GlobalCache.GetData("ONLY_ONE_USER", credential.GuidUser.ToString());
            if (dataValue != null)
            {
                return Convert.ToBoolean(dataValue);
            }

            var result = ExistsOnlyOneUser();

            if (!result)
            {
                CCacheManager.GlobalCache.Add("ONLY_ONE_USER", credential.GuidUser.ToString(), result);
            }

            return result;
        }
    }

    public class WebAppAuthorizationManagerServiceLocator : GlobalLazyComponentForLegacyCode<IWebAppAuthorizationManager>
    {
    }
}
