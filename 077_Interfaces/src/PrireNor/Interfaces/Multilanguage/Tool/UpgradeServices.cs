using System;
using System.Collections.Generic;
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Interfaces.Multilanguage.Tool
{
    /// <summary>
    /// Resolves ILanguageUpgradeServices lazily through the global service locator.
    /// </summary>
    public class LanguageUpgradeServicesServiceLocator : GlobalLazyComponentForLegacyCode<ILanguageUpgradeServices>
    {
    }

    /// <summary>
    /// Upgrade Service
    /// </summary>
    public interface ILanguageUpgradeServices
    {
        /// <summary>
        /// Builds resources from language data held as JSON strings, one string per language.
        /// </summary>
        void GenerateResources(List<String> oldJsonLanguages);

        /// <summary>
        /// Method PersistDefaultResources 
        /// </summary>
        void PersistDefaultResources();

        /// <summary>
        /// Method Read Languages
        /// </summary>
        List<Language> ReadLanguages();

        /// <summary>
        /// Method UpgradeLanguages
        /// </summary>
        void Upgrade();

        /// <summary>
        /// Method AlreadyMigrated
        /// </summary>
        bool AlreadyMigrated();
    }
}
