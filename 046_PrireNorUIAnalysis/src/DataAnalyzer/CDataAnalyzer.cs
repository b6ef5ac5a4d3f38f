using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;

using System.Globalization;
using System.Web;

using PrireNor.UI.Analysis.ExceptionManagement;
using PrireNor.WFES.Query;
using Prirenor.UtilCommon;

namespace PrireNor.UI.Analysis.DataAnalyzer
{
	public class CDataAnalyzer
	{
		#region Variables

		private ArrayList m_AllDimensions;
		private ArrayList m_AllMeasures;
		private Hashtable m_DimensionsFilters;
		private ArrayList m_excludedColumns;
		private ArrayList m_SelectedDimensions;
		private NameValueCollection m_SelectedMeasures;
		private DataTable m_table;
		protected string m_sFinalSelectedDimensions;

		#endregion Variables

		/// <summary>
		/// Constructor
		/// </summary>
		public CDataAnalyzer()
		{
			initializeExcludedColumns();
		}
		#region private methods

		private void initializeExcludedColumns()
		{
			this.m_excludedColumns = new ArrayList();
			this.m_excludedColumns.Add("radnumber");
			this.m_excludedColumns.Add("idwfclass");
			this.m_excludedColumns.Add("idcase");
			this.m_excludedColumns.Add("baworkflowpath");
			this.m_excludedColumns.Add("graphicquery");
			this.m_excludedColumns.Add("idapplevel1");
			this.m_excludedColumns.Add("idapplevel2");
			this.m_excludedColumns.Add("caseclosed");
			this.m_excludedColumns.Add("idapplication");
			this.m_excludedColumns.Add("idcategory1");			
		}

		private bool IsExcludedColumn(DataColumn dCol)
		{
			return this.m_excludedColumns.Contains(dCol.ColumnName.ToLower());
		}

		/// <summary>
		/// Extrae los dimensiones seleccionadas en un string separado por comas
		/// </summary>
		/// <param name="selectedDimensions"></param>
		private string GetSelectedDimensionsString(ArrayList selectedDimensions)
		{
			string res = "";

			foreach (string dim in selectedDimensions)
			{
				// Empty entries are skipped so no blank item appears between commas.
				if (dim.Length > 0)
				{
					res = res + dim + ", ";
				}
			}
			if (res.Length > 0)
			{
				// Removes the final ", ".
				res = res.Substring(0, res.Length - 2);
			}
			return res;
		}

		/// <summary>
		/// Extrae los indicadores seleccionados en un string separado por comas
		/// </summary>
		/// <param name="nvSelectedMeasures"></param>
		public string GetSelectedMeasuresString(NameValueCollection nvSelectedMeasures)
		{
			string res = "";
			string sRes = "";
            
			foreach(string pMeasure in nvSelectedMeasures.AllKeys)
			{
				// A key whose value is null or empty adds nothing, because sRes is reset only
				// inside this branch; note it keeps the previous key's text otherwise.
				if(nvSelectedMeasures[pMeasure] != null && nvSelectedMeasures[pMeasure].Length > 0)
				{
					sRes = "";

					foreach(string sWhat in nvSelectedMeasures.GetValues(pMeasure))
					{
						// Each option becomes function(column), e.g. values Sum and Avg for Total
						// give "Sum(Total), Avg(Total)".
						sRes += string.Format("{0}({1})", sWhat, pMeasure);
						sRes += ", ";
					}
				}
				res += sRes;
			}
			if (res.Length > 0)
			{
				res = res.Remove(res.Length - 2,2);
			}
			return res;
		}

