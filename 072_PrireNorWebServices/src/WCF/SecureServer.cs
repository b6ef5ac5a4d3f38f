/*
 * Self-hosts one of the SOA services with username authentication and a service certificate. Init
 * reads the certificate settings through the injected ISettingsReader and picks the service type
 * from the WCFService value. It then builds a base address from the Prirenor URL, adds HTTP
 * metadata and one WSHttpBinding endpoint, sets the validator and certificate, and opens the host.
 */
using System;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.UI.WFBiz.WCF;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Security;

namespace PrireNor.Web.Services.WCF
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class SecureServer : ISecureServer
    {
        #region Properties

        /// <summary>
        /// Set by the constructor; Init reads every certificate setting from it.
        /// </summary>
        private ISettingsReader _settingsReader;
        #endregion

		public SecureServer(ISettingsReader settingsReader)
        {
            _settingsReader = settingsReader;
        }

        public void Init(WCFService service)
		{
			var certificateName = _settingsReader.GetFindValue();
			// Each setting must be a member name of its enum, or Enum.Parse throws before any host
			// exists.
			var storeLocation = (StoreLocation)Enum.Parse(typeof(StoreLocation), _settingsReader.GetStoreLocation());
			var storeName = (StoreName)Enum.Parse(typeof(StoreName), _settingsReader.GetStoreName());
			var findType = (X509FindType)Enum.Parse(typeof(X509FindType), _settingsReader.GetFindType());
			var sslValidationType = (X509CertificateValidationMode)Enum.Parse(typeof(X509CertificateValidationMode), _settingsReader.GetCertValidationMode());

			// The enum member name is used three times. For QuerySOA the base is
			// ".../WebServices/QuerySOA.svc", the endpoint is ".../WebServices/secureQuerySOA.svc"
			// and the contract is "PrireNor.Web.Services.ISecureQuerySOA".
			var wsUri = new Uri(UtilServer.GetPrirenorUrl(false) + "/WebServices/" + service.ToString() + ".svc");
			System.ServiceModel.ServiceHost host;
            // Any value other than the three checked here, including enum members added later,
            // hosts CWSCache.
            if (service == WCFService.WorkflowEngineSOA)
            {
				host = new System.ServiceModel.ServiceHost(typeof(CWorkflowSOAWrapper), new Uri[] { wsUri });
			}
			else if (service == WCFService.EntityManagerSOA)
			{
				host = new System.ServiceModel.ServiceHost(typeof(CEntitySOAWrapper), new Uri[] { wsUri });
			}
			else if (service == WCFService.QuerySOA)
			{
				host = new System.ServiceModel.ServiceHost(typeof(CQuerySOAWrapper), new Uri[] { wsUri });
			}
			else
			{
				host = new System.ServiceModel.ServiceHost(typeof(CWSCache), new Uri[] { wsUri });
			}
            
			var smb = new ServiceMetadataBehavior();
            smb.HttpGetEnabled = true;
            smb.MetadataExporter.PolicyVersion = PolicyVersion.Policy15;
            host.Description.Behaviors.Add(smb);
            var wsHttpBinding = new WSHttpBinding();
            // The binding keeps the default message security, so usernames are checked by
            // CustomValidator and protected with the service certificate set below.
            wsHttpBinding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
            host.AddServiceEndpoint(
                "PrireNor.Web.Services.ISecure" + service.ToString(),
                wsHttpBinding,
                UtilServer.GetPrirenorUrl(false) + "/WebServices/secure" + service.ToString() + ".svc");
            host.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new CustomValidator();
            host.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = UserNamePasswordValidationMode.Custom;
            host.Credentials.ServiceCertificate.SetCertificate(
                storeLocation,
                storeName,
                findType,
                certificateName);

			host.Credentials.ClientCertificate.Authentication.CertificateValidationMode = sslValidationType;
            // All of the endpoint, behavior and credential setup above has to be in place before
            // this call.
            host.Open();
        }
	}
}
