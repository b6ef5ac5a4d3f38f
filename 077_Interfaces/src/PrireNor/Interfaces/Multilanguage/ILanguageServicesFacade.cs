/*
 * Contract for reading and saving the app's languages and each language's culture, with lookups by
 * language code. SetLanguageState sets one language's state by its code.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Prirenor.Interfaces.Multilanguage
{
  public interface ILanguageServicesFacade
  {
    /// <summary>
    /// Return the languages defined to app
    /// </summary>
    List<Language> GetLanguages();

    List<Language> GetActiveLanguages();

    Language GetLanguageByCode(string languageCode);

    void SaveLanguages(List<Language> languagesList);

    void SetLanguageState(string languageCode, bool state);

    Culture GetCulture(string languageCode);

    void SaveCulture(Culture culture);
  }
}
