using PrireNor.Defs;
using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Security;

namespace PrireNor.Defs.Authorization
{
    /// <summary>
    /// Interface to define the authorization manager
    /// </summary>
    public interface IWebAppAuthorizationManager
    {
        /// <summary>
        /// Get the object guid.
        /// </summary>
        /// <param name="authorizationObjectType">Authorization object type</param>
        /// <param name="objectId">Object identifier</param>
        Guid GetObjectGuid(AuthorizationObjectType authorizationObjectType, int objectId);

        /// <summary>
        /// Determina si un usuario tiene o no permiso de tipo 'oPermission' sobre 
        /// el recurso identificado mediante 'iIdObjectType' e 'iIdObject'
        /// </summary>
        /// <param name="oObjectType">Tipo de objeto de autorizacion</param>
        /// <param name="iObjectId">Id del objeto que se esta consultando en los permisos</param>
        /// <param name="oPermission">Este parametro es del tipo AuthorizationPermissionType</param>
        /// <param name="oCredential">Credenciales de la sesion actual</param>
        /// <returns>True si el usuario tiene el permiso, False en caso contrario</returns>
        AuthorizationJsonPermissionStatus IsPermissionGranted(AuthorizationObjectType oObjectType, Guid iObjectId, AuthorizationPermissionType oPermission, ICredential oCredential);

        /// <summary>
        /// Lists the authorization entries set for the object.
        /// </summary>
        List<AuthorizationJsonItem> GetAuthorizationConfigurationId(AuthorizationObjectType oObjectType, Guid iObjectId);
    }
}
