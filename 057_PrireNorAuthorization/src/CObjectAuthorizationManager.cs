/*
 * Base for the per-object authorization managers: it holds one object type and guid and asks the
 * web authorization manager for a three-way answer. Allow grants and Deny refuses. Any other
 * answer defers to the subclass's HasFullControl unless FullControl was the permission asked,
 * which stops a FullControl-based HasFullControl from recursing. Subclasses either return false
 * from HasFullControl, so only Allow counts, or ask FullControl on their own object.
 */
using System;
using Prirenor.Injection;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata.Cache;
using PrireNor.Defs;
using PrireNor.Defs.Authorization;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Authorization
{
    public abstract class CObjectAuthorizationManager
    {
        protected Guid _objectId;
        protected AuthorizationObjectType _objectType;

        public abstract bool HasFullControl(ICredential oCredential);

        public CObjectAuthorizationManager(AuthorizationObjectType objectType, Guid objectGuid)
        {
            _objectId = objectGuid;
            _objectType = objectType;
        }

        /// <summary>
        /// An id of -1 skips the guid lookup and leaves _objectId unset; such instances must pass a
        /// guid to the explicit-id overloads.
        /// </summary>
        public CObjectAuthorizationManager(AuthorizationObjectType objectType, int objectId)
        {
            if (objectId != -1)
            {
                _objectId = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppAuthorizationManager>.Service.GetObjectGuid(objectType, objectId);
            }
            _objectType = objectType;
        }

        protected bool IsPermissionGranted(ICredential oCredential, AuthorizationPermissionType oPermission)
        {
            return IsPermissionGranted(oCredential, oPermission, _objectId);
        }

        /// <summary>
        /// Example: Modify returns an undecided status, HasFullControl asks FullControl, and an
        /// Allow there makes the result true; a Deny on Modify is final.
        /// </summary>
        protected bool IsPermissionGranted(ICredential oCredential, AuthorizationPermissionType oPermission, Guid iObjectId)
        {
            bool bRunOk = false;

            AuthorizationJsonPermissionStatus allow = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppAuthorizationManager>.Service.IsPermissionGranted(_objectType, iObjectId, oPermission, oCredential);

            bRunOk = allow == AuthorizationJsonPermissionStatus.Allow;

            if (!bRunOk)
            {
                //If it is not decided yet, the full control is checked
                //If it is Denied or the permission is FullControl, there is no permission
                if (oPermission != AuthorizationPermissionType.FullControl && allow != AuthorizationJsonPermissionStatus.Deny)
                {
                    bRunOk = HasFullControl(oCredential);
                }
            }

            return bRunOk;
        }

        /// <summary>
        /// Uses the given object type for the service call, but the fallback still goes through
        /// HasFullControl on this manager's own type and guid.
        /// </summary>
        protected bool IsPermissionGranted(ICredential oCredential, AuthorizationPermissionType oPermission, Guid iObjectId, AuthorizationObjectType oObjectType)
        {
            bool bRunOk = false;

            AuthorizationJsonPermissionStatus allow = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppAuthorizationManager>.Service.IsPermissionGranted(oObjectType, iObjectId, oPermission, oCredential);

            bRunOk = allow == AuthorizationJsonPermissionStatus.Allow;

            if (!bRunOk)
            {
                //If it is not decided yet, the full control is checked
                //If it is Denied or the permission is FullControl, there is no permission
                if (oPermission != AuthorizationPermissionType.FullControl && allow != AuthorizationJsonPermissionStatus.Deny)
                {
                    bRunOk = HasFullControl(oCredential);
                }
            }

            return bRunOk;
        }

        protected bool ConfigurationExists(Guid iObjectId)
        {
            // True when the service returns at least one configuration id for the guid under this
            // manager's object type.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppAuthorizationManager>.Service.GetAuthorizationConfigurationId(_objectType, iObjectId).Count > 0;
        }
    }
}
