using PrireNor.PL.Entities.PrireNorObjects.Globalization;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs.SystemEntities
{
    /// <summary>
    /// Class for implement an SystemEntity
    /// </summary>
    public class LanguageItem : ISystemEntity
    {
        /// <summary>
        /// The wrapped localization language record; Id reads and writes straight through to it.
        /// </summary>
        private LocalizationLanguage _localizationLanguage;
        /// <summary>
        /// Gets or sets the value of LocalizationLanguage
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public LocalizationLanguage LocalizationLanguage
        {
            get { return _localizationLanguage; }
            set { _localizationLanguage = value; }
        }

        /// <summary>
        /// Gets or sets the value of Id
        /// </summary>
        public int Id
        {
            // Unlike most items this uses the language's Id property rather than an id-prefixed
            // column, so setting it changes the wrapped record and a null language throws.
            get { return _localizationLanguage.Id; }
            set { _localizationLanguage.Id = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="localizationLanguage">localization Language</param>
        public LanguageItem(LocalizationLanguage localizationLanguage)
        {
            _localizationLanguage = localizationLanguage;
        }
    }
}