		/// <summary>
		/// Cuando por ejemplo en los dimensiones aparece algo como Given_Address(Valor) el SQL interpreta el parentesis
		/// como una funcion por lo tanto entonces retorna error
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private string ReplaceSpecialCharacters(string name)
		{
			string normalizedData = name.Trim();

			// Quotes are escaped only when no escaped quote is present yet, so a name already
			// escaped is not escaped twice.
			if (name.Contains("\"") && !name.Contains("\\\""))
			{
				normalizedData = normalizedData.Replace("\"", "\\\"");
			}

			// Parentheses are dropped because the name is later used in expressions where they
			// read as a function call.
			if (name.Contains("(") || name.Contains(")"))
			{
				normalizedData = normalizedData.Replace("(", "");
				normalizedData = normalizedData.Replace(")", "");
			}

			return normalizedData;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Return a collection of string with dimensions selected
		/// </summary>
		/// <returns></returns>
		public ArrayList GetFinalSelectedDimensions()
		{
			ArrayList res = new ArrayList();

			// Throws if BindData has not yet run, since the field starts null.
			if (m_sFinalSelectedDimensions.Length > 0)
			{
				foreach (string sDimension in m_sFinalSelectedDimensions.Split(','))
				{
					res.Add(sDimension.Trim());
				}
			}

			return res;
		}

		/// <summary>
		/// Extrae todos las dimensiones de la llave primaria de las consultas
		/// </summary>
		/// <param name="table"></param>
		/// <returns></returns>
		public ArrayList ExtractAllDimensions(DataTable table)
		{
			ArrayList resAllDimensions = new ArrayList();
			foreach (DataColumn dCol in table.Columns)
			{
				if (IsExcludedColumn(dCol)) continue;

				// This renames the column in the caller's table itself, not a copy.
				dCol.ColumnName = ReplaceSpecialCharacters(dCol.ColumnName);

                // Integer, Decimal, Money and Double columns count as measures; every other type,
                // including DateTime, is a dimension.
                if (!dCol.DataType.Name.StartsWith("Int") && !dCol.DataType.Name.Equals("Decimal") && !dCol.DataType.Name.Equals("Money") && !dCol.DataType.Name.Equals("Double"))
				{
					resAllDimensions.Add(dCol.ColumnName);
				}
			}

			return resAllDimensions;
		}

		/// <summary>
		/// Extrae todos las dimensiones de la llave primaria de las consultas
		/// </summary>
		/// <param name="table"></param>
		/// <returns></returns>
		public ArrayList ExtractAllDimensionsName(DataTable table)
		{
			ArrayList resAllDimensions = new ArrayList();
			foreach (DataColumn dCol in table.Columns)
			{
				if (IsExcludedColumn(dCol)) continue;

				dCol.ColumnName = ReplaceSpecialCharacters(dCol.ColumnName);

				if (!dCol.DataType.Name.StartsWith("Int") && !dCol.DataType.Name.Equals("Decimal") && !dCol.DataType.Name.Equals("Money") && !dCol.DataType.Name.Equals("Double"))
				{
                    if (dCol.ExtendedProperties["COLUMNHEADER"] != null)
                    {
                        if (dCol.ExtendedProperties["COLUMNHEADER"].ToString().Length > 0)
                        {
                            resAllDimensions.Add(dCol.ExtendedProperties["COLUMNHEADER"]);
                        }
                        else {
                            resAllDimensions.Add(dCol.ColumnName);
                        }
                    }
                    else {
                        resAllDimensions.Add(dCol.ColumnName);
                    }
				}
			}

			return resAllDimensions;
		}

		/// <summary>
		/// Extrae todas las medidas de las consultas
		/// </summary>
		/// <param name="table"></param>
		/// <returns></returns>
		public ArrayList ExtractAllMeasures(DataTable table)
		{
			ArrayList resAllMeasures = new ArrayList();

			// "Counter" is always the first measure, even for a table with no numeric columns.
			resAllMeasures.Add("Counter");

			foreach (DataColumn dCol in table.Columns)
			{
				if (IsExcludedColumn(dCol)) continue;

				dCol.ColumnName = ReplaceSpecialCharacters(dCol.ColumnName);

				if (dCol.DataType.Name.StartsWith("Int") || dCol.DataType.Name.Equals("Decimal") || dCol.DataType.Name.Equals("Money") || dCol.DataType.Name.Equals("Double"))
				{
					resAllMeasures.Add(dCol.ColumnName);
				}
			}

			return resAllMeasures;
		}

		/// <summary>
		/// Extrae todas las medidas de las consultas, pero el =NOMBRES reales en la consulta
		/// </summary>
		/// <param name="table"></param>
		/// <returns></returns>
		public ArrayList ExtractAllMeasuresName(DataTable table)
		{
			ArrayList resAllMeasures = new ArrayList();

			resAllMeasures.Add("Counter");

			foreach (DataColumn dCol in table.Columns)
			{
				if (IsExcludedColumn(dCol)) continue;

				dCol.ColumnName = ReplaceSpecialCharacters(dCol.ColumnName);

				if (dCol.DataType.Name.StartsWith("Int") || dCol.DataType.Name.Equals("Decimal") || dCol.DataType.Name.Equals("Money") || dCol.DataType.Name.Equals("Double"))
				{
					if (dCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty] != null)
					{
						if (dCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString().Length > 0)
						{
							resAllMeasures.Add(dCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty]);
						}
						else {
							resAllMeasures.Add(dCol.ColumnName);
						}
					}
                    else {
                        resAllMeasures.Add(dCol.ColumnName);
                    }
				}
			}

