using System.Web.Configuration;
using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.DA.Provisioning
{
    public class ErrorLogsWebConfigLoader : IWebConfigLoader
    {
        private readonly IOAuth2Tools _tools;

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorLogsWebConfigLoader"/> class.
        /// </summary>
        /// <param name="tools">The tools.</param>
        public ErrorLogsWebConfigLoader(IOAuth2Tools tools)
        {
            _tools = tools;
        }

        /// <summary>
        /// The client id and secret come from the machineKey section of the web configuration
        /// instead of from site settings. The lifetime and lifetime type are left as they are.
        /// </summary>
        public OAuth2ServerApp Supply(OAuth2ServerApp application)
        {
            // OpenWebConfiguration("~") opens the application's web configuration. The cast assumes the
            // machineKey section is there.
            var machineKey = (MachineKeySection)WebConfigurationManager.OpenWebConfiguration("~").GetSection("system.web/machineKey");

            application.ClientId = machineKey.DecryptionKey;
            application.ClientSecret = machineKey.ValidationKey;


            return application;
        }
    }
}
