using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using PrireNor.Defs;
using PrireNor.UI.Analysis.ExceptionManagement;
using System.Text.RegularExpressions;


namespace PrireNor.UI.Analysis.DataAnalyzer
{
	/// <summary>
	/// Groups the rows of a DataTable by chosen columns and fills one output row per group with
	/// first, last, count, sum, min, max or avg values.
	/// </summary>
	public class CDataTableAnalyzer 
	{
		public DataSet ds;
		
		private ArrayList m_FieldInfo;
		private string m_FieldList;
		

		// para el nuevo select
		private ArrayList GroupByFieldInfo;
		private string   GroupByFieldList;
		private ArrayList m_DateTimeFields;

		/// <summary>
		/// Both maps are filled together by ReplaceColumnsNames: original name to "colN", and
		/// "colN" back to the original name.
		/// </summary>
		private Hashtable m_ColumnNamesByColumn = null;
		private Hashtable m_ColumnNamesByAlias = null;


		public CDataTableAnalyzer(ref DataSet DataSet) 
		{
			ds = DataSet;
		}

		public CDataTableAnalyzer() 
		{
			ds = null;
		}


		/// <summary>
		/// Results are cached by the list text, so parsing the same list twice in a row keeps the
		/// earlier m_FieldInfo.
		/// </summary>
		private void ParseFieldList(string FieldList,bool AllowRelation)
		{
			// Get the field names and word out any Sort ASC or DESC clauses

			string[] fields;
			string[] pair;
			FieldInfo field;

			if(m_FieldList == FieldList)
			{
				return;
			}

			m_FieldInfo = new ArrayList();
			m_FieldList = FieldList;

			fields = FieldList.Split(',');
			for ( int i=0; i<=fields.Length-1; i++ )
			{
				field = new FieldInfo();

				// A second word is taken as the alias, so "Amount total" becomes field Amount with
				// alias total.
				pair = fields[i].Trim().Split(' ');
				switch(pair.Length)
				{
					case 1:
						break;

					case 2:
						field.FieldAlias = pair[1];
																			 break;
				}
				// "Rel.Field" gives a relation and a field name; three or more dot parts are
				// rejected.
				pair = pair[0].Split('.');
				switch(pair.Length)
				{
					case 1:
						field.FieldName = pair[0];
						break;

					case 2:
						if(!AllowRelation)
						{
							throw new UIAnalysisException(BaseApplicationException.ENumberError.DATAANALYZER_FIELDLIST_RELATION_NOT_PERMITTED, "Relation specifiers not permitted in field list: '" + fields[i] + "'.");
						}
						field.RelationName = pair[0].Trim();
						field.FieldName = pair[1].Trim();

						break;

					default:
					{
						throw new UIAnalysisException(BaseApplicationException.ENumberError.DATAANALYZER_FIELDLIST_INVALID, "Invalid field definition: " + fields[i] + "'.");
					}
				}
				if(field.FieldAlias == null)
				{
					field.FieldAlias = field.FieldName;
				}

				m_FieldInfo.Add(field);
			}
		}

		//método que pasa los grupos (GroupBy) a la coleccion GroupByFieldInfo
		private void ParseGroupByFieldList(string FieldList, DataTable SourceTable)
		{
			// Get the field names and word out any Sort ASC or DESC clauses

			string[] fields;
			string[] pair;
			FieldInfo field;

			if(GroupByFieldList == FieldList)
			{
				return;
			}

			GroupByFieldInfo = new ArrayList();
			m_DateTimeFields = new ArrayList();

			// An escaped comma "%2c" is turned back into a real separator before splitting.
			FieldList = FieldList.Replace("%2c",",");
			fields = FieldList.Split(',');
			for ( int i=0; i<=fields.Length-1; i++ )
			{
				field = new FieldInfo();

				pair = fields[i].Trim().Split(' ');
				switch(pair.Length)
				{
					case 1:
						break;

					case 2:
						field.FieldAlias = pair[1];
						break;
				}

				// "sum(Amount)" splits on the parenthesis into aggregate "sum" and field "Amount".
				// The default alias is then "sum(Amount)".
				pair = pair[0].Split('(');
				
				switch(pair.Length)
				{
					case 1:
						field.FieldName = pair[0];
						break;

					case 2:
						field.Aggregate = pair[0].Trim().ToLower();
						field.FieldName = pair[1].Trim(' ',')');
						break;
						
					default:
						field.FieldName = pair[0];
						break;
					
				}

				if(field.FieldAlias == null)
				{
					if (field.Aggregate==null)
						field.FieldAlias = field.FieldName;
					else
						field.FieldAlias = field.Aggregate + "(" + field.FieldName +")";
					
				}

				//Verify if the field is Datetime and assign a format. Not used.
				GroupByFieldInfo.Add(field);

				// Date columns are gathered separately, but the grouping loop does not read this
				// list.
				if(SourceTable.Columns.Contains(field.FieldName)
				 && SourceTable.Columns[field.FieldName].DataType.FullName.Equals("System.DateTime"))
				{
						m_DateTimeFields.Add(field);
				}
			}
			// The list is stored only after a full parse, so a list that failed part way is parsed
			// again on the next call.
			GroupByFieldList = FieldList;
		}

