using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Authorization.SOAServices;
using Prirenor.Metadata.Interfaces;

namespace PrireNor.Authorization.Services
{
    /// <summary>
    /// Finds the SOA service definition of the metadata catalog for a service and one of its actions
    /// (072's SoaAuthorizationManager); the definitions are read once, as AuthorizationPagesService
    /// reads the web pages.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class AuthorizationSoaServices : IAuthorizationSoaServices
    {
        private readonly IMetadataManager _metadataManager;
        private List<SoaService> _services;

        public AuthorizationSoaServices(IMetadataManager metadataManager)
        {
            _metadataManager = metadataManager;
        }

        public SoaService GetBySoaServiceDefinition(SoaServicesCategoryType soaServicesCategory, SoaServiceType soaServiceType)
        {
            if (_services == null)
            {
                _services = _metadataManager.GetAll<SoaService>(LoadType.FullLoad);
            }

            return _services.FirstOrDefault(s => s.SoaServicesCategory == soaServicesCategory && s.SoaServiceType == soaServiceType);
        }
    }
}
