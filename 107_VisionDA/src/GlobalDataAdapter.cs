/*
 * Builds the SQL text and parameters for the select, insert, update and delete commands of a
 * ProviderAdapter from an sConfigurationTable. That structure names a DataTable, its id and guid
 * columns, and the related tables whose guids are fetched through left outer joins.
 * CreateDataAdapter turns its flags into a filter kind and calls CreateCommandString once per
 * command, handing it that command's own Parameters list to fill. CreateCommandString maps column
 * types through GetParameterTypeInfo and adds parameters in the same order as the '?' placeholders
 * it writes. When select-after-change is enabled, it calls itself to append a select of the
 * changed row to each insert and update.
 */
using System.Collections.Generic;
using System.Data;
using Vision.Defs;

namespace Vision.DA
{
    /// <summary>
    /// Holds only static helpers and constants, so it is used through the type name and never
    /// instantiated.
    /// </summary>
    public abstract class GlobalDataAdapter
    {
        #region Attributes

        /// <summary>
        /// Represent the lenght of a guid (Not a guid length)
        /// </summary>
        public const int GuidSize = 36;
        #endregion
        #region Member variables

        #region Declaración de Enumeraciones Privadas para CommandType y FilterType

        /// <summary>
        /// Picks which statement CreateCommandString writes; it also decides the filter parameter's
        /// name prefix and the flag passed with it.
        /// </summary>
        private enum enumCommandType
        {
            SelectCommand,
            UpdateCommand,
            InsertCommand,
            DeleteCommand
        }


        /// <summary>
        /// Chooses the WHERE clause. None leaves it empty and NotNullGuid tests the guid column for
        /// NULL. ById and ByGuid compare the id or guid column with a '?' parameter. ByIdentity
        /// compares the id column with the provider's identity variable and adds no parameter.
        /// </summary>
        private enum enumFilterType
        {
            None,
            NotNullGuid,
            ByGuid,
            ById,
            ByIdentity
        }

        #endregion

        #region Declaración de un tipo SearchParam Anteriormente que para Oracle no Existe la Clase

        /// <summary>
        /// Provider type and size pair that GetParameterTypeInfo returns; both fields go straight
        /// into CreateParameterObject.
        /// </summary>
        private struct stProviderParamInfo
        {
            public EDataType eType;
            public int       iLength;
        }

        #endregion

        #region Declaración Definición Estructura sConfigurationTable Anteriormente SqlDataAdapterConfigurationManager

        /// <summary>
        /// Describes the table the commands are built for. dtTable supplies the table name and the
        /// column list, sIdColumn and sGuidColumn are the columns the filters compare, and
        /// sRelationList lists the joined tables.
        /// </summary>
        public struct sConfigurationTable
        {
            public DataTable dtTable;
            public string    sIdColumn;
            public string    sGuidColumn;
            /// <summary>
            /// Null in a default-constructed struct; AddRelation, ContainsGuidInRelation and the
            /// select builder all accept null here.
            /// </summary>
            public sConfigurationRelation[] sRelationList;

            /// <summary>
            /// Starts with an empty array rather than null, so the select builder writes a plain
            /// single-table select until a relation is added.
            /// </summary>
            public sConfigurationTable(DataTable table, string idTable, string guidTable)
            {
                this.dtTable = table;
                this.sIdColumn = idTable;
                this.sGuidColumn = guidTable;
                this.sRelationList = new sConfigurationRelation[0];
            }

            /// <summary>
            /// The struct is a value type, so the relation is added only to the variable this is
            /// called on; a copy taken earlier keeps the old array.
            /// </summary>
            public void AddRelation(sConfigurationRelation newRelation)
            {
                if (sRelationList == null)
                {
                    sRelationList = new sConfigurationRelation[] { newRelation };
                    return;
                }

                sConfigurationRelation[] myList;
                // Grows the array by one element per call: it copies the old elements, puts the
                // new relation last and then swaps the reference. Insertion order is the order of
                // the joins and extra columns in the select.
                myList = new sConfigurationRelation[sRelationList.Length + 1];
                sRelationList.CopyTo(myList, 0);
                myList[sRelationList.Length] = newRelation;
                sRelationList = myList;
            }