		private FieldInfo LocateFieldInfoByName(ArrayList FieldList, string Name)
		{
			foreach(FieldInfo field in FieldList)
			{
				if(field.FieldName == Name)
				{
					return field;
				}
			}
			return null;
		}

		/// <summary>
		/// Equality used when deciding whether two sorted rows belong to the same group.
		/// </summary>
		private bool ColumnEqual(object a, object b)
		{
			// Compares two values to see if they are equal. Also compares DBNULL.Value. 
			// Who knows why the hell it doesn't already do this?
			if ( a is DBNull && b is DBNull )
		{
			return true;  // Both are DBNull.Value
		}
		else if ( a is DBNull || b is DBNull )
		{
			return false; // Only one is DBNull.Value
		}
		//Added because dates with diferent hour doesn't equal...
		else if (a.GetType().FullName.Equals("System.DateTime") && b.GetType().FullName.Equals("System.DateTime"))
		{
			DateTime aGroup, bGroup;
			aGroup = (DateTime) a;
			aGroup = aGroup.Date;
			bGroup = (DateTime) b;
			return aGroup.Equals(bGroup.Date);
		}
		else
		{
			return ( a.Equals(b) );
		}
		}

		/// <summary>
		/// If either value is DBNull the minimum becomes DBNull. The caller seeds the first row
		/// directly so the empty start value does not take over.
		/// </summary>
		private object Min(object a, object b)
		{
			if ( a is DBNull || b is DBNull )
			{
				return DBNull.Value;
			}
			if ( ((IComparable)a).CompareTo(b) == -1 )
			{
				return a;
			}
			return b;
		}

		/// <summary>
		/// A DBNull side is ignored, so the first real value seeds the maximum.
		/// </summary>
		private object Max(object a, object b)
		{
			if ( a is DBNull )
			{
				return b;
			}
			if ( b is DBNull )
			{
				return a;
			}
			if ( ((IComparable)a).CompareTo(b) == 1 )
			{
				return a;
			}
			return b;
		}

		/// <summary>
		/// Sums are taken in decimal. A DBNull side is ignored, so an empty new row starts from the
		/// first value.
		/// </summary>
		private object Add(object a, object b)
		{
			if ( a is DBNull )
			{
				return b;
			}
			if ( b is DBNull )
			{
				return a;
			}
			return Convert.ToDecimal(a) + Convert.ToDecimal(b);
		}

		//Replace the columns names of the origin dataTable, preventing the prohibited words (sum, count)
		private DataTable ReplaceColumnsNames(DataTable table)
		{
			// The caller's table is copied, so its column names stay as they were.
			table = table.Copy();

			int ColIndex = 0;

			this.m_ColumnNamesByAlias = new Hashtable();
			this.m_ColumnNamesByColumn = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

			foreach(DataColumn column in table.Columns)
			{
				// Both maps are created empty above, so each call starts from the current table only.
				this.m_ColumnNamesByColumn.Add(column.ColumnName, "col" + ColIndex);
				this.m_ColumnNamesByAlias.Add("col" + ColIndex, column.ColumnName);

				column.ExtendedProperties.Add("ColumnName", column.ColumnName);
				column.ExtendedProperties.Add("ColumnIndex", ColIndex);

				column.ColumnName = "col" + ColIndex;

				ColIndex++;
			}

			return table;


		}

