/*
 * Wraps a loaded LocalizationLanguage so the assignee rule manager can handle it as an
 * ISystemEntity; it is created for the "LGLANGUAGE" source.
 */
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Globalization;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.SystemEntities
{
    public class LanguageItem : ISystemEntity
    {
        private LocalizationLanguage _localizationLanguage;

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public LocalizationLanguage LocalizationLanguage
        {
            get { return _localizationLanguage; }
            set { _localizationLanguage = value; }
        }

        public int Id
        {
            // Unlike most items, it forwards to the entity's own Id property. Setting it writes
            // through to the wrapped language, which must not be null.
            get { return _localizationLanguage.Id; }
            set { _localizationLanguage.Id = value; }
        }

        public LanguageItem(LocalizationLanguage localizationLanguage)
        {
            _localizationLanguage = localizationLanguage;
        }
    }
}