			return resAllMeasures;
		}

		#endregion Public methods

		#region private methods

		/// <summary>
		/// Quita la hora de las dimensiones seleccionadas de tipo DateTime y elimina
		/// de una copia de la consulta original las columnas que no se necesitan.
		/// </summary>
		/// <param name="table"></param>
		/// <returns></returns>
		private DataTable ReduceAndConvertTable(DataTable table)
		{
			// Works on a copy so the caller's table keeps every column and the time part of its
			// dates.
			DataTable logTable = table.Copy();
			logTable = RemoveTimeToDateTimeColumns(logTable, m_SelectedDimensions);
			// consultamos los ids
			ArrayList dimensionsIdsSelected = GetSelectedDimensionsId(m_SelectedDimensions, table);

			// Adding the same id twice throws, so a dimension selected twice fails here.
			Hashtable dimensionSelectedIds = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
			for (int i = 0; i < dimensionsIdsSelected.Count; i++)
			{
				dimensionSelectedIds.Add(dimensionsIdsSelected[i], dimensionsIdsSelected[i]);
			}

			// Convert the NameValueCollection that contains names headers for the measures
			// to a NameValueCollection that contains the name of the columns in the result.
			NameValueCollection measurementSelectedIds = GetSelectedMeasuresId(m_SelectedMeasures, table);

			foreach (DataColumn dCol in table.Columns)
			{
                // Dimension ids are matched ignoring case, measure ids by NameValueCollection
                // lookup, which also ignores case. Excluded names are compared as stored, without
                // lowering.
                if (m_excludedColumns.Contains(dCol.ColumnName) || (!dimensionSelectedIds.Contains(dCol.ColumnName) && measurementSelectedIds.Get(dCol.ColumnName) == null))
				{
                    // A column whose header names a selected measure is kept even when its column
                    // name was not matched.
                    if (dCol.ExtendedProperties["COLUMNHEADER"] != null)
                    {
                        if (measurementSelectedIds.Get(dCol.ExtendedProperties["COLUMNHEADER"].ToString()) == null)
                        {
                            RemoveColumn(logTable, dCol.ColumnName);
                        }
                    }
                    else {
                        RemoveColumn(logTable, dCol.ColumnName);
                    }
				}
			}

			// Only IndexOutOfRangeException is swallowed; the copy is still returned in whatever
			// state it reached.
			try
			{
				this.EscapeXMLInvalidCaracters(ref logTable);
			
				logTable.ChildRelations.Clear();
			  
				logTable.AcceptChanges();
			}
			catch(IndexOutOfRangeException)
			{ 
			}
			return logTable;
		}

		private void EscapeXMLInvalidCaracters(ref DataTable data)
		{
			foreach (DataRow rData in data.Rows)
			{
				foreach (DataColumn dcData in data.Columns)
				{
					if(rData[dcData.ColumnName] is string)
					{
						rData[dcData.ColumnName] = DataAnalyzerUtil.EscapeXmlChars(rData[dcData.ColumnName].ToString());
					}
				}
			}
		}