		//Replace the columns names in sText
		private string ReplaceColumnsNames(string sText, DataTable SourceTable)
		{
			if(sText == null || sText.Length == 0)
			{
				return string.Empty;
			}

			string[] sFixedColumns = FixColumNames(ref sText, SourceTable);

			// Longer names are replaced first, so "Amount" does not corrupt "AmountTotal" inside
			// the same text.
			LengthComparer comparer = new LengthComparer();
			ArrayList tempList = ArrayList.Adapter(sFixedColumns);
			tempList.Sort(comparer);
			bool replaced = false;

			foreach(object column in tempList)
			{
				string temp = ((string)column).Trim();
				replaced = false;
				if(this.m_ColumnNamesByColumn.Contains(temp))
				{
					sText = sText.Replace(temp, this.m_ColumnNamesByColumn[temp].ToString());
				}
				else
				{
					foreach(DataColumn col in SourceTable.Columns)
					{
						if(temp.IndexOf("(" + col.ColumnName + ")") >= 0)
						{
							sText = sText.Replace(col.ColumnName, this.m_ColumnNamesByColumn[col.ColumnName].ToString());
							replaced = true;
							break;
						}
					}
					if(!replaced)
					{
						//Search for columns in header FOR GRIDS FROM QUERY ANALYSIS
						foreach(DataColumn col in SourceTable.Columns)
						{
							if (col.ExtendedProperties["COLUMNHEADER"] != null && temp.IndexOf("(" + col.ExtendedProperties["COLUMNHEADER"].ToString() + ")") >= 0)
							{
								sText = sText.Replace(col.ExtendedProperties["COLUMNHEADER"].ToString(), this.m_ColumnNamesByColumn[col.ColumnName].ToString());
								break;
							}
						}

					}

				}
			}

			return sText;
		}

		/// <summary>
		/// Rewrites "(name)" so that its case matches the real column name, because the later text
		/// replacements are case-sensitive.
		/// </summary>
		private string[] FixColumNames(ref string sText, DataTable sourceTable)
		{
			string[] sFixedColumns = sText.Split(',');
			for (int i = 0; i < sFixedColumns.Length; i++)
			{
				foreach (DataColumn col in sourceTable.Columns)
				{
					int firstParenthesis = sFixedColumns[i].IndexOf("(" + col.ColumnName + ")", StringComparison.InvariantCultureIgnoreCase);
					if (firstParenthesis > -1)
					{
						int lengthParenthesis = col.ColumnName.Length;
						sFixedColumns[i] = sFixedColumns[i].Replace(sFixedColumns[i].Substring(firstParenthesis + 1, lengthParenthesis), col.ColumnName);
						break;
					}
				}
			}
			sText = string.Join(",", sFixedColumns);
			return sFixedColumns;
		}

		//For Group By Only, replaces column names in RowFilter only (not in the other selects)
		private string ReplaceColumnsNamesInText(string sText, DataTable SourceTable)
		{
			if(sText == null || sText.Length == 0)
			{
				return string.Empty;
			}

			ArrayList columns = new ArrayList();

			Regex re = new Regex(@"\[([\w \.# ´$ _]*)\]"); 
			Match m = re.Match(sText);
			if (m.Success)
			{
				while (m.Success)
				{
					string temp = m.Value.ToString().Replace("[","").Replace("]","");
					if (!columns.Contains(temp))
						columns.Add(temp);

					m = m.NextMatch(); 
				} 
			}

			foreach(object column in columns)
			{
				string temp = ((string)column).Trim();
				if(this.m_ColumnNamesByColumn.Contains(temp))
				{
					sText = sText.Replace("[" + temp + "]", "[" + this.m_ColumnNamesByColumn[temp].ToString() + "]");
				}
				else
				{
					foreach(DataColumn col in SourceTable.Columns)
					{
						if(temp.IndexOf("(" + col.ColumnName + ")") >= 0)
						{
							sText = sText.Replace("(" + col.ColumnName + ")", "(" + this.m_ColumnNamesByColumn[col.ColumnName].ToString() + ")");
							break;
						}
					}
				}
			}

			return sText;
		}

		//From the dataTable returned by GroupBy restore the original columnNames based in the hashtable created when Replacing Column names
		private DataTable RestoreColumnNames(DataTable table)
		{
			if(this.m_ColumnNamesByColumn == null)
			{
				throw new UIAnalysisException(BaseApplicationException.ENumberError.DATAANALYZER_SELECT_NO_COLUMNNAMES, "There's not original column's names to restore");
			}

			foreach(DataColumn column in table.Columns)
			{
				if (column.ExtendedProperties.Contains("ColumnIndex"))
				{
					int ColIndex = Convert.ToInt32(column.ExtendedProperties["ColumnIndex"]);
					column.ColumnName = column.ColumnName.Replace("col" + ColIndex, column.ExtendedProperties["ColumnName"].ToString());
				}
			}

			return table;
		}

