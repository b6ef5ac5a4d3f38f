/*
 * Pages the report query for Oracle, numbering rows with ROW_NUMBER over the order clause and
 * keeping rowFrom through rowTo inclusive.
 */
namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
	class QueryManagerOracle : AbstractQueryManager
	{
		protected override string GetSql(int rowFrom, int rowTo)
		{
			return string.Format("SELECT * FROM (SELECT ResultTable.*, ROW_NUMBER() OVER ({0}) AS Rn FROM ({1}) ResultTable) where Rn >= {2} and Rn <= {3}", OrderSentence, Select, rowFrom, rowTo);
		}
	}
}
