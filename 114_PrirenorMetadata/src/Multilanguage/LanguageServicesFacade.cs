/*
 * Reads and writes the application's Language objects through the metadata manager. Every read
 * calls GetAll with a full load, so results reflect the store at call time and nothing is cached
 * here. Filtering by Active and lookup by code run in memory over that list. Updates to a single
 * language go through Existing, which raises an ArgumentException for an unknown code before
 * anything is saved. SaveLanguages wraps a whole list in one change set, and the factory below
 * returns this same facade for every persistence type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Multilanguage
{
    /// <summary>
    /// The languages of the application as the catalog holds them (Language objects, each with its
    /// culture), by their code.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LanguageServicesFacade : ILanguageServicesFacade
    {
        private readonly IMetadataManager _metadataManager;

        public LanguageServicesFacade(IMetadataManager metadataManager)
        {
            _metadataManager = metadataManager;
        }

        public List<Language> GetLanguages()
        {
            return _metadataManager.GetAll<Language>(LoadType.FullLoad);
        }

        public List<Language> GetActiveLanguages()
        {
            return GetLanguages().Where(language => language.Active).ToList();
        }

        /// <summary>Null when no language has that code.</summary>
        public Language GetLanguageByCode(string languageCode)
        {
            // The match is ordinal and ignores case, so "EN-us" finds a language whose code is
            // "en-US". If two languages share a code, the first in GetAll's order wins. A null
            // code matches only a language whose Code is null.
            return GetLanguages().FirstOrDefault(language => string.Equals(language.Code, languageCode, StringComparison.OrdinalIgnoreCase));
        }

        public void SaveLanguages(List<Language> languagesList)
        {
            // The order is begin, save each, commit. Any exception from a save or from the commit
            // rolls the change set back and is rethrown unchanged. A null list also fails inside
            // the try, so it is rolled back too.
            _metadataManager.BeginChangeSet();
            try
            {
                languagesList.ForEach(_metadataManager.Save);
                _metadataManager.CommitChangeSet();
            }
            catch
            {
                _metadataManager.RollbackChangeSet();
                throw;
            }
        }

        public void SetLanguageState(string languageCode, bool state)
        {
            var language = Existing(languageCode);
            // Unlike SaveLanguages, this save runs without an explicit change set.
            language.Active = state;
            _metadataManager.Save(language);
        }

        /// <summary>Null when no language has that code.</summary>
        public Culture GetCulture(string languageCode)
        {
            return GetLanguageByCode(languageCode)?.Culture;
        }

        /// <summary>The culture of the language it names.</summary>
        public void SaveCulture(Culture culture)
        {
            // The culture's LanguageName is used as the language code, so a culture whose name
            // matches no language throws before anything is saved.
            var language = Existing(culture.LanguageName);
            language.Culture = culture;
            _metadataManager.Save(language);
        }

        private Language Existing(string languageCode)
        {
            var language = GetLanguageByCode(languageCode);
            if (language == null)
            {
                throw new ArgumentException(string.Format("There is no language {0}.", languageCode), nameof(languageCode));
            }
            return language;
        }
    }

    /// <summary>
    /// Every persistence type is served by the catalog's languages: there is no other store of
    /// the language list with its cultures.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class LanguageServicesHelperFactory : Prirenor.Injection.Factories.FactoryBase<LanguagePersistenceType, ILanguageServicesFacade>, ILanguageServicesHelperFactory
    {
        public LanguageServicesHelperFactory(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        protected override Dictionary<LanguagePersistenceType, Prirenor.Injection.Factories.Bind.TypeBinding<ILanguageServicesFacade>> Types
        {
            get
            {
                // A fresh map is built on each read, binding every LanguagePersistenceType value
                // to LanguageServicesFacade, so no value is ever left unmapped.
                return Enum.GetValues(typeof(LanguagePersistenceType)).Cast<LanguagePersistenceType>()
                    .ToDictionary(type => type, type => (Prirenor.Injection.Factories.Bind.TypeBinding<ILanguageServicesFacade>)Prirenor.Injection.Factories.Bind.To<LanguageServicesFacade>());
            }
        }
    }
}
