/*
 * Finds which output columns of a basic query need localizing and returns them as LocalizedParam
 * entries. Missing key or attribute columns are added straight into the query's resolved parameter
 * collection. Parameter keys are read as a two-character prefix followed by an xpath whose dots
 * are encoded as double underscores. Only "U_" keys are examined, after any leading APPROX., FROM.
 * and TO. markers are stripped. Entity xpaths are resolved through XPathAnalizer metadata and the
 * base class key search, which calls back into this class's ExistsOutputXPath. The root entity
 * comes from the h_idEnt parameter, or else from the first application row.
 */
namespace PrireNor.WFES.Query.Facade.Localization
{
	using PrireNor.Web.Interfaces.QueryEngine;
	using PrireNor.Web.Interfaces.QueryEngine.Model;
	using PrireNor.WFES.Query.Engine;
	using Prirenor.Interfaces.Entities;
	using System.Collections.Generic;
	using System.Collections.Specialized;

	internal class BasicQueryLocalizer : QueryLocalizerBase, ILocalizationAnalyzer<BasicQueryDefinition>
	{
		public List<LocalizedParam> AnalizeQueryDefinition(BasicQueryDefinition queryDefinition, IEntityResolver entityResolver, ILocalizationBuilder builder)
		{
			// The same resolved collection is read here and later passed to AnalizeEntityXPath,
			// which appends key and attribute entries to it.
			var allParameters = queryDefinition.ResolveParameters(null);
			var localizedParams = new List<LocalizedParam>();

			// The two internal params for class and task names go in first, so every result list
			// starts with them whatever the query's parameters.
			this.AddDefaultInternalXPaths(localizedParams, builder);

			// This snapshot is taken before anything is added, so entries appended during analysis
			// are not iterated and are not seen by the existence checks made against this list.
			var allXPaths = new List<string>(allParameters.AllKeys);

			// Search for localizable output xpaths
			foreach (var key in allXPaths)
			{
                // This assumes every key has at least two characters. For example,
                // "U_Customer__Name" gives prefix "U_" and xpath "Customer.Name".
                string xpathParamPrefix = key.Substring(0, 2);
                string xpath = key.Substring(2).Replace("__", ".");

				if (xpathParamPrefix == "U_")
                {
                    // The markers are checked in this fixed order, one after another. So
                    // "U_APPROX__FROM__Amount" becomes "APPROX.FROM.Amount", then "FROM.Amount",
                    // then "Amount", while "TO.APPROX.Amount" loses only "TO.".
                    if (xpath.StartsWith("APPROX.")) 
                    {
                        xpath = xpath.Substring(7);     // Remove "APPROX."
                    }

                    if (xpath.StartsWith("FROM."))
                    {
                        xpath = xpath.Substring(5);     // Remove "FROM."
                    }

                    if (xpath.StartsWith("TO."))
                    {
                        xpath = xpath.Substring(3);     // Remove "TO."
                    }

                    // Internal xpaths are diverted here and never reach entity analysis.
                    if (XPathAnalizer.IsInternalXPath(xpath))
					{
                        this.AnalizeInternalXPath(xpath, builder, localizedParams);
						
						continue;
					}

					this.AnalizeEntityXPath(entityResolver, builder, allXPaths, allParameters, xpath, localizedParams);
				}
			}

			return localizedParams;
		}

