namespace PrireNor.WFES.Query.Facade.Localization
{
	using PrireNor.Defs;
    using PrireNor.Defs.AppDomains.Interfaces;
    using PrireNor.Defs.QueryEngine;
	using PrireNor.WFES.Query.Engine;
    using Prirenor.Injection;
    using System;
	using System.Globalization;
	using ServiceLocator = Prirenor.Injection.ServiceLocator;

	/// <summary>
	/// Builds keys and lookups from integer id columns. It is used in place of
	/// GuidLocalizationBuilder when keys are ids.
	/// </summary>
	internal class IdLocalizationBuilder : ILocalizationBuilder
	{
		#region ILocalizationBuilder Members

		/// <summary>
		/// Builds a key name based in input
		/// </summary>
		/// <param name="xPathInfo">Xpath info</param>
		/// <returns></returns>
		public string[] BuildKeyNames(XPathAnalizer.XPathInfo xPathInfo)
		{
			if (xPathInfo.XPathType == EItemType.Relation || xPathInfo.XPathType == EItemType.Fact1xN)
			{
				return new string[]
				{
					xPathInfo.XPathItem + "." + xPathInfo.Entity.IdColumn,
					xPathInfo.XPathItem + ".id"
				};
			}

			return new string[] { xPathInfo.Entity.IdColumn, "id" };
		}

		/// <summary>
		/// Builds the name of the key.
		/// </summary>
		/// <param name="internalParam">The internal param.</param>
		/// <returns></returns>
		public string BuildKeyName(EQueryEngineInternalParam internalParam)
		{
			switch (internalParam)
			{
				case EQueryEngineInternalParam.WFClass_Id:
					return "idWFClass";

				case EQueryEngineInternalParam.Case_CurrentTask_Id:
					return "idTask";

				default:
					throw new Exception("[QueryEngine] Internal Parameter not supported for localization : " + internalParam);
			}
		}

        /// <summary>
		/// Localize a value according to his key and identifier.
		/// </summary>
		/// <param name="keyValue">Key value</param>
		/// <param name="resourceId">Resource unique identifier</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <param name="currentUiCulture">Current UI culture.</param>
		/// <param name="defaultValue">Value used when no value found.</param>
		/// <returns></returns>
		public string Localize(object keyValue, int resourceId, string attributeName, CultureInfo currentUiCulture, string defaultValue)
		{
            // A key value that is not numeric throws here.
            var id = Convert.ToInt64(keyValue.ToString());

            return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringEntity(resourceId, id, defaultValue);
        }

        public string Localize(object keyValue, eMetadataType resourceId, string attributeName, CultureInfo currentUiCulture, string defaultValue)
        {
            var id = Convert.ToInt64(keyValue.ToString());

            return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(resourceId, attributeName, id, defaultValue);
        }
		#endregion
	}
}
