using System;
using System.Data;
using System.Collections.Generic;
using Oracle.DataAccess.Client;
using Vision.Defs;
using Vision.Defs.OracleSpecific;

namespace Vision.DA
{
    /// <summary>
    /// Fills DataSet tables from an OracleCommand, falling back to a reader-based fill that keeps
    /// NUMBER values too large for decimal as OracleNumberImpl instances.
    /// </summary>
    public class OracleNumberFill : IOracleFillService
    {
        /// <summary>
        /// Fill a dataset using an OracleCommand.  
        /// Prevents "Value was either too large or too small for decimal" exception, when the Oracle type in the database is higher capacity than the decimal type.
        /// In these cases, the column value is returned as an instance of OracleNumberImpl
        /// </summary>
        /// <param name="oDs"></param>
        /// <param name="oCmd"></param>
        /// <param name="sTableName"></param>
        public void Fill(DataSet oDs, OracleCommand oCmd, string sTableName )
        {
            Fill(oDs, oCmd, sTableName, false);
        }

        /// <summary>
        /// Fill a dataset using an OracleCommand.  
        /// Prevents "Value was either too large or too small for decimal" exception, when the Oracle type in the database is higher capacity than the decimal type.
        /// In these cases, the column value is returned as an instance of OracleNumberImpl
        /// </summary>
        /// <param name="oDs"></param>
        /// <param name="oCmd"></param>
        /// <param name="sTableName"></param>
        /// <param name="forceFillWithOracleNumber">Fill the dataset using an OracleDataReader, instead of using an OracleDataAdapter.</param>
        public void Fill(DataSet oDs, OracleCommand oCmd, string sTableName, bool forceFillWithOracleNumber)
        {
            // The forced path skips the adapter entirely; a table of that name already in the
            // DataSet is replaced.
            if (forceFillWithOracleNumber)
            {
                FillUsingOracleNumber(oCmd, oDs, sTableName);
            }
            else
            {
                // Each of the three exceptions below triggers a second execution of the same
                // command through the reader path, so the query runs twice when the adapter fails.
                try
                {
                    using (OracleDataAdapter oDa = new OracleDataAdapter())
                    {
                        oDa.SelectCommand = oCmd;
                        oDa.Fill(oDs, sTableName);
                    }
                }
                catch (InvalidCastException)
                {
                    //In case of "Decimal cannot represent Oracle type"
                    FillUsingOracleNumber(oCmd, oDs, sTableName);
                }
                catch (OverflowException)
                {
                    //In case of "Value was either too large or too small for decimal"
                    FillUsingOracleNumber(oCmd, oDs, sTableName);
                }
                catch (ArgumentException)
                {
                    //In case of "Unable to cast object of type 'Oracle.DataAccess.Types.OracleDecimal' to type 'System.Decimal"
                    FillUsingOracleNumber(oCmd, oDs, sTableName);
                }
            }
        }

        private static void FillUsingOracleNumber(OracleCommand command, DataSet dataSet, string tableName)
        {
            // KeyInfo is needed so the schema table reports IsKey and BaseTableName for each
            // column. The reader is closed here; the connection stays with the provider.
            using (OracleDataReader reader = command.ExecuteReader(CommandBehavior.KeyInfo))
            {
            DataTable schemaTable = reader.GetSchemaTable();
            int columnCount = reader.FieldCount;
            // One flag per result column; a non-zero entry marks a column that is read as
            // OracleDecimal instead of through GetValue.
            int[] numberColumns = new int[columnCount];
            Array.Clear(numberColumns,0, columnCount);
            DataTable dataTable = BuildRetTable(schemaTable,tableName, ref numberColumns);
	        while (reader.Read())
	        {
	            DataRow dataRow = dataTable.NewRow();
	            for (int i = 0; i < columnCount; i++)
	            {
	                if (numberColumns[i] != 0)
                    {
                        // Null checks must come before GetOracleDecimal so that database nulls
                        // become DBNull rather than a wrapped null number.
                        dataRow[i] = reader.IsDBNull(i) ? DBNull.Value : (object)new OracleNumberImpl(reader.GetOracleDecimal(i));
	                }
	                else
                    {
                        dataRow[i] = reader.GetValue(i);                    
                    }
                }
	            dataTable.Rows.Add(dataRow);
	        }
            // Marks the loaded rows as Unchanged, matching what an adapter fill leaves behind, so
            // later updates see no pending inserts.
            dataTable.AcceptChanges();

            // The adapter-filled table, possibly partial after a failed fill, is replaced; its
            // extended properties are copied so callers keep their annotations.
            DataTable originalDataTable = dataSet.Tables[tableName];
            if (originalDataTable != null)
                dataSet.Tables.Remove(originalDataTable);

            if (originalDataTable != null && originalDataTable.ExtendedProperties.Count > 0)
            {
                foreach (System.Collections.DictionaryEntry element in originalDataTable.ExtendedProperties)
                {
                    dataTable.ExtendedProperties.Add(element.Key, element.Value);
                }
            }

            dataSet.Tables.Add(dataTable);
            }
        }

