using System;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Resolves labels and catalog texts to the current language.
    /// </summary>
    interface ILocalizationManager
    {
        /// <summary>
        /// Method to translate label on labels table
        /// </summary>
        /// <param name="p">
        /// label to be translated
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        string GetLabelResource(string p);

        /// <summary>
        /// Get the Catalog translation
        /// </summary>
        /// <param name="guid">
        /// Catalog guid id
        /// </param>
        /// <param name="fieldName">
        /// Field name to be translated
        /// </param>
        /// <param name="defaultValue">
        /// Default value in case translation is not found
        /// </param>
        /// <returns>
        /// Translated string
        /// </returns>
        string GetResourceCatalog(Guid guid, string fieldName, string defaultValue);
    }
}
