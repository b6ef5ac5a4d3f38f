/*
 * Contract that maps a language code to its neutral code within a LanguageContext.
 */
namespace PrireNor.Resources.Multilanguage
{
    /// <summary>
    /// Handles the mapping of a language code to the neutral one.
    /// </summary>
    public interface ILanguageMapper
    {
        string MapLanguage(LanguageContext context, string languageCode);
    }
}
