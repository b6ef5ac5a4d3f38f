/*
 * Configuration builder for FileNet repositories that fills in the CMIS service addresses,
 * CREDENTIAL security and the FILENET content manager type.
 */
using Prirenor.Metadata.ECM;

namespace PrireNor.ContentManager.CMIS
{
    public class CECMConfigurationBuilderFileNet : CECMConfigurationBuilder
    {
        public CECMConfigurationBuilderFileNet(ECMConfigurationParameters parameters) : base(parameters) { }

        protected override void buildServicesAddress()
        {
            // The addresses are bare service names, which the service factory joins to the base
            // URL with a slash, for example B/ObjectService.
            CMISServicesAddress Address = new CMISServicesAddress("ObjectService",
                "RepositoryService",
                "VersioningService",
                "NavigationService",
                "DiscoveryService");
            Configuration.ServicesAddress = Address;
        }

        protected override void buildSecurityInfo()
        {
            Configuration.SecurityType = SecurityType.CREDENTIAL;
        }

        protected override void buildRepositoryType()
        {
            // ConfigureService matches on FILENET to clear MustUnderstand and apply the
            // RemoveSoapHeaderPolicy policy.
            Configuration.ContentManagerType = ContentManagerType.FILENET;
        }


    }
}
