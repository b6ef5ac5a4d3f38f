/*
 * Builds WCF hosts for contract T with username authentication and a service certificate taken
 * from settings. CreateServiceHost reads the certificate settings, creates the host and decides
 * SSL from the base addresses. It then sets the credentials, a metadata behavior, one
 * WSHttpBinding endpoint at the base address, and the WCFGeneralBehavior that adds the request
 * interceptor. The helpers use the same SSL flag to choose HTTPS or HTTP metadata, and transport
 * or message security.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Selectors;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using PrireNor.Defs.BL;
using PrireNor.UI.WFBiz.WCF;
using PrireNor.Web.Services.Util;
using PrireNor.Web.Services.WCF.Behaviors;
using Prirenor.Injection;
using Prirenor.Settings;
using ServiceLocator = Prirenor.Injection.ServiceLocator;



namespace PrireNor.Web.Services.WCF
{
    /// <summary>
    /// Base class for hosting wsHttp endpoints in a service
    /// </summary>
    public abstract class PrirenorServiceHostFactoryBase<T> : ServiceHostFactory
    {
        protected override System.ServiceModel.ServiceHost CreateServiceHost(Type serviceType, Uri[] baseAddresses)
        {
            var settings = CSettingsFactory.Settings;
            var certificateName = settings["WsSecurityX509CertFindValue"];
            // Each setting must be a member name of its enum, such as "LocalMachine". A missing or
            // unknown value makes Enum.Parse throw, and no host is created.
            var storeLocation = (StoreLocation)Enum.Parse(typeof(StoreLocation), settings["WsSecurityX509CertStoreLocation"]);
            var storeName = (StoreName)Enum.Parse(typeof(StoreName), settings["WsSecurityX509CertStoreName"]);
            var findType = (X509FindType)Enum.Parse(typeof(X509FindType), settings["WsSecurityX509CertFindType"]);
            var sslValidationType = (X509CertificateValidationMode)Enum.Parse(typeof(X509CertificateValidationMode), settings["WsSecurityX509CertValidationMode"]);

            //Create host
            var host = base.CreateServiceHost(serviceType, baseAddresses);

            // Check if ssl transport is available
            var useSsl = useSslTransport(baseAddresses);

            // Certificates info
            host.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new CustomValidator();
            host.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = UserNamePasswordValidationMode.Custom;
            host.Credentials.ServiceCertificate.SetCertificate(
                       storeLocation,
                       storeName,
                       findType,
                       certificateName);
            host.Credentials.ClientCertificate.Authentication.CertificateValidationMode = sslValidationType;

            // Create behaviors for service
            host.Description.Behaviors.Remove(typeof(ServiceMetadataBehavior));
            // The existing metadata behavior is removed first because the behaviors collection
            // holds one entry per type and rejects a second.
            host.Description.Behaviors.Add(getMetadataServiceBehavior(useSsl));

            // Create bindings
            host.AddServiceEndpoint(
                typeof(T),
                getWSBinding(useSsl),
                address: ""
                );


            //Building customs behaviors
            host.Description.Behaviors.Add(new WCFGeneralBehavior());

            return host;
        }

        /// <summary>
        /// Creates metadata service behavior for service
        /// </summary>
        /// <param name="useSsl">Use ssl transport</param>
        private static ServiceMetadataBehavior getMetadataServiceBehavior(bool useSsl)
        {
            var smb = new ServiceMetadataBehavior();
            // Check Transport if http or https is enabled
            if (useSsl)
            {
                smb.HttpsGetEnabled = true;
            }
            else
            {
                smb.HttpGetEnabled = true;
            }
            smb.MetadataExporter.PolicyVersion = PolicyVersion.Policy15;

            return smb;
        }

        private static WSHttpBinding getWSBinding(bool useSsl)
        {
            var wsHttpBinding = new WSHttpBinding();
            
            // If SSL enabled use transport with Security Mode
            if (useSsl)
            {
                // Without SSL, the binding keeps the WSHttpBinding default of Message security, so
                // the username is protected with the service certificate. With SSL, HTTPS secures
                // the transport and the username travels in the message.
                wsHttpBinding.Security.Mode = SecurityMode.TransportWithMessageCredential;
            }
            wsHttpBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
            // Both limits come from app settings and default to 100000000 bytes. Convert.ToInt32
            // throws on a value that is not a number or is larger than Int32.MaxValue.
            wsHttpBinding.ReaderQuotas.MaxStringContentLength = Convert.ToInt32(ReadAppSettings("MaxStringContentLength", "100000000"));
			wsHttpBinding.MaxReceivedMessageSize = Convert.ToInt32(ReadAppSettings("MaxReceivedMessageSize", "100000000"));
			// No security session is set up, so each message carries its own credentials. The
			// service certificate is not negotiated, so clients must already hold it.
			wsHttpBinding.Security.Message.EstablishSecurityContext = false;
            wsHttpBinding.Security.Message.NegotiateServiceCredential = false;
            return wsHttpBinding;
        }

        public static string ReadAppSettings(string key, string defaultValue)
        {
            // Resolves IBLApplicationSettings through the service locator on each call and passes
            // the default along with the key.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IBLApplicationSettings>.Service.GetAppSetting(key, defaultValue);
        }

        private bool useSslTransport(Uri[] baseAddresses)
        {
            var useSsl = false;
            if (baseAddresses == null || baseAddresses.Length == 0)
            {
                useSsl = false;
            }
            else
            {
                foreach (var uri in baseAddresses)
                {
                    if (uri.Scheme.StartsWith("https"))
                    {
                        useSsl = true;
                        break;
                    }
                }
            }
            return useSsl;
        }
    }
}
