using Prirenor.Injection.Factories;
using PrireNor.Web.Interfaces.Integration.Messaging;

namespace PrireNor.Interop.EmailServices
{
    /// <summary>
    /// Gives the action an e-mail reply asks for.
    /// </summary>
    public interface IEmailExecutionActionsFactory : IFactory<EmailExecutionActions, IEmailExecutionAction>
    {
    }
}
