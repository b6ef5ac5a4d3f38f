/*
 * Reads SQL Server catalog metadata through INFORMATION_SCHEMA views and runs data checks against
 * user tables. Each public method opens its own SqlConnection from the given connection string,
 * runs one query and disposes the connection in a finally block, so calls share no state and can
 * come in any order. Tables, views, columns, primary keys and foreign keys come back as value
 * objects. Table identity passes through the private QuotedObject helpers, which build bracketed,
 * schema-qualified names such as [dbo].[Orders]; these are used both as query parameters and as
 * identifiers spliced into dynamic SQL. GetDbTypeAsEDataType turns SQL Server type names into
 * EDataType values and throws on types it does not handle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Prirenor.DA.Defs;

namespace PrireNor.EntityManager.Implementation.SqlServer
{
    internal class CProviderVirtualMetadataSqlServerDA : IProviderVirtualMetadataDA
    {
        /// <summary>
        /// Returns the base tables of the database
        /// </summary>
        /// <param name="sConn">Connection string to the database</param>
        /// <returns>Returns a list of tables</returns>
        public List<CTableVO> GetTableMetadata(string sConn)
        {
            var cn = new SqlConnection(sConn);
            var cmd = new SqlCommand();
            var lstTables = new List<CTableVO>();

            try
            {
                cn.Open();
                cmd.Connection = cn;
                // Filtering on 'BASE TABLE' leaves out views, which GetViewMetadata lists instead.
                cmd.CommandText = "SELECT TABLE_SCHEMA,TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE'";

                var tableDataReader = cmd.ExecuteReader();

                while (tableDataReader.Read())
                {
                    // CreateTableInfo also fills SchemaScopedTableName, so each entry already
                    // carries its quoted name, for example [dbo].[Orders].
                    var tableVo = new CTableVO()
                                      {
                                          TableInfo =
                                              CreateTableInfo(
                                              tableDataReader["TABLE_SCHEMA"].ToString(),
                                              tableDataReader["TABLE_NAME"].ToString())
                                      };
                    lstTables.Add(tableVo);
                }

                return lstTables;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                cn.Dispose();
            }
        }

        public List<CViewVO> GetViewMetadata(string sConn)
        {
            var cn = new SqlConnection(sConn);
            var cmd = new SqlCommand();
            var lstViews = new List<CViewVO>();

            try
            {
                cn.Open();
                cmd.Connection = cn;
                // This query has no filter, so every view in INFORMATION_SCHEMA.VIEWS is returned,
                // with the same schema and name shape as the tables.
                cmd.CommandText = "SELECT TABLE_SCHEMA,TABLE_NAME FROM INFORMATION_SCHEMA.VIEWS ";
                var viewDataReader = cmd.ExecuteReader();

                while (viewDataReader.Read())
                {
                    var viewVO = new CViewVO()
                                     {
                                         ViewInfo = CreateTableInfo(viewDataReader["TABLE_SCHEMA"].ToString(), viewDataReader["TABLE_NAME"].ToString())
                                     };
                    lstViews.Add(viewVO);
                }

                return lstViews;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                cn.Dispose();
            }
        }

        /// <summary>
        /// Returns the Column in a table
        /// </summary>
        /// <param name="sConn">Connection string to the database</param>
        /// <param name="tableInfo">The table to extract the Column for</param>
        /// <returns>Returns a list of CColumnVO</returns>
        public List<CColumnVO> GetColumnMetadata(string sConn, TableInfo tableInfo)
        {
            var cn = new SqlConnection(sConn);
            var cmd = new SqlCommand();
            var lstColumns = new List<CColumnVO>();
            var iScale = 0;
            var iPrecision = 0;
            var columnName = string.Empty;

            try
            {
                cn.Open();
                cmd.Connection = cn;
                // object_id resolves the quoted name, and object_schema_name/object_name turn it
                // back into the plain schema and name that INFORMATION_SCHEMA stores. If the table
                // does not exist, object_id gives NULL, nothing matches and an empty list is
                // returned.
                cmd.CommandText = "SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE " +
                                    "FROM INFORMATION_SCHEMA.COLUMNS " +
                                    "WHERE TABLE_SCHEMA = object_schema_name(object_id(@sTableName)) " +
                                    "AND TABLE_NAME = object_name(object_id(@sTableName))";
                cmd.Parameters.Add("@sTableName", SqlDbType.VarChar);
                // A TableInfo with schema "dbo" and name "Order Details" is sent as "[dbo].[Order
                // Details]", so object_id parses names that contain spaces correctly.
                cmd.Parameters["@sTableName"].Value = QuotedObject(tableInfo);

                var columnDataReader = cmd.ExecuteReader();

                while (columnDataReader.Read())
                {
                    var columnVO = new CColumnVO();

                    // Non-numeric columns have NULL precision and scale, and DBNull.ToString()
                    // gives an empty string, so both become 0. Only a numeric type therefore
                    // reaches the precision/scale branch in GetDbTypeAsEDataType.
                    iPrecision = string.IsNullOrEmpty(columnDataReader["NUMERIC_PRECISION"].ToString()) ? 0 : Convert.ToInt32(columnDataReader["NUMERIC_PRECISION"].ToString());
                    iScale = string.IsNullOrEmpty(columnDataReader["NUMERIC_SCALE"].ToString()) ? 0 : Convert.ToInt32(columnDataReader["NUMERIC_SCALE"].ToString());

                    // Read the datatype of the column
                    columnVO.m_eDBType = GetDbTypeAsEDataType(columnDataReader["DATA_TYPE"].ToString(), iScale, iPrecision);

                    // Read the column name
                    columnName = columnDataReader["COLUMN_NAME"].ToString();
                    // Only names that contain a space are bracketed. "Unit Price" becomes "[Unit
                    // Price]", and "Price" stays as it is.
                    columnVO.m_sColumnName = columnName.Contains(" ") ? QuotedObject(columnName) : columnName;

                    // Read the length of the column
                    if (columnDataReader["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                    {
                        // SQL Server reports -1 here for (max) types, and that value is copied as
                        // is.
                        columnVO.m_characterMaximumLength = Convert.ToInt32(columnDataReader["CHARACTER_MAXIMUM_LENGTH"]);
                    }
                    else
                    {
                        columnVO.m_characterMaximumLength = 0;
                    }

                    lstColumns.Add(columnVO);
                }

                return lstColumns;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                cn.Dispose();
            }
        }

        /// <summary>
        /// Retrieves the constraint name and the column name of the primary key
        /// for the specified table
        /// </summary>
        /// <param name="sConn">Connection string to the database</param>
        /// <param name="tableInfo">The table for which to extract the primary key</param>
        /// <returns>Returns a list of CPrimaryKeyVO</returns>
        public List<CPrimaryKeyVO> GetPrimaryKeyMetadata(string sConn, TableInfo tableInfo)
        {
            var cn = new SqlConnection(sConn);
            var cmd = new SqlCommand();
            var lstPks = new List<CPrimaryKeyVO>();

            try
            {
                cn.Open();
                cmd.Connection = cn;
                // The LEFT JOINs keep the table row even when there is no primary key. That table
                // then yields one row with PRIMARY_KEY_NAME '(no primary key)' and a NULL
                // COLUMN_NAME. For a composite key there is one row per column, ordered by key
                // position.
                cmd.CommandText = "SELECT T.TABLE_SCHEMA, T.TABLE_NAME, COALESCE( CU.CONSTRAINT_NAME , '(no primary key)') AS PRIMARY_KEY_NAME, CU.COLUMN_NAME " +
                    "FROM INFORMATION_SCHEMA.TABLES AS T " +
                    " LEFT JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS AS TC ON TC.TABLE_CATALOG = T.TABLE_CATALOG AND TC.TABLE_SCHEMA = T.TABLE_SCHEMA AND TC.TABLE_NAME = T.TABLE_NAME AND TC.CONSTRAINT_TYPE = 'PRIMARY KEY' " +
                    " LEFT JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE AS CU ON CU.CONSTRAINT_CATALOG = TC.CONSTRAINT_CATALOG AND CU.CONSTRAINT_SCHEMA = TC.CONSTRAINT_SCHEMA AND CU.CONSTRAINT_NAME = TC.CONSTRAINT_NAME " +
                    " WHERE T.TABLE_TYPE = 'BASE TABLE' AND " +
                    " T.TABLE_SCHEMA = object_schema_name(object_id(@sTableName)) AND " +
                    " T.TABLE_NAME = object_name(object_id(@sTableName)) " +
                    " ORDER BY T.TABLE_NAME, CU.ORDINAL_POSITION";

                cmd.Parameters.Add("@sTableName", SqlDbType.VarChar);
                cmd.Parameters["@sTableName"].Value = QuotedObject(tableInfo);

                var primaryKeyReader = cmd.ExecuteReader();

                while (primaryKeyReader.Read())
                {
                    // For the no-key row, the NULL column reads as an empty string, so ColumnName
                    // is "" while PrimaryName holds the placeholder text.
                    var constrainName = primaryKeyReader["COLUMN_NAME"].ToString();
                    var primaryVO = new CPrimaryKeyVO
                                        {
                                            TableInfo = tableInfo,
                                            ColumnName = constrainName.Contains(" ") ? QuotedObject(constrainName) : constrainName,
                                            PrimaryName = primaryKeyReader["PRIMARY_KEY_NAME"].ToString(),
                                        };

                    lstPks.Add(primaryVO);
                }

                return lstPks;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                cn.Dispose();
            }
        }

        /// <summary>
        /// Retrieves all the foreing keys of the specified table
        /// </summary>
        /// <param name="sConn">Connection string to the database</param>
        /// <param name="tableInfo">The table to extract the foreign keys of</param>
        /// <returns>Returns a list of CForeignVO objects</returns>
        public List<CForeignVO> GetForeingKeyMetadata(string sConn, TableInfo tableInfo)
        {
            var cn = new SqlConnection(sConn);
            var cmd = new SqlCommand();
            var lstForeignKeys = new List<CForeignVO>();
            // This holds the group currently being filled. Its starting ConstraintName is whatever
            // a new CForeignVO holds, which any real constraint name compares unequal to, so the
            // first row always opens a group.
            var foreignKeyVo = new CForeignVO();

            try
            {
                cn.Open();
                cmd.Connection = cn;
                // There is one row per foreign key column. KCU2 is joined on the same
                // ORDINAL_POSITION, so each FK column is paired with the referenced key column at
                // the same position. For FK (A,B) referencing PK (X,Y), the rows are A–X and B–Y.
                cmd.CommandText =
                        "SELECT " +
                        "C.CONSTRAINT_NAME, KCU.ORDINAL_POSITION, " +
                        "C.TABLE_SCHEMA [FK_TABLE_SCHEMA], " +
                        "C.TABLE_NAME [FK_TABLE_NAME], " +
                        "KCU.COLUMN_NAME [FK_COLUMN_NAME], " +
                        "C2.TABLE_SCHEMA [PK_TABLE_SCHEMA], " +
                        "C2.TABLE_NAME [PK_TABLE_NAME], " +
                        "KCU2.COLUMN_NAME [PK_COLUMN_NAME] " +
                        "FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS C " +
                        "INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU ON C.CONSTRAINT_SCHEMA = KCU.CONSTRAINT_SCHEMA AND C.CONSTRAINT_NAME = KCU.CONSTRAINT_NAME " +
                        "INNER JOIN INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS RC ON C.CONSTRAINT_SCHEMA = RC.CONSTRAINT_SCHEMA AND C.CONSTRAINT_NAME = RC.CONSTRAINT_NAME " +
                        "INNER JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS C2 ON RC.UNIQUE_CONSTRAINT_SCHEMA = C2.CONSTRAINT_SCHEMA AND RC.UNIQUE_CONSTRAINT_NAME = C2.CONSTRAINT_NAME " +
                        "INNER JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE KCU2 ON C2.CONSTRAINT_SCHEMA = KCU2.CONSTRAINT_SCHEMA AND C2.CONSTRAINT_NAME = KCU2.CONSTRAINT_NAME AND KCU.ORDINAL_POSITION = KCU2.ORDINAL_POSITION " +
                        "WHERE C.CONSTRAINT_TYPE = 'FOREIGN KEY' " +
                        "AND C.TABLE_SCHEMA = object_schema_name(object_id(@sTableName)) " +
                        "AND C.TABLE_NAME = object_name(object_id(@sTableName)) " +
                        "ORDER BY C.CONSTRAINT_NAME, KCU.ORDINAL_POSITION ";
                cmd.Parameters.Add("@sTableName", SqlDbType.VarChar);
                cmd.Parameters["@sTableName"].Value = QuotedObject(tableInfo);

                var foreignKeyDataReader = cmd.ExecuteReader();

                while (foreignKeyDataReader.Read())
                {
                    var constraintName = foreignKeyDataReader["CONSTRAINT_NAME"].ToString();
                    // Grouping works only because the rows are ordered by CONSTRAINT_NAME. A
                    // change of name starts a new CForeignVO, and later rows with the same name
                    // add column pairs to it. The comparison ignores case, so names that differ
                    // only in case would merge into one group.
                    if (string.Compare(constraintName, foreignKeyVo.ConstraintName, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        foreignKeyVo = new CForeignVO
                        {
                            PkTable = CreateTableInfo(
                                foreignKeyDataReader["PK_TABLE_SCHEMA"].ToString(),
                                foreignKeyDataReader["PK_TABLE_NAME"].ToString()),
                            FkTable = CreateTableInfo(
                                foreignKeyDataReader["FK_TABLE_SCHEMA"].ToString(),
                                foreignKeyDataReader["FK_TABLE_NAME"].ToString()),
                            FKRelations = new List<ColumnRelation>(),
                            ConstraintName = constraintName
                        };

                        // The object is added to the list before its relations are filled. Later
                        // rows change the same instance through foreignKeyVo.
                        lstForeignKeys.Add(foreignKeyVo);
                    }

                    foreignKeyVo.FKRelations.Add(new ColumnRelation
                    {
                        PkColumnName = foreignKeyDataReader["PK_COLUMN_NAME"].ToString(),
                        FkColumnName = foreignKeyDataReader["FK_COLUMN_NAME"].ToString()
                    });
                }

                return lstForeignKeys;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                cn.Dispose();
            }
        }

        public int HasNullValues(string sConn, TableInfo table, IEnumerable<ColumnInfo> suggestedPkColumns)
        {
            SqlConnection cn = null;
            SqlCommand cmd = new SqlCommand();
            string selectSql = "SELECT COUNT(*) FROM ";

            System.Text.StringBuilder columns = new System.Text.StringBuilder();
            // With columns A and B, the loop builds " [A] IS NULL OR  [B] IS NULL OR ", and the
            // last three characters ("OR ") are cut off below.
            foreach (ColumnInfo columnInfo in suggestedPkColumns)
            {
                columns.AppendFormat(" {0} IS NULL OR ", QuotedObject(columnInfo.ColumnName));
            }
            // The result is "SELECT COUNT(*) FROM [dbo].[T] WHERE  [A] IS NULL OR  [B] IS NULL ".
            // With an empty column set, columns.Length - 3 is negative and ToString throws
            // ArgumentOutOfRangeException before any connection opens.
            selectSql = selectSql + QuotedObject(table) + " WHERE " + columns.ToString(0, columns.Length - 3);

            try
            {
                cn = new SqlConnection(sConn);
                cn.Open();
                cmd.Connection = cn;
                cmd.CommandText = selectSql;
                // It returns the number of rows in which at least one of the given columns is
                // NULL. A result of 0 means none of those columns holds a NULL.
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                cn.Dispose();
            }
        }

        public int HasUniqueValues(string sConn, TableInfo table, IEnumerable<ColumnInfo> suggestedPkColumns)
        {
            SqlConnection cn = null;
            SqlCommand cmd = new SqlCommand();

            int retVal = 0;

            var sqlBuilder = new System.Text.StringBuilder("SELECT  COUNT(*) COUNTROWS, ");

            object countRows = null;
            var columns = new System.Text.StringBuilder();
            // With columns A and B, the list is " [A], [B]," and the trailing comma is cut off.
            // The same trimmed text is used in both the SELECT and GROUP BY clauses.
            foreach (ColumnInfo columnInfo in suggestedPkColumns)
            {
                columns.Append(" " + QuotedObject(columnInfo.ColumnName) + ",");
            }

            sqlBuilder.Append(columns.ToString(0, columns.Length - 1));
            sqlBuilder.Append(" FROM " + QuotedObject(table));
            sqlBuilder.Append(" GROUP BY " + columns.ToString(0, columns.Length - 1));
            // Only groups of duplicate key values survive the HAVING clause. COUNTROWS is the
            // first column, so ExecuteScalar gives the row count of the first duplicate group
            // returned, not the number of groups.
            sqlBuilder.Append(" HAVING COUNT(*) >1");

            try
            {
                cn = new SqlConnection(sConn);
                cn.Open();
                cmd.Connection = cn;
                cmd.CommandText = sqlBuilder.ToString();
                countRows = cmd.ExecuteScalar();

                // When no duplicates exist, the query returns no rows and ExecuteScalar gives
                // null, so the method returns 0. If the pair (1,'A') appears twice, it returns 2.
                if (countRows != null)
                {
                    retVal = (int)countRows;
                }

                return retVal;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                cn.Dispose();
            }
        }

        ///<remarks>
        /// fill in schema Information regarding table input
        ///</remarks>
        public DataTable getSchema(string sConn, TableInfo tableInfo)
        {
            SqlConnection cn = null;

            try
            {
                cn = new SqlConnection(sConn);
                cn.Open();

                // WHERE 1=0 returns no rows, so only the column schema is read. FillSchema with
                // SchemaType.Source keeps the source column names and adds key and type details to
                // the DataTable.
                var adapter = new SqlDataAdapter("SELECT * FROM " + QuotedObject(tableInfo) + " WHERE 1=0", cn);
                var dataSchema = adapter.FillSchema(new DataTable(), SchemaType.Source);

                return dataSchema;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                cn.Dispose();
            }
        }

        #region Private methods
        /// <summary>
        /// Assigns a type to all identified datatypes
        /// The datatype names as SQL Server returns them
        /// </summary>
        /// <param name="_sType">The SQL Server datatype name</param>
        private EDataType GetDbTypeAsEDataType(string _sType, int _iNumScale, int _iNumPrecision)
        {
            // Every case either assigns a value or throws, so this starting value is only ever
            // returned by the "int" case.
            var dataType = EDataType.Int;

            // The type name is lower-cased first, so the match ignores case. Any type not listed,
            // such as xml or time, reaches the default branch and throws.
            switch (_sType.ToLower())
            {
                case "binary": throw new Exception("Unable to support binary datatype ");
                case "ntext": throw new Exception("Unable to support ntext datatype ");
                case "text": throw new Exception("Unable to support text datatype ");
                case "nchar":
                case "char":
                case "nvarchar":
                case "varchar":
                    dataType = EDataType.NVarChar;
                    break;
                case "varbinary":
                    dataType = EDataType.Binary;
                    break;
                case "int":
                    dataType = EDataType.Int;
                    break;
                case "uniqueidentifier": throw new Exception("Unable to support uniqueidentifier datatype ");
                case "bit":
                    dataType = EDataType.Boolean;
                    break;
                case "datetime":
                case "date":
                    dataType = EDataType.DateTime;
                    break;
                // Decimal becomes Money whatever its precision and scale, while numeric goes
                // through the scale and precision checks below.
                case "decimal":
                    dataType = EDataType.Money;
                    break;
                case "bigint":
                    dataType = EDataType.BigInt;
                    break;
                case "float":
                    dataType = EDataType.Float;
                    break;
                case "image": throw new Exception("Unable to support image datatype");
                case "money":
                    dataType = EDataType.Money;
                    break;
                case "real":
                    dataType = EDataType.Real;
                    break;
                case "smallint":
                    dataType = EDataType.SmallInt;
                    break;
                case "tinyint":
                    dataType = EDataType.TinyInt;
                    break;
                case "numeric":
                    // Scale 0 means a whole number. numeric(18,0) has precision above 10 and
                    // becomes BigInt, numeric(10,0) becomes Int, and numeric(18,2) has a scale and
                    // becomes Float.
                    if (_iNumScale == 0)
                    {
                        if (_iNumPrecision > 10)
                        {
                            dataType = EDataType.BigInt;
                        }
                        else
                        {
                            dataType = EDataType.Int;
                        }
                    }
                    else
                    {
                        dataType = EDataType.Float;
                    }
                    break;
                case "smalldatetime":
                    dataType = EDataType.DateTime;
                    break;
                default:
                    throw new Exception("Unable to find database Datatype " + _sType + ".");
            }

            return dataType;
        }

        private static string QuotedObject(string objectName)
        {
            // A name that is already wrapped in brackets is returned unchanged, so quoting twice
            // gives the same result. "Orders" becomes "[Orders]", and "[Orders]" stays the same.
            if (objectName.StartsWith("[") && objectName.EndsWith("]"))
            {
                return objectName;
            }
            return string.Format("[{0}]", objectName);
        }

        private static string QuotedObject(TableInfo tableInfo)
        {
            // A blank schema gives only the quoted table name, such as "[Orders]". Otherwise the
            // two parts are joined with a dot, such as "[dbo].[Orders]".
            if (String.IsNullOrWhiteSpace(tableInfo.TableSchema))
            {
                return QuotedObject(tableInfo.TableName);
            }
            return QuotedObject(tableInfo.TableSchema) + "." + QuotedObject(tableInfo.TableName);
        }

        private static TableInfo CreateTableInfo(string tableSchema, string tableName)
        {
            var tableInfo = new TableInfo
                                {
                                    TableSchema = tableSchema,
                                    TableName = tableName
                                };

            // This is computed once, when the object is built. Changing TableSchema or TableName
            // later does not update SchemaScopedTableName.
            tableInfo.SchemaScopedTableName = QuotedObject(tableInfo);

            return tableInfo;
        }

        #endregion
    }
}