		/// <summary>
		/// Quita la hora de todos los valores de las columnas pasadas en un arreglo
		/// que sean de tipo DateTime, porque en el campo siempre se graban tanto
		/// la fecha como la hora y para el agrupamiento solo se necesita la fecha.
		/// </summary>
		/// <param name="table"></param>
		/// <param name="columns"></param>
		private DataTable RemoveTimeToDateTimeColumns(DataTable table, ArrayList columns)
		{
			ArrayList DateTimeColumns = new ArrayList();

			foreach (string columnName in columns)
			{
				if (table.Columns.Contains(columnName) && table.Columns[columnName].DataType.FullName.Equals("System.DateTime"))
				{
					DateTimeColumns.Add(columnName);
				}
			}

			if (DateTimeColumns.Count > 0)
			{
				for (int i = 0; i < table.Rows.Count; i++)
				{
					DataRow row = table.Rows[i];

					foreach (string columnName in DateTimeColumns)
					{
						// concvierte el valor y quita por la hora
						if (row[columnName] != DBNull.Value && row[columnName] != null)
						{
							// Keeps only the date so rows on the same day group together.
							row[columnName] = ((System.DateTime) row[columnName]).Date;
						}
					}
				}
			}
			return table;
		}

		private void RemoveColumn( DataTable table, string sColumnName )
		{
			// Columns used by relations, constraints or expressions cannot be removed and are left
			// in place.
			if (table.Columns.CanRemove(table.Columns[sColumnName]))
			{
				table.Columns.Remove(sColumnName);
			}
		}

		private ArrayList AddCalculatedColumnsAndBuildFilters(DataTable table, Hashtable htFilters, string sDimensions)
		{
			string res = "";

            // This culture with a forced "MM/dd/yyyy" short date pattern fixes how DateTime values
            // turn into strings inside DataColumn expressions and ToShortDateString in
            // GetDateFilter, so the SUBSTRING positions and the #date# literals agree.
            CultureInfo c = CultureInfo.CreateSpecificCulture("sw-KE");

            c.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";
			table.Locale = c; 

			if (htFilters.Count > 0)
			{
				System.Collections.IDictionaryEnumerator myEnumerator = htFilters.GetEnumerator();

				while ( myEnumerator.MoveNext() )
				{
					string sKey = myEnumerator.Key.ToString();
					string sValue = myEnumerator.Value.ToString();

					// Look for the key in headers.
					// This should avoid problems related with the name of the columns were
					// escaped due that the name has a comma or semicolon.
					if(!table.Columns.Contains(sKey))
					{
						foreach (DataColumn dCol in table.Columns)
						{
							if(dCol.ExtendedProperties.ContainsKey(QueryConsts.ColumnHeaderProperty) && dCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString() == sKey)
							{
								sKey = dCol.ColumnName;
								break;
							}
						}
					}

					// Checks if the key imports in the construction of the new table.
					// Remember that the table was reduced.
					if (table.Columns.Contains( sKey ))
					{
						string sColumnType = table.Columns[sKey].DataType.FullName;

						if (sColumnType.Equals("System.DateTime"))
						{
							// Obtiene el filtro
							res = res + GetDateFilter(ref sDimensions, sKey, sValue );
							// Crea las columnas calculadas para fechas
							table.Columns.Add(CreateDataColumn( sKey + "_Y", typeof(Int32), string.Format( "SUBSTRING(Convert([{0}], 'System.String'), 7, 4)", sKey ), table, sKey ));
							table.Columns.Add(CreateDataColumn( sKey + "_M", typeof(Int32), string.Format( "SUBSTRING(Convert([{0}], 'System.String'), 1, 2)", sKey ), table, sKey ));
							
							if(System.Configuration.ConfigurationManager.AppSettings["GraphicAnalysis.DateRangeByQuart"] == "1")
								table.Columns.Add(CreateDataColumn( sKey + "_Q", typeof(Int32), string.Format( "((([{0}_M]-1)/3) - ((([{0}_M]-1)%3)/3.0))+1", sKey ), table, sKey ));

							table.Columns.Add(CreateDataColumn( sKey + "_D", typeof(Int32), string.Format( "SUBSTRING(Convert([{0}], 'System.String'), 4, 2)", sKey ), table, sKey ));
						}
						else if ((sColumnType.Equals("System.String") || sColumnType.Equals("System.Boolean")) && sValue.Length > 0)
						{
							string sList = "";
							string [] sAryValues = sValue.Split(',');

							foreach (string sStrValue in sAryValues)
							{
								if ( sStrValue != null && sStrValue.Length > 0 )
								{
									// Single quotes are doubled so a value cannot end the string
									// literal in the filter.
									sList += string.Format( "'{0}',", sStrValue.Replace("'", "''") );
								}
							}
							// borra la última coma
							if (sList.Length > 0)
							{
								sList = sList.Remove( sList.Length - 1, 1 );
								res = res + String.Format( "[{0}] in ({1}) and ", sKey, sList );
							}
						}
					}
				}
			}

			// Se busca en los dimensiones los Datetime y se buscan separar en month y year
			int iCount = table.Columns.Count;

			for (int i = 0; i < iCount; i++)
			{
				DataColumn dCol = table.Columns[i];
				string sColumnType = dCol.DataType.FullName;
				
				// Date columns already split while building a filter get _Y, so they are skipped
				// here; also, columns added in this loop are beyond iCount and are never
				// revisited.
				if (sColumnType.Equals("System.DateTime") && !table.Columns.Contains(dCol.ColumnName + "_Y")) // si ocurre recursividad infinita, no valida la pertenencia si ya fue agregada por filtros.
				{
					// String replace acts on every occurrence, so a date column name contained
					// inside another dimension name is rewritten there too.
					sDimensions = sDimensions.Replace(dCol.ColumnName, dCol.ColumnName + "_Y");
					sDimensions += ", " + dCol.ColumnName + "_M";

					table.Columns.Add(CreateDataColumn(dCol.ColumnName + "_Y", typeof(Int32), string.Format( "SUBSTRING(Convert([{0}], 'System.String'), 7, 4)", dCol.ColumnName ), table, dCol.ColumnName ));
					table.Columns.Add(CreateDataColumn(dCol.ColumnName + "_M", typeof(Int32), string.Format( "SUBSTRING(Convert([{0}], 'System.String'), 1, 2)", dCol.ColumnName ), table, dCol.ColumnName ));
				}
			}

			if (res.Length > 0)
			{
				// Drops the trailing " and " (5 characters) left by the last filter clause.
				res = res.Remove(res.Length - 5,5);
			}

			return new ArrayList() { res, sDimensions };
		}

