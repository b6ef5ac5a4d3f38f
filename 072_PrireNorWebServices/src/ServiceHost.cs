/*
 * Holds the settings reader and four server objects supplied by the injection container through
 * the constructor. The class attribute has the container create one instance per lifetime scope.
 * InitServices reads whether web-service security is enabled, and only in that case reads the
 * configured user name.
 */
using PrireNor.Web.Interfaces.Integration.WCF;
using PrireNor.Web.Services.WCF;

using Prirenor.Injection.Attributes;

using System.ServiceModel;
using System.ServiceModel.Description;
using System.Web;

namespace PrireNor.Web.Services
{
    /// <summary>
    /// Registered as the default IServiceHost implementation when ServiceHostModule scans this
    /// assembly.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class ServiceHost : IServiceHost
    {
        /// <summary>
        /// The settings reader
        /// </summary>
        private ISettingsReader _settingsReader;

        /// <summary>
        /// The secure server
        /// </summary>
        private ISecureServer _secureServer;

        /// <summary>
        /// The basic server
        /// </summary>
        private IBasicServer _basicServer;

        /// <summary>
        /// The basic server for workflow engine
        /// </summary>
        private IBasicServerQuerySOA _basicServerQuerySOA;

        /// <summary>
        /// The basic server for cache
        /// </summary>
        private IBasicServerCache _basicServerCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceHost" /> class.
        /// </summary>
        /// <param name="settingsReader">The settings reader.</param>
        /// <param name="secureServer">The secure server.</param>
        /// <param name="basicServer">The basic server.</param>
        /// <param name="basicServerQuerySOA">The basic server for query SOA.</param>
        /// <param name="basicServerCache">The basic server for cache.</param>
        public ServiceHost(ISettingsReader settingsReader, ISecureServer secureServer, IBasicServer basicServer, IBasicServerQuerySOA basicServerQuerySOA, IBasicServerCache basicServerCache)
        {
            // Dependencies are stored as given, and none is checked for null.
            _settingsReader = settingsReader;
            _secureServer = secureServer;
            _basicServer = basicServer;
            _basicServerQuerySOA = basicServerQuerySOA;
            _basicServerCache = basicServerCache;
        }

        /// <summary>
        /// Checks the web service security settings.
        /// </summary>
        public void InitServices()
        {
            // The user name setting is read only when security is enabled.
            if (_settingsReader.IsWSSecurityEnabled())
            {
                if (!string.IsNullOrEmpty(_settingsReader.GetUserName()))
                {
                }
            }
        }
    }
}
