namespace PrireNor.WFES.Query.Facade.Localization
{
	using PrireNor.Defs;
	using PrireNor.Defs.AppDomains.Interfaces;
	using PrireNor.Defs.QueryEngine;
	using PrireNor.WFES.Query.Engine;
	using System;
	using System.Globalization;

	/// <summary>
	/// Builds keys and lookups from guid columns; Localize throws FormatException when a key value
	/// is not a Guid.
	/// </summary>
	internal class GuidLocalizationBuilder : ILocalizationBuilder
	{
		private readonly IResourceCatalog _resourceCatalog;

		public GuidLocalizationBuilder(IResourceCatalog resourceCatalog)
		{
			_resourceCatalog = resourceCatalog;
		}

		#region Localize methods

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
					xPathInfo.XPathItem +"."+ xPathInfo.Entity.GuidColumn,
					xPathInfo.XPathItem + ".guid"
				};
			}
			
			return new string[] 
			{
				xPathInfo.Entity.GuidColumn,
				"guid"
			};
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
					return "guidWFClass";

				case EQueryEngineInternalParam.Case_CurrentTask_Id:
					return "guidTask";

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
			// resourceId is unused here; the lookup is by the Guid and the attribute name.
			Guid key = Guid.Parse(keyValue.ToString());

			return _resourceCatalog.GetStringMetadata(key, attributeName, currentUiCulture, defaultValue);
        }

        public string Localize(object keyValue, eMetadataType resourceId, string resourceName, CultureInfo currentUiCulture, string defaultValue)
        {
            Guid key = Guid.Parse(keyValue.ToString());
            
            // The internal-parameter overload always reads "DisplayName" and ignores resourceName.
            return _resourceCatalog.GetStringMetadata(key, "DisplayName", currentUiCulture, defaultValue);
        }
        #endregion
	}
}
