using Prirenor.Injection.ServiceLocator;

namespace PrireNor.DocumentTemplates
{
    /// <summary>
    /// Default Service Locator
    /// </summary>
    public class DocumentTemplatesManagerFactoryServiceLocator : GlobalLazyComponentForLegacyCode<IDocumentTemplatesManager>
    {
    }
}