            // Checks whether the column name equals the original guid column name of a relation.
            public bool ContainsGuidInRelation(string sColumnName)
            {
                if ( sRelationList == null )
                    return false;

                foreach ( sConfigurationRelation relation in sRelationList )
                {
                    // The column name is compared case-insensitively, the same way the insert and
                    // update builders compare the id column.
                    if ( string.Compare(relation.sGuidOrig, sColumnName, true) == 0 )
                    {
                        return true;
                    }
                }
                return false;
            }

            /// to compare if the Configuration Table are Equals
            public static bool operator ==(sConfigurationTable px, sConfigurationTable py)
            {
                // Compares the relation arrays element by element. A null dtTable or column name
                // throws NullReferenceException.
                if (px.dtTable.Equals(py.dtTable) && px.sIdColumn.Equals(py.sIdColumn) && px.sGuidColumn.Equals(py.sGuidColumn) &&
                    (px.sRelationList == null || py.sRelationList == null ? px.sRelationList == py.sRelationList : System.Linq.Enumerable.SequenceEqual(px.sRelationList, py.sRelationList))) return true;

                return false;
            }

            /// to compare if the Configuration Table are Diferents
            public static bool operator !=(sConfigurationTable px, sConfigurationTable py)
            {
                // Negates Equals, which calls ==, so both operators share a single comparison.
                return !px.Equals(py);
            }

            /// <summary>
            /// Compares the current instance with another object of the same type.
            /// </summary>
            public bool Equals(sConfigurationTable obj)
            {
                return (this == obj);
            }

            /// <summary>
            /// Indicates whether the current object is equal to another object of the same type.
            /// </summary>
            public override bool Equals(object obj)
            {
                return (this == (sConfigurationTable)obj);
            }

            /// <summary>
            /// Return the HashCode for this object
            /// </summary>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }



        /// <summary>
        /// Describes one joined table. sTableName is joined under alias sAliasTable on main.sIdOrig
        /// = alias.sIdColumn, and alias.sGuidColumn is selected under the name sGuidOrig.
        /// </summary>
        public struct sConfigurationRelation
        {
            public string sTableName;
            public string sIdColumn;
            public string sGuidColumn;
            public string sAliasTable;
            public string sIdOrig;
            public string sGuidOrig;

            /// <summary>
            /// Uses the table name as the alias and the same names on both sides. Example:
            /// ("CUSTOMER","ID_CUSTOMER","GUID_CUSTOMER") on table ORDERS gives "LEFT OUTER JOIN
            /// CUSTOMER CUSTOMER ON ORDERS.ID_CUSTOMER = CUSTOMER.ID_CUSTOMER" and
            /// "CUSTOMER.GUID_CUSTOMER AS GUID_CUSTOMER".
            /// </summary>
            public sConfigurationRelation(string tableName, string idTable, string guidTable)
            {
                this.sTableName   = tableName;
                this.sIdColumn    = idTable;
                this.sGuidColumn  = guidTable;
                this.sAliasTable  = tableName;
                this.sIdOrig      = idTable;
                this.sGuidOrig    = guidTable;

            }
            /// <summary>
            /// Lets the main table's column names differ from the related table's. It also lets one
            /// table be joined more than once, each time under its own alias.
            /// </summary>
            public sConfigurationRelation(string tableName, string idTable, string guidTable, string aliasTable, string idOrig, string guidOrig)
            {
                this.sTableName    = tableName;
                this.sIdColumn     = idTable;
                this.sGuidColumn   = guidTable;
                this.sAliasTable   = aliasTable;
                this.sIdOrig       = idOrig;
                this.sGuidOrig     = guidOrig;
            }