		private string GetDateFilter( ref string sDimensions, string sKey, string sValue )
		{
			// The filter value is split on '_': "2020" gives one part (whole year), with quarters
			// on "2020_Q2" gives two, and three parts carry the month as the third part, e.g.
			// "_M3".
			string[] sDateOptions = sValue.Split('_');
			int tmpYear = Convert.ToInt32(sDateOptions[0]);

            System.DateTime sDateFrom = new DateTime(tmpYear, 1, 1);
            System.DateTime sDateTo = new DateTime(tmpYear, 12, 31);

			Int32 tmpMonth = 0;
			Int32 tmpQuart = 0;

			if(System.Configuration.ConfigurationManager.AppSettings["GraphicAnalysis.DateRangeByQuart"] == "1")
			{
				switch(sDateOptions.Length)
				{
					case 1:
						sDimensions = sDimensions.Replace(sKey, sKey + "_Y, " + sKey + "_Q");
						break;
					case 2:
						// Quarter number becomes a month offset from January: Q3 gives (3 - 1) * 3
						// = 6, so the range is 1 July to 30 September.
						tmpQuart = (Convert.ToInt32(sDateOptions[1].ToString().Replace("Q", String.Empty)) -1 ) * 3;

						sDimensions = sDimensions.Replace(sKey, sKey + "_Y, " + sKey + "_Q, " + sKey + "_M");
						sDateFrom = sDateFrom.AddMonths(tmpQuart);
						// Last day of the period is the first day of the next period minus one
						// day, which handles month lengths and leap years.
						sDateTo = sDateFrom.AddMonths(3).AddDays(-1);
						
						break;
					case 3:
						sDimensions = sDimensions.Replace(sKey, sKey + "_Y, " + sKey + "_Q, " + sKey + "_M, " + sKey + "_D");
						
						tmpMonth = Convert.ToInt32(sDateOptions[2].Replace("M", String.Empty));
						
						sDateFrom = new DateTime(tmpYear, tmpMonth, 1);
						sDateTo = sDateFrom.AddMonths(1).AddDays(-1);
						break;
					default:
						throw new Analysis.ExceptionManagement.UIAnalysisException(Defs.BaseApplicationException.ENumberError.DCT_ERR_NOSOLVINGCOLUMN, "Wrong Filter for dimension");
				}
			}
			else
			{
				// Without quarters a two-part value has no meaning and falls to the exception, as
				// does any other count.
				switch (sDateOptions.Length)
				{
					case 1:
						sDimensions = sDimensions.Replace(sKey, sKey + "_Y, " + sKey + "_M");
						break;
					case 3:
						sDimensions = sDimensions.Replace(sKey, sKey + "_Y, " + sKey + "_M, " + sKey + "_D");
						tmpMonth = Convert.ToInt32(sDateOptions[2].Replace("M", String.Empty));
						sDateFrom = new DateTime(tmpYear, tmpMonth, 1);
						sDateTo = sDateFrom.AddMonths(1).AddDays(-1);
						break;
					default:
						throw new Analysis.ExceptionManagement.UIAnalysisException(Defs.BaseApplicationException.ENumberError.DCT_ERR_NOSOLVINGCOLUMN, "Wrong Filter for dimension");
				}
                
			}

			// Both ends are inclusive and the dates come out in the "MM/dd/yyyy" pattern set on
			// the culture; the trailing " and " is removed by the caller.
			return string.Format(" [{0}]>=#{1}# and [{0}]<=#{2}# and ", sKey, sDateFrom.ToShortDateString(), sDateTo.ToShortDateString());
		}

