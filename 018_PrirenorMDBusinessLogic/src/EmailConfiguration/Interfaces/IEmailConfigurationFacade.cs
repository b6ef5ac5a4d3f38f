using Prirenor.MD.BusinessLogic.EmailConfiguration.Models;

namespace Prirenor.MD.BusinessLogic.EmailConfiguration.Interfaces
{
    /// <summary>
    /// Define all members for a EmailConfiguration
    /// </summary>
    public interface IEmailConfigurationFacade
    {
        /// <summary>
        /// Try to verify the email configuration 
        /// </summary>
        EmailConfigurationConnectionResult TestSendEmail(EmailConfigurationConnectionModel emailConfigurationConnectionModel);
    }
}
