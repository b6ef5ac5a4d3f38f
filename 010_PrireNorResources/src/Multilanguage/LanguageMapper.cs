/*
 * Resolves a requested language code to one the context can serve and stores the answer in the
 * context's map, so each code is worked out once per context.
 */
using System;
using Prirenor.Injection.Attributes;

namespace PrireNor.Resources.Multilanguage
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LanguageMapper : ILanguageMapper
    {
        public LanguageMapper()
        {
        }

        public string MapLanguage(LanguageContext context, string languageCode)
        {
            var mapping = context.LanguageMap;
            string mappedLanguageCode;
            if (!mapping.TryGetValue(languageCode, out mappedLanguageCode))
            {
                mappedLanguageCode = BuildMapForLanguage(context, languageCode);
                context.AddMapping(languageCode, mappedLanguageCode);
            }

            return mappedLanguageCode;
        }

        private string BuildMapForLanguage(LanguageContext context, string currentLanguage)
        {
            // Takes the part before the first hyphen, e.g. "pt-BR" gives "pt".
            var rtn = currentLanguage.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries)[0];
            // Tries the exact code, then the neutral part, then the default; e.g. with available
            // {"en-US","de-DE"}, "de-AT" gives "de" (not available), so "en-US" is returned.
            if (context.IsAvailableLanguage(currentLanguage))
            {
                return currentLanguage;
            }

            if (context.IsAvailableLanguage(rtn))
            {
                return rtn;
            }

            return context.DefaultLanguage;
        }
    }
}
