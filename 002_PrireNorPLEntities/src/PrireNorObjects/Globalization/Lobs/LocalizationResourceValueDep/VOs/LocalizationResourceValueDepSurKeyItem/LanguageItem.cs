/*
 * Carries a LocalizationLanguage chosen for a localized value whose table entity has source
 * "LGLANGUAGE". When the load finds nothing, GetSystemEntity records a LanguageNotFound error and
 * returns null instead of building this item, so that path never hands the constructor a null
 * language.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem
{
    using System.Diagnostics.CodeAnalysis;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceValueDep.VOs.LocalizationResourceValueDepSurKeyItem;

    using PrireNor.PL.Entities.PrireNorObjects.Organizations;
    using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
    using PrireNor.PL.PersistenceEngine.Attributes;

    /// <summary>
    /// Language Item
    /// </summary>
    public class LanguageItem : ILocalizationResourceValueDepSurKeyItem
    {
        /// <summary>
        /// Localization Language.
        /// </summary>
        private LocalizationLanguage _localizationLanguage;
        /// <summary>
        /// Gets or sets Localization Language.
        /// </summary>
        [ReferenceRelationUsedAttribute(false)]
        [ReferencingMethodAttribute(ReferencingMethodType.ById)]
        public LocalizationLanguage LocalizationLanguage { get { return _localizationLanguage; } set { _localizationLanguage = value; } }

        /// <summary>
        /// Value Property
        /// </summary>
        public int Value
        {
            // Id maps to column idLgLanguage; for a key such as 3, Load<LocalizationLanguage>("3",
            // false) supplies the language and Serialize writes its Id back.
            get { return _localizationLanguage.Id; }
            // Assigned values are dropped; set LocalizationLanguage to change the key.
            set { return; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="localizationLanguage">LocalizationLanguage</param>
        public LanguageItem(LocalizationLanguage localizationLanguage)
        {
            // Activator.CreateInstance passes the loaded language here.
            _localizationLanguage = localizationLanguage;
        }
    }
}