		/// <summary>
		/// Permits the creation of a new table based on an existing one, but without the necessity
		/// of a DataBase and also with some transformation of the data. Creates the table data structure.
		/// </summary>
		/// <param name="TableName">To be named if the Dataset field is not null</param>
		/// <param name="SourceTable">The table to work with</param>
		/// <param name="FieldList">Period delimited list of fields to be created</param>
		/// <returns>The new datatable</returns>
		public DataTable CreateGroupByTable(string TableName, DataTable SourceTable, string FieldList)
		{
			DataTable table;
			DataColumn column;
			DataColumn SourceColumn;
			FieldInfo info;
			IDictionaryEnumerator FieldEnumerator;

			if(FieldList == null)
			{
				throw new ArgumentException("You must specify at least one field in the field list.");
			}

			table = new DataTable(TableName);
			ParseGroupByFieldList(FieldList,SourceTable);
			foreach(FieldInfo entry in GroupByFieldInfo)
			{
				info = (FieldInfo)entry;

				SourceColumn = null;
				SourceColumn = SourceTable.Columns[info.FieldName];
				column = null;


				// Avg, sum and count columns are double. So is any column whose field is not a
				// source column.
				if (info.Aggregate=="avg" || info.Aggregate=="sum" || info.Aggregate=="count" || SourceColumn == null)
				{
					column = new DataColumn(info.FieldAlias, typeof(double));
				}
				else
				{
					column = new DataColumn(info.FieldAlias, SourceColumn.DataType);
				}

				if ( SourceColumn != null )
				{
					// Copy the extended properties for code generation benefit
					FieldEnumerator = SourceColumn.ExtendedProperties.GetEnumerator();
					while ( FieldEnumerator.MoveNext() )
					{
						column.ExtendedProperties.Add(FieldEnumerator.Key, FieldEnumerator.Value);
					}
				}
				table.Columns.Add(column);
			}

			// If a data set was passed, add this table. Otherwise it ill be GC'd eventually.
			if ( ds != null )
			{
				ds.Tables.Add(table);
			}

			return table;
		}

		//Grouping by some fields (x columns), executing queries wherever wanted (move y rows from x)
		public void InsertGroupByInto(DataTable DestTable, DataTable SourceTable, string FieldList, string RowFilter, string GroupBy)
		{
			if(FieldList == null)
			{
				throw new ArgumentException("You must specify at least one field in the field list.");
			}

			ParseGroupByFieldList(FieldList,SourceTable);
			// Grouping fields may not use relation prefixes; a "Rel.Field" entry throws.
			ParseFieldList(GroupBy,false);

			DataRow[] rows = SourceTable.Select(RowFilter, GroupBy);

			DataRow OldRow = null;
			DataRow NewRow = null;
			bool mergableRow;
			int iRowCount = 0;
			bool average = false;

			foreach(DataRow row in rows)
			{
				mergableRow = false;
				if ( OldRow != null )
				{
					// See if this row can be merged with the last one.
					mergableRow = true;

					foreach(FieldInfo info in m_FieldInfo)
					{
						// Note that we only bother with the ColumnEqual function for
						// Columns included in the field list because the Optimize  
						// clause ensures there will only be deltas in these columns.

						if ( !ColumnEqual(OldRow[info.FieldName], row[info.FieldName]) )
						{
							mergableRow = false;
							break;
						}
					}
					//Archiving
					if ( !mergableRow )
					{
						// Emit completed grouped row
						if (average == true)
						{
							NewRow = PostProcessAggregate(NewRow, iRowCount);
							average = false;
						}

						DestTable.Rows.Add(NewRow);
					}
				}

				// Start a new grouped row
				if ( !mergableRow )
				{
					NewRow = DestTable.NewRow();
					iRowCount = 0;
				}

				iRowCount += 1;
				// Aggregate using MIN() MAX(), SUM() COUNT(), AVG()
				foreach(FieldInfo info in GroupByFieldInfo)
				{
					string aggregate =  info.Aggregate;
					
					switch(info.Aggregate)
					{
						case null:
						case "":
						case "last":
							NewRow[info.FieldAlias] = row[info.FieldName];
							break;

						case "first":
							if ( iRowCount == 1 )
							{
								NewRow[info.FieldAlias] = row[info.FieldName];
							}
							break;

						case "count":
							// Count is the number of rows merged so far, so the value after the
							// last row is the group size.
							NewRow[info.FieldAlias] = iRowCount;
							break;
						
						case "sum":
							NewRow[info.FieldAlias] = Add(NewRow[info.FieldAlias], row[info.FieldName]);
							break;

						case "max":
							NewRow[info.FieldAlias] = Max(NewRow[info.FieldAlias], row[info.FieldName]);
							break;

						case "min":
							if ( iRowCount==1 )
							{
								NewRow[info.FieldAlias] = row[info.FieldName];
							}
							else
							{
								NewRow[info.FieldAlias] = Min(NewRow[info.FieldAlias], row[info.FieldName]);
							}

							break;

						case "avg":
							NewRow[info.FieldAlias] = Add(NewRow[info.FieldAlias], row[info.FieldName]);
							average = true;
							break;

					}
				}
				OldRow = row;
			}

			// Write the last row
			if ( NewRow != null )
			{
				NewRow = PostProcessAggregate(NewRow, iRowCount);
				DestTable.Rows.Add(NewRow);
			}
		}


