/*
 * Two configuration builders for SharePoint repositories that differ only in their CMIS service
 * addresses. One uses ServiceName.svc endpoints and the other appends /basic to each. Both set
 * CREDENTIAL security and the SHAREPOINT content manager type, which are the values
 * CCMISServiceFactory.ConfigureService switches on.
 */
using System;
using PrireNor.ContentManager.ExceptionManagement;
using Prirenor.Metadata.ECM;

namespace PrireNor.ContentManager.CMIS
{
    public class CCECMConfigurationBuilderSharePoint2013 : CECMConfigurationBuilder
    {
        public CCECMConfigurationBuilderSharePoint2013(ECMConfigurationParameters parameters) : base(parameters) { }

        protected override void buildServicesAddress()
        {
            // With base URL B these resolve to endpoints such as B/ObjectService.svc.
            var address = new CMISServicesAddress("ObjectService.svc",
                "RepositoryService.svc",
                "VersioningService.svc",
                "NavigationService.svc",
                "DiscoveryService.svc");

            Configuration.ServicesAddress = address;
        }

        /*
        * SET SECURITY INFO
        */
        protected override void buildSecurityInfo()
        {
            // With CREDENTIAL, ConfigureService passes credentials only through
            // NetworkCredential and adds no WS-Security username token.
            Configuration.SecurityType = SecurityType.CREDENTIAL;
        }
        /*
        * Repository Type
        */
        protected override void buildRepositoryType()
        {
            // SHAREPOINT matches neither the FILENET nor the ALFRESCO case in ConfigureService, so
            // MustUnderstand and the proxy policy are left unchanged.
            Configuration.ContentManagerType = ContentManagerType.SHAREPOINT;

        }
    }

    public class CCECMConfigurationBuilderSharePoint : CECMConfigurationBuilder
    {
        public CCECMConfigurationBuilderSharePoint(ECMConfigurationParameters parameters) : base(parameters) { }

        protected override void buildServicesAddress()
        {
            // Each address adds a /basic segment, so base B gives B/ObjectService.svc/basic.
            var address = new CMISServicesAddress("ObjectService.svc/basic",
                    "RepositoryService.svc/basic",
                    "VersioningService.svc/basic",
                    "NavigationService.svc/basic",
                    "DiscoveryService.svc/basic");

            Configuration.ServicesAddress = address;
        }

        /*
        * SET SECURITY INFO
        */
        protected override void buildSecurityInfo()
        {
            // This is the same CREDENTIAL setting as the 2013 builder, so credentials travel only
            // as a NetworkCredential.
            Configuration.SecurityType = SecurityType.CREDENTIAL;
        }
        /*
        * Repository Type
        */
        protected override void buildRepositoryType()
        {
            Configuration.ContentManagerType = ContentManagerType.SHAREPOINT;

        }

    }
}
