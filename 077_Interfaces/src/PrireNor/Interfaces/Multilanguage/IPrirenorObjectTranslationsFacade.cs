using Prirenor.Interfaces.Multilanguage.Model;
using System.Collections.Generic;

namespace Prirenor.Interfaces.Multilanguage
{
    /// <summary>
    /// Facade for listing the localizable tables and translating text in the context of a case.
    /// </summary>
    public interface IPrirenorObjectTranslationsFacade
    {
        /// <summary>
        ///   Returns a list of Metadata supported for localization
        /// </summary>
        List<PrirenorObject> GetListOfPrirenorObjects();

        ///<summary>
        /// Returns the translation of text context by case
        /// </summary>
        Dictionary<int, string> GetCaseContextTranslations(string text, string caseNumber, string culture);

    }

}
