/*
 * Adapts the system messages service to the workflow messaging facade: the service arrives through
 * the constructor and each case link request is delegated to it.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Web.Interfaces.MessageTemplate;
using PrireNor.Web.Interfaces.MessageTemplate.Model;

namespace PrireNor.WFES.Messaging
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class MessagingFacade : IMessagingWfesFacade
    {
        private ISystemMessagesService _systemMessagesService;

        public MessagingFacade(ISystemMessagesService systemMessagesService)
        {
            _systemMessagesService = systemMessagesService;
        }

        public string GetCaseLink(MessagingBizData messagingBizData)
        {
            // The as cast yields null when Process is not a CProcess, and that null is passed on
            // to GetCaseLink.
            var process = messagingBizData.Process as CProcess;
            return _systemMessagesService.GetCaseLink(process);
        }
       
    }

}