		#endregion private methods

		/// <summary>
		/// Genera una tabla nueva que se basa en el olap tradicional.
		/// </summary>
		/// <param name="table">Tabla original sobre la cual se hace el olap</param>
		/// <param name="selectedDimensions">Dimensiones tipo string escogidos en el portal</param>
		/// <param name="selectedMeasures">Medidas tipo string escogidas en el portal</param>
		/// <param name="dimensionsFilters">Filtros por dimension que contiene -string.langIndex_string.criteria</param>
		/// <returns>Tabla OLAP</returns>
		public DataTable BindData(DataTable table, ArrayList selectedDimensions, NameValueCollection selectedMeasures, Hashtable dimensionsFilters)
		{
			m_table = table;
			// With no rows, or no dimension or measure selected, an empty table of the same schema
			// is returned.
			if(table.Rows.Count > 0)
			{
				#region Get data from parameters and initialize variables

				// Limpia las variables locales
				m_sFinalSelectedDimensions = "";
				string sSelectedMeasures = "";
				m_SelectedDimensions = new ArrayList();
				m_SelectedMeasures = new NameValueCollection();
				m_DimensionsFilters = new Hashtable();

				// Obtiene los filtros y variables
				CDataTableAnalyzer am = new CDataTableAnalyzer();

				// Obtiene las dimensiones seleccionadas por el usuario
				m_SelectedDimensions = selectedDimensions;

				// consultamos los ids
				ArrayList dimensionsIdsSelected = GetSelectedDimensionsId(m_SelectedDimensions, table);
				m_sFinalSelectedDimensions = GetSelectedDimensionsString( dimensionsIdsSelected );

				// Obtiene los filtros de dimensiones
				m_DimensionsFilters = dimensionsFilters;

				// Obtiene las medidas
				m_SelectedMeasures = selectedMeasures;

				// consultamos los ids
				NameValueCollection measurementRealNames = GetSelectedMeasuresId(m_SelectedMeasures, table);
				
				sSelectedMeasures = GetSelectedMeasuresString(measurementRealNames);

				// Extrae las dimensiones y medidas del DataTable original
				m_AllDimensions = ExtractAllDimensions(table);
				m_AllMeasures	= ExtractAllMeasures(table);
				#endregion 
				
				// Grouping needs at least one dimension and one measure.
				if (m_sFinalSelectedDimensions.Length > 0 && sSelectedMeasures.Length > 0 )
				{
					// Reduce las dimensiones y los indicadores
					table = this.ReduceAndConvertTable(table);
					
					// Añade las columnas calculadas que hacen parte del GROUP BY
					ArrayList calculatedColumns = AddCalculatedColumnsAndBuildFilters(table, m_DimensionsFilters, m_sFinalSelectedDimensions);
					string sQueryFilter = calculatedColumns[0].ToString();
					m_sFinalSelectedDimensions = calculatedColumns[1].ToString();

					// Selecciona la vista multidimensional
					table = am.SelectGroupByInto("SortedData", table,
						m_sFinalSelectedDimensions + ", " + sSelectedMeasures, sQueryFilter, m_sFinalSelectedDimensions );

					return table;
				}
			}
			return table.Clone();
		}

