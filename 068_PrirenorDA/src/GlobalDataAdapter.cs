namespace Prirenor.DA
{
    #region Imports

    using System;
    using System.Data;

    #endregion

    /// <summary>
    /// Global DataAdapter
    /// </summary>
    public abstract class GlobalDataAdapter
    {
        /// <summary>
        /// Uniqueidentifier lenght
        /// </summary>
        public const int GuidSize = 36;

        /// <summary>
        /// Output parameter name to get scope idetity or identitty from each database
        /// </summary>
        internal const string m_sScopeIdentityOuputParam = "Out_Scope_Identity";


        /// <summary>
        /// DataColumn to Provider column
        /// </summary>
        /// <param name="dcParameterCol">The parameter column</param>
        /// <param name="sGuidColumn">The Guid columns</param>
        /// <returns>
        /// The struct information
        /// </returns>
        private static stProviderParamInfo GetParameterTypeInfo(DataColumn dcParameterCol, string sGuidColumn)
        {
            // Maps a column's CLR type to a provider data type and size. Types with no branch
            // here, such as Char or TimeSpan, reach the default case and throw.
            stProviderParamInfo oParamResult = new stProviderParamInfo();
            // Guid and byte[] are tested before the TypeCode switch because both report
            // TypeCode.Object and would otherwise land in the default branch and throw.
            if (dcParameterCol.DataType.Equals(typeof(Guid)))
            {
                oParamResult.eType = Defs.EDataType.Guid;
                // 36 is the length of a Guid in its hyphenated text form, e.g. 8-4-4-4-12 hex
                // digits plus four hyphens.
                oParamResult.iLength = GuidSize;
            }
            else if (dcParameterCol.DataType.Equals(typeof(byte[])))
            {
                oParamResult.eType = Defs.EDataType.Image;
                oParamResult.iLength = 0;
            }
            else
            {
                TypeCode typeCode = System.Type.GetTypeCode(dcParameterCol.DataType);
                switch (typeCode)
                {
                    case TypeCode.String:
                        oParamResult.eType = Defs.EDataType.VarChar;
                        // DataColumn.MaxLength is -1 when unset. Example: an unset MaxLength gives
                        // 36 for the Guid column and 100 for any other string column; a MaxLength
                        // of 50 gives 50.
                        oParamResult.iLength = dcParameterCol.MaxLength > 0 ? dcParameterCol.MaxLength : dcParameterCol.ColumnName == sGuidColumn ? GuidSize : 100;
                        break;

                    case TypeCode.Byte:
                        oParamResult.eType = Defs.EDataType.TinyInt;
                        oParamResult.iLength = 1;
                        break;

                    case TypeCode.Int16:
                        oParamResult.eType = Defs.EDataType.SmallInt;
                        oParamResult.iLength = 2;
                        break;

                    case TypeCode.Int32:
                        oParamResult.eType = Defs.EDataType.Int;
                        oParamResult.iLength = 4;
                        break;

                    case TypeCode.Int64:
                        oParamResult.eType = Defs.EDataType.BigInt;
                        oParamResult.iLength = 8;
                        break;

                    case TypeCode.Single:
                        oParamResult.eType = Defs.EDataType.Float;
                        oParamResult.iLength = 8;
                        break;

                    case TypeCode.Double:
                        oParamResult.eType = Defs.EDataType.Float;
                        oParamResult.iLength = 8;
                        break;

                    case TypeCode.DateTime:
                        oParamResult.eType = Defs.EDataType.DateTime;
                        oParamResult.iLength = 8;
                        break;

                    case TypeCode.Boolean:
                        oParamResult.eType = Defs.EDataType.Boolean;
                        oParamResult.iLength = 1;
                        break;

                    case TypeCode.Decimal:
                        oParamResult.eType = Defs.EDataType.Money;
                        oParamResult.iLength = 8;
                        break;

                    default:
                        throw new ApplicationException("GlobalDataAdapter - Data type not supported: " + dcParameterCol.DataType.ToString());
                }
            }

            return oParamResult;
        }

        /// <summary>
        /// Creates the command string.
        /// </summary>
        /// <param name="type">The type command.</param>
        /// <param name="configurationTable">The configuration table.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="commandParams">The command params.</param>
        /// <returns>The command string</returns>
        private static string CreateCommandString(enumCommandType type, sConfigurationTable configurationTable, enumFilterType filter, System.Collections.Generic.List<IParameter> commandParams)
        {
            return CreateCommandString(type, configurationTable, filter, 0, commandParams);
        }

        /// <summary>
        /// Creates the command string.
        /// </summary>
        /// <param name="type">The type command.</param>
        /// <param name="configurationTable">The configuration table.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="iInitParamId">The init parameter id.</param>
        /// <param name="commandParams">The command params.</param>
        /// <returns>The command string</returns>
        private static string CreateCommandString(enumCommandType type, sConfigurationTable configurationTable, enumFilterType filter, int iInitParamId, System.Collections.Generic.List<IParameter> commandParams)
        {
            // Builds provider SQL with positional "?" placeholders. Parameters are appended to
            // commandParams in the same order as their placeholders appear in the text, so any
            // reordering of text or Add calls must change both together.
            string sSql = string.Empty;
            string sCriteria = string.Empty;
            int iParamId = iInitParamId;

            switch (filter)
            {
                case enumFilterType.None:
                    sCriteria = string.Empty;
                    break;

                case enumFilterType.ById:
                    // Only the placeholder is emitted here; the matching parameter is added after
                    // the command text is built, so it lands after any SET or VALUES parameters.
                    string sParamCriteria = "?";
                    sCriteria = string.Format("{0}.{1} = {2}", configurationTable.dtTable.TableName, configurationTable.sIdColumn, sParamCriteria);
                    break;

                case enumFilterType.ByGuid:
                    sParamCriteria = "?";
                    sCriteria = string.Format("{0}.{1} = {2}", configurationTable.dtTable.TableName, configurationTable.sGuidColumn, sParamCriteria);
                    break;

                case enumFilterType.NotNullGuid:
                    // This filter needs no parameter, so nothing is added to commandParams for it.
                    sCriteria = string.Format("{0}.{1} IS NOT NULL", configurationTable.dtTable.TableName, configurationTable.sGuidColumn);
                    break;

                case enumFilterType.ByIdentity:
                    // The provider's identity variable is written straight into the text and no
                    // parameter is added; this is the filter used to re-read a row just inserted
                    // with an identity key.
                    sParamCriteria = CDAUtil.DefaultDP.IdentityDbVar;
                    sCriteria = string.Format("{0}.{1} = {2}", configurationTable.dtTable.TableName, configurationTable.sIdColumn, sParamCriteria);
                    break;
            }

            // The table must have at least one primary key column, or this indexer throws. When
            // that first key column carries a "BaseColumn" extended property, only columns with
            // the same property take part in every command.
            bool baseDefined = configurationTable.dtTable.PrimaryKey[0].ExtendedProperties.ContainsKey("BaseColumn");
            switch (type)
            {
                case enumCommandType.SelectCommand:
                    {
                        string[] sColumnNames = new string[configurationTable.dtTable.Columns.Count];
                        int iCountColumn = 0;
                        foreach (DataColumn column in configurationTable.dtTable.Columns)
                        {
                            if (!baseDefined || column.ExtendedProperties.ContainsKey("BaseColumn"))
                            {
                                // A column named as some relation's sGuidOrig is left out here,
                                // because the relation join supplies it under that same name.
                                if (!configurationTable.ContainsGuidInRelation(column.ColumnName))
                                {
                                    sColumnNames[iCountColumn++] = string.Format("{0}.{1}", configurationTable.dtTable.TableName, column.ColumnName);
                                }
                            }
                        }

                        // The default struct leaves sRelationList null while the constructor sets
                        // an empty array; both mean no joins.
                        if (configurationTable.sRelationList == null || configurationTable.sRelationList.Length == 0)
                        {
                            sSql = string.Format("SELECT {0} FROM {1} WHERE {2}", string.Join(",", sColumnNames, 0, iCountColumn), configurationTable.dtTable.TableName, sCriteria);
                        }
                        else
                        {
                            string[] sRelationColumnNames = new string[configurationTable.sRelationList.Length];
                            string[] sRelationJoins = new string[configurationTable.sRelationList.Length];
                            int index = 0;
                            foreach (sConfigurationRelation configurationRelation in configurationTable.sRelationList)
                            {
                                // Example: relation ("ROLE","ROLE_ID","ROLE_GUID") on table USERS
                                // selects ROLE.ROLE_GUID AS ROLE_GUID.
                                sRelationColumnNames[index] = string.Format("{0}.{1} AS {2}", configurationRelation.sAliasTable, configurationRelation.sGuidColumn, configurationRelation.sGuidOrig);
                                // The matching join is "LEFT OUTER JOIN ROLE ROLE ON USERS.ROLE_ID
                                // = ROLE.ROLE_ID". Being an outer join, it keeps rows with no
                                // match and leaves their Guid null.
                                sRelationJoins[index] = string.Format("LEFT OUTER JOIN {0} {1} ON {2}.{3} = {1}.{4}", configurationRelation.sTableName, configurationRelation.sAliasTable, configurationTable.dtTable.TableName, configurationRelation.sIdOrig, configurationRelation.sIdColumn);
                                index++;
                            }

                            sSql = string.Format("SELECT {0},{1} FROM {2} {3} WHERE {4} ", string.Join(",", sColumnNames, 0, iCountColumn), string.Join(",", sRelationColumnNames, 0, index), configurationTable.dtTable.TableName, string.Join("  ", sRelationJoins, 0, index), sCriteria);
                        }

                        break;
                    }

                case enumCommandType.UpdateCommand:
                    {
                        string[] sColumnNames = new string[configurationTable.dtTable.Columns.Count];
                        int iCountColumn = 0;

                        foreach (DataColumn column in configurationTable.dtTable.Columns)
                        {
                            if (!baseDefined || column.ExtendedProperties.ContainsKey("BaseColumn"))
                            {
                                // An auto-increment column is skipped only when it is also the id
                                // column, compared case-insensitively, so the database assigns the
                                // identity.
                                if (!column.AutoIncrement || string.Compare(column.ColumnName, configurationTable.sIdColumn, true) != 0)
                                {
                                    // Relation Guid columns come from joined tables and are never
                                    // written to this table.
                                    if (!configurationTable.ContainsGuidInRelation(column.ColumnName))
                                    {
                                        string sParamSetter = "?";
                                        sColumnNames[iCountColumn] = string.Format("{0} = {1}", column.ColumnName, sParamSetter);
                                        stProviderParamInfo paramUpdateInfo = GetParameterTypeInfo(column, configurationTable.sGuidColumn);
                                        // Each SET placeholder gets a "@New_" parameter bound to
                                        // the column of the same name, added in column order to
                                        // match the SET list.
                                        commandParams.Add(CDAUtil.DefaultDP.CreateParameterObject("@New_" + column.ColumnName, paramUpdateInfo.eType, paramUpdateInfo.iLength, 0, 0, column.ColumnName, true));
                                        iCountColumn++;
                                    }
                                }
                            }
                        }

                        sSql = string.Format(" UPDATE {0} SET {1} WHERE {2} ", configurationTable.dtTable.TableName, string.Join(",", sColumnNames, 0, iCountColumn), sCriteria);
                        break;
                    }

                case enumCommandType.InsertCommand:
                    {
                        string[] sColumnNames = new string[configurationTable.dtTable.Columns.Count];
                        string[] sColumnParams = new string[configurationTable.dtTable.Columns.Count];

                        int iCountColumn = 0;
                        foreach (DataColumn column in configurationTable.dtTable.Columns)
                        {
                            if (!baseDefined || column.ExtendedProperties.ContainsKey("BaseColumn"))
                            {
                                // Same column rules as UPDATE: the identity id column and relation
                                // Guid columns are left out.
                                if (!column.AutoIncrement || string.Compare(column.ColumnName, configurationTable.sIdColumn, true) != 0)
                                {
                                    if (!configurationTable.ContainsGuidInRelation(column.ColumnName))
                                    {
                                        sColumnNames[iCountColumn] = string.Format("{0}", column.ColumnName);
                                        sColumnParams[iCountColumn] = "?";
                                        stProviderParamInfo paramUpdateInfo = GetParameterTypeInfo(column, configurationTable.sGuidColumn);
                                        // Column names, placeholders and parameters share one
                                        // counter, so the three lists stay aligned by position.
                                        commandParams.Add(CDAUtil.DefaultDP.CreateParameterObject("@New_" + column.ColumnName, paramUpdateInfo.eType, paramUpdateInfo.iLength, 0, 0, column.ColumnName, true));
                                        iCountColumn++;
                                    }
                                }
                            }
                        }

                        sSql = string.Format(" INSERT INTO {0} ({1}) VALUES({2}) ", configurationTable.dtTable.TableName, string.Join(",", sColumnNames, 0, iCountColumn), string.Join(",", sColumnParams, 0, iCountColumn));
                        // Without select-after-change, the new id comes back through RETURNING
                        // into an Int32 output parameter. That parameter is added last, after the
                        // VALUES parameters, to match the trailing placeholder.
                        if (!CDAUtil.DatabaseProperties.EnabledSelectAfterChange)
                        {
                            sSql = string.Format("{0} RETURNING {1} INTO ? ", sSql, configurationTable.sIdColumn);
                            commandParams.Add(CDAUtil.DefaultDP.CreateParameterObject(m_sScopeIdentityOuputParam, Defs.EDataType.Int, 4, 0, 0, System.DBNull.Value, Defs.EParamDirection.Output));
                        }

                        break;
                    }

                case enumCommandType.DeleteCommand:
                    {
                        sSql = string.Format("DELETE FROM {0} WHERE {1}", configurationTable.dtTable.TableName, sCriteria);
                        break;
                    }
            }

            // INSERT has no WHERE clause, so only the other three commands get a filter parameter
            // here. ByGuid and ById add one; the other filters add none.
            if (type != enumCommandType.InsertCommand)
            {
                // UPDATE names its key parameter with "Old_" so it stays distinct from the "@New_"
                // parameter for the same column in the SET list.
                string sPrefix = type == enumCommandType.SelectCommand || type == enumCommandType.DeleteCommand ? string.Empty : "Old_";
                bool incondition = (type == enumCommandType.SelectCommand || type == enumCommandType.DeleteCommand);

                if (filter == enumFilterType.ByGuid)
                {
                    commandParams.Add(CDAUtil.DefaultDP.CreateParameterObject(string.Format("@{0}{1}", sPrefix, configurationTable.sGuidColumn), Defs.EDataType.VarChar, GuidSize, 0, 0, configurationTable.sGuidColumn, incondition));
                }
                else if (filter == enumFilterType.ById)
                {
                    commandParams.Add(CDAUtil.DefaultDP.CreateParameterObject(string.Format("@{0}{1}", sPrefix, configurationTable.sIdColumn), Defs.EDataType.Int, 4, 0, 0, configurationTable.sIdColumn, incondition));
                }
            }

            if (type == enumCommandType.InsertCommand || type == enumCommandType.UpdateCommand)
            {
                // With select-after-change, a SELECT is appended so the changed row is read back
                // in the same batch. Its key parameter is added after all the INSERT or UPDATE
                // parameters, matching its place in the text.
                if (CDAUtil.DatabaseProperties.EnabledSelectAfterChange)
                {
                    // An insert filtered by id has no id value yet, so the appended SELECT uses
                    // the identity variable instead. An insert by Guid still re-reads by the Guid
                    // parameter.
                    sSql = string.Format("{0} {1} ", sSql, CreateCommandString(enumCommandType.SelectCommand, configurationTable, type == enumCommandType.InsertCommand && filter == enumFilterType.ById ? enumFilterType.ByIdentity : filter, iParamId, commandParams));
                }
            }

            return sSql;
        }

        /// <summary>
        /// Creates the data adapter.
        /// </summary>
        /// <param name="configurationTable">The configuration table.</param>
        /// <param name="bSingleSelect">if set to <c>true</c> [b single select].</param>
        /// <returns>ProviderAdapter for actions to select mode</returns>
        public static ProviderAdapter CreateDataAdapter(sConfigurationTable configurationTable, bool bSingleSelect)
        {
            // Without bSingleSelect, only the SELECT gets text: every row with a non-null Guid,
            // and no parameters. The insert, update and delete commands are left as created.
            ProviderAdapter oAdapter = new ProviderAdapter();

            oAdapter.SelectCommand.CommandText = CreateCommandString(enumCommandType.SelectCommand, configurationTable, bSingleSelect ? enumFilterType.ByGuid : enumFilterType.NotNullGuid, oAdapter.SelectCommand.Parameters);
            // In single mode all four commands key on the Guid column.
            if (bSingleSelect)
            {
                oAdapter.InsertCommand.CommandText = CreateCommandString(enumCommandType.InsertCommand, configurationTable, enumFilterType.ByGuid, oAdapter.InsertCommand.Parameters);
                oAdapter.UpdateCommand.CommandText = CreateCommandString(enumCommandType.UpdateCommand, configurationTable, enumFilterType.ByGuid, oAdapter.UpdateCommand.Parameters);
                oAdapter.DeleteCommand.CommandText = CreateCommandString(enumCommandType.DeleteCommand, configurationTable, enumFilterType.ByGuid, oAdapter.DeleteCommand.Parameters);
            }

            return oAdapter;
        }

        /// <summary>
        /// Creates the data adapter.
        /// </summary>
        /// <param name="configurationTable">The configuration table.</param>
        /// <param name="bSingleSelect">if set to <c>true</c> [b single select].</param>
        /// <param name="bUseIdFilter">if set to <c>true</c> [b use identifier filter].</param>
        /// <returns>ProviderAdapter for actions by configuration table</returns>
        public static ProviderAdapter CreateDataAdapter(sConfigurationTable configurationTable, bool bSingleSelect, bool bUseIdFilter)
        {
            ProviderAdapter oAdapter = new ProviderAdapter();

            // Unlike the other overload, this SELECT is always filtered by a single key, either id
            // or Guid, even when bSingleSelect is false.
            oAdapter.SelectCommand.CommandText = CreateCommandString(enumCommandType.SelectCommand, configurationTable, bUseIdFilter ? enumFilterType.ById : enumFilterType.ByGuid, oAdapter.SelectCommand.Parameters);
            if (bSingleSelect)
            {
                oAdapter.InsertCommand.CommandText = CreateCommandString(enumCommandType.InsertCommand, configurationTable, bUseIdFilter ? enumFilterType.ById : enumFilterType.ByGuid, oAdapter.InsertCommand.Parameters);
                oAdapter.UpdateCommand.CommandText = CreateCommandString(enumCommandType.UpdateCommand, configurationTable, bUseIdFilter ? enumFilterType.ById : enumFilterType.ByGuid, oAdapter.UpdateCommand.Parameters);
                oAdapter.DeleteCommand.CommandText = CreateCommandString(enumCommandType.DeleteCommand, configurationTable, bUseIdFilter ? enumFilterType.ById : enumFilterType.ByGuid, oAdapter.DeleteCommand.Parameters);
            }

            return oAdapter;
        }
        #region Structure
        
        /// <summary>
        /// Table used as a configuration table.
        /// </summary>
        public struct sConfigurationTable
        {
            /// <summary>
            /// Data Table
            /// </summary>
            public DataTable dtTable;
            /// <summary>
            /// Id Column
            /// </summary>
            public string sIdColumn;
            /// <summary>
            /// Guid Column
            /// </summary>
            public string sGuidColumn;
            /// <summary>
            /// Configuration Relations
            /// </summary>
            public sConfigurationRelation[] sRelationList;

            /// <summary>
            /// Initializes a new instance of the <see cref="sConfigurationTable"/> struct.
            /// </summary>
            /// <param name="table">The table.</param>
            /// <param name="idTable">The identifier table.</param>
            /// <param name="guidTable">The unique identifier table.</param>
            public sConfigurationTable(DataTable table, string idTable, string guidTable)
            {
                this.dtTable = table;
                this.sIdColumn = idTable;
                this.sGuidColumn = guidTable;
                // Starts with an empty array rather than null; code reading this field also
                // accepts null, as left by default(sConfigurationTable).
                this.sRelationList = new sConfigurationRelation[0];
            }

            /// <summary>
            /// Adds the relation.
            /// </summary>
            /// <param name="newRelation">The new relation.</param>
            public void AddRelation(sConfigurationRelation newRelation)
            {
                // Reached when the struct was created with default rather than the constructor.
                if (this.sRelationList == null)
                {
                    this.sRelationList = new sConfigurationRelation[] { newRelation };
                }
                else
                {
                    // The array is replaced with a one-longer copy. Because this is a struct,
                    // calling this on a copy (for example one read from a collection or a readonly
                    // field) changes only that copy.
                    sConfigurationRelation[] configurationRelations = new sConfigurationRelation[this.sRelationList.Length + 1];
                    this.sRelationList.CopyTo(configurationRelations, 0);
                    configurationRelations[this.sRelationList.Length] = newRelation;

                    this.sRelationList = configurationRelations;
                }
            }

            /// <summary>
            /// Containses the GUID in relation.
            /// </summary>
            /// <param name="sColumnName">Name of the column.</param>
            /// <returns>true if the object0s GUID exist</returns>
            public bool ContainsGuidInRelation(string sColumnName)
            {
                // A null list means no relations, so no column is treated as a relation Guid.
                if (this.sRelationList == null)
                {
                    return false;
                }

                foreach (sConfigurationRelation item in this.sRelationList)
                {
                    // Matches case-insensitively, the same way the id column is compared when
                    // building commands.
                    if (string.Compare(item.sGuidOrig, sColumnName, true) == 0)
                    {
                        return true;
                    }
                }

                return false;
            }

            #region Operators
            /// <summary>
            /// Implements the operator ==.
            /// </summary>
            /// <param name="px">The configuration table.</param>
            /// <param name="py">The other configuration table.</param>
            /// <returns>True if the first configuration are equal to the second one</returns>
            public static bool operator ==(sConfigurationTable px, sConfigurationTable py)
            {
                if (px.dtTable.Equals(py.dtTable) &&
                    px.sIdColumn.Equals(py.sIdColumn) &&
                    px.sGuidColumn.Equals(py.sGuidColumn) &&
                    RelationListsEqual(px.sRelationList, py.sRelationList))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Implements the operator !=.
            /// </summary>
            /// <param name="px">The px.</param>
            /// <param name="py">The py.</param>
            /// <returns>true if are not equals</returns>
            public static bool operator !=(sConfigurationTable px, sConfigurationTable py)
            {
                return !px.Equals(py);
            }

            /// <summary>
            /// Compares two relation lists element by element.
            /// </summary>
            /// <param name="x">The first relation list.</param>
            /// <param name="y">The second relation list.</param>
            /// <returns>true if both lists hold equal relations in the same order</returns>
            private static bool RelationListsEqual(sConfigurationRelation[] x, sConfigurationRelation[] y)
            {
                return x == null || y == null ? x == y : System.Linq.Enumerable.SequenceEqual(x, y);
            }

            /// <summary>
            /// Equalses the specified object.
            /// </summary>
            /// <param name="obj">The object.</param>
            /// <returns>true if is equals on both object</returns>
            public bool Equals(sConfigurationTable obj)
            {
                return this == obj;
            }

            /// <summary>
            /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
            /// </summary>
            /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
            /// <returns>
            ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
            /// </returns>
            public override bool Equals(object obj)
            {
                return this == (sConfigurationTable)obj;
            }

            /// <summary>
            /// Returns a hash code for this instance.
            /// </summary>
            /// <returns>
            /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
            /// </returns>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            #endregion
        }

        /// <summary>
        /// Tables used as a configuration tables.
        /// </summary>
        public struct sConfigurationRelation
        {
            /// <summary>
            /// Table name
            /// </summary>
            public string sTableName;
            /// <summary>
            /// Id Column
            /// </summary>
            public string sIdColumn;
            /// <summary>
            /// Guid Column
            /// </summary>
            public string sGuidColumn;
            /// <summary>
            /// Table alias
            /// </summary>
            public string sAliasTable;
            /// <summary>
            /// Original Id Column
            /// </summary>
            public string sIdOrig;
            /// <summary>
            /// Original Guid Column
            /// </summary>
            public string sGuidOrig;

            /// <summary>
            /// Initializes a new instance of the <see cref="sConfigurationRelation"/> struct.
            /// </summary>
            /// <param name="tableName">Name of the table.</param>
            /// <param name="idTable">The identifier table.</param>
            /// <param name="guidTable">The unique identifier table.</param>
            public sConfigurationRelation(string tableName, string idTable, string guidTable)
            {
                // The short form makes the alias the table name and the original id and Guid
                // column names equal to the joined table's own.
                this.sTableName = tableName;
                this.sIdColumn = idTable;
                this.sGuidColumn = guidTable;
                this.sAliasTable = tableName;
                this.sIdOrig = idTable;
                this.sGuidOrig = guidTable;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="sConfigurationRelation"/> struct.
            /// </summary>
            /// <param name="tableName">Name of the table.</param>
            /// <param name="idTable">The identifier table.</param>
            /// <param name="guidTable">The unique identifier table.</param>
            /// <param name="aliasTable">The alias table.</param>
            /// <param name="idOrig">The identifier orig.</param>
            /// <param name="guidOrig">The unique identifier orig.</param>
            public sConfigurationRelation(string tableName, string idTable, string guidTable, string aliasTable, string idOrig, string guidOrig)
            {
                this.sTableName = tableName;
                this.sIdColumn = idTable;
                this.sGuidColumn = guidTable;
                this.sAliasTable = aliasTable;
                this.sIdOrig = idOrig;
                this.sGuidOrig = guidOrig;
            }

            #region Operators
            /// <summary>
            /// Implements the operator ==.
            /// </summary>
            /// <param name="px">The configuration relation.</param>
            /// <param name="py">The other configuration relation.</param>
            /// <returns>True if the first configuration relation are equal to the second one</returns>
            public static bool operator ==(sConfigurationRelation px, sConfigurationRelation py)
            {
                // Relations compare ordinally and case-sensitively on all six fields, unlike the
                // case-insensitive matching in ContainsGuidInRelation.
                if (px.sTableName.Equals(py.sTableName, StringComparison.Ordinal) &&
                    px.sIdColumn.Equals(py.sIdColumn, StringComparison.Ordinal) &&
                    px.sGuidColumn.Equals(py.sGuidColumn, StringComparison.Ordinal) &&
                    px.sAliasTable.Equals(py.sAliasTable, StringComparison.Ordinal) &&
                    px.sIdOrig.Equals(py.sIdOrig, StringComparison.Ordinal) &&
                    px.sGuidOrig.Equals(py.sGuidOrig, StringComparison.Ordinal))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Implements the operator !=.
            /// </summary>
            /// <param name="px">The px.</param>
            /// <param name="py">The py.</param>
            /// <returns>true if are not equals</returns>
            public static bool operator !=(sConfigurationRelation px, sConfigurationRelation py)
            {
                return !px.Equals(py);
            }

            /// <summary>
            /// Equalses the specified object.
            /// </summary>
            /// <param name="obj">The object.</param>
            /// <returns>true if is equals on both object</returns>
            public bool Equals(sConfigurationRelation obj)
            {
                return this == obj;
            }

            /// <summary>
            /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
            /// </summary>
            /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
            /// <returns>
            ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
            /// </returns>
            public override bool Equals(object obj)
            {
                return this == (sConfigurationRelation)obj;
            }

            /// <summary>
            /// Returns a hash code for this instance.
            /// </summary>
            /// <returns>
            /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
            /// </returns>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            #endregion
        }

        /// <summary>
        /// Command Type
        /// </summary>
        private enum enumCommandType
        {
            /// <summary>
            /// Select Command
            /// </summary>
            SelectCommand,
            /// <summary>
            /// Update Command
            /// </summary>
            UpdateCommand,
            /// <summary>
            /// Insert Command
            /// </summary>
            InsertCommand,
            /// <summary>
            /// Delete Command
            /// </summary>
            DeleteCommand,
        }

        /// <summary>
        /// Filter Type
        /// </summary>
        private enum enumFilterType
        {
            /// <summary>
            /// With no filter
            /// </summary>
            None,
            /// <summary>
            /// With not null Guid
            /// </summary>
            NotNullGuid,
            /// <summary>
            /// With Guid
            /// </summary>
            ByGuid,
            /// <summary>
            /// With Id
            /// </summary>
            ById,
            /// <summary>
            /// With Identity value
            /// </summary>
            ByIdentity,
        }

        /// <summary>
        /// Provider parameter structure
        /// </summary>
        private struct stProviderParamInfo
        {
            /// <summary>
            /// Provider type
            /// </summary>
            public Defs.EDataType eType;
            /// <summary>
            /// Length
            /// </summary>
            public int iLength;
        }
        #endregion
    }
}
