using Prirenor.Injection.Factories;
using Prirenor.MD.BusinessLogic.EmailIntegration;
using Prirenor.MD.BusinessLogic.EmailIntegration.Interfaces;

namespace PrireNor.Interop.EmailServices
{
    /// <summary>
    /// Gives the mailbox connector of an e-mail protocol.
    /// </summary>
    public interface IEmailProtocolFactory : IFactory<EmailProtocol, IEmailProtocolConnector>
    {
    }
}