	    /// <summary>
	    /// Builds an empty table whose columns mirror the reader schema in order, so column i here
	    /// matches reader column i during the fill.
	    /// </summary>
	    private static DataTable BuildRetTable(DataTable schemaTable, string tableName, ref int[] numberColumns)
        {
	        DataTable dataTable = new DataTable(tableName);
            DataColumn columnName = schemaTable.Columns["ColumnName"];
	        DataColumn dataType = schemaTable.Columns["DataType"];
	        DataColumn allowDbNull = schemaTable.Columns["AllowDBNull"];
	        DataColumn isReadOnly = schemaTable.Columns["IsReadOnly"];
	        DataColumn isKey = schemaTable.Columns["IsKey"];
	        DataColumn isUnique = schemaTable.Columns["IsUnique"];
	        DataColumn isLong = schemaTable.Columns["IsLong"];
	        DataColumn columnSize = schemaTable.Columns["ColumnSize"];
	        var primaryKey = new List<DataColumn>();
	        int i = 0;
	        foreach (DataRow row in schemaTable.Rows)
	        {
	            DataColumn column;
	            String cName = (string)row[columnName];
	            bool allowsNulls = (bool)row[allowDbNull];
                // Duplicate names in the result, e.g. two USER columns from a join, get a numeric
                // suffix (USER1) and are made nullable since they cannot be key columns of this
                // table.
                if (dataTable.Columns.Contains(cName))
                {
                    cName = GetValidColumnName(dataTable.Columns, cName);
                    allowsNulls = true;
                }
                // Checked with the possibly renamed column name, so a suffixed duplicate will not
                // match any row in ALL_TAB_COLUMNS and is typed from the schema instead.
                if (ColumnIsOracleNumber(row, tableName, cName))
	            {
	                numberColumns[i] = 1;
	                column = new DataColumn(cName, typeof(OracleNumber));
	            }
	            else
	            {
	                column = new DataColumn(cName, Type.GetType(row[dataType].ToString()));					
	            }
	            // Long columns such as CLOB report a size that is not a usable MaxLength, so only
	            // bounded string columns get one.
	            bool setMaxLength = !((bool) row[isLong]);
	            if (setMaxLength && column.DataType == typeof(string))
	            {
	                column.MaxLength = System.Convert.ToInt32(row[columnSize]);
	            }
	            column.ReadOnly = (bool) row[isReadOnly];
	            column.AllowDBNull = allowsNulls;
	            column.Unique = (bool) row[isUnique];
	            if ((bool) row[isKey])
	            {
	                primaryKey.Add(column);
	            }
	            dataTable.Columns.Add(column);
                i++;
	        }
	        if (primaryKey.Count > 0)
	        {
	            // Only set when the schema reports at least one key column; otherwise the table
	            // has no primary key.
	            dataTable.PrimaryKey = primaryKey.ToArray();
	        }
	        return dataTable;
	    }
        /// <summary>
        /// Check if the column is an oracle types NUMBER or FLOAT, These types are used for convert
        /// in an OracleNumber type
        /// </summary>
        /// <param name="row"></param>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
	    private static bool ColumnIsOracleNumber(DataRow row, string tableName, string columnName)
	    {
	        bool result = false;
	        if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
	        {
	            IDataProvider dtp = CDatabaseFactory.getDatabaseFactory().createDataProvider();
	            string sqlTemplate =
	                @" SELECT COLUMN_NAME,DATA_TYPE ,CHAR_LENGTH, DATA_PRECISION, DATA_SCALE FROM ALL_TAB_COLUMNS WHERE TABLE_NAME = UPPER(@sTableName)";
	            // For ENTITYINSTANCES the real source table comes from the column's BaseTableName
	            // instead of the requested table name.
	            object tableNameForQuery = tableName.Equals("ENTITYINSTANCES",
	                                                        StringComparison.InvariantCultureIgnoreCase)
	                                           ? row["BaseTableName"]
	                                           : tableName;
	            dtp.AddParameter("@sTableName", EDataType.VarChar, 100, tableNameForQuery);
	            DataTable dtCols = dtp.RunQuery(
	                sqlTemplate,
	                "VIRTUALSCHEMA").Tables[0];
	            if (dtCols.Rows.Count > 0)
	            {
	                // The column name is placed inside a DataTable filter expression, so names are
	                // matched exactly as the dictionary stores them, normally upper case.
	                DataRow[] cols = dtCols.Select(string.Format("COLUMN_NAME = '{0}'", columnName));
	                if (cols.Length > 0)
	                {
	                    int? numPrecision = null;
	                    int? numScale = null;
	                    string dataType = cols[0]["DATA_TYPE"].ToString();
                        if (cols[0]["DATA_PRECISION"] != DBNull.Value)
	                    {
                            numPrecision = Convert.ToInt32(cols[0]["DATA_PRECISION"]);
	                    }
                        if (cols[0]["DATA_SCALE"] != DBNull.Value)
	                    {
                            numScale = Convert.ToInt32(cols[0]["DATA_SCALE"]);
	                    }
	                    result = GetDbTypeAsOracleNumber(dataType, numPrecision, numScale);
	                }
	            }
	            else
	            {
	                OracleDbType dataType = (OracleDbType) int.Parse(row["ProviderType"].ToString());
	                int precision = -1;
	                int.TryParse(row["NumericPrecision"].ToString(), out precision);
	                if (dataType == OracleDbType.Decimal && precision > 24)
	                {
	                    result = true;
	                }
	            }
	        }
	        return result;
	    }

