/*
 * Inputs for a test send: the type string selects the mail client; host, credentials and the SSL
 * flag build the SMTP client; and From and To address the message.
 */
namespace Prirenor.MD.BusinessLogic.EmailConfiguration.Models
{
    public class EmailConfigurationConnectionModel
    {
        public string EmailConfigurationType { get; set; }
        public string EmailConfigurationHost { get; set; }
        public string EmailConfigurationUsername { get; set; }
        public string EmailConfigurationPassword { get; set; }
        public bool EmailConfigurationEnableSSL { get; set; }
        public string EmailConfigurationFrom { get; set; }
        public string EmailConfigurationTo { get; set; }
    }
}
