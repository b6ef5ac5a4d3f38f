namespace PrireNor.WFES.Query.Facade.Localization
{
	using PrireNor.Web.Interfaces.QueryEngine;
	using PrireNor.Web.Interfaces.QueryEngine.Model;
	using PrireNor.WFES.Query.Engine;
	using System.Collections.Generic;

	/// <summary>
	/// Case queries localize only the workflow class and task names and never add entity columns.
	/// </summary>
	internal class CaseQueryLocalizer : QueryLocalizerBase, ILocalizationAnalyzer<CaseQueryDefinition>
	{
		#region ILocalizationAnalizer Members

		/// <summary>
		/// Analizes the query parameters and returns the xpaths to be localized
		/// </summary>
		/// <param name="queryDefinition">Query parameters</param>
		/// <param name="entityResolver">Entity facade</param>
		/// <param name="builder">Localization builder</param>
		/// <returns></returns>
		public List<LocalizedParam> AnalizeQueryDefinition(CaseQueryDefinition queryDefinition, IEntityResolver entityResolver, ILocalizationBuilder builder)
		{
			var localizedParams = new List<LocalizedParam>();

            this.AddDefaultInternalXPaths(localizedParams, builder);

			return localizedParams;
		}

		/// <summary>
		/// Gets the root entity ID.
		/// </summary>
		/// <param name="queryDefinition">Query data.</param>
		/// <returns></returns>
		public int GetRootEntity(CaseQueryDefinition queryDefinition)
		{
			int idEnt;

			if (!this.TryFindingRootEntity(queryDefinition, out idEnt))
			{
				idEnt = FindFirstApplicationEntity();
			}

			return idEnt;
		}
		#endregion

		/// <summary>
		/// Tries the finding root entity.
		/// </summary>
		/// <param name="idEnt">The identifier ent.</param>
		/// <returns></returns>
		private bool TryFindingRootEntity(CaseQueryDefinition queryDefinition, out int idEnt)
		{
			idEnt = 0;

			foreach (var definitionParam in queryDefinition.Parameters)
			{
				// The comparison is ordinal and case-sensitive, and only the first "h_idEnt"
				// parameter is used.
				if (string.Equals(definitionParam.XPath, "h_idEnt"))
				{
					// The cast throws if an "h_idEnt" parameter is not an ExactQueryParam, and a
					// null Value throws here.
					return int.TryParse(
						((ExactQueryParam)definitionParam).Value.ToString(), out idEnt);
				}
			}

			return false;
		}

		/// <summary>
		/// Finds the first application entity.
		/// </summary>
		/// <returns></returns>
		private static int FindFirstApplicationEntity()
		{
			using (var dt = CApplicationUtils.GetApplicationData(-1))
			{
				if (dt == null || dt.Rows.Count == 0)
				{
					throw new CNoApplicationException();
				}

				// Throws if idEntityPV is not an integer; only the first row is used.
				return int.Parse(dt.Rows[0]["idEntityPV"].ToString());
			}
		}

		#region ILocalizationAnalyzer Members

		List<LocalizedParam> ILocalizationAnalyzer.AnalizeQueryDefinition(IQueryDefinition definition, IEntityResolver entityResolver, ILocalizationBuilder builder)
		{
			return this.AnalizeQueryDefinition((CaseQueryDefinition)definition, entityResolver, builder);
		}

		int ILocalizationAnalyzer.GetRootEntity(IQueryDefinition definition)
		{
			return this.GetRootEntity((CaseQueryDefinition)definition);
		}

		#endregion

		/// <summary>
		/// Always returns false, so any key lookup reports the key as not found.
		/// </summary>
		protected override bool ExistsOutputXPath(string xpath, IEnumerable<string> xpathList)
		{
			return false;
		}
	}
}