	    private static bool GetDbTypeAsOracleNumber(string dataType, int? numPrecision, int? numScale)
	    {
	        bool considerOracleNumber = false;
	        switch (dataType)
	        {
	            case "NUMBER":
	            case "FLOAT":
                    considerOracleNumber = GetNumericEDataType(numPrecision, numScale);
	                break;
	        }
	        return considerOracleNumber;
	    }

        /// <summary>
        /// Precision 1 to 19 fits in decimal and is never wrapped; an unconstrained NUMBER (both
        /// null) or any other precision is wrapped only when EnableOracleNumber is on. A precision
        /// with null scale yields false.
        /// </summary>
        private static bool GetNumericEDataType(int? numPrecision, int? numScale)
        {
            bool considerOracleNumber = false;

            if (numScale == null)
            {
                if (numPrecision == null)
                {
                    considerOracleNumber = CDAUtil.EnableOracleNumber();
                }
            }
            else if (numPrecision != null)
            {
                if (numPrecision > 0 && numPrecision <= 19)
                {
                    considerOracleNumber = false;
                }
                else if (CDAUtil.EnableOracleNumber())
                {
                    considerOracleNumber = true;
                }
            }

            return considerOracleNumber;
        }
        /// <summary>
        /// Check that the given column name does not exist in the column. If it exists,
        /// the return the column name mixed with a sequence (i.e. User1 , User2,...)
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="columnName">the column name to check</param>
        /// <returns></returns>
        private static string GetValidColumnName(DataColumnCollection columns, string columnName)
        {
            string columnNameToReturn;

            if (columns.Contains(columnName))
            {
                for (int i = 1; i < 100; i++)
                {
                    columnNameToReturn = string.Concat(columnName, i);
            	    if( !columns.Contains(columnNameToReturn))
            	    {
            	        return columnNameToReturn;
            	    }
                }
                throw new OverflowException();
            }
            return columnName;
        }
    }
}
