using Aspose.Email;
using Prirenor.MD.BusinessLogic.EmailIntegration.Models;
using System.Collections.Generic;

namespace Prirenor.MD.BusinessLogic.EmailIntegration.Interfaces
{
    /// <summary>
    /// Defines all member for email protocol connector
    /// </summary>
    public interface IEmailProtocolConnector
    {
        /// <summary>
        /// Read the new emails according to the configured protocol
        /// </summary>
        /// <returns>Returns the email messages</returns>
        List<MailMessage> CheckForNewEmails(bool readMessage = true);

        /// <summary>
        /// Build parameters for email connector
        /// </summary>
        void BuildParams();

        /// <summary>
        /// Build parameters for email connector
        /// </summary>
        /// <param name="emailIntegrationConnectionModel">Email integration model to connect</param>
        void BuildParams(EmailIntegrationConnectionModel emailIntegrationConnectionModel);
    }
}
