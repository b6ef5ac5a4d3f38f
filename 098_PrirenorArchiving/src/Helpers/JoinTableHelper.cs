/*
 * Describes the tables and columns that DataSetHelper joins. TableInfo and ColumnInfo pair a name
 * with an alias that falls back to the name when none is given. JoinTableInfo adds the selected
 * columns, a row filter and an optional data provider. For child tables it also holds the related
 * table and column pair to join on, plus the outer-join flag. Its constructor is protected, so
 * instances come from the static factories. Every child overload forwards to the ten-argument one,
 * which defaults to no provider and an inner join.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;


namespace Prirenor.Archiving.Helpers
{
	public sealed class TableInfo
	{
		public string TableName;
		public string Alias;

		public TableInfo(string tableName)
		{
			TableName = tableName;
			Alias = tableName;
		}

		public TableInfo(string tableName, string alias)
		{
			TableName = tableName;
			Alias = !string.IsNullOrEmpty(alias) ? alias : tableName;
		}
	}

	public sealed class ColumnInfo
	{
		public string ColumnName;
		public string Alias;

		public ColumnInfo(string columnName)
		{
			ColumnName = columnName;
			Alias = columnName;
		}

		public ColumnInfo(string columnName, string alias)
		{
			ColumnName = columnName;
			Alias = !string.IsNullOrEmpty(alias) ? alias : columnName;
		}
	}

	public class JoinTableInfo
	{
		public TableInfo Table;
		/// <summary>
		/// A "*" entry selects every column; DataSetHelper matches these names without case.
		/// </summary>
		public ColumnInfo[] SelectColumns;
		/// <summary>
		/// A null or empty filter is treated as matching all rows.
		/// </summary>
		public string WhereExpression;

		/// <summary>
		/// This table's column, compared with RelatedJoinColumn of RelatedJoinTable; only the child
		/// factories set these three fields.
		/// </summary>
		public string JoinColumn;

		/// <summary>
		/// Compared by reference, so a child must point at the same instance that is passed in as
		/// parent or as another child.
		/// </summary>
		public JoinTableInfo RelatedJoinTable;
		public string RelatedJoinColumn;

		/// <summary>
		/// Set only by the ten-argument child factory and read through IsOuterJoin.
		/// </summary>
		protected bool _isOuterJoin;
		/// <summary>
		/// When set, rows are read by a query through this provider instead of from the DataSet.
		/// </summary>
		public IDataProvider DataProvider;

		protected JoinTableInfo()
		{
		}

		public bool IsExternalTable
		{
			get
			{
				return DataProvider != null;
			}
		}

		public bool IsOuterJoin
		{
			get { return _isOuterJoin; }
		}

		#region parent static methods

		/// <summary>
		/// Parent without aliases: the table and column aliases equal their names, and null column
		/// names give an empty array.
		/// </summary>
		public static JoinTableInfo CreateParentTableInfo(string tableName, string[] selectColumnNames, string whereExpression)
		{
			var result = new JoinTableInfo();

			result.Table = new TableInfo(tableName);
			result.WhereExpression = whereExpression;

			if (selectColumnNames != null)
			{
				result.SelectColumns = new ColumnInfo[selectColumnNames.Length];

				int i = 0;
				foreach (string colName in selectColumnNames)
				{
					result.SelectColumns[i++] = new ColumnInfo(colName);
				}
			}
			else
			{
				result.SelectColumns = new ColumnInfo[0];
			}



			return result;
		}

		/// <summary>
		/// aliasSelectColumnNames is read at the same index as selectColumnNames, so when column
		/// names are given it must be non-null and at least as long. Null or empty entries fall
		/// back to the column name.
		/// </summary>
		public static JoinTableInfo CreateParentTableInfo(string tableName, string aliasTableName, string[] selectColumnNames, string[] aliasSelectColumnNames, string whereExpression)
		{
			var result = new JoinTableInfo();

			result.Table = new TableInfo(tableName, aliasTableName);
			result.WhereExpression = whereExpression;

			if (selectColumnNames != null)
			{
				result.SelectColumns = new ColumnInfo[selectColumnNames.Length];

				int i = 0;
				foreach (string colName in selectColumnNames)
				{
					result.SelectColumns[i] = new ColumnInfo(colName, aliasSelectColumnNames[i]);

					i++;
				}
			}
			else
			{
				result.SelectColumns = new ColumnInfo[0];
			}

			return result;
		}

		#endregion

		#region child static methods

		/// <summary>
		/// Overloads without aliases pass null for them; those without a provider or an outer-join
		/// flag pass null and false.
		/// </summary>
		public static JoinTableInfo CreateChildTableInfo(string tableName, string[] selectColumnNames, string whereExpression, string joinColumn, JoinTableInfo relatedJoinTable, string relatedJoinColumn)
		{
			return CreateChildTableInfo(tableName, null, selectColumnNames, null, whereExpression, joinColumn, relatedJoinTable, relatedJoinColumn, null, false);
		}

		public static JoinTableInfo CreateChildTableInfo(string tableName, string[] selectColumnNames, string whereExpression, string joinColumn, JoinTableInfo relatedJoinTable, string relatedJoinColumn, IDataProvider dataProvider)
		{
			return CreateChildTableInfo(tableName, null, selectColumnNames, null, whereExpression, joinColumn, relatedJoinTable, relatedJoinColumn, dataProvider, false);
		}

		public static JoinTableInfo CreateChildTableInfo(string tableName, string[] selectColumnNames, string whereExpression, string joinColumn, JoinTableInfo relatedJoinTable, string relatedJoinColumn, IDataProvider dataProvider, bool outerJoin)
		{
			return CreateChildTableInfo(tableName, null, selectColumnNames, null, whereExpression, joinColumn, relatedJoinTable, relatedJoinColumn, dataProvider, outerJoin);
		}

		public static JoinTableInfo CreateChildTableInfo(string tableName, string aliasTableName, string[] selectColumnNames, string[] aliasSelectColumnNames, string whereExpression, string joinColumn, JoinTableInfo relatedJoinTable, string relatedJoinColumn)
		{
			return CreateChildTableInfo(tableName, aliasTableName, selectColumnNames, aliasSelectColumnNames, whereExpression, joinColumn, relatedJoinTable, relatedJoinColumn, null, false);
		}

		public static JoinTableInfo CreateChildTableInfo(string tableName, string aliasTableName, string[] selectColumnNames, string[] aliasSelectColumnNames, string whereExpression, string joinColumn, JoinTableInfo relatedJoinTable, string relatedJoinColumn, IDataProvider dataProvider)
		{
			return CreateChildTableInfo(tableName, aliasTableName, selectColumnNames, aliasSelectColumnNames, whereExpression, joinColumn, relatedJoinTable, relatedJoinColumn, dataProvider, false);
		}

		public static JoinTableInfo CreateChildTableInfo(string tableName, string aliasTableName, string[] selectColumnNames, string[] aliasSelectColumnNames, string whereExpression, string joinColumn, JoinTableInfo relatedJoinTable, string relatedJoinColumn, bool outerJoin)
		{
			return CreateChildTableInfo(tableName, aliasTableName, selectColumnNames, aliasSelectColumnNames, whereExpression, joinColumn, relatedJoinTable, relatedJoinColumn, null, outerJoin);
		}

		public static JoinTableInfo CreateChildTableInfo(string tableName, string aliasTableName, string[] selectColumnNames, string[] aliasSelectColumnNames, string whereExpression, string joinColumn, JoinTableInfo relatedJoinTable, string relatedJoinColumn, IDataProvider dataProvider, bool outerJoin)
		{
			var result = new JoinTableInfo();

			result.Table = new TableInfo(tableName, aliasTableName);
			result.WhereExpression = whereExpression;

			if (selectColumnNames != null)
			{
				result.SelectColumns = new ColumnInfo[selectColumnNames.Length];

				int i = 0;
				foreach (string colName in selectColumnNames)
				{
					// Unlike the parent overload, this accepts a null or shorter alias array;
					// columns past its end use their own name.
					if (aliasSelectColumnNames != null && aliasSelectColumnNames.Length > i)
					{
						result.SelectColumns[i] = new ColumnInfo(colName, aliasSelectColumnNames[i]);
					}
					else
					{
						result.SelectColumns[i] = new ColumnInfo(colName);
					}

					i++;
				}
			}
			else
			{
				result.SelectColumns = new ColumnInfo[0];
			}

			result.JoinColumn = joinColumn;

			result.RelatedJoinTable = relatedJoinTable;
			result.RelatedJoinColumn = relatedJoinColumn;

			result._isOuterJoin = outerJoin;

			result.DataProvider = dataProvider;

			return result;
		}



		#endregion
	}
}
