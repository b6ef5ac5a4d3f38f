/*
 * Joins a parent table with child tables in memory and returns one flat DataTable. Rows for each
 * table come from the DataSet given to the constructor, filtered with DataTable.Select. When the
 * table has a DataProvider, they come from a SQL query instead. Every column is first renamed to
 * tableAlias_column and tagged in ExtendedProperties with its requested aliases and an
 * OutputColumn flag. Child rows are then matched to result rows through a DataView sorted on the
 * join column. Finally, untagged columns are dropped, kept columns are renamed to their aliases,
 * and the table is sorted if a sort order is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.MD.PersistenceServices;

namespace Prirenor.Archiving.Helpers
{
	public class DataSetHelper
	{
		#region Privates

		/// <summary>
		/// Names of the columns to fetch for one table. IncludeAll is set when "*" was selected;
		/// every column is then fetched, and Columns holds only the explicit names.
		/// </summary>
		private class QueryColumnList
		{
			public bool IncludeAll;
			public List<string> Columns = new List<string>();

			internal bool Contains(string column)
			{
				return Columns.Contains(column, StringComparer.InvariantCultureIgnoreCase);
			}

			/// <summary>
			/// Adds a column that is needed only for joining. It is skipped under IncludeAll
			/// because every column is fetched anyway.
			/// </summary>
			internal void AddReference(string column)
			{
				if (!IncludeAll)
				{
					Columns.Add(column);
				}
			}
		}

		/// <summary>
		/// Pairs a kept column with an extra alias column, whose values are copied from it once all
		/// rows are built.
		/// </summary>
		class ColumnCopyInfo
		{
			public DataColumn baseColumn;
			public DataColumn destColumn;

			public ColumnCopyInfo(DataColumn src, DataColumn dest)
			{
				baseColumn = src;
				destColumn = dest;
			}
		}

		#endregion

		#region Fields

		private readonly DataSet _baseDataSet;

		private const int MAX_ROWS_DIRECT = 100;

		#endregion

		#region Constructor

		public DataSetHelper(DataSet baseDataSet)
		{
			_baseDataSet = baseDataSet;
		}

		#endregion
		#region Public methods

		public DataTable GetRowsByCriteriaInnerJoinParentChild(JoinTableInfo parentTable, IEnumerable<JoinTableInfo> joinChildrenTables, string sAliasTableName)
		{
			return GetRowsByCriteriaInnerJoinParentChild(parentTable, joinChildrenTables, sAliasTableName, null);
		}

		/// <summary>
		/// Parent rows form the initial result, and each child in turn adds its columns and joins
		/// its rows into it. A child whose RelatedJoinTable is another child must therefore come
		/// after that child in joinChildrenTables, since its related column must already be in
		/// results.
		/// </summary>
		public DataTable GetRowsByCriteriaInnerJoinParentChild(JoinTableInfo parentTable, IEnumerable<JoinTableInfo> joinChildrenTables, string sAliasTableName, string sSortOrder)
		{
			var parentColumns = CreateQueryColumnList(parentTable);

			// (1=1) matches every row, so the " and (...)" clauses below can always be appended.
			// For example, one inner-joined child on idCase gives "(1=1) and (idCase is not
			// null)".
			string where = string.IsNullOrEmpty(parentTable.WhereExpression) ? "(1=1)" : parentTable.WhereExpression;

			//Look for parent column into child join tables
			foreach (var childTable in joinChildrenTables)
			{
				// Reference comparison: a child joining this parent makes the parent fetch the
				// related column even if it was not selected. An inner join also drops parent rows
				// where that column is null.
				if (childTable.RelatedJoinTable == parentTable)
				{
					var column = childTable.RelatedJoinColumn;

					if (!parentColumns.Contains(column))
					{
						parentColumns.AddReference(column);
					}

					//Is outer join?  -- Save as a filter
					if (!childTable.IsOuterJoin)
					{
						where = string.Format("{0} and ({1} is not null)", where, column);
					}
				}
			}

			//We have to add parent's columns and also columns in RelatedJoinTable
			var results = parentTable.IsExternalTable ?
				GetRowsByCriteria(parentTable.DataProvider, parentTable.Table.TableName, parentColumns, where, sAliasTableName) :
				GetRowsByCriteria(parentTable.Table.TableName, parentColumns, where, sAliasTableName);

			foreach (DataColumn column in results.Columns)
			{
				var foundColumns = FindColumn(parentTable, column);

				// The table-alias prefix keeps names unique once child columns share the table,
				// and it is the name the row matching below looks up.
				string newName = parentTable.Table.Alias + "_" + column.ColumnName;

				// Aliases are taken before the rename, so under IncludeAll the column's own
				// unprefixed name is added. A column fetched only for joining gets no aliases and
				// hence no OutputColumn flag, so it is removed at the end.
				List<string> columnAliases = SetColumnAliases(column, parentColumns, foundColumns);

				column.ColumnName = newName;

				column.ExtendedProperties.Add("Alias", columnAliases);

				if (parentColumns.IncludeAll || columnAliases.Count > 0)
				{
					//Only output selected columns
					column.ExtendedProperties.Add("OutputColumn", true);
				}
			}

			foreach (JoinTableInfo childJoinInfo in joinChildrenTables)
			{
				// Same steps as for the parent: fetch the columns this child's own children join
				// on, and filter out nulls for their inner joins.
				var columnList = CreateQueryColumnList(childJoinInfo);
				string where2 = string.IsNullOrEmpty(childJoinInfo.WhereExpression) ? "(1=1)" : childJoinInfo.WhereExpression;

				//Look for parent column into child join tables
				foreach (var childTable in joinChildrenTables)
				{
					if (childTable.RelatedJoinTable == childJoinInfo)
					{
						var column = childTable.RelatedJoinColumn;

						if (!columnList.Contains(column))
						{
							columnList.AddReference(column);
						}

						//Is outer join?  -- Save as a filter
						if (!childTable.IsOuterJoin)
						{
							where2 = string.Format("{0} and ({1} is not null)", where2, column);
						}
					}
				}

				// The child's own join column is always fetched so that its rows can be matched.
				if (!columnList.Contains(childJoinInfo.JoinColumn))
				{
					columnList.AddReference(childJoinInfo.JoinColumn);
				}

				//Is outer join? 
				if (!childJoinInfo.IsOuterJoin)
				{
					where2 = string.Format("{0} and ({1} is not null)", where2, childJoinInfo.JoinColumn);
				}

				var childResults = childJoinInfo.IsExternalTable ?
					GetRowsByCriteria(childJoinInfo.DataProvider, childJoinInfo.Table.TableName, columnList, where2, childJoinInfo.Table.Alias) :
					GetRowsByCriteria(childJoinInfo.Table.TableName, columnList, where2, childJoinInfo.Table.Alias);

				//Copy column to results
				foreach (DataColumn column in childResults.Columns)
				{
					var foundColumns = FindColumn(childJoinInfo, column);

					string newName = childJoinInfo.Table.Alias + "_" + column.ColumnName;

					List<string> columnAliases = SetColumnAliases(column, columnList, foundColumns);

					column.ColumnName = newName;

					column.ExtendedProperties.Add("Alias", columnAliases);

					// results gets a new, empty column with the same prefixed name; the matching
					// loop below fills its values row by row.
					var copyColumn = new DataColumn(column.ColumnName, column.DataType);
					copyColumn.ExtendedProperties.Add("Alias", columnAliases);

					if (columnList.IncludeAll || columnAliases.Count > 0)
					{
						//Only output selected columns
						copyColumn.ExtendedProperties.Add("OutputColumn", true);
					}

					results.Columns.Add(copyColumn);
				}

				//Work using dataview
				var data = new DataView(childResults, null, childJoinInfo.Table.Alias + "_" + childJoinInfo.JoinColumn, DataViewRowState.CurrentRows);
				List<DataRow> rowsToDelete = new List<DataRow>();

				//We have to copy some values
				var rows = new DataRow[results.Rows.Count];
				results.Rows.CopyTo(rows, 0);
				foreach (var originalRow in rows)
				{
					// The key is the value in the column named by the related table's alias plus
					// RelatedJoinColumn, which must already exist in results.
					DataRowView[] matchedRows = data.FindRows(originalRow[childJoinInfo.RelatedJoinTable.Table.Alias + "_" + childJoinInfo.RelatedJoinColumn]);

					if (matchedRows != null && matchedRows.Length > 0)
					{
						int count = 0;
						foreach (var matchedRow in matchedRows)
						{
							// The first match fills the existing row, and each further match
							// appends a copy of it and overwrites the child columns. A parent row
							// with three matching child rows thus becomes three rows.
							var row = count++ > 0 ?
								results.Rows.Add(originalRow.ItemArray) :
								originalRow;

							row.BeginEdit();

							foreach (DataColumn dataColumn in childResults.Columns)
							{
								row[dataColumn.ColumnName] = matchedRow[dataColumn.ColumnName];
							}

							row.EndEdit();
						}
					}
					else if (!childJoinInfo.IsOuterJoin)
					{
						//Remove rows
						rowsToDelete.Add(originalRow);
					}
				}

				//Remove unmatched rows
				foreach (var rowToDelete in rowsToDelete)
				{
					results.Rows.Remove(rowToDelete);
				}

			}

			//Remove columns with alias are selected
			var columnCopyQueue = new List<ColumnCopyInfo>();
			// Columns are copied to an array because the loop removes and adds columns. A kept
			// column is renamed to its first alias, and each further alias gets a new column. For
			// example, a column selected as A and B becomes column A plus a copy named B.
			DataColumn[] columns = new DataColumn[results.Columns.Count];
			results.Columns.CopyTo(columns, 0);
			foreach (var column in columns)
			{
				if (!column.ExtendedProperties.Contains("OutputColumn")) results.Columns.Remove(column);

				if (column.ExtendedProperties.Contains("Alias"))
				{
					List<string> aliases = column.ExtendedProperties["Alias"] as List<string>;

					int count = 0;
					foreach (string alias in aliases)
					{
						if (count++ == 0) column.ColumnName = alias;
						else
						{
							var newColumn = results.Columns.Add(alias, column.DataType);
							columnCopyQueue.Add(new ColumnCopyInfo(column, newColumn));
						}
					}
				}
			}

			// Fills the extra alias columns now that every row exists.
			if (columnCopyQueue.Count > 0)
			{
				foreach (DataRow dr in results.Rows)
				{
					foreach (var copy in columnCopyQueue)
					{
						dr[copy.destColumn] = dr[copy.baseColumn];
					}
				}
			}

			if (!String.IsNullOrEmpty(sSortOrder))
			{
				// Sorting goes through a DataView and ToTable, which returns a new table.
				results = new DataView(results, null, sSortOrder, DataViewRowState.CurrentRows).ToTable();
			}

			// Marks every row as unchanged before returning.
			results.AcceptChanges();

			return results;
		}

		#endregion

		#region Helpers
		/// <summary>
		/// A "*" entry, compared after trimming and without case, turns on IncludeAll, and every
		/// other entry goes into the explicit list. An empty SelectColumns therefore fetches only
		/// the join reference columns.
		/// </summary>
		private static QueryColumnList CreateQueryColumnList(JoinTableInfo joinTable)
		{
			var result = new QueryColumnList();

			var columNames = new List<string>();

			foreach (var column in joinTable.SelectColumns)
			{
				if (String.Compare(column.ColumnName.Trim(), "*", true) == 0)
				{
					result.IncludeAll = true;
				}
				else
				{
					columNames.Add(column.ColumnName);
				}
			}

			result.Columns = columNames;

			return result;
		}

		/// <summary>
		/// Returns every select entry whose name matches without case. There is more than one when
		/// the same column is selected under several aliases.
		/// </summary>
		private static List<ColumnInfo> FindColumn(JoinTableInfo joinTable, DataColumn columnToLookFor)
		{
			var source = new List<ColumnInfo>(joinTable.SelectColumns);
			var coincidences = new List<ColumnInfo>();

			foreach (var column in source)
			{
				if (String.Compare(column.ColumnName, columnToLookFor.ColumnName, true) == 0)
				{
					coincidences.Add(column);
				}
			}
			return coincidences;
		}

		/// <summary>
		/// Collects the alias of each matching entry and, under IncludeAll, the column's own name,
		/// so with "*" every fetched column is output.
		/// </summary>
		private static List<string> SetColumnAliases(DataColumn resultColumn, QueryColumnList columnList, List<ColumnInfo> foundColumns)
		{
			var results = new List<string>();

			foreach (var column in foundColumns)
			{
				results.Add(column.Alias);
			}

			//Add all columns with all names
			if (columnList.IncludeAll)
			{
				results.Add(resultColumn.ColumnName);
			}

			return results;
		}

		/// <summary>
		/// Reads the DataSet table named sTableName and applies sWhere through DataTable.Select,
		/// throwing when the table or a requested column is missing. With explicit columns the
		/// result holds just those columns in list order; with IncludeAll it clones the whole
		/// schema. The result table is named sAliasTableName.
		/// </summary>
		private DataTable GetRowsByCriteria(string sTableName, QueryColumnList selectColumnNames, string sWhere, string sAliasTableName)
		{
			DataTable dataTable = null, dataTableSource = null;

			try
			{
				dataTable = _baseDataSet.Tables[sTableName];
				dataTableSource = _baseDataSet.Tables[sTableName];

				if (dataTableSource == null)
				{
					throw new Exception(string.Format("Table {0} doesn't exists in DataSet source.", sTableName));
				}

				if (!selectColumnNames.IncludeAll)
				{
					dataTable = new DataTable(sAliasTableName);

					string[] avColumns = selectColumnNames.Columns.ToArray();

					DataColumn dataColumnSource, dataColumn;

					DataColumn[] sourceColumns = new DataColumn[avColumns.Length];
					DataColumn[] destColumns = new DataColumn[avColumns.Length];

					for (int i = 0; i < avColumns.Length; i++)
					{
						string colName = avColumns[i];

						dataColumnSource = dataTableSource.Columns[colName];

						if (dataColumnSource == null)
						{
							throw new Exception(string.Format("Column {0}.{1} doesn't exists in DataSet source.", sTableName, colName));
						}

						dataColumn = dataTable.Columns.Add(colName, dataColumnSource.DataType);

						sourceColumns[i] = dataColumnSource;
						destColumns[i] = dataColumn;
					}

					var filteredRows = dataTableSource.Select(sWhere);

					foreach (DataRow dataRowSource in filteredRows)
					{
						DataRow dataRow = dataTable.NewRow();

						for (int i = 0; i < avColumns.Length; i++)
						{
							dataRow[destColumns[i]] = dataRowSource[sourceColumns[i]];
						}

						dataTable.Rows.Add(dataRow);
					}
				}
				else
				{
					dataTable = dataTableSource.Clone();
					dataTable.TableName = sAliasTableName;

					var filteredRows = dataTableSource.Select(sWhere);

					foreach (DataRow dataRowSource in filteredRows)
					{
						dataTable.Rows.Add(dataRowSource.ItemArray);
					}
				}

				return dataTable;
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				if (dataTable != null)
				{
					dataTable.Dispose();
				}

				if (dataTableSource != null)
				{
					dataTableSource.Dispose();
				}
			}
		}

		/// <summary>
		/// Builds the query text from the column list (or "*"), the table name and the filter. It
		/// returns the table named sAliasTableName from the provider's result.
		/// </summary>
		private DataTable GetRowsByCriteria(IDataProvider dataProvider, string sTableName, QueryColumnList selectColumnNames, string sWhere, string sAliasTableName)
		{
			var columnStr = selectColumnNames.IncludeAll ? "*" : String.Join(", ", selectColumnNames.Columns.ToArray());

			string query = "select " + columnStr + " from " + sTableName + " where " + sWhere;

			return dataProvider.RunQuery(query, sAliasTableName).Tables[sAliasTableName];
		}
		#endregion
	}
}
