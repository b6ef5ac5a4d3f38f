/*
 * Finds the localizable output xpaths of an entity query and returns one LocalizedParam for each,
 * after the two default internal params. Unlike the basic localizer, it works on the definition's
 * OutputXPaths list rather than encoded parameters. Any missing key or attribute xpath is appended
 * to that list. Key lookup uses the base class FindKeyOutputXPath together with this class's
 * ignore-case ExistsOutputXPath. The root entity is simply the definition's IdEntity.
 */
namespace PrireNor.WFES.Query.Facade.Localization
{
	using PrireNor.Defs.Extensions;
	using PrireNor.Web.Interfaces.QueryEngine;
	using PrireNor.Web.Interfaces.QueryEngine.Model;
	using PrireNor.WFES.Query.Engine;
    using Prirenor.Interfaces.Entities;
    using System;
	using System.Collections.Generic;

	internal class EntityQueryLocalizer : QueryLocalizerBase, ILocalizationAnalyzer<EntityQueryDefinition>
	{
        #region ILocalizationAnalizer Members

		/// <summary>
		/// Analizes the query parameters and returns the xpaths to be localized
		/// </summary>
		/// <param name="queryDefinition">Query parameters</param>
		/// <param name="entityResolver">Entity facade</param>
		/// <param name="builder">Localization builder</param>
		/// <returns></returns>
		public List<LocalizedParam> AnalizeQueryDefinition(EntityQueryDefinition queryDefinition, IEntityResolver entityResolver, ILocalizationBuilder builder)
		{
			// Both the returned list and the appended xpaths grow as each output xpath is
			// analyzed.
			var localizedParams = new List<LocalizedParam>();
			var outputXPaths = queryDefinition.OutputXPaths;

			this.AddDefaultInternalXPaths(localizedParams, builder);

			// The loop runs over a copy because the body appends to outputXPaths, and adding to a
			// List while enumerating it would throw. Xpaths appended here are therefore never
			// analyzed themselves.
			var allOutputXPaths = new List<string>(outputXPaths);

			foreach (var outputXPath in allOutputXPaths)
			{
				// Internal xpaths are skipped here; their localization comes only from
				// AddDefaultInternalXPaths.
				if (XPathAnalizer.IsInternalXPath(outputXPath))
				{
					continue;
				}

				// Get the xpath metadata
				var xPathInfo = XPathAnalizer.GetXPathMetadata(entityResolver, outputXPath);

				// Only entities can be localized
				if (xPathInfo.Entity.Type != EntityType.Entity || !xPathInfo.IsLocalizable)
				{
					continue;
				}
				
				var xPathBase = xPathInfo.XPathBase;
				
				// Add default key
				var keyOutputXPath = this.FindKeyOutputXPath(builder, outputXPaths, xPathInfo);
				var attributeXpath = string.IsNullOrWhiteSpace(xPathBase) ? xPathInfo.XPathItem : xPathBase + "." + xPathInfo.XPathItem; // Name xpath

				// No key column is appended for virtual or replicated entities, but RemoveKey
				// below still follows KeyFound alone.
				if (!keyOutputXPath.KeyFound && !xPathInfo.Entity.isVirtual && !xPathInfo.Entity.isReplicated)
				{
					// Add the key String here, and the functions over this
					outputXPaths.Add(keyOutputXPath.KeyName);
				}

				// Add final column
				bool removeXPath = !ExistsOutputXPath(attributeXpath, outputXPaths);

				if (removeXPath)
				{
					outputXPaths.Add(attributeXpath);
				}

				localizedParams.Add(new LocalizedParam
				{
					XPathToLocalize = attributeXpath,
					XPathKey = keyOutputXPath.KeyName,
					AttributeName = xPathInfo.XPathItem,
					AttributeId = xPathInfo.IdAttribute,
					RemoveKey = !keyOutputXPath.KeyFound,
					RemoveXPath = removeXPath
				});
			}

			return localizedParams;
		}

		/// <summary>
		/// Gets the root entity ID.
		/// </summary>
		/// <param name="queryDefinition">Query data.</param>
		/// <returns></returns>
		public int GetRootEntity(EntityQueryDefinition queryDefinition)
		{
			return queryDefinition.IdEntity;
		}
		#endregion

		/// <summary>
		/// The comparison uses the Contains overload from PrireNor.Defs.Extensions with ordinal
		/// ignore-case. There is no "U_" prefix or double-underscore handling, because output
		/// xpaths here are plain dotted strings.
		/// </summary>
		protected override bool ExistsOutputXPath(string guidXPath, IEnumerable<string> outputXPaths)
		{
			return outputXPaths.Contains(guidXPath, StringComparison.OrdinalIgnoreCase);
		}

        #region ILocalizationAnalyzer Members

        List<LocalizedParam> ILocalizationAnalyzer.AnalizeQueryDefinition(IQueryDefinition definition, IEntityResolver entityResolver, ILocalizationBuilder builder)
		{
			return this.AnalizeQueryDefinition((EntityQueryDefinition)definition, entityResolver, builder);
		}

		int ILocalizationAnalyzer.GetRootEntity(IQueryDefinition definition)
		{
			return this.GetRootEntity((EntityQueryDefinition)definition);
		}

		#endregion
	}
}
