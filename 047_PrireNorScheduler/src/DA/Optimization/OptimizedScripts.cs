/*
 * Picks the text of a cleanup stored-procedure script for workitems or for workflow cases,
 * matching the database provider. The four script texts are read once from resources into static
 * fields, with an empty string as the resource default.
 */
namespace PrireNor.Scheduler.DA.Optimization
{
	using PrireNor.Defs;
	using Prirenor.UtilCommon;
	using Prirenor.DA;
	using Prirenor.DA.Defs;

	internal class OptimizedScripts
	{
		#region Attributes

		//Sp Clean data
		//sql server
		private static string spCleanWorkitemForSql = CResources.GetResourceString("spBA_DB_CleanWorkitem_For_Sql", string.Empty);

		private static string spCleanWfcaseForSql = CResources.GetResourceString("spBA_DB_CleanWFCase_For_Sql", string.Empty);

		//Oracle
		private static string spCleanWorkitemForOracle = CResources.GetResourceString("spBA_DB_CleanWorkitem_For_Oracle", string.Empty);

		private static string spCleanWfcaseForOracle = CResources.GetResourceString("spBA_DB_CleanWFCase_For_Oracle", string.Empty);
	
		#endregion

		#region Type enumerators

		internal enum Actions : int
		{
			CleanWorkitems	= 1,
			CleanWfCase		= 2
		}

		#endregion

		/// <summary>
		/// SqlServer selects the Sql script and any other provider type gets the Oracle one. An
		/// action outside the two enum values leaves the result as the empty string.
		/// </summary>
		internal static string GetTemplate(Actions action, IDataProvider dataProvider)
		{
			string script = string.Empty;

			switch(action)
			{
				case Actions.CleanWorkitems:
					script = (dataProvider.ProviderType == EProviderType.SqlServer)? spCleanWorkitemForSql:spCleanWorkitemForOracle;
					break;

				case Actions.CleanWfCase:
					script = (dataProvider.ProviderType == EProviderType.SqlServer)? spCleanWfcaseForSql:spCleanWfcaseForOracle;
					break;	
			}

			return script;
		}
	}
}
