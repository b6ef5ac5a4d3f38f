using Prirenor.MD.BusinessLogic.EmailIntegration.Models;

namespace Prirenor.MD.BusinessLogic.EmailIntegration.Interfaces
{
    /// <summary>
    /// Define all members for a EmailConfiguration
    /// </summary>
    public interface IEmailIntegrationFacade
    {
        /// <summary>
        /// Try to verify the email integration 
        /// </summary>
        EmailIntegrationConnectionResult TestEmailConnection(EmailIntegrationConnectionModel emailIntegrationConnectionModel, 
            bool readMessage = true);
    }
}
