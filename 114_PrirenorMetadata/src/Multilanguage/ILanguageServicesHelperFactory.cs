using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Multilanguage;

namespace Prirenor.Metadata.Multilanguage
{
    /// <summary>
    /// Gives the language services facade of a persistence type.
    /// </summary>
    public interface ILanguageServicesHelperFactory : IFactory<LanguagePersistenceType, ILanguageServicesFacade>
    {
    }
}
