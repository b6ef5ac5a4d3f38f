using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Globalization;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{
    /// <summary>
    /// Class that represents a localization language.
    /// </summary>
    public class LanguageItem : IPrireNorSystemEntityInstance
    {
        #region Properties

        /// <summary>
        /// Stored object.
        /// </summary>
        private  LocalizationLanguage _localizationLanguage;

        /// <summary>
        /// Gets or sets localization language entity.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public LocalizationLanguage LocalizationLanguage
        {
            get
            {
                return _localizationLanguage;
            }
            set
            {
                _localizationLanguage = value;
            }
        }

        /// <summary>
        /// Gets or sets language id.
        /// </summary>
        public int Id
        {
            get
            {
                // The id and name come from the wrapped LocalizationLanguage, so this item holds
                // no state of its own beyond that reference.
                return _localizationLanguage.Id;
            }
            set
            {
                // Changing Id changes the language entity itself, which other holders of the same
                // instance will also see.
                _localizationLanguage.Id = value;
            }
        }

        /// <summary>
        /// gets or sets language name.
        /// </summary>
        public string Name
        {
            get
            {
                return _localizationLanguage.Language;
            }
            set
            {
                // Name maps to the entity's Language field, so a rename here is a rename of the
                // language entity.
                _localizationLanguage.Language = value;
            }
        }

        #endregion

        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="localizationLanguage">The localization language.</param>
        public LanguageItem(LocalizationLanguage localizationLanguage)
        {
            // The language is stored without a null check, and Id and Name will throw later if it
            // was null.
            _localizationLanguage = localizationLanguage;
        }
    }
}
