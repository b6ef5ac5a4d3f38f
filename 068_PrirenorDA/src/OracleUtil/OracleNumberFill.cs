using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using Oracle.DataAccess.Client;
using Prirenor.DA.Defs.OracleSpecific;

namespace Prirenor.DA.OracleUtil
{
    /// <summary>
    /// Fills a DataSet from an Oracle command and falls back to OracleNumber columns when the
    /// provider's decimal mapping fails.
    /// </summary>
    public class OracleNumberFill : IOracleFillService
    {
        
    /// <summary>
		/// Executes and fills a given dataset with the result table names.
		/// </summary>
		/// <param name="oDs">Dataset to be filled</param>
		/// <param name="oCmd">Command to be executed</param>
		/// <param name="sTableName">Table to be created inside the dataset</param>
		public void Fill(DataSet oDs, OracleCommand oCmd, string sTableName)
		{
			Fill(oDs, oCmd, sTableName, false);
		}

		/// <summary>
		/// Executes and fills a given dataset with the result table names.
		/// This accepts a parameter that allows filling with OracleNumber if needed
		/// </summary>
		/// <param name="oDs">Dataset to be filled</param>
		/// <param name="oCmd">Command to be executed</param>
		/// <param name="sTableName">Table to be created inside the dataset</param>
		/// <param name="forceFillWithOracleNumber">Allows to fill dataset with a datatable full of OracleNumber</param>
		public void Fill(DataSet oDs, OracleCommand oCmd, string sTableName, bool forceFillWithOracleNumber)
		{
			// If it needs to fill with OracleNumber, use the appropiate function
			if(forceFillWithOracleNumber)
			{
				FillUsingOracleNumber(oCmd, oDs, sTableName);
				return;
			}

			// Else, use base method, if the *expected* to fail, then use OracleNumber
			try
			{
				using(OracleDataAdapter da = new OracleDataAdapter())
				{
					da.SelectCommand = oCmd;
					// Da.Fill adds the table under sTableName; the fallback later looks it up by
					// that name and removes it.
					da.Fill(oDs, sTableName);
				}
			}
			catch (InvalidCastException)
			{
				// A failed fill runs the command a second time through the reader path.
				FillUsingOracleNumber(oCmd, oDs, sTableName);
			}
			catch (OverflowException)
			{
				FillUsingOracleNumber(oCmd, oDs,sTableName);
			}
		    catch (ArgumentException)
		    {
		        FillUsingOracleNumber(oCmd, oDs, sTableName);

            }

        }

        private static void FillUsingOracleNumber(OracleCommand command, DataSet dataSet, string tableName)
		{
			// Fill table with specific DataTable content
			// The reader is closed here; the connection stays with the provider, which may hold it
			// for a transaction or a reused connection.
			using (OracleDataReader rdr = command.ExecuteReader(CommandBehavior.KeyInfo))
			{

			// Building DataTable
			DataTable schemaTable = rdr.GetSchemaTable();
			int fieldCount = rdr.FieldCount;

			// Keep track of oracle number columns
			int[] numberColumns = new int[fieldCount];
			// Entry i is 1 when column i is read as OracleDecimal, 0 when read with GetValue.
			Array.Clear(numberColumns,0,fieldCount);

			DataTable ret = BuildRetTable(schemaTable, tableName,ref numberColumns);
		
			// Loading DataTable
			while (rdr.Read())
			{
				DataRow newRow = ret.NewRow();
				for (int i = 0; i < fieldCount; i++)
				{
					if(numberColumns[i] != 0)
					{
						// OracleDecimal keeps the full 38-digit precision that System.Decimal
						// cannot hold.
						newRow[i] = rdr.IsDBNull(i) ? DBNull.Value : (object)new OracleNumberImpl(rdr.GetOracleDecimal(i)); 
					}
					else
					{
						newRow[i] = rdr.GetValue(i);
					}
				}
				ret.Rows.Add(newRow);
			}
			// Rows are marked Unchanged so the loaded table looks like one filled by an adapter.
			ret.AcceptChanges();

			// Store table extended properties && replace datatable in dataset
			DataTable tableInDataset = dataSet.Tables[tableName];
			// A table with this name already in the DataSet is replaced and its extended
			// properties are carried over.
			if (tableInDataset != null)
				dataSet.Tables.Remove(tableInDataset);
			if (tableInDataset != null && tableInDataset.ExtendedProperties.Count > 0)
			{
				foreach(DictionaryEntry prop in tableInDataset.ExtendedProperties)
				{
					ret.ExtendedProperties.Add(prop.Key, prop.Value);
				}
			}

			dataSet.Tables.Add(ret);
			}
		}

