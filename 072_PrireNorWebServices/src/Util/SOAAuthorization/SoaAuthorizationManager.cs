using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Authorization.SOAServices;

using PrireNor.Authorization;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.AuthorizationHandler.Facade;
using System;

namespace PrireNor.Web.Services.Util.SOAAuthorization
{    
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class SoaAuthorizationManager : ISoaAuthorizationManager
    {
        private readonly IAuthorizationHandlerFacade _authorizationFacade;
        private readonly IAuthorizationSoaServices _authorizationSoaServices;

        public SoaAuthorizationManager(IAuthorizationHandlerFacade authorizationFacade, IAuthorizationSoaServices authorizationSoaServices)
        {
            _authorizationFacade = authorizationFacade;
            _authorizationSoaServices = authorizationSoaServices;
        }

        /// <summary>
        /// Validates if the authorization for the service to the user is ok
        /// </summary>
        /// <param name="credential">the credential</param>
        /// <param name="nameService">name of the service soa to be validated</param>
        /// <param name="action">name of the service action to be validated</param>
        public void ValidateServiceAuthorization(ICredential credential, string nameService, string action)
        {
            SoaService soaService = GetDefinitionService(nameService, action);
            if (soaService == null)
            {
                throw new FormatException("Service not found");
            }
            _authorizationFacade.ValidateServiceAuthorization(credential, soaService);
        }

        /// <summary>
        /// Checks if the service has a configuration for authorization
        /// </summary>
        /// <param name="nameService">name of the service soa to be checked</param>
        /// <param name="action">name of the service action to be checked</param>
        /// <returns>true if the configuration is found in database</returns>
        public bool ConfigurationExists(string nameService, string action)
        {
            SoaService soaService = GetDefinitionService(nameService, action);
            if (soaService == null)
            {
                // An unknown service throws here instead of returning false, so it never counts as
                // unconfigured.
                throw new FormatException("Service not found");
            }
            return new CServiceAuthorizationManager().ConfigurationExists(soaService);
        }

        /// <summary>
        /// Returns the soaService definition with the nameService and action given
        /// </summary>
        /// <param name="nameService">name of the service</param>
        /// <param name="action">name of the action</param>
        /// <returns>the soaService definition</returns>
        private SoaService GetDefinitionService(string nameService, string action)
        {
            // The URL name "cache" is mapped to the CacheServices enum name, because the service
            // name is otherwise looked up by its enum name.
            if (nameService.ToLower().Equals("cache"))
                nameService = "CacheServices";

            // Both names are parsed case-insensitively, which is needed because the caller passes
            // lowercased URL text.
            if (Enum.TryParse(nameService, true, out SoaServicesCategoryType soaServicesCategory) && Enum.TryParse(action, true, out SoaServiceType soaServiceType))
            {
                return _authorizationSoaServices.GetBySoaServiceDefinition(soaServicesCategory, soaServiceType);
            }
            throw new FormatException("Service not found");
        }
    }
}
