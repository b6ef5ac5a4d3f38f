/*
 * Closes the generic GlobalLazyComponentForLegacyCode base over IDocumentTemplatesFacade, adding
 * no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.DocumentTemplates
{
    public class DocumentTemplatesServicesServiceLocator : GlobalLazyComponentForLegacyCode<IDocumentTemplatesFacade>
    {
    }
}
