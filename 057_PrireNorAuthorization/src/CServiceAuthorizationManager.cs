/*
 * Checks Use permission on SOA services; the guid comes from each SoaService passed in, so the
 * parameterless instance works for any service. HasFullControl is false, so only an explicit Allow
 * grants.
 */
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata.Authorization.SOAServices;
using PrireNor.Defs;

namespace PrireNor.Authorization
{
    public class CServiceAuthorizationManager : CObjectAuthorizationManager
    {
        public CServiceAuthorizationManager() : base(AuthorizationObjectType.SoaServices, -1)
        {
        }

        public CServiceAuthorizationManager(int idService) : base(AuthorizationObjectType.SoaServices, idService)
        {
        }

        public bool HasAccess(ICredential oCredential, SoaService service)
        {
            return IsPermissionGranted(oCredential, AuthorizationPermissionType.Use, service.Id.Value);
        }

        /// <summary>
        /// Reads Id.Value, so a service without an id throws.
        /// </summary>
        public bool ConfigurationExists(SoaService service)
        {
            return ConfigurationExists(service.Id.Value);
        }

        public override bool HasFullControl(ICredential oCredential)
        {
            return false;
        }
    }
}
