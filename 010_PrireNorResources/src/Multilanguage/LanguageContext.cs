/*
 * Holds one workspace changeset's language settings: the default language, the active set (which
 * always includes the default) and the available set that mapping may resolve to. When a global
 * language is given, available equals active; otherwise the twelve predefined neutral codes are
 * added to it. The map from requested code to resolved code grows through copy-on-write
 * replacement.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Resources.Multilanguage
{
    public class LanguageContext
    {
        private static readonly HashSet<string> _predefinedLanguages = new HashSet<string> { "en", "es", "ar", "cs", "de", "fr", "it", "ja", "nl", "pt", "ru", "zh" };
        private static readonly string _predefinedDefaultLanguage = "en-US";
        /// <summary>
        /// The map ignores case, while the active and available sets use the default case-sensitive
        /// comparer.
        /// </summary>
        private Dictionary<string, string> _languageMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private HashSet<string> _availableLanguages;
        private HashSet<string> _activeLanguages;

        public IReadOnlyCollection<string> PredefinedLanguages => _predefinedLanguages;
        public string PredefinedGlobalLanguage => _predefinedDefaultLanguage;
        public IReadOnlyCollection<string> AvailableLanguages => _availableLanguages;
        public IReadOnlyCollection<string> ActiveLanguages => _activeLanguages;
        public string DefaultLanguage { get; }
        public bool IsGlobalCultureSet { get; }
        public IReadOnlyDictionary<string, string> LanguageMap => _languageMap;
        public Guid WorkspaceId { get; }
        public int Changeset { get; }

        public LanguageContext(IEnumerable<string> activeLanguages, string globalLanguage, Guid workspaceId, int changeset)
        {
            Changeset = changeset;
            WorkspaceId = workspaceId;

            _activeLanguages = new HashSet<string>(activeLanguages);

            // A blank or whitespace global language counts as unset, so "en-US" becomes the
            // default and the predefined codes become available.
            if (!string.IsNullOrWhiteSpace(globalLanguage))
            {
                DefaultLanguage = globalLanguage;
                IsGlobalCultureSet = true;
            }
            else
            {
                DefaultLanguage = PredefinedGlobalLanguage;
                IsGlobalCultureSet = false;
            }

            // Added after the copy, so the default is active even when the caller did not list it.
            _activeLanguages.Add(DefaultLanguage);
            _availableLanguages = GetAvailableLanguages();
        }

        //
        // Resumen:
        //     Saves a new language map.
        //
        // Parámetros:
        //   languageCode:
        //     The language code.
        //
        //   mappedLanguageCode:
        //     The language code registered into the cache.
        internal void AddMapping(string languageCode, string mappedLanguageCode)
        {
            // Copy-on-write: a reader holding the old dictionary never sees it change. The first
            // mapping stored for a code wins, and later ones for it are dropped.
            var languageMap = new Dictionary<string, string>(_languageMap, StringComparer.OrdinalIgnoreCase);
            if (!_languageMap.ContainsKey(languageCode))
            {
                languageMap.Add(languageCode, mappedLanguageCode);
            }

            _languageMap = languageMap;
        }

        internal bool IsAvailableLanguage(string languageCode)
        {
            return _availableLanguages.Contains(languageCode);
        }

        private HashSet<string> GetAvailableLanguages()
        {
            if (IsGlobalCultureSet)
            {
                // Returns the same set instance as the active languages, not a copy.
                return _activeLanguages;
            }

            // For example, with no global language and active {"fr-FR"}, the set is the twelve
            // codes plus "fr-FR" and "en-US".
            var availableLanguages = new HashSet<string>(_predefinedLanguages);
            availableLanguages.UnionWith(_activeLanguages);
            return availableLanguages;
        }
    }
}
