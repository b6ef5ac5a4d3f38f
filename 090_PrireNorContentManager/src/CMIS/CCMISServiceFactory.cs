/*
 * Builds SOAP client proxies for the CMIS repository, object, versioning, navigation and discovery
 * services from one repository configuration. Each getter joins the configured base URL and the
 * service's relative address with a slash. It then passes the proxy to ConfigureService, which
 * sets WS-Security options, credentials and the SOAP version from the configuration's security
 * type and content manager type.
 */
using System;
using PrireNor.ContentManager.CMIS.CMIS10.NavigationService;
using PrireNor.ContentManager.CMIS.CMIS10.ObjectService;
using PrireNor.ContentManager.CMIS.CMIS10.VersioningService;
using PrireNor.ContentManager.CMIS.CMIS10.RepositoryService;
using System.Net;
using Microsoft.Web.Services3.Security.Tokens;
using Microsoft.Web.Services3.Design;
using PrireNor.ContentManager.CMIS.CMIS10;
using Microsoft.Web.Services3;
using PrireNor.ContentManager.CMIS.CMIS10.DiscoveryService;

namespace PrireNor.ContentManager.CMIS
{
    public class CCMISServiceFactory
    {
        public RepositoryService GetRepositoryService(CECMConfiguration Repository)
        {
            // The base URL is used as given. With base B and address RepositoryService the proxy
            // targets B/RepositoryService, and a base already ending in a slash yields a doubled
            // slash.
            RepositoryService repositoryService = new RepositoryService { Url = Repository.Parameters.Url + "/" + Repository.ServicesAddress.RepositoryServiceAddress };
            ConfigureService(repositoryService, Repository);
            return repositoryService;
        }

        public ObjectService GetObjectService(CECMConfiguration Repository)
        {
            // Of the five proxies built here, only the object service proxy requires MTOM.
            ObjectService objectService = new ObjectService { Url = Repository.Parameters.Url + "/" + Repository.ServicesAddress.ObjectServiceAddress, RequireMtom = true };
            ConfigureService(objectService, Repository);
            return objectService;
        }

        public VersioningService GetVersioningService(CECMConfiguration Repository)
        {
            var versioningService = new VersioningService { Url = Repository.Parameters.Url + "/" + Repository.ServicesAddress.VersioningServiceAddress };
            ConfigureService(versioningService, Repository);
            return versioningService;
        }

        public NavigationService GetNavigationService(CECMConfiguration Repository)
        {
            NavigationService NavigationService = new NavigationService { Url = Repository.Parameters.Url + "/" + Repository.ServicesAddress.NavigationServiceAddress };
            ConfigureService(NavigationService, Repository);
            return NavigationService;
        }

        public DiscoveryService GetDiscoveryService(CECMConfiguration Repository)
        {
            DiscoveryService DiscoveryService = new DiscoveryService { Url = Repository.Parameters.Url + "/" + Repository.ServicesAddress.DiscoveryServiceAddress };
            ConfigureService(DiscoveryService, Repository);
            return DiscoveryService;
        }

        /// <summary>
        /// Configurate a CMIS service client from specific repository configuration
        /// </summary>
        /// <param name="service">Service proxy</param>
        /// <param name="Repository">Repository configuration</param>
        public static void ConfigureService(WebServicesClientProtocol service, CECMConfiguration Repository)
        {
            // This token is attached only in the branch below, where the security type is not
            // CREDENTIAL.
            var security = new UsernameToken(Repository.Parameters.User, Repository.Parameters.Password, PasswordOption.SendPlainText);

            // The WS-Security timestamp lifetime is 86400 seconds, that is 24 hours.
            service.RequestSoapContext.Security.Timestamp.TtlInSeconds = 86400;

            string domain = null;
            string userName = null;

            // Domain could be passed to username


            if (Repository.SecurityType == SecurityType.CREDENTIAL)
            {
                // A backslash in User is read as a domain separator only under CREDENTIAL
                // security. In the other branch the whole string stays the user name.
                if (Repository.Parameters.User.Contains(@"\"))
                {
                    // Try to extract domain
                    try
                    {
                        domain = Repository.Parameters.User.Substring(0, Repository.Parameters.User.IndexOf(@"\"));
                        userName = Repository.Parameters.User.Substring(Repository.Parameters.User.IndexOf(@"\") + 1);
                    }
                    catch (Exception)
                    {
                        // On any failure both go back to null, so the credential below falls back
                        // to the full User string with no domain.
                        domain = null;
                        userName = null;
                    }
                }
            }
            else
            {
                // Here the username token goes into the SOAP header, and a NetworkCredential is
                // still set below as well.
                service.RequestSoapContext.Security.Tokens.Add(security);
            }


            service.PreAuthenticate = true;

            // FILENET clears MustUnderstand and installs a policy built from
            // RemoveSoapHeaderPolicy. ALFRESCO only clears MustUnderstand, and any other type,
            // such as SHAREPOINT, leaves both as they are.
            if (Repository.ContentManagerType == ContentManagerType.FILENET)
            {
                service.RequestSoapContext.Security.MustUnderstand = false;
                Policy policy = new Policy(new RemoveSoapHeaderPolicy());
                service.SetPolicy(policy);
            }
            else if (Repository.ContentManagerType == ContentManagerType.ALFRESCO)
            {
                service.RequestSoapContext.Security.MustUnderstand = false;

            }


            // Difference credentials and domain credentials
            if (domain == null && userName == null)
            {
                service.Credentials = new NetworkCredential(Repository.Parameters.User, Repository.Parameters.Password);
            }
            else
            {
                service.Credentials = new NetworkCredential(userName, Repository.Parameters.Password, domain);
            }

            // Every proxy configured here uses SOAP 1.1.
            service.SoapVersion = System.Web.Services.Protocols.SoapProtocolVersion.Soap11;
        }
    }
}
