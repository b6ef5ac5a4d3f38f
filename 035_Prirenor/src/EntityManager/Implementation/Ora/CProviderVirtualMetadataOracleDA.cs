/*
 * Reads table, view, column, primary key and foreign key metadata from the Oracle data dictionary,
 * and runs checks on columns proposed as a primary key. Each public method opens its own
 * connection from the given connection string, runs one query and disposes the connection in
 * finally, so no state is shared between calls. Column rows pass through GetDbTypeAsEDataType,
 * which sends NUMBER and FLOAT to GetNumericEDataType and throws for types it cannot map. Table
 * names are wrapped in double quotes by QuotedObject, and CreateTableInfo stores the quoted
 * "schema"."table" form in SchemaScopedTableName. Other methods use that form to build their SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Oracle.DataAccess.Client;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.EntityManager.Implementation.Ora
{
    /// <summary>
    /// Holds no fields, so every method depends only on its arguments and the database it connects
    /// to.
    /// </summary>
    internal class CProviderVirtualMetadataOracleDA : IProviderVirtualMetadataDA
    {
		#region Interface Members

        /// <summary>
        /// Retrieves all existing tables in the database
        /// </summary>
        /// <param name="sConn">Database connection string</param>
        /// <returns>List of CTableVO with all existing tables</returns>
        public List<CTableVO> GetTableMetadata(string sConn)
        {
            // The connection is created before the try block so that finally can always dispose
            // it, whichever statement inside the try fails.
            var connection = new OracleConnection(sConn);
            var command = new OracleCommand();
            var vTables = new List<CTableVO>();

            try
            {
                connection.Open();

                command.Connection = connection;
                // We don't use the GetSchema overload since it doesn't allow to filter the result (pure administrative tables)
                command.CommandText = "SELECT OWNER, TABLE_NAME FROM ALL_TABLES "
                                    + "WHERE OWNER NOT IN ('SYS','WMSYS','EXFSYS','SYSTEM','XDB') "
                                    + "ORDER BY OWNER, TABLE_NAME";

                // Rows come back ordered by owner and then table name, and the returned list keeps
                // that order.
                OracleDataReader schemaTables = command.ExecuteReader();
                while (schemaTables.Read())
                {
                    // CreateTableInfo fills SchemaScopedTableName as well, so callers get the
                    // quoted "OWNER"."TABLE" form without building it themselves.
                    var objTable = new CTableVO
                    {
                        TableInfo = CreateTableInfo(
                            schemaTables["OWNER"].ToString(), schemaTables["TABLE_NAME"].ToString())
                    };
                    vTables.Add(objTable);
                }

                return vTables;
            }
            catch (Exception)
            {
                // The bare throw rethrows the exception with its original stack trace, and the
                // finally block still disposes the connection.
                throw;
            }
            finally
            {
                // Disposing the connection closes it, so the command and reader cannot be used
                // after this method returns.
                connection.Dispose();
            }
        }

        /// <summary>
        /// Retrieves all existing views in the database
        /// </summary>
        /// <param name="sConn">Database connection string</param>
        /// <returns>List of CViewVO with all existing views</returns>
        public List<CViewVO> GetViewMetadata(string sConn)
        {
            var connection = new OracleConnection(sConn);
            var command = new OracleCommand();
            var vViews = new List<CViewVO>();

            try
            {
                connection.Open();

                command.Connection = connection;
                // We don't use the GetSchema overload since it doesn't allow to filter the result (pure administrative views)
                command.CommandText = "SELECT OWNER, VIEW_NAME "
                                    + "FROM ALL_VIEWS "
                                    + "WHERE OWNER NOT IN ('SYS','WMSYS','EXFSYS','SYSTEM','XDB') "
                                    + "ORDER BY OWNER, VIEW_NAME";

                // Views are read like tables, and the same owner filter and ordering apply.
                OracleDataReader schemaViews = command.ExecuteReader();
                while (schemaViews.Read())
                {
                    // A view is described by the same TableInfo type as a table, built through
                    // CreateTableInfo.
                    var objView = new CViewVO
                    {
                        ViewInfo = CreateTableInfo(
                            schemaViews["OWNER"].ToString(), schemaViews["VIEW_NAME"].ToString())
                    };
                    vViews.Add(objView);
                }

                return vViews;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                connection.Dispose();
            } 
        }

        /// <summary>
        /// Retrieves columns info for a given table
        /// </summary>
        /// <param name="sConn">Database connection string</param>
        /// <param name="tableInfo">Table to get column metadata from</param>
        /// <returns>List of CColumnVO with this table columns</returns>
        public List<CColumnVO> GetColumnMetadata(string sConn, TableInfo tableInfo)
        {
            var connection = new OracleConnection(sConn);
            var command = new OracleCommand();
            var vColumns = new List<CColumnVO>();

            try
            {
                connection.Open();

                // The query has no ORDER BY, so columns come back in whatever order Oracle returns
                // them.
                command.Connection = connection;
                // Query columns meta-data for the specified Entity-Basested Table.
                command.CommandText = " SELECT COLUMN_NAME,DATA_TYPE ,CHAR_LENGTH, DATA_PRECISION,"
                                    + " DATA_SCALE "
                                    + "FROM ALL_TAB_COLUMNS "
                                    + "WHERE TABLE_NAME = :sTableName "
                                    + "AND OWNER = :sTableSchema";

                // Table name and owner are bound as parameters and compared with plain equality,
                // so they must match the case stored in the dictionary exactly.
                command.Parameters.Add("sTableName", OracleDbType.Varchar2);
                command.Parameters["sTableName"].Value = tableInfo.TableName;

                command.Parameters.Add("sTableSchema", OracleDbType.Varchar2);
                command.Parameters["sTableSchema"].Value = tableInfo.TableSchema;

                OracleDataReader schemaColumn = command.ExecuteReader();
                while (schemaColumn.Read())
                {
                    // Precision and scale are reset for every row, so a null in one column's row
                    // never inherits a value from the row before.
                    int? numPrecision = null;
                    int? numScale = null;

                    // Create New Column
                    var dbColumn = string.Empty;
                    var objColumn = new CColumnVO();

                    dbColumn = schemaColumn["COLUMN_NAME"].ToString();
                    // A name containing a space is quoted so it can be used in SQL. For example,
                    // ORDER DATE becomes "ORDER DATE", and a name that already starts with a quote
                    // is left as it is.
                    objColumn.m_sColumnName = dbColumn.Contains(" ") ? QuotedObject(dbColumn) : dbColumn;

                    // Dont use length for columns different to string
                    if (schemaColumn["CHAR_LENGTH"] != DBNull.Value)
                    {
                        // A null CHAR_LENGTH is stored as 0 instead of being left unset.
                        objColumn.m_characterMaximumLength = Convert.ToInt32(schemaColumn["CHAR_LENGTH"]);
                    }
                    else
                    {
                        objColumn.m_characterMaximumLength = 0;
                    }

                    // Precision and scale stay null when the dictionary holds null.
                    // GetNumericEDataType treats that null as meaningful, so it must not be
                    // replaced with 0.
                    if (schemaColumn["DATA_PRECISION"] != DBNull.Value)
                    {
                        numPrecision = Convert.ToInt32(schemaColumn["DATA_PRECISION"]);
                    }
                    if (schemaColumn["DATA_SCALE"] != DBNull.Value)
                    {
                        numScale = Convert.ToInt32(schemaColumn["DATA_SCALE"]);
                    }

                    // An unsupported DATA_TYPE throws here, and the whole call then fails instead
                    // of returning the columns read so far.
                    objColumn.m_eDBType = GetDbTypeAsEDataType(schemaColumn["DATA_TYPE"].ToString(), numPrecision, numScale);

                    vColumns.Add(objColumn);
                }

                return vColumns;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                connection.Dispose();
            }
        }

        /// <summary>
        /// Retrieves physical primary keys columns
        /// </summary>
        /// <param name="sConn">Database connection string</param>
        /// <param name="tableInfo">Table to get primary keys from</param>
        /// <returns></returns>
        public List<CPrimaryKeyVO> GetPrimaryKeyMetadata(string sConn, TableInfo tableInfo)
        {
            var connection = new OracleConnection(sConn);
            var command = new OracleCommand();
            var vPrimaryKeys = new List<CPrimaryKeyVO>();

            try
            {
                connection.Open();

                command.Connection = connection;
                // The join matches the constraint name, table and owner, and constraint_type 'P'
                // keeps only primary key constraints. Each row is one key column, and the query
                // has no ORDER BY.
                command.CommandText = "SELECT A.OWNER, A.table_name, A.column_name , A.constraint_name "
                                    + "FROM all_cons_columns A "
                                    + "INNER JOIN all_constraints B "
                                    + "ON A.constraint_name = B.constraint_name "
                                    + "AND A.table_name = B.table_name "
                                    + "AND A.OWNER = B.OWNER "
                                    + "WHERE A.table_name = :sTableName "
                                    + "AND A.OWNER = :sTableSchema "
                                    + "AND B.constraint_type = 'P' ";

                command.Parameters.Add("sTableName", OracleDbType.Varchar2);
                command.Parameters["sTableName"].Value = tableInfo.TableName;

                command.Parameters.Add("sTableSchema", OracleDbType.Varchar2);
                command.Parameters["sTableSchema"].Value = tableInfo.TableSchema;

                OracleDataReader schemaPk = command.ExecuteReader();

                while (schemaPk.Read())
                {
                    var pkColumn = schemaPk["column_name"].ToString();
                    // Column names are quoted under the same space rule as in GetColumnMetadata,
                    // so the key columns and the column list use the same spelling.
                    var pkColumnUpdated = pkColumn.Contains(" ") ? QuotedObject(pkColumn) : pkColumn;

                    // Instantiate new primary key here
                    var objPk = new CPrimaryKeyVO
                    {
                        TableInfo = tableInfo,
                        ColumnName = pkColumnUpdated,
                        PrimaryName = schemaPk["constraint_name"].ToString()
                    };

                    // Add the primary key instance to the list
                    vPrimaryKeys.Add(objPk);
                }

                return vPrimaryKeys;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                connection.Dispose();
            }           
        }

        /// <summary>
        /// Retrieves physical foreign keys columns
        /// </summary>
        /// <param name="sConn">Database connection string</param>
        /// <param name="tableInfo">Table to get foreign keys from</param>
        /// <returns></returns>
        public List<CForeignVO> GetForeingKeyMetadata(string sConn, TableInfo tableInfo)
        {
            var connection = new OracleConnection(sConn);
            var command = new OracleCommand();
            var vForeignKeys = new List<CForeignVO>();

            try
            {
                connection.Open();

                command.Connection = connection;
                // In Oracle there is no information schema, so it should be obtained doing a query that uses
                // ALL_CONSTRAINTS to list constraints and ALL_CONS_COLUMNS to check the columns for a PK
                command.CommandText = "SELECT "
                                    + "c_list.CONSTRAINT_NAME, "
                                    + "c_src.OWNER as FK_OWNER, "
                                    + "c_src.TABLE_NAME as FK_TABLE_NAME, "
                                    + "c_src.COLUMN_NAME as FK_COLUMN_NAME, "
                                    + "c_dest.OWNER as PK_OWNER, "
                                    + "c_dest.TABLE_NAME as PK_TABLE_NAME, "
                                    + "c_dest.COLUMN_NAME as PK_COLUMN_NAME, "
                                    + "c_src.POSITION as POSITION "
                                + "FROM ALL_CONSTRAINTS c_list "
                                    + "INNER JOIN ALL_CONS_COLUMNS c_src "
                                    + "ON c_list.CONSTRAINT_NAME = c_src.CONSTRAINT_NAME "
                                    + "AND c_list.OWNER = c_src.OWNER "
                                    + "INNER JOIN ALL_CONS_COLUMNS c_dest "
                                    + "ON c_list.R_CONSTRAINT_NAME = c_dest.CONSTRAINT_NAME "
                                    + "AND c_list.R_OWNER = c_dest.OWNER "
                                    + "AND c_src.POSITION = c_dest.POSITION "
                                + "WHERE c_list.CONSTRAINT_TYPE = 'R' "
                                    + "AND c_src.TABLE_NAME  = :sTableName "
                                    + "AND c_src.OWNER  = :sTableSchema "
                                + "GROUP BY c_list.CONSTRAINT_NAME, c_src.OWNER, "
                                    + "c_src.TABLE_NAME, c_src.COLUMN_NAME, "
                                    + "c_dest.OWNER, c_dest.TABLE_NAME, c_dest.COLUMN_NAME, "
                                    + "c_src.POSITION "
                                + "ORDER BY c_list.CONSTRAINT_NAME, c_src.POSITION";

                command.Parameters.Add("sTableName", OracleDbType.Varchar2);
                command.Parameters["sTableName"].Value = tableInfo.TableName;

                command.Parameters.Add("sTableSchema", OracleDbType.Varchar2);
                command.Parameters["sTableSchema"].Value = tableInfo.TableSchema;

                // The ORDER BY on constraint name and then position keeps all rows of one
                // constraint together and in column order, which the grouping loop below depends
                // on.
                OracleDataReader schemaFK = command.ExecuteReader();

                // objFk holds the constraint currently being filled while the reader moves through
                // the rows.
                var objFk = default(CForeignVO);
                while (schemaFK.Read())
                {
                    // Get FK object (parent table - child table - parent key - child key)
                    // First part groups off the current foreign key constraint (column to column inside it)
                    var sConstraintName = schemaFK["CONSTRAINT_NAME"].ToString();
                    // A new CForeignVO starts only when the constraint name changes, compared
                    // without regard to case. For rows FK_A/1, FK_A/2, FK_B/1 this gives two
                    // objects: FK_A with two column pairs and FK_B with one.
                    if (string.Compare(sConstraintName, objFk.ConstraintName, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        // Create a new Foreign Object here
                        objFk = new CForeignVO
                        {
                            ConstraintName = sConstraintName,
                            PkTable = CreateTableInfo(
                                schemaFK["PK_OWNER"].ToString(),schemaFK["PK_TABLE_NAME"].ToString()),
                            FkTable = CreateTableInfo(
                                schemaFK["FK_OWNER"].ToString(), schemaFK["FK_TABLE_NAME"].ToString()),
                            FKRelations = new List<ColumnRelation>()
                        };

                        // Add the foreign key instance to the list
                        vForeignKeys.Add(objFk);
                    }

                    // Next, link the relations columns for the current foreign key instance
                    objFk.FKRelations.Add(new ColumnRelation
                    {
                        PkColumnName = schemaFK["PK_COLUMN_NAME"].ToString(),
                        FkColumnName = schemaFK["FK_COLUMN_NAME"].ToString()
                    });
                }

                return vForeignKeys;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                connection.Dispose();
            }
        }
		
	    /// <summary>
	    /// Checks if there is any column in the suggested primary keys with null values
	    /// </summary>
	    /// <param name="sConn">Database connection string</param>
	    /// <param name="table">Table to check for null values</param>
	    /// <param name="suggestedPkColumns">Set of columns to be used as primary keys</param>
	    /// <returns>Amount of null values in the given columns to check, 0 means there is nothing that stops us
	    /// from converting this columns in primary keys</returns>
        public int HasNullValues(string sConn, TableInfo table, IEnumerable<ColumnInfo> suggestedPkColumns)
        {
            OracleConnection connection = null;
            var command = new OracleCommand();
            // The table name is quoted, but the column names are inserted into the SQL exactly as
            // ColumnInfo.ColumnName holds them.
            var conditionSentence = "SELECT COUNT(*) FROM ";
            var resultado = 0;
            var whereClause = new StringBuilder();

            foreach (var suggestedPkColumn in suggestedPkColumns)
            {
                // Each column adds " X IS NULL OR ". For columns A and B the builder holds " A IS
                // NULL OR  B IS NULL OR ".
                whereClause.AppendFormat(" {0} IS NULL OR ", suggestedPkColumn.ColumnName);                   
            }

            // ToString(0, Length - 3) cuts the trailing "OR ", which gives SELECT COUNT(*) FROM
            // "S"."T" WHERE  A IS NULL OR  B IS NULL. With no columns the builder is empty, and
            // this throws ArgumentOutOfRangeException before any connection is opened.
            conditionSentence += QuotedObject(table) + " WHERE " + whereClause.ToString(0, whereClause.Length - 3);
            
            try
            {
                connection = new OracleConnection(sConn);
                connection.Open();

                command.Connection = connection;
                command.CommandText = conditionSentence;
                // COUNT(*) counts the rows in which at least one candidate column is null, so 0
                // means every candidate column is filled in every row.
                resultado = Convert.ToInt32(command.ExecuteScalar());
                
                return resultado; 
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                connection.Dispose(); 
            }
        }

	    /// <summary>
	    /// Checks if the suggested primary keys have duplicated values
	    /// </summary>
	    /// <param name="sConn">Database connection string</param>
	    /// <param name="table">Table to check for duplicated values in the given columns</param>
	    /// <param name="suggestedPkColumns">Set of columns to be used as primary keys</param>
	    /// <returns>Amount of duplicated values for the given columns to check, 0 means there is nothing that stops us
	    /// from converting this columns in primary keys</returns>
        public int HasUniqueValues(string sConn, TableInfo table, IEnumerable<ColumnInfo> suggestedPkColumns)
        {
            OracleConnection connection = null;
            var command = new OracleCommand();
            var resultado = 0;
            var sentenciaCondicion =
                new StringBuilder("SELECT  COUNT(*) COUNTROWS, ");
            object oResultado = null;
            var fieldsKeys = new StringBuilder();

            foreach (var suggestedPkColumn in suggestedPkColumns)
            {
                // Each column adds " X,". For columns A and B the builder holds " A, B,".
                fieldsKeys.Append(" " + suggestedPkColumn.ColumnName + ",");
            }

            // The trailing comma is cut, and the same list is reused as the GROUP BY. The query
            // becomes SELECT  COUNT(*) COUNTROWS,  A, B FROM "S"."T" GROUP BY  A, B HAVING
            // COUNT(*) >1.
            sentenciaCondicion.Append(fieldsKeys.ToString(0, fieldsKeys.Length - 1));
            sentenciaCondicion.Append(" FROM " + QuotedObject(table));
            sentenciaCondicion.Append(" GROUP BY " + fieldsKeys.ToString(0, fieldsKeys.Length - 1));
            sentenciaCondicion.Append(" HAVING COUNT(*) >1");

            try
            {
                connection = new OracleConnection(sConn);
                connection.Open();

                command.Connection = connection;
                command.CommandText = sentenciaCondicion.ToString();
                // ExecuteScalar returns the first column of the first row, which is the row count
                // of one duplicated group. If the pair (1, x) appears three times, the result is
                // 3.
                oResultado = command.ExecuteScalar();

                // When no group has more than one row, there is no first row, and the result stays
                // 0.
                if (oResultado != null)
                {
                    resultado = Convert.ToInt32(oResultado);
                }

                return resultado;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                connection.Dispose();
            }
        }

	    /// <summary>
	    /// Gets table schema info
	    /// </summary>
	    /// <param name="sConn">Database connection string</param>
	    /// <param name="tableInfo">Schema info to take schema from</param>
	    /// <returns>Empty <see cref="DataTable"/> with the same columns as the original table</returns>
        public DataTable getSchema(string sConn, TableInfo tableInfo)
        {
            OracleConnection connection = null;
            // WHERE 1=0 returns no rows, so only the shape of the result is read and no table data
            // is transferred.
            const string QUERY_TO_USE = @"SELECT * FROM {0} WHERE 1=0";

            try
            {
                connection = new OracleConnection(sConn);
                connection.Open();

                var dataAdapter = new OracleDataAdapter(
                    string.Format(CultureInfo.InvariantCulture, QUERY_TO_USE, QuotedObject(tableInfo)), connection);
                // FillSchema adds the source's columns to the new DataTable under their source
                // names and loads no rows.
                return dataAdapter.FillSchema(new DataTable(), SchemaType.Source);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                connection.Dispose(); 
            }
        }

        #endregion Interface Members

        #region Helper Members

        /// <summary>
        /// Maps a DATA_TYPE string from ALL_TAB_COLUMNS to EDataType. The match is exact, so a type
        /// string with extra text, such as a size suffix, falls to the default branch.
        /// </summary>
        private EDataType GetDbTypeAsEDataType(string sType, int? iNumPrecision, int? iNumScale)
        {
            // Every case either assigns typ or throws, so this initial Int value is never the one
            // returned.
            var typ = EDataType.Int;
            switch (sType)
            {
            case "DATE":
                typ = EDataType.DateTime;
                break;
            case "TIMESTAMP":
                typ = EDataType.DateTime;
                break;
            case "LONG":
                // LONG, LONG RAW, the LOB types and RAW have no mapping, and reading the column
                // list of any table that has one fails here.
                throw new Exception("Unable to find database LONG datatype");
            case "LONG RAW":
                throw new Exception("Unable to find database LONG RAW datatype");
            case "BLOB":
                throw new Exception("Unable to find database BLOB datatype");
            case "CLOB":
                throw new Exception("Unable to find database CLOB datatype");
            case "NCLOB":
                throw new Exception("Unable to find database NCLOB datatype");
            case "CHAR":
            case "NCHAR":
            case "VARCHAR2":
            case "NVARCHAR2":
            case "NVARCHAR":
            case "VARCHAR":
                typ = EDataType.Text;
                break;
            case "RAW":
                throw new Exception("Unable to find database RAW datatype");
            case "NUMBER":
            case "FLOAT":
                // NUMBER and FLOAT are both decided only by the precision and scale read for the
                // column.
                typ = GetNumericEDataType(iNumPrecision, iNumScale);
                break;
            default:
                // Any type name not listed above throws, and the message includes the name.
                throw new Exception("Unable to find database Datatype " + sType + ".");
            }
            return typ;
        }

        private EDataType GetNumericEDataType(int? iNumPrecision, int? iNumScale)
        {
            // BigInt is the result for every path below that assigns nothing else, for example
            // when scale is set but precision is null.
            var typ = EDataType.BigInt;

            // When scale is null and precision is set, precision 63 maps to Guid and any other
            // precision maps to Decimal.
            if (iNumScale == null)
            {
                if (iNumPrecision != null)
                {
                    typ = iNumPrecision == 63 ? EDataType.Guid : EDataType.Decimal;
                }
                else
                {
                    // Precision and Scale not defined
                    if (CDAUtil.EnableOracleNumber() || CConfiguration.DefaultConfiguration.ProviderType == EProviderType.VirtualFake)
                    {
                        typ = CDAUtil.EnableOracleNumber() ? EDataType.OracleNumber : EDataType.BigInt;
                    }
                    else
                    {
                        throw new Exception("Unable to support Number(38) datatype ");
                    }
                }
            }
            else
            {
                if (iNumPrecision != null)
                {
                    // Precision 1–3 maps to TinyInt, 4–6 to SmallInt and 7–10 to Int, whatever the
                    // scale. NUMBER(5,2), for example, becomes SmallInt.
                    if (iNumPrecision > 0 && iNumPrecision <= 3)
                    {
                        typ = EDataType.TinyInt;
                    }
                    else if (iNumPrecision > 3 && iNumPrecision <= 6)
                    {
                        typ = EDataType.SmallInt;
                    }
                    else if (iNumPrecision > 6 && iNumPrecision <= 10)
                    {
                        typ = EDataType.Int;
                    }
                    else if (iNumPrecision > 10 && iNumPrecision <= 19 && iNumScale > 0)
                    {
                        typ = EDataType.Decimal;
                    }
                    else if (iNumPrecision > 10 && iNumPrecision <= 19 && iNumScale == 0)
                    {
                        typ = EDataType.BigInt;
                    }
                    else if (CDAUtil.EnableOracleNumber())
                    {
                        typ = EDataType.OracleNumber;
                    }
                }
            }
            return typ;
        }

        /// <summary>
        /// Quotes an object name, if it is not quoted
        /// </summary>
        /// <param name="objectName">Object name</param>
        /// <returns>Quoted object name</returns>
        private static string QuotedObject(string objectName)
        {
            // Only the first character is checked, so a name that starts with a quote is returned
            // as it is, whatever the rest holds.
            if (objectName.StartsWith("\""))
            {
                return objectName;
            }

            return string.Format("\"{0}\"", objectName);
        }

        /// <summary>
        ///  Quotes a table with schema name, if it is not quoted
        /// </summary>
        /// <param name="tableInfo">Table information</param>
        /// <returns>Quoted table name with schema as "{TABLE_SCHEMA}.{TABLE_NAME}"</returns>
        private static string QuotedObject(TableInfo tableInfo)
        {
            // When the schema is blank, only the table name is quoted, as "EMP". With schema HR
            // the result is "HR"."EMP".
            if (string.IsNullOrWhiteSpace(tableInfo.TableSchema))
            {
                return QuotedObject(tableInfo.TableName);
            }

            return QuotedObject(tableInfo.TableSchema) + "." + QuotedObject(tableInfo.TableName);
        }

        /// <summary>
        /// Creates a new TableInfo instance with computed fields
        /// </summary>
        /// <param name="tableSchema">Table schema</param>
        /// <param name="tableName">Table name</param>
        /// <returns>Table information with all computed fields</returns>
        private static TableInfo CreateTableInfo(string tableSchema, string tableName)
        {
            var tableInfo = new TableInfo
            {
                TableSchema = tableSchema,
                TableName = tableName
            };
            // SchemaScopedTableName is always the quoted form, so it must not be quoted a second
            // time when used in SQL.
            tableInfo.SchemaScopedTableName = QuotedObject(tableInfo);
            return tableInfo;
        }

        #endregion Helper Members
    }
}