		/// <summary>
		/// Specific builder for DataTable created by oracle helper.
		/// </summary>
		private static DataTable BuildRetTable(DataTable schemaTable, string tableName, ref int[] numberColumns)
		{
			DataTable ret = new DataTable(tableName);
	
			DataColumn columnName = schemaTable.Columns["ColumnName"];
			DataColumn dataType = schemaTable.Columns["DataType"];
			DataColumn allowDBNull = schemaTable.Columns["AllowDBNull"];
			DataColumn isKey = schemaTable.Columns["IsKey"];
			DataColumn isUnique = schemaTable.Columns["IsUnique"];
			DataColumn isLong = schemaTable.Columns["IsLong"];
			DataColumn columnSize = schemaTable.Columns["ColumnSize"];

			List<DataColumn> keys = new List<DataColumn>();

			int count = 0;
			foreach (DataRow schemaRow in schemaTable.Rows)
			{
				DataColumn column;
				string columnNameValue = (string)schemaRow[columnName];
				bool columnAllowDBNull = (bool)schemaRow[allowDBNull];

				// Duplicate result names get a numeric suffix and are made nullable, since they
				// cannot be matched to a single source column.
				if(ret.Columns.Contains(columnNameValue))
				{
					columnNameValue = GetValidColumnName(ret.Columns, columnNameValue);
					columnAllowDBNull = true;
				}

				if(ColumnIsOracleNumber(schemaRow, tableName, columnNameValue))
				{
					// Count matches the schema row order, which is the reader's ordinal order.
					numberColumns[count] = 1;
					column = new DataColumn(columnNameValue,typeof(OracleNumber));
				}
				else
				{
					column = new DataColumn(columnNameValue,Type.GetType(schemaRow[dataType].ToString()));
				}

				// MaxLength applies only to non-LOB string columns.
				if (! (bool)schemaRow[isLong] && column.DataType == typeof(string))
					column.MaxLength = Convert.ToInt32(schemaRow[columnSize]);

				column.ReadOnly = false;
				column.AllowDBNull = columnAllowDBNull;
				column.Unique = (bool)schemaRow[isUnique];
                
				if((bool)schemaRow[isKey])
				{
					keys.Add(column);
				}

				ret.Columns.Add(column);
				count++;
			}

			if (keys.Count > 0)
				ret.PrimaryKey = keys.ToArray();

			return ret;
		}

		private static bool ColumnIsOracleNumber(DataRow row,string tableName, string columnName)
		{
			bool shouldUseNative = false;
			if (CConfiguration.DefaultConfiguration.ProviderType == Prirenor.DA.Defs.EProviderType.Oracle)
			{
				// Checking metadata
				// Enabling oracle number gets metadata from source table instead of intermediate table

				IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider();
				// For ENTITYINSTANCES the per-column base table is checked, since the result may
				// join several tables.
				object sourceTableName = (tableName.Equals("ENTITYINSTANCES", StringComparison.InvariantCultureIgnoreCase)) ? row["BaseTableName"] : tableName;
				provider.AddParameter("@sTableName", Prirenor.DA.Defs.EDataType.VarChar, 100, sourceTableName.ToString());
				string strQuery = " SELECT COLUMN_NAME,DATA_TYPE ,CHAR_LENGTH, DATA_PRECISION, DATA_SCALE FROM ALL_TAB_COLUMNS WHERE TABLE_NAME = UPPER(@sTableName)";
				// One metadata query per result column.
				DataTable metadata = provider.RunQuery(strQuery, "VIRTUALSCHEMA").Tables[0];

				if(metadata.Rows.Count > 0)
				{
					// Column name goes into the filter unescaped; a quote in the name breaks the
					// expression.
					DataRow[] colResults = metadata.Select(String.Format("COLUMN_NAME = '{0}'", columnName));
					if(colResults.Length > 0)
					{
						int? numPrecision;
						numPrecision = null;
						int? numScale;
						numScale = null;

                        string dataType = colResults[0]["DATA_TYPE"].ToString();
						if (colResults[0]["DATA_PRECISION"] != DBNull.Value)
							numPrecision = Convert.ToInt32(colResults[0]["DATA_PRECISION"]);

						if (colResults[0]["DATA_SCALE"] != DBNull.Value)
							numScale = Convert.ToInt32(colResults[0]["DATA_SCALE"]);

                        shouldUseNative = GetDbTypeAsOracleNumber(dataType, numPrecision, numScale);
					}
				}
				else
				{
					// Checking upon provider data type
					int providerType = Int32.Parse(row["ProviderType"].ToString());

					// TryParse sets -1... on failure it sets 0, so an unparseable precision never
					// passes the > 24 test.
					int iPrecision = -1;
					Int32.TryParse(row["NumericPrecision"].ToString(), out iPrecision);
					// 107 is compared as the provider's Number type code, per the inline note.
					if(providerType == 107 /*DataTypeNumber*/ && iPrecision > 24)
                        shouldUseNative = true;
                        
				}
			}
			return shouldUseNative;
		}

		private static bool GetDbTypeAsOracleNumber(string dataType, int? numPrecision, int? numScale)
		{
		    bool result = false;
		    if ((dataType == "NUMBER") || (dataType == "FLOAT"))
            {
                result = GetNumericEDataType(numPrecision, numScale);
            }

			return result;
		}

        private static bool GetNumericEDataType(int? numPrecision, int? numScale)
        {
            bool result = false;
            // No scale with no precision is an unconstrained NUMBER, read natively only when
            // enabled.
            if (!numScale.HasValue)
            {
                if (!numPrecision.HasValue &&  CDAUtil.EnableOracleNumber()) // Enables NUMBER
                {
                    result = true;
                }
            }
            else if (numPrecision.HasValue)
            {
                // Precisions 1 to 19 fit in a .NET decimal and are never read natively.
                if (numPrecision.HasValue && numPrecision > 0 && numPrecision <= 19)
                    result = false;
                else if (CDAUtil.EnableOracleNumber())
                    result = true;
            }
            return result;
        }

        /// <summary>
        /// Tries suffixes 1 to 99; e.g. "ID" becomes "ID1", then "ID2" if "ID1" is taken.
        /// </summary>
        private static string GetValidColumnName(DataColumnCollection columns, string columnName)
		{
			if(!columns.Contains(columnName))
				return columnName;
			
			for(int i=1; i<100;i++)
			{
				string newColumnName = columnName + i.ToString();
				if(!columns.Contains(newColumnName))
					return newColumnName;
			}

			// Over 99 duplicates of one name throw.
			throw new OverflowException();
		}
	}
}