		//For Group By with some columns
		//TableName: Name of the New table (if it's part of a dataset)
		//SourceTable: The DataTable with the orig columns
		//FieldList: Colum List separated by comas, with Max, Min, Count, Avg, etc... -> sum(column)
		//RowFilter: Expression to filter rows, as whe allways does in the Within clause (RowFilter only)
		//GroupBy
		public DataTable SelectGroupByInto(string TableName, DataTable SourceTable, string FieldList, string RowFilter, string GroupBy)
		{
			DataTable SourceTableCopy = this.ReplaceColumnsNames(SourceTable);
			string FieldListCopy = this.ReplaceColumnsNames(FieldList, SourceTable);
			string RowFilterCopy = this.ReplaceColumnsNamesInText(RowFilter, SourceTable);
			string GroupByCopy = this.ReplaceColumnsNames(GroupBy, SourceTable);


			DataTable Table = CreateGroupByTable(TableName, SourceTableCopy, FieldListCopy);
			InsertGroupByInto(Table, SourceTableCopy, FieldListCopy, RowFilterCopy, GroupByCopy);

			Table = RestoreColumnNames(Table);

			return Table;
			
		}
		


		/// <summary>
		/// Turns an avg sum into a mean. For example, 30 over 4 rows gives 7.5. A zero count or an
		/// empty value is left unchanged.
		/// </summary>
		private DataRow PostProcessAggregate(DataRow DestRow, int RowCount)
		{
			// Based on the RowCount, divide AVG() columns by RowCount
			foreach(FieldInfo info in GroupByFieldInfo)
			{
				string aggregate =  info.Aggregate;
					
				if ( aggregate == "avg" && RowCount>0 && DestRow[info.FieldAlias] != null &&  DestRow[info.FieldAlias] != DBNull.Value )
				{
					DestRow[info.FieldAlias] = Convert.ToDouble(DestRow[info.FieldAlias]) / RowCount;
				}
			}
			return DestRow;
		}
	}

	/// <summary>
	/// One parsed entry of a field list: optional relation and aggregate, the field name, and an
	/// alias that defaults to the field name.
	/// </summary>
	internal class FieldInfo
	{
		public string RelationName;
		public string FieldName;
		public string FieldAlias;
		public string Aggregate;
		
		public FieldInfo()
		{
		}
	}

	#region helper class

	/// <summary>
	/// Sorts strings longest first, with equal lengths in ordinal-culture order and nulls before
	/// everything else.
	/// </summary>
	class LengthComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			if(x == null && y != null)
			{
				return -1;
			}
			else if(x != null && y == null)
			{
				return 1;
			}
			else if(x == null && y == null)
			{
				return 0;
			}
			else
			{
				string xStr = x.ToString();
				string yStr = y.ToString();

				if(xStr.Length == yStr.Length)
				{
					return string.Compare(xStr, yStr);
				}
				else
				{
					if(xStr.Length > yStr.Length)
					{
						return -1;
					}
					else if(xStr.Length < yStr.Length)
					{
						return 1;
					}
				}

				return 0;
			}
		}
	}

	#endregion
}