            /// to compare if the Configuration Relation are Equals
            public static bool operator ==(sConfigurationRelation px, sConfigurationRelation py)
            {
                // Compares all six strings with case-sensitive Equals; a null field on the left
                // operand throws NullReferenceException.
                if (px.sTableName.Equals(py.sTableName) && px.sIdColumn.Equals(py.sIdColumn) && px.sGuidColumn.Equals(py.sGuidColumn) && px.sAliasTable.Equals(py.sAliasTable) && px.sIdOrig.Equals(py.sIdOrig) && px.sGuidOrig.Equals(py.sGuidOrig)) return true;

                return false;
            }

            /// to compare if the Configuration Relation are Diferents
            public static bool operator !=(sConfigurationRelation px, sConfigurationRelation py)
            {
                return !px.Equals(py);
            }

            /// <summary>
            /// Compares the current instance with another object of the same type.
            /// </summary>
            public bool Equals(sConfigurationRelation obj)
            {
                return (this == obj);
            }

            /// <summary>
            /// Indicates whether the current object is equal to another object of the same type.
            /// </summary>
            public override bool Equals(object obj)
            {
                return (this == (sConfigurationRelation)obj);
            }

            /// <summary>
            /// Return the HashCode for this object
            /// </summary>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

        }
        #endregion
        #endregion

        #region Private methods