		/// <summary>
		/// Convert the NameValueCollection that contains names headers for the measures
		/// to a NameValueCollection that contains the name of the columns in the result.
		/// </summary>
		/// <param name="measures"></param>
		/// <returns></returns>
		private NameValueCollection GetSelectedMeasuresId(NameValueCollection measures, DataTable m_table)
		{
			NameValueCollection res = new NameValueCollection(measures);
			
			// res is a separate copy, so removing and re-adding entries there does not change
			// the keys of measures read here.
			for(int i = 0; i < measures.Count; i++)
			{	
				string measureName = measures.Keys[i].ToString();
				foreach (DataColumn dCol in m_table.Columns)
				{
					if (dCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty] != null)
					{
						string resName = dCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString();
						if(measureName == resName)
						{
							// Each aggregate option is moved from the header name to the real
							// column name, so "Sum" on header "Amount" becomes Sum under that
							// column's name.
							string[] optionsArray = res.GetValues(measureName);
							
							res.Remove(measureName);
							foreach (string option in optionsArray)
							{
								res.Add(dCol.ColumnName.ToString(), option);
							}
						}
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Convert the dimensions to the names of the columns that they represents in the result.
		/// </summary>
		/// <param name="dimensions"></param>
		/// <returns></returns>
		private ArrayList GetSelectedDimensionsId(ArrayList dimensions, DataTable m_table)
		{
			ArrayList res =	dimensions.Clone() as ArrayList;

			for(int i = 0; i < dimensions.Count; i++)
			{	
				string dimName = dimensions[i].ToString();
				foreach (DataColumn dCol in m_table.Columns)
				{
					if (dCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty] != null)
					{
						string resName = dCol.ExtendedProperties[QueryConsts.ColumnHeaderProperty].ToString();
						if(dimName == resName)
						{
							// Later columns with the same header win; a name with no matching
							// header stays as given.
							res[i] = dCol.ColumnName.ToString();
						}
					}
				}
			}
			return res;
		}


		private DataColumn CreateDataColumn(string columnName, Type dataType, string expression, DataTable table, string sRootColumnName)
		{
			DataColumn dColumnReturn = new DataColumn(columnName, dataType, expression);
			
			// Only when the source has both ColumnName and ColumnIndex are they copied to the new
			// part column.
			if( table.Columns[sRootColumnName].ExtendedProperties.Count > 0 
				&& table.Columns[sRootColumnName].ExtendedProperties["ColumnName"] != null
				&& table.Columns[sRootColumnName].ExtendedProperties["ColumnIndex"] != null)
			{
				dColumnReturn.ExtendedProperties.Add("ColumnName", table.Columns[sRootColumnName].ExtendedProperties["ColumnName"]);
				dColumnReturn.ExtendedProperties.Add("ColumnIndex", table.Columns[sRootColumnName].ExtendedProperties["ColumnIndex"]);
			}
			
			return dColumnReturn;
		}
	}
}
