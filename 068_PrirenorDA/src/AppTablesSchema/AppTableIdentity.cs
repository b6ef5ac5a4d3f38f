namespace Prirenor.DA.AppTablesSchema
{
	/// <summary>
	/// Pairs a table name with its identity column so RunInsertIdentity can read the generated key.
	/// </summary>
	public class AppTableIdentity
	{
		private string _table;
		private string _columnName;

		public string Table
		{
			get { return _table; }
		}
		public string ColumnName
		{
			get { return _columnName; }
		}

		public AppTableIdentity(string table, string columnName)
		{
			_table = table;
			_columnName = columnName;
		}
	}
}
