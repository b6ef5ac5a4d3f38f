using PrireNor.Web.Interfaces.MessageTemplate.Model;

namespace PrireNor.Web.Interfaces.MessageTemplate
{
    /// <summary>
    /// Interface that defines the handlers for the messaging system that require calls to the WFES.
    /// </summary>
    public interface IMessagingWfesFacade
    {
        /// <summary>
        /// Returns the URL to be used to open a case from an external client, like an e-mail header.
        /// </summary>
        /// <returns>A string with the URL.</returns>
        /// <remarks>If the url to be returned is the Popup URL to be used in the notification center system, the
        /// behaviour for the WFES needs to be change.</remarks>
        string GetCaseLink(MessagingBizData messagingBizData);
    }
}
