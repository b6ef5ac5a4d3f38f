/*
 * Wraps a LocalizationLanguage as a system entity item for boolean expressions. Id forwards to the
 * language's Id and Name to its Language text; both read and write the wrapped object directly, so
 * neither works while it is null.
 */
using PrireNor.PL.Entities.PrireNorObjects.Globalization;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
	public class LanguageItem : IPrireNorSystemEntityInstance
	{
		private LocalizationLanguage _localizationLanguage;

		[ReferenceRelationUsed(false)]
		[ReferencingMethod(ReferencingMethodType.ById)]
		public LocalizationLanguage LocalizationLanguage
		{
			get { return _localizationLanguage; }
			set { _localizationLanguage = value; }
		}

		public int Id
		{
			get { return _localizationLanguage.Id; }
			set { _localizationLanguage.Id = value; }
		}

		public string Name
		{
			get { return _localizationLanguage.Language; }
			set { _localizationLanguage.Language = value; }
		}

		public LanguageItem(LocalizationLanguage localizationLanguage)
		{
			_localizationLanguage = localizationLanguage;
		}
	}
}
