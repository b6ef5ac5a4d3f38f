/*
 * Connection settings kept as strings. Pop3Connector.BuildParams enables SSL only for 1, parses
 * the port with Convert.ToInt32 and decrypts the password.
 */
namespace Prirenor.MD.BusinessLogic.EmailIntegration.Models
{
    public class EmailIntegrationConnectionModel
    {
        public EmailProtocol Protocol { get; set; }
        public string EmailIntegrationEnableSSL { get; set; }
        public string EmailIntegrationHost { get; set; }
        public string EmailIntegrationUsername { get; set; }
        public string EmailIntegrationPassword { get; set; }
        public string EmailIntegrationPort { get; set; }
    }
}
