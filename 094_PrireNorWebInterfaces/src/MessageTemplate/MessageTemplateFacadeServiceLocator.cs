/*
 * Closes the generic GlobalLazyComponentForLegacyCode base over IMessageTemplateFacade, adding no
 * members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.MessageTemplate
{
    public class MessageTemplateFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IMessageTemplateFacade>
    {
    }
}