        /// <summary>
        /// Maps a column's .NET type to a provider type and size. Guid gets GuidSize, byte[]
        /// becomes Image with size 0, and the numeric types get a byte width, with Single and
        /// Double both becoming Real of 8. Any other type, such as Char or TimeSpan, throws
        /// ApplicationException and aborts the command being built.
        /// </summary>
        private static stProviderParamInfo GetParameterTypeInfo(DataColumn dcParameterCol, string sGuidColumn)
        {
            stProviderParamInfo returnValue = new stProviderParamInfo();

            if (dcParameterCol.DataType.Equals(typeof(System.Guid)))
            {
                returnValue.eType  = EDataType.Guid;
                returnValue.iLength = GuidSize;
            }
            else if (dcParameterCol.DataType.Equals(typeof(byte[])))
            {
                returnValue.eType = EDataType.Image;
                returnValue.iLength = 0;
            }
            else {
                switch (System.Type.GetTypeCode(dcParameterCol.DataType))
                {
                    case System.TypeCode.String:
                        returnValue.eType = EDataType.VarChar;
                        // DataColumn reports MaxLength -1 when no limit is set. An unlimited
                        // string column then gets 36 if its name equals sGuidColumn, compared
                        // case-sensitively, and 100 otherwise.
                        returnValue.iLength = dcParameterCol.MaxLength > 0 ? dcParameterCol.MaxLength : dcParameterCol.ColumnName == sGuidColumn ? GuidSize : 100;
                        break;
                    case System.TypeCode.Byte:
                        returnValue.eType = EDataType.TinyInt;
                        returnValue.iLength = 1;
                        break;
                    case System.TypeCode.Int16:
                        returnValue.eType = EDataType.SmallInt;
                        returnValue.iLength = 2;
                        break;
                    case System.TypeCode.Int32:
                        returnValue.eType = EDataType.Int;
                        returnValue.iLength = 4;
                        break;
                    case System.TypeCode.Int64:
                        returnValue.eType = EDataType.BigInt;
                        returnValue.iLength = 8;
                        break;
                    case System.TypeCode.Single:
                    case System.TypeCode.Double:
                        returnValue.eType = EDataType.Real;
                        returnValue.iLength = 8;
                        break;
                    case System.TypeCode.DateTime:
                        returnValue.eType = EDataType.DateTime;
                        returnValue.iLength = 8;
                        break;
                    case System.TypeCode.Boolean:
                        returnValue.eType = EDataType.Boolean;
                        returnValue.iLength = 1;
                        break;
                    case System.TypeCode.Decimal:
                        returnValue.eType = EDataType.Decimal;
                        returnValue.iLength = 8;
                        break;
                    default:
                        throw new System.ApplicationException("GlobalDataAdapter - Data type not supported: " + dcParameterCol.DataType.ToString());
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Metodo que Construye los comandos para generar navegacion RelacionalEntidad 
        /// </summary>
        /// <param name="type"></param>
        /// <param name="configurationTable"></param>
        /// <param name="filter"></param>
        /// <param name="commandParams"></param>
        /// <returns></returns>
        private static string CreateCommandString(enumCommandType type, sConfigurationTable configurationTable, enumFilterType filter, System.Collections.Generic.List<IParameter> commandParams)
        {
            return CreateCommandString(type, configurationTable, filter, 0, commandParams);
        }

        /// <summary>
        /// Este metodo crea los comandos para generar navegacion en BD
        /// </summary>
        /// <param name="type"></param>
        /// <param name="configurationTable"></param>
        /// <param name="filter"></param>
        /// <param name="iInitParamId"></param>
        /// <param name="commandParams"></param>
        /// <returns></returns>
        private static string CreateCommandString(enumCommandType type, sConfigurationTable configurationTable, enumFilterType filter, int iInitParamId, System.Collections.Generic.List<IParameter> commandParams)
        {
            // Works in three steps: the WHERE clause from the filter, the statement body with its
            // value parameters, and then the filter parameter plus, for insert and update, an
            // appended select. Each step adds its parameters after the earlier ones, so the list
            // follows the '?' placeholders in text order.
            string returnValue = string.Empty;
            string sWhereClause = string.Empty;
            int iInitParamIdRet = iInitParamId;

            switch (filter)
            {
                case enumFilterType.None:
                    sWhereClause = "";
                    break;

                case enumFilterType.ById:
                    // Only the placeholder is written here; the matching parameter is added after
                    // the body, so for an update it comes after all the SET parameters.
                    string sId = "?";
                    sWhereClause = string.Format("{0}.{1} = {2}", configurationTable.dtTable.TableName, configurationTable.sIdColumn, sId);
                    break;

                case enumFilterType.ByGuid:
                    string sGuid = "?";
                    sWhereClause = string.Format("{0}.{1} = {2}", configurationTable.dtTable.TableName, configurationTable.sGuidColumn, sGuid);
                    break;

                case enumFilterType.NotNullGuid:
                    sWhereClause = string.Format("{0}.{1} IS NOT NULL", configurationTable.dtTable.TableName, configurationTable.sGuidColumn);
                    break;

                case enumFilterType.ByIdentity:
                    // Compares against the provider's identity variable text instead of a
                    // placeholder, so the parameter step below adds nothing for this filter.
                    string sIdFilterValue = CDAUtil.DefaultDP.IdentityDbVar;
                    sWhereClause = string.Format("{0}.{1} = {2}", configurationTable.dtTable.TableName, configurationTable.sIdColumn, sIdFilterValue);
                    break;
            }

            // The table counts as multi-table when its first primary-key column carries a
            // BaseColumn extended property; then only columns with that property are used. The
            // table needs a primary key, or PrimaryKey[0] throws IndexOutOfRangeException.
            bool bMultiTable = configurationTable.dtTable.PrimaryKey[0].ExtendedProperties.ContainsKey("BaseColumn");

            switch (type)
            {
                case enumCommandType.SelectCommand:
                    // Sized for every column; iCol counts the slots actually filled, and
                    // string.Join reads only that many.
                    string[] asColumns = new string[configurationTable.dtTable.Columns.Count];
                    int iCol = 0;
                    foreach (DataColumn column in configurationTable.dtTable.Columns)
                    {
                        if (!bMultiTable || column.ExtendedProperties.ContainsKey("BaseColumn")) {
                            // A main-table column that some relation returns under sGuidOrig is
                            // left out here, so the joined value is the only column of that name.
                            if (!configurationTable.ContainsGuidInRelation(column.ColumnName))
                            {
                                asColumns[iCol++] = string.Format("{0}.{1}", configurationTable.dtTable.TableName, column.ColumnName);
                            }
                        }
                    }

                    if (configurationTable.sRelationList == null || configurationTable.sRelationList.Length == 0)
                    {
                        returnValue = string.Format("SELECT {0} FROM {1} WHERE {2}", string.Join(",", asColumns, 0, iCol), configurationTable.dtTable.TableName, sWhereClause);
                    }
                    else
                    {
                        // Each relation adds one aliased guid column and one LEFT OUTER JOIN. The
                        // outer join keeps main rows that have no related row, and their joined
                        // guid comes back NULL.
                        string[] asColumnsAdapter = new string[configurationTable.sRelationList.Length];
                        string[] asJoinClause = new string[configurationTable.sRelationList.Length];
                        int i = 0;
                        foreach (sConfigurationRelation relation in configurationTable.sRelationList)
                        {
                            asColumnsAdapter[i] = string.Format("{0}.{1} AS {2}", relation.sAliasTable, relation.sGuidColumn, relation.sGuidOrig);
                            asJoinClause[i] = string.Format("LEFT OUTER JOIN {0} {1} ON {2}.{3} = {1}.{4}", relation.sTableName, relation.sAliasTable, configurationTable.dtTable.TableName, relation.sIdOrig, relation.sIdColumn);
                            i++;
                        }

                        returnValue = string.Format("SELECT {0},{1} FROM {2} {3} WHERE {4} ", string.Join(",", asColumns, 0, iCol), string.Join(",", asColumnsAdapter, 0, i), configurationTable.dtTable.TableName, string.Join("  ", asJoinClause, 0, i), sWhereClause);
                    }

                    break;

                case enumCommandType.UpdateCommand:
                    asColumns = new string[configurationTable.dtTable.Columns.Count];
                    iCol = 0;

                    foreach (DataColumn column in configurationTable.dtTable.Columns)
                    {
                        if (!bMultiTable || column.ExtendedProperties.ContainsKey("BaseColumn"))
                        {
                            // An auto-increment column whose name matches sIdColumn, ignoring
                            // case, gets neither a SET entry nor a parameter. The
                            // database-generated key is therefore never written by the update.
                            if (!(column.AutoIncrement && string.Compare(column.ColumnName, configurationTable.sIdColumn, true) == 0))
                            {
                                if (!configurationTable.ContainsGuidInRelation(column.ColumnName))
                                {
                                    string sColumnParam = "?";
                                    asColumns[iCol] = string.Format("{0} = {1}", column.ColumnName, sColumnParam);
                                    stProviderParamInfo pTypeCol = GetParameterTypeInfo(column, configurationTable.sGuidColumn);
                                    // Each SET value gets a parameter named @New_ plus the column
                                    // name, tied to that column. It passes true in the position
                                    // where the filter parameter below passes
                                    // bIsCurrentValueParam.
                                    commandParams.Add(CDAUtil.DefaultDP.CreateParameterObject("@New_" + column.ColumnName, pTypeCol.eType, pTypeCol.iLength, 0, 0, column.ColumnName, true));
                                    iCol++;
                                }
                            }
                        }
                    }
                    returnValue = string.Format(" UPDATE {0} SET {1} WHERE {2} ", configurationTable.dtTable.TableName, string.Join(",", asColumns, 0, iCol), sWhereClause);
                    break;

                case enumCommandType.InsertCommand:
                    asColumns = new string[configurationTable.dtTable.Columns.Count];
                    string[] asValues = new string[configurationTable.dtTable.Columns.Count];
                    iCol = 0;
                    foreach (DataColumn column in configurationTable.dtTable.Columns)
                    {
                        if (!bMultiTable || column.ExtendedProperties.ContainsKey("BaseColumn"))
                        {
                            // Applies the same exclusions as the update: auto-increment id
                            // columns, non-base columns of a multi-table, and relation guid
                            // columns.
                            if (!(column.AutoIncrement && string.Compare(column.ColumnName, configurationTable.sIdColumn, true) == 0))
                            {
                                if (!configurationTable.ContainsGuidInRelation(column.ColumnName))
                                {
                                    asColumns[iCol] = string.Format("{0}", column.ColumnName);
                                    asValues[iCol] = "?";

                                    stProviderParamInfo pTypeCol = GetParameterTypeInfo(column, configurationTable.sGuidColumn);
                                    commandParams.Add(CDAUtil.DefaultDP.CreateParameterObject("@New_" + column.ColumnName, pTypeCol.eType, pTypeCol.iLength, 0, 0, column.ColumnName, true));
                                    iCol++;
                                }
                            }
                        }
                    }

                    returnValue = string.Format(" INSERT INTO {0} ({1}) VALUES({2}) ", configurationTable.dtTable.TableName,
                                 string.Join(",", asColumns, 0, iCol), string.Join(",", asValues, 0, iCol));


                    // if not exist the Select After Change, the id is generated as a output parameter
                    if (!CDAUtil.DatabaseProperties.EnabledSelectAfterChange)
                    {
                        // The output Int parameter named by m_sScopeIdentityOuputParam is added
                        // last, matching the final '?' of the RETURNING clause.
                        returnValue = string.Format("{0} RETURNING {1} INTO ? ", returnValue, configurationTable.sIdColumn);
                        commandParams.Add(CDAUtil.DefaultDP.CreateParameterObject(m_sScopeIdentityOuputParam, EDataType.Int, 4, 0, 0, System.DBNull.Value, EParamDirection.Output));
                    }

                    break;

                case enumCommandType.DeleteCommand:
                    returnValue = string.Format("DELETE FROM {0} WHERE {1}", configurationTable.dtTable.TableName, sWhereClause);
                    break;
            }

            // create the filter parameter
            if (type != enumCommandType.InsertCommand)
            {
                // the SQL command contains an Id parameter with the current value
                // used by UPDATE, DELETE, SELECT
                string sBaseParamPrefix;
                // An update filter is named with the Old_ prefix and passed false. Select and
                // delete filters have no prefix and pass true. Example: ByGuid on column GUID
                // gives @Old_GUID for an update and @GUID for a delete.
                switch (type)
                {
                    case enumCommandType.SelectCommand:
                    case enumCommandType.DeleteCommand:
                        sBaseParamPrefix = string.Empty;
                        break;
                    default:
                        sBaseParamPrefix = "Old_";
                        break;
                }
                bool bIsCurrentValueParam = type == enumCommandType.SelectCommand || type == enumCommandType.DeleteCommand;
                // Only ById and ByGuid add a parameter. The guid filter is a VarChar of GuidSize
                // whatever the guid column's own type is.
                switch (filter)
                {
                    case enumFilterType.ById:
                        commandParams.Add(CDAUtil.DefaultDP.CreateParameterObject(string.Format("@{0}{1}", sBaseParamPrefix, configurationTable.sIdColumn), EDataType.Int, 4, (byte)0, (byte)0, configurationTable.sIdColumn, bIsCurrentValueParam));
                        break;
                    case enumFilterType.ByGuid:
                        commandParams.Add(CDAUtil.DefaultDP.CreateParameterObject(string.Format("@{0}{1}", sBaseParamPrefix, configurationTable.sGuidColumn), EDataType.VarChar, GuidSize, (byte)0, (byte)0, configurationTable.sGuidColumn, bIsCurrentValueParam));
                        break;
                }
            }

            // if the commnad is a Insert or Update and the binary use the SelectAfterChange

            if (type == enumCommandType.InsertCommand || type == enumCommandType.UpdateCommand)
            {

                // The recursive call appends a select of the changed row to the same text and
                // appends its parameters after the insert or update ones. An insert filtered ById
                // switches to ByIdentity, since the new id only exists after the insert. Other
                // filters are reused unchanged.
                if (CDAUtil.DatabaseProperties.EnabledSelectAfterChange)
                {
                    returnValue = string.Format("{0} {1} ", returnValue,
                                                CreateCommandString(enumCommandType.SelectCommand,
                                                                            configurationTable,
                                                                            (type == enumCommandType.InsertCommand && filter == enumFilterType.ById) ? enumFilterType.ByIdentity : filter,
                                                                            iInitParamIdRet,
                                                                            commandParams));
                }
            }

            return returnValue;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// With bSingleSelect false, only the select command is built, and it reads every row whose
        /// guid is not NULL. With true, the select reads one row by guid, and the insert, update
        /// and delete commands are also built, each filtered by guid.
        /// </summary>
        public static ProviderAdapter CreateDataAdapter(sConfigurationTable configurationTable, bool bSingleSelect)
        {
            ProviderAdapter dataAdapter = new ProviderAdapter();

            // Create Select Command
            dataAdapter.SelectCommand.CommandText = CreateCommandString(enumCommandType.SelectCommand, configurationTable, bSingleSelect ? enumFilterType.ByGuid : enumFilterType.NotNullGuid, dataAdapter.SelectCommand.Parameters);

            // Save changes commands
            if (bSingleSelect)
            {
                dataAdapter.InsertCommand.CommandText = CreateCommandString(enumCommandType.InsertCommand, configurationTable, enumFilterType.ByGuid, dataAdapter.InsertCommand.Parameters);
                dataAdapter.UpdateCommand.CommandText = CreateCommandString(enumCommandType.UpdateCommand, configurationTable, enumFilterType.ByGuid, dataAdapter.UpdateCommand.Parameters);
                dataAdapter.DeleteCommand.CommandText = CreateCommandString(enumCommandType.DeleteCommand, configurationTable, enumFilterType.ByGuid, dataAdapter.DeleteCommand.Parameters);
            }

            return dataAdapter;
        }

        /// <summary>
        /// The select here is never NotNullGuid: bUseIdFilter picks ById or ByGuid for the select
        /// and, when bSingleSelect is true, for the other three commands as well.
        /// </summary>
        public static ProviderAdapter CreateDataAdapter(sConfigurationTable configurationTable, bool bSingleSelect, bool bUseIdFilter)
        {
            ProviderAdapter dataAdapter = new ProviderAdapter();

            // Create Select Command
            dataAdapter.SelectCommand.CommandText = CreateCommandString(enumCommandType.SelectCommand, configurationTable, bUseIdFilter ? enumFilterType.ById : enumFilterType.ByGuid, dataAdapter.SelectCommand.Parameters);

            // Save changes commands
            if (bSingleSelect)
            {
                dataAdapter.InsertCommand.CommandText = CreateCommandString(enumCommandType.InsertCommand, configurationTable, bUseIdFilter ? enumFilterType.ById : enumFilterType.ByGuid, dataAdapter.InsertCommand.Parameters);
                dataAdapter.UpdateCommand.CommandText = CreateCommandString(enumCommandType.UpdateCommand, configurationTable, bUseIdFilter ? enumFilterType.ById : enumFilterType.ByGuid, dataAdapter.UpdateCommand.Parameters);
                dataAdapter.DeleteCommand.CommandText = CreateCommandString(enumCommandType.DeleteCommand, configurationTable, bUseIdFilter ? enumFilterType.ById : enumFilterType.ByGuid, dataAdapter.DeleteCommand.Parameters);
            }

            return dataAdapter;
        }
        #endregion

        /// <summary>
        /// Name of the output parameter that receives the new id from the insert's RETURNING clause
        /// when select-after-change is disabled.
        /// </summary>
        internal const string m_sScopeIdentityOuputParam = "Out_Scope_Identity";
    }
}