		/// <summary>
		/// Records one LocalizedParam for a localizable entity xpath. When the key or attribute
		/// column is not already among the parameters, it is added as a "U_" key with value "1".
		/// The RemoveKey and RemoveXPath flags record those additions so QueryLocalizer can hide
		/// the columns again afterwards.
		/// </summary>
		private void AnalizeEntityXPath(IEntityResolver entityResolver, ILocalizationBuilder builder, List<string> allParameters, NameValueCollection parameters, string xpath, List<LocalizedParam> localizedParams)
		{
			var xPathInfo = XPathAnalizer.GetXPathMetadata(entityResolver, xpath);

			// Only entities can be localized
			if (xPathInfo.Entity.Type != EntityType.Entity || !xPathInfo.IsLocalizable)
			{
				return;
			}
			
			var xPathBase = xPathInfo.XPathBase;

			// Some xpaths needs to be included in the result, include them and the keys

			// Add default key
			var keyOutputXPath = this.FindKeyOutputXPath(builder, allParameters, xPathInfo);
			// A base of "Customer" with item "Name" gives "Customer.Name". An empty or blank base
			// gives just "Name".
			var attributeXpath = string.IsNullOrWhiteSpace(xPathBase) ? xPathInfo.XPathItem : xPathBase + "." + xPathInfo.XPathItem; // Name xpath

			// Add the key String here, and the functions over 
			if (!keyOutputXPath.KeyFound)
			{
				// When no candidate matched, KeyName is the last candidate FindKeyOutputXPath
				// tried. FormatXPath turns "Customer.guid" into "U_Customer__guid".
				parameters.Add(FormatXPath(keyOutputXPath.KeyName), "1");
			}

			bool removeXPath = !ExistsOutputXPath(attributeXpath, allParameters);

			if (removeXPath)
			{
				parameters.Add(FormatXPath(attributeXpath), "1");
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

        private void AnalizeInternalXPath(string internalXPath, ILocalizationBuilder builder, List<LocalizedParam> localizedParams)
        {
            // Cases not handled yet.   
        }

		/// <summary>
		/// Falls back to the first application's entity only when h_idEnt is absent or unusable.
		/// </summary>
		public int GetRootEntity(BasicQueryDefinition queryDefinition)
		{
			int idEnt;

            if (!this.TryFindingRootEntity(queryDefinition, out idEnt))
			{
				idEnt = FindFirstApplicationEntity();
			}

			return idEnt;
		}

		/// <summary>
		/// Tries the finding root entity.
		/// </summary>
		/// <param name="idEnt">The identifier ent.</param>
		/// <returns></returns>
		private bool TryFindingRootEntity(BasicQueryDefinition queryDefinition, out int idEnt)
		{
			idEnt = 0;

			// Returns false, leaving idEnt at 0, when h_idEnt is missing, blank or not an integer.
			var parameters = queryDefinition.ResolveParameters(null).Get("h_idEnt");

			return !string.IsNullOrWhiteSpace(parameters)
					&& int.TryParse(parameters, out idEnt);
		}

		/// <summary>
		/// Finds the first application entity.
		/// </summary>
		/// <returns></returns>
		private static int FindFirstApplicationEntity()
		{
			// Throws CNoApplicationException when no data table or no rows come back.
			using (var dt = CApplicationUtils.GetApplicationData(-1))
			{
				if (dt == null || dt.Rows.Count == 0)
				{
					throw new CNoApplicationException();
				}

				// Only the first row is used, and int.Parse throws if its idEntityPV value is not
				// integer text.
				return int.Parse(dt.Rows[0]["idEntityPV"].ToString());
			}
		}

		private static string FormatXPath(string xpath)
		{
			return "U_" + xpath.Replace(".", "__");
		}

		/// <summary>
		/// Both sides are normalized to dotted form so encoded and plain xpaths compare equal,
		/// ignoring case. A match may also carry a single APPROX., FROM. or TO. marker. For
		/// example, "Customer.Name" matches the parameter "u_FROM__customer__name".
		/// </summary>
		protected override bool ExistsOutputXPath(string xpath, IEnumerable<string> allParameters)
		{
			var sxpath = xpath.Replace("__", ".");

			foreach (var column in allParameters)
			{
				var testValue = column.Replace("__", ".");

                if (string.Equals(testValue, "U_" + sxpath, System.StringComparison.OrdinalIgnoreCase)
                    || string.Equals(testValue, "U_APPROX." + sxpath, System.StringComparison.OrdinalIgnoreCase) // Added for APPROX prefix
                    || string.Equals(testValue, "U_FROM." + sxpath, System.StringComparison.OrdinalIgnoreCase)    // Added for FROM prefix
                    || string.Equals(testValue, "U_TO." + sxpath, System.StringComparison.OrdinalIgnoreCase))      // Added for TO prefix
				{
					return true;
				}
			}

			return false;
		}

		#region ILocalizationAnalyzer Members

		/// <summary>
		/// The cast throws InvalidCastException if a definition of another type is passed through
		/// the non-generic interface.
		/// </summary>
		List<LocalizedParam> ILocalizationAnalyzer.AnalizeQueryDefinition(IQueryDefinition definition, IEntityResolver entityResolver, ILocalizationBuilder builder)
        {
			return this.AnalizeQueryDefinition((BasicQueryDefinition)definition, entityResolver, builder);
		}

		int ILocalizationAnalyzer.GetRootEntity(IQueryDefinition definition)
		{
            return this.GetRootEntity((BasicQueryDefinition)definition);
		}

		#endregion
	}
}
