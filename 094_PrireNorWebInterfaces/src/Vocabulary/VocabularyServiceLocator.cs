/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IVocabularyFacade; all its members are
 * inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Vocabulary
{
    public class VocabularyServiceLocator : GlobalLazyComponentForLegacyCode<IVocabularyFacade>
    {
    }
}
