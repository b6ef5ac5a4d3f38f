/*
 * Builds SQL Server queries that return the schema of a named table or view. The name is placed in
 * a quoted literal, with null treated as empty and single quotes doubled, so a'b becomes 'a''b'.
 */
namespace Prirenor.DataStore.Extract
{
	public abstract class SchemaHelper
	{
		public static string GetSchemaFromTable(string databaseName, string tableName)
		{
			return "SELECT t.table_schema " +
			       "FROM   " + databaseName + ".information_schema.tables t " +
			       "WHERE  t.table_name = '" + (tableName ?? string.Empty).Replace("'", "''") + "' ";
		}

		public static string GetSchemaFromView(string viewName)
		{
			return
				"SELECT Schema_name(schema_id) AS SchemaName " +
				"FROM   sys.objects " +
				"WHERE  name = '" + (viewName ?? string.Empty).Replace("'", "''") + "' ";
		}
	}
}
