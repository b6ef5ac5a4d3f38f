using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.Defs.QueryEngine;
using PrireNor.WFES.Query.Facade;
using Prirenor.DA.Defs;
using Prirenor.Settings;

namespace PrireNor.WFES.Query
{
	/// <summary>
	/// Results Generator
	/// </summary>
	public class QueryResultsHandler
	{
		/// <summary>
		/// Rows already built by CalculateCurrentPage, kept in row order so index i always holds
		/// row i of the table; only grows by appending the next missing index.
		/// </summary>
		private readonly List<List<object>> _loadedRows = new List<List<object>>();

		/// <summary>
		/// Data used to retrieve the rows
		/// </summary>
		protected DataTable _dataTable;

		/// <summary>
		/// Page Size Used to display items
		/// </summary>
		private int _pageSize;

		/// <summary>
		/// Initializes a new instance of the <see cref="QueryResultsHandler" /> class.
		/// </summary>
		/// <param name="ds">The dataset that contains all results</param>
		/// <param name="wiquery">The WIQuery.</param>
		protected QueryResultsHandler(DataSet ds, IQueryOutputResults wiquery)
		{
			// This constructor never calls InitHandler, so a derived class must set the page size,
			// count and columns itself.
			ResolveDataSet(ds.Tables.Count > 0 ? ds.Tables[0] : null);
			WIQuery = wiquery;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QueryResultsHandler" /> class.
		/// </summary>
		/// <param name="ds">The dataset that contains all results</param>
		/// <param name="wiquery">The WIQuery.</param>
		/// <param name="pageSize">Size of the page.</param>
		/// <param name="columnsMetadata">The columns metadata.</param>
		public QueryResultsHandler(DataSet ds, IQueryOutputResults wiquery, int? pageSize, List<QueryColumnResultMetadata> columnsMetadata = null) : this (ds.Tables.Count > 0 ? ds.Tables[0] : null, wiquery, pageSize, columnsMetadata)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="QueryResultsHandler" /> class.
		/// </summary>
		/// <param name="dt">The dataset that contains all results</param>
		/// <param name="wiquery">The WIQuery.</param>
		/// <param name="columnsMetadata">The columns metadata.</param>
		/// <param name="pageSize">Size of the page.</param>
		public QueryResultsHandler(DataTable dt, IQueryOutputResults wiquery, int? pageSize, List<QueryColumnResultMetadata> columnsMetadata = null)
		{
			ResolveDataSet(dt);
			WIQuery = wiquery;
			InitHandler(pageSize, columnsMetadata);
		}
		#region Properties

		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		/// <value>The data.</value>
		[Obsolete("Data is deprecated, please use GetCurrentPageData() instead.")]
		public DataSet Data { get; set; }

		/// <summary>
		/// Gets the WIQuery
		/// </summary>
		/// <value>The WIQuery.</value>
		public IQueryOutputResults WIQuery { get; protected set; }

		/// <summary>
		/// Gets the max pages to retrieve
		/// </summary>
		/// <value>The max pages.</value>
		public int MaxPages { get; private set; }

		/// <summary>
		/// Gets the count rows returned by the query
		/// </summary>
		/// <value>The count.</value>
		public int Count { get; private set; }

		/// <summary>
		/// Gets or sets the current page number.
		/// </summary>
		/// <value>The current page number.</value>
		public double CurrentPageNumber { get; set; }

		/// <summary>
		/// Gets or sets the queries columns.
		/// </summary>
		/// <value>The queries columns.</value>
		public List<QueryColumnResultMetadata> QueryColumns { get; protected set; }

		/// <summary>
		/// Gets or sets the filters to be applied to the QE output.
		/// </summary>
		/// <value>The filters.</value>
		public List<FilterVO> Filters { get; set; }

		/// <summary>
		/// Gets or sets the max number of records kept for applying filters.
		/// </summary>
		/// <value>
		/// The max number of records for filters.
		/// </value>
		public int MaxRecordsForFilters { get; set; }

		#endregion

		#region Virtual Methods

		/// <summary>
		/// Initializes the handler.
		/// </summary>
		/// <param name="pageSize">Size of the page.</param>
		/// <param name="columns">The columns.</param>
		protected void InitHandler(int? pageSize, List<QueryColumnResultMetadata> columns)
		{
			CurrentPageNumber = 0;

			#pragma warning disable 612,618
				// A result with three tables carries the task aggregate in the second one, so that
				// table is paged instead of the first.
				if (Data.Tables.Count == 3)
				{
					_dataTable = Data.Tables[1]; // With Table For Task Aggregate
				}
				else
				{
					_dataTable = Data.Tables[0];
				}
			#pragma warning restore 612,618

			SetCountRows();
			QueryColumns = lstColumnsOutput(columns);
			// With no page size the whole result is one page (or 20 when empty); zero or negative
			// sizes become 1 so CalculateMaxPages never divides by zero. Example: Count 45, no
			// size gives a page size of 45 and one page.
			_pageSize = !pageSize.HasValue ? (Count != 0 ? Count : 20) : (pageSize.Value <= 0 ? 1 : pageSize.Value);
			MaxPages = CalculateMaxPages();
		}

        private void SetCountRows()
        {
            // With the setting on, the total the engine reports is ignored and only rows actually
            // loaded are counted.
            var disableQeCasesPagination = CSettingsFactory.GetBoolean("PRF_DisableQECasesPagination", false);
            if (disableQeCasesPagination)
            {
                Count = _dataTable.Rows.Count;
                return;
            }

            // TotalRows means the engine already paged the rows, so Count is the full total while
            // the table holds one page.
            if (_dataTable.ExtendedProperties.ContainsKey("TotalRows"))
            {
                Count = Convert.ToInt32((_dataTable.ExtendedProperties["TotalRows"]));
            }
            else
            {
                Count = _dataTable.Rows.Count;
            }
        }

		/// <summary>
		/// Gets the row data.
		/// </summary>
		/// <returns>The row data list.</returns>
		/// <param name="tableRow">The table row.</param>
		protected List<object> GetRowData(DataRow tableRow)
		{
			var rowData = new List<object>();
			for (var i = 0; i < QueryColumns.Count; i++)
			{
				var queryColumn = QueryColumns[i];
				// Columns with an output order below 1 are hidden and take no slot, so row values
				// line up with the visible columns only.
				if (queryColumn.OutputOrder >= 1)
				{
					object data = null;

					data = AddTaskRowData(tableRow, queryColumn.ColumnName);

					// Processing late binding flag

					if (queryColumn.LateBinding)
					{
						// The conversion still runs, so a row whose idCase is missing or not
						// numeric throws here; the value itself is discarded and late-bound
						// columns always show null.
						Convert.ToInt32(tableRow["idCase"]);
						data = null;
					}

					rowData.Add(data);
				}
			}

			return rowData;
		}

		/// <summary>
		/// Get specific row in data grid
		/// </summary>
		/// <returns>List of objects</returns>
		/// <param name="row">The row.</param>
		protected virtual List<object> GetRowData(int row)
		{
			var tableRow = _dataTable.Rows[row];
			return GetRowData(tableRow);
		}

		/// <summary>
		/// Add column with task in output columns table 
		/// </summary>
		/// <param name="rowColumn">The row column.</param>
		protected void AddColumnsTaskTable(List<QueryColumnResultMetadata> rowColumn)
		{
#pragma warning disable 612,618
			if (Data.Tables.Contains("TaskTable"))
#pragma warning restore 612,618
			{
#pragma warning disable 612,618
				foreach (DataColumn dataColumn in Data.Tables["TaskTable"].Columns)
#pragma warning restore 612,618
				{
					var xpathObject = dataColumn.ExtendedProperties["ATTRIBPATH"];
					var outputOrderObject = dataColumn.ExtendedProperties["OUTPUTORDER"];
					var columnHeaderObject = dataColumn.ExtendedProperties["COLUMNHEADER"];
					var displayNameString = columnHeaderObject == null ?  string.Empty : columnHeaderObject.ToString();
					var xpathString = xpathObject == null ? dataColumn.ColumnName : xpathObject.ToString();
					var resultTask = new ResultColumnMetadata
					{
						ColumnName = dataColumn.ColumnName,
						Xpath = xpathString,
						DisplayName = displayNameString,
						DataType = GetDataType(dataColumn), 
					    OutputOrder = outputOrderObject == null ? 0 : (int.Parse(outputOrderObject.ToString()) > 0 ? int.Parse(outputOrderObject.ToString()) + 100 : 0) 
					};
				    if (resultTask.OutputOrder > 0)
				    {
				        rowColumn.Add(new QueryColumnResultMetadata(resultTask));
				    }
				}
			}
		}

		/// <summary>
		/// Gets the columns.
		/// </summary>
		/// <returns>List of string</returns>
		public List<string> Columns()
		{
			return QueryColumns.ConvertAll(c => c.Xpath);
		}

		/// <summary>
		/// Get data for one page
		/// </summary>
		/// <returns>list of list of object</returns>
		public List<List<object>> GetCurrentPageData()
		{
			var ret = new List<List<object>>();
			// Page numbers start at 1; 0 or anything past MaxPages gives an empty list.
			if (CurrentPageNumber > 0 && CurrentPageNumber <= MaxPages)
			{
				// A table carrying TotalRows already holds just the requested page, so all its
				// rows are returned instead of slicing by page number.
				ret = _dataTable.ExtendedProperties.ContainsKey("TotalRows") ? CalculateNewCurrentPage() : CalculateCurrentPage();
			}

			return ret;
		}

		/// <summary>
		/// Gets all output columns based on query column collecctions.
		/// </summary>
		/// <returns>
		/// List of Columns
		/// </returns>
		public virtual List<ResultColumnMetadata> GetAllOutputColumns()
		{
			// When QueryColumns is not set, they are built from the table's column properties on
			// every call.
			return new List<ResultColumnMetadata>(QueryColumns ?? ResolveQueryColumnsResultMetadata());
		}

		/// <summary>
		/// Adds the Task row data
		/// </summary>
		/// <returns>Task row data</returns>
		/// <param name="tableRow">The table row.</param>
		/// <param name="columnName">Column name.</param>
		private object AddTaskRowData(DataRow tableRow, string columnName)
		{
			object data = null;
			if (tableRow.Table.Columns.Contains(columnName))
			{
				data = tableRow[columnName];
			}
			else
			{
				// Columns missing from the row are looked up in the task table by case, so the
				// cell holds a list of values rather than a single value.
				var idCase = tableRow.Table.Columns.Contains("idCase") ? Convert.ToInt32(tableRow["idCase"]) : 0;
				data = CreateTask(idCase, columnName);
			}

			return data;
		}
		#endregion

		/// <summary>
		/// Resolves the table (creates one if needed).
		/// </summary>
		/// <param name="dt">The DT.</param>
		private void ResolveDataSet(DataTable dt)
		{
			// With no table, an empty one is wrapped in a new set so Data and its first table are
			// never null afterwards.
			if (dt == null)
			{
				Data = new DataSet();
				dt = new DataTable();
				Data.Tables.Add(dt);
				return;
			}

			// A table can belong to only one DataSet, so it is wrapped only when it has none;
			// otherwise its own set is used so sibling tables such as TaskTable stay reachable.
			if (dt.DataSet == null)
			{
				Data = new DataSet();
				Data.Tables.Add(dt);
				return;
			}

			Data = dt.DataSet;
		}

		/// <summary>
		/// Lists the columns output.
		/// </summary>
		/// <param name="queryColumns">The query columns.</param>
		/// <returns>The output columns.</returns>
		private List<QueryColumnResultMetadata> lstColumnsOutput(List<QueryColumnResultMetadata> queryColumns)
		{
			var rowColumn = new List<QueryColumnResultMetadata>();
			if (queryColumns == null)
			{
				rowColumn = ResolveQueryColumnsResultMetadata();
			}
			else
			{
				AddColumns(queryColumns, rowColumn);
				AddColumnsTaskTable(rowColumn);
				OderByOutputOrder(rowColumn);
			}

			return rowColumn;
		}

		/// <summary>
		/// Oders the by output order.
		/// </summary>
		/// <param name="rowColumn">The row column.</param>
		private void OderByOutputOrder(List<QueryColumnResultMetadata> rowColumn)
		{
			if (rowColumn != null)
			{
				var sortOutput = new SortByOutputOrder();
				rowColumn.Sort(sortOutput);
			}
		}

		/// <summary>
		/// Filters the GuidTask column, If GuidTask is null or empty, removes the row data from the DataTable
		/// </summary>
		/// <param name="Filter">The filter.</param>
		/// <param name="maxNumberOfCases">The max number of cases.</param>
		public void FilterGuidTask(Func<DataRow, bool> Filter, int maxNumberOfCases)
		{
			// Clone copies the schema only; the rows to keep are copied in below.
			var dtNew = _dataTable.Clone();
			var indexRow = 0;
#pragma warning disable 612,618
			// Rows come from the table being paged, the same one the schema was cloned from.
			foreach (DataRow dr in _dataTable.Rows)
#pragma warning restore 612,618
			{
				if (dr["GuidTask"] != null && !string.IsNullOrEmpty(dr["GuidTask"].ToString()))
				{
					if (Filter(dr))
					{
						dtNew.Rows.Add(dr.ItemArray);
						indexRow++;
					}

					// The limit counts only rows that pass the filter, and the check runs only for
					// rows with a GuidTask, so a limit of 0 or less still keeps the first match.
					if (indexRow >= maxNumberOfCases)
					{
						break;
					}
				}
			}

			_dataTable = dtNew;
			_loadedRows.Clear();
			// Count is recomputed after filtering, but MaxPages keeps the value worked out at
			// construction.
			SetCountRows();
		}

		/// <summary>
		/// Adds the columns.
		/// </summary>
		/// <param name="queryColumns">The query columns.</param>
		/// <param name="rowColumn">The row column.</param>
		private void AddColumns(List<QueryColumnResultMetadata> queryColumns, List<QueryColumnResultMetadata> rowColumn)
		{
			for (var i = 0; i < queryColumns.Count; i++)
			{
				if (queryColumns[i].OutputOrder >= 1)
				{
					rowColumn.Add(queryColumns[i]);
				}
			}
		}

		/// <summary>
		/// Resolves/builds the query columns result metadata from the table.
		/// </summary>
		private List<QueryColumnResultMetadata> ResolveQueryColumnsResultMetadata()
		{
			var result = new List<QueryColumnResultMetadata>();
			if (_dataTable != null)
			{
				foreach (DataColumn col in _dataTable.Columns)
				{
					var resultColumn = BuildResultColumnMetadata(col);
					if (resultColumn.OutputOrder > 0)
					{
						result.Add(new QueryColumnResultMetadata(resultColumn));
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Builds a <see cref="ResultColumnMetadata" /> for the given column.
		/// </summary>
		/// <param name="col">The col.</param>
		/// <returns>The column metadata.</returns>
		protected ResultColumnMetadata BuildResultColumnMetadata(DataColumn col)
		{
			var xpathObject = col.ExtendedProperties["ATTRIBPATH"];
			var outputOrderObject = col.ExtendedProperties["OUTPUTORDER"];

			var xpathString = xpathObject == null ? col.ColumnName : xpathObject.ToString();
			var outputOrder = 0;

			if (outputOrderObject != null)
			{
				if (int.TryParse(outputOrderObject.ToString(), out outputOrder))
				{
					if (outputOrder > 0)
					{
						// Same +100 shift as task table columns; unparsable or non-positive orders
						// stay 0 and the column is left out.
						outputOrder += 100;
					}
				}
			}

			return new ResultColumnMetadata
			{
			    ColumnName = col.ColumnName,
			    Xpath = xpathString, 
				OutputOrder = outputOrder
			};
		}

		private int CalculateMaxPages()
		{
			// Rounds up. Example: 45 rows with page size 20 give 2 remaining 5, so 3 pages.
			var r = Count / _pageSize;
			if (Count % _pageSize > 0)
			{
				r++;
			}

			return r;
		}

		#region Calculate Current page

		/// <summary>
		/// Outputs rows in a For with increment 1
		/// </summary>
		/// <returns>The current page.</returns>
		private List<List<object>> CalculateCurrentPage()
		{
			// Page N covers rows (N-1)*size up to N*size, cut to the rows held. Example: page 3 of
			// size 20 over 45 rows gives 40 to 45.
			var initrows = (CurrentPageNumber - 1) * _pageSize;
			var endrows = CurrentPageNumber * _pageSize;
			if (endrows > _dataTable.Rows.Count)
			{
				endrows = _dataTable.Rows.Count;
			}

			var returnValues = new List<List<object>>();
			// The cache is used only when it already reaches past the page end; otherwise rows are
			// built again from the table.
			if (endrows < _loadedRows.Count)
			{
				for (var i = (int) initrows; i < endrows; i++)
				{
					returnValues.Add(_loadedRows[i]);
				}
			}
			else
			{
				for (var i = (int) initrows; i < endrows; i++)
				{
					if (i > _dataTable.Rows.Count)
					{
						break;
					}

					var rowData = GetRowData(i);
					returnValues.Add(rowData);
					// A row is cached only when it is the very next index, so pages read out of
					// order are not cached and the cache never has gaps.
					if (i == _loadedRows.Count)
					{
						_loadedRows.Add(rowData);
					}
				}
			}

			return returnValues;
		}

		/// <summary>
        /// Outputs all the rows
        /// </summary>
        /// <returns>List of current page data.</returns>
        private List<List<object>> CalculateNewCurrentPage()
		{
			var returnValues = new List<List<object>>();
			for (var i = 0; i < _dataTable.Rows.Count; i++)
			{
				var rowData = GetRowData(i);
				returnValues.Add(rowData);
			}

			return returnValues;
		}
		#endregion

		#region Create Task

		/// <summary>
		/// Creates the task.
		/// </summary>
		/// <returns>The task.</returns>
		/// <param name="idCase">Identifier case.</param>
		/// <param name="dataColumn">The data column.</param>
		private List<object> CreateTask(int idCase, string dataColumn)
		{
			var result = new List<object>();
			#pragma warning disable 612,618
			// Throws if the set has no TaskTable; callers reach this only for columns absent from
			// the main table.
			if (Data.Tables["TaskTable"].Columns.Contains("idCase"))
			#pragma warning restore 612,618
			{
				#pragma warning disable 612,618
				var dataView = new DataView(Data.Tables["TaskTable"]);
				#pragma warning restore 612,618
				// Distinct pairs of the column and idCase are taken first, so a value repeated for
				// one case is returned once.
				var filterValuesTask = dataView.ToTable(true, dataColumn, "idCase").Select("idCase =" + idCase);
				foreach (DataRow rowtask in filterValuesTask)
				{
					var values = rowtask.ItemArray;
					if (rowtask.ItemArray.Length != 0)
					{
						result.Add(values[0]);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the type of the data.
		/// </summary>
		/// <param name="dc">The dc.</param>
		/// <returns>The data type of the column</returns>
		private EDataType GetDataType(DataColumn dc)
		{
			var column = EDataType.Int;
			if (dc.ExtendedProperties["ATTRIBDATATYPE"] != null)
			{
				// An explicit type property wins and must name an EDataType member, or Enum.Parse
				// throws.
				column = (EDataType) Enum.Parse(typeof(EDataType), dc.ExtendedProperties["ATTRIBDATATYPE"].ToString());
			}
			else
			{
				// CLR types not listed keep the Int default.
				switch (dc.DataType.Name)
				{
					case "Boolean":
						column = EDataType.Boolean;
						break;
					case "Byte":
						column = EDataType.Binary;
						break;
					case "Char":
						column = EDataType.None;
						break;
					case "DateTime":
						column = EDataType.DateTime;
						break;
					case "Decimal":
						column = EDataType.Decimal;
						break;
					case "Double":
						column = EDataType.Decimal;
						break;
					case "Int16":
					case "Int32":
					case "Int64":
					case "SByte":
					case "Single":
					case "UInt16":
					case "UInt32":
					case "UInt64":
						column = EDataType.Int;
						break;
					case "String":
						column = EDataType.VarChar;
						break;
					case "TimeSpan":
						column = EDataType.DateTime;
						break;
				}
			}

			return column;
		}
		#endregion
	}

}
