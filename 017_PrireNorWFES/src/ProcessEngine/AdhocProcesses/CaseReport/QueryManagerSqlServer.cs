/*
 * Pages the report query for SQL Server, numbering rows with ROW_NUMBER over the order clause and
 * keeping rowFrom through rowTo inclusive.
 */
namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
	class QueryManagerSqlServer : AbstractQueryManager
	{
		protected override string GetSql(int rowFrom, int rowTo)
		{
			return string.Format("SELECT * FROM (SELECT *, ROW_NUMBER() OVER ({0}) AS RowNum FROM ({1}) ResultTable) AS result where RowNum >= {2} and RowNum <= {3}", OrderSentence, Select, rowFrom, rowTo);
		}
	}
}
