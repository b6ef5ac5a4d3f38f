/*
 * Uses reflection over the AppTables singleton to build the catalogue of application tables, and
 * exposes lookups by name. GetAllTableGroupDefinitions walks AppTables' nested group types, then
 * each group's nested table types, and optionally each table's TableColumns fields. At each level
 * it pairs a nested type with the public instance field declared with that type and reads the live
 * object from that field. GetAllTables flattens the tree into a case-insensitive name map, and
 * GetAllIdentities filters that map down to tables with an identity. Both maps are built lazily on
 * first lookup and cached, and every Get and TryGet method reads from them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using PrireNor.Commons.Collections;

namespace Vision.DA.AppTablesSchema
{
    public class AppTablesFactory
    {
        #region Inner types

        /// <summary>
        /// Holds the group's nested type, its field on AppTables, its table definitions, and the
        /// group object read from that field.
        /// </summary>
        public class TableGroupDefinition : CTuple<Type, FieldInfo, CList<TableDefinition>, ITableGroup>
        {
            public TableGroupDefinition(Type type, FieldInfo field, CList<TableDefinition> tables, ITableGroup tableGroup)
                :base(type, field, tables, tableGroup)
            { }
        }

        /// <summary>
        /// Third is null when columns were not requested. Fourth is the AppTable reference held by
        /// the group object, so changes made through it are seen everywhere.
        /// </summary>
        public class TableDefinition : CTuple<Type, FieldInfo, ColumnCollectionDefinition, AppTable>
        {
            public TableDefinition(Type type, FieldInfo field, ColumnCollectionDefinition columnsCollection, AppTable appTable)
                : base(type, field, columnsCollection, appTable)
            { }
        }

        public class ColumnCollectionDefinition : CTuple<Type, FieldInfo, CList<ColumnDefinition>>
        {
            public ColumnCollectionDefinition(Type type, FieldInfo field, CList<ColumnDefinition> columns)
                : base(type, field, columns)
            { }
        }

        /// <summary>
        /// Third holds the column name read from the field's value, which need not match the
        /// field's own name.
        /// </summary>
        public class ColumnDefinition : CTuple<Type, FieldInfo, string>
        {
            public ColumnDefinition(Type type, FieldInfo field, string columnName)
                : base(type, field, columnName)
            { }
        }

        #endregion

        /// <summary>
        /// Both caches start null and are filled by the properties below. Nothing in this class
        /// resets them.
        /// </summary>
        Dictionary<string, AppTable> _allTablesByName;
        Dictionary<string, AppTableIdentity> _allIdentitiesByName;

        #region Construction

        internal AppTablesFactory()
        {
        }

        /// <summary>
        /// Built with includeColumns false, so cached tables carry columns only after some caller
        /// runs GetAllTables(true) or GetAllTableGroupDefinitions(true), which set columns on these
        /// same instances.
        /// </summary>
        private Dictionary<string, AppTable> AllTablesByName
        {
            get
            {
                if (_allTablesByName == null)
                {
                    _allTablesByName = GetAllTables(false);
                }
                return _allTablesByName;
            }
        }
        /// <summary>
        /// Reading this first forces AllTablesByName to load, because identities are derived from
        /// the cached tables.
        /// </summary>
        private Dictionary<string, AppTableIdentity> AllIdentitiesByName
        {
            get
            {
                if (_allIdentitiesByName == null)
                {
                    _allIdentitiesByName = GetAllIdentities(AllTablesByName);
                }
                return _allIdentitiesByName;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create a dummy AppTable instance using the specified sTableName.
        /// </summary>
        /// <param name="sTableName">The name of the dummy table.</param>
        /// <returns>A dummy AppTable.</returns>
        public AppTable CreateDummyAppTable(string sTableName)
        {
            // The lookup ignores case, so 'orders' is rejected when 'Orders' is registered.
            if (AllTablesByName.ContainsKey(sTableName))
            {
                throw new Exception(string.Format("Cannot create dummy AppTable '{0}' because exists a real table with that name.", sTableName));
            }

            // Id -1 and Undefined content type mark a table outside the catalogue, and the table
            // is not added to the cache.
            return new AppTable(-1, sTableName);
        }

        #region Tables

        public AppTable GetTable(string tableName)
        {
            AppTable table;
            bool found = TryGetTable(tableName, out table);
            if (!found)
            {
                throw new Exception(string.Format("Table '{0}' not found.", tableName));
            }
            return table;
        }
        public bool TryGetTable(string tableName, out AppTable table)
        {
            return AllTablesByName.TryGetValue(tableName, out table);
        }
        public AppTableWithSinglePk GetTableWithPk(string tableName)
        {
            AppTable table = GetTable(tableName);
            // The cast decides, not HasSinglePrimaryKey. An AppTableWithIdentity also passes,
            // since it derives from AppTableWithSinglePk.
            AppTableWithSinglePk tableWithPk = table as AppTableWithSinglePk;
            if (tableWithPk == null)
            {
                throw new Exception(string.Format("Table '{0}' doesn not have primary key.", tableName));
            }
            return tableWithPk;
        }
        /// <summary>
        /// Returns false both for an unknown name and for a known table without a key, and the out
        /// value is null in both cases.
        /// </summary>
        public bool TryGetTableWithPk(string tableName, out AppTableWithSinglePk tableWithPk)
        {
            AppTable table;
            if (TryGetTable(tableName, out table))
            {
                tableWithPk = table as AppTableWithSinglePk;
            }
            else
            {
                tableWithPk = null;
            }
            return (tableWithPk != null);
        }
        public AppTableWithIdentity GetTableWithIdentity(string tableName)
        {
            AppTable table = GetTable(tableName);
            AppTableWithIdentity tableWithIdentity = table as AppTableWithIdentity;
            if (tableWithIdentity == null)
            {
                throw new Exception(string.Format("Table '{0}' does not have indentity.", tableName));
            }
            return tableWithIdentity;
        }
        public bool TryGetTableWithIdentity(string tableName, out AppTableWithIdentity tableWithIdentity)
        {
            AppTable table;
            if (TryGetTable(tableName, out table))
            {
                tableWithIdentity = table as AppTableWithIdentity;
            }
            else
            {
                tableWithIdentity = null;
            }
            return (tableWithIdentity != null);
        }


        #endregion

        #region TableIdentity

        public AppTableIdentity GetTableIdentity(string tableName)
        {
            AppTableIdentity identity;
            bool found = TryGetTableIdentity(tableName, out identity);
            if (!found)
            {
                throw new Exception(string.Format("Cannot get identity for table '{0}' because this table does not have identity.", tableName));
            }
            return identity;
        }
        public bool TryGetTableIdentity(string tableName, out AppTableIdentity identity)
        {
            return AllIdentitiesByName.TryGetValue(tableName, out identity);
        }
        public AppTableIdentity GetOrCreateTableIdentity(string tableName, string columnName)
        {
            AppTableIdentity identity;
            bool found = TryGetTableIdentity(tableName, out identity);
            if (found)
            {
                // An existing identity must name the same column, ignoring case. For example,
                // asking for ('Orders', 'ID') when the identity column is 'Id' succeeds, while
                // ('Orders', 'OrderNo') throws.
                if (!string.Equals(identity.ColumnName, columnName, StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception(string.Format("Cannot get identity '{0}.{1}' because identity for table '{0}' is '{2}'.", tableName, columnName, identity.ColumnName));
                }
            }
            else
            {
                // en caso de no conocer la tabla del identity, se crea al vuelo.
                identity = new AppTableIdentity(new AppTable(-1, tableName), columnName);
            }
            return identity;
        }

        #endregion

        #region GetAll (Structure, Tables, Identities)


        public CDictionary<string, AppTable> GetAllTables(bool includeColumns)
        {
            CList<TableGroupDefinition> tableGroupDefinitions = GetAllTableGroupDefinitions(includeColumns);

            // Keys ignore case, so table names that differ only in case are the same key here.
            var dic = new CDictionary<string, AppTable>(StringComparer.OrdinalIgnoreCase);
            foreach(TableGroupDefinition tableGroupDefinition in tableGroupDefinitions)
            {
                foreach(TableDefinition tableDefinition in tableGroupDefinition.Third)
                {
                    // Keyed by the AppTable's TableName, not by the field or nested type name.
                    dic.Add(tableDefinition.Fourth.TableName, tableDefinition.Fourth);
                }
            }
            return dic;
        }
        public CDictionary<string, AppTableIdentity> GetAllIdentities(Dictionary<string, AppTable> allTables)
        {
            var dic = new CDictionary<string, AppTableIdentity>(StringComparer.OrdinalIgnoreCase);
            AppTableWithIdentity tableWithIdentity;
            foreach (AppTable table in allTables.Values)
            {
                // Only the HasIdentity flag selects tables. The cast below then checks that the
                // flag and the runtime type agree.
                if (table.HasIdentity)
                {
                    tableWithIdentity = table as AppTableWithIdentity;
                    if (tableWithIdentity == null)
                    {
                        // validar que el tipo de la entrada en el diccionario es el correcto. siempre debe ser del tipo AppTableWithIdentity.
                        throw new InvalidOperationException("Table with identity must be of type AppTableWithIdentity.");
                    }
                    dic.Add(table.TableName, tableWithIdentity.IdentityColumn);
                }
            }
            return dic;
        }

        #endregion

        #region GetAllStructure

        public CList<TableGroupDefinition> GetAllTableGroupDefinitions(bool includeColumns)
        {
            Type appTableFields = typeof(AppTables);
            // Maps each field type to its field so a nested group type can find the AppTables
            // field declared with it. This assumes one such field per group type.
            CDictionary<Type, FieldInfo> appTableFieldsByType = new CDictionary<Type, FieldInfo>();
            foreach (var field in appTableFields.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                appTableFieldsByType.Add(field.FieldType, field);
            }

            var result = new CList<TableGroupDefinition>();
            ITableGroup tableGroup;
            // Each nested type of AppTables is treated as a group type and must have a field of
            // that type. That field's value on AppTables.Instance must implement ITableGroup.
            foreach (Type tableGroupType in appTableFields.GetNestedTypes())
            {
                FieldInfo tableGroupField = appTableFieldsByType[tableGroupType];
                tableGroup = (ITableGroup)tableGroupField.GetValue(AppTables.Instance);

                var tables = GetAllTableDefinitions(tableGroupType, includeColumns, tableGroup);

                result.Add(new TableGroupDefinition(tableGroupType, tableGroupField, tables, tableGroup));
            }

            return result;
        }
        /// <summary>
        /// Applies the same type-to-field pairing one level down: each nested type of the group
        /// type is a table type, and its matching field on the group object must hold a non-null
        /// AppTable.
        /// </summary>
        private static CList<TableDefinition> GetAllTableDefinitions(Type tableGroupType, bool includeColumns, object tableGroup)
        {
            var tableGroupFields = tableGroupType;
            var tableGroupFieldsByType = new CDictionary<Type, FieldInfo>();
            foreach (var field in tableGroupFields.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                tableGroupFieldsByType.Add(field.FieldType, field);
            }
                        
            var result = new CList<TableDefinition>();
            FieldInfo tableField;
            AppTable appTable;
            ColumnCollectionDefinition columnsCollectionDefinition;
            foreach(var tableType in tableGroupType.GetNestedTypes())
            {
                tableField = tableGroupFieldsByType[tableType];

                appTable = (AppTable)tableField.GetValue(tableGroup);
                Trace.Assert(appTable != null);

                columnsCollectionDefinition = null;
                // Reading columns also writes them into the AppTable via SetColumns, which affects
                // every holder of that instance.
                if (includeColumns)
                {
                    columnsCollectionDefinition = GetAllColumnsCollectionDefinition(tableType, appTable);
                }

                result.Add(new TableDefinition(tableType, tableField, columnsCollectionDefinition, appTable));
            }

            return result;
        }
        private static ColumnCollectionDefinition GetAllColumnsCollectionDefinition(Type tableType, AppTable table)
        {
            // The table type must declare a public nested TableColumns type and a Columns field.
            // GetValue needs the AppTable to be an instance of the type that declares Columns.
            var columnsCollectionType = tableType.GetNestedType("TableColumns", BindingFlags.Public);
            FieldInfo columnsCollectionField = tableType.GetField("Columns");
            object columnsCollection = columnsCollectionField.GetValue(table);

            var columns = GetAllColumnsDefinitions(columnsCollectionType, columnsCollection);

            var columnNamesCollection = new CList<string>();
            foreach (ColumnDefinition column in columns)
            {
                columnNamesCollection.Add(column.Third);
            }
            // Names follow the order reflection returns the fields in, which the runtime does not
            // guarantee to be declaration order.
            table.SetColumns(columnNamesCollection);


            return new ColumnCollectionDefinition(columnsCollectionType, columnsCollectionField, columns);
        }
        private static CList<ColumnDefinition> GetAllColumnsDefinitions(Type columnCollectionType, object columnsCollection)
        {
            var columns = new CList<ColumnDefinition>();
            string columnName;
            foreach (var columnField in columnCollectionType.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Every public instance field of TableColumns must be a string, so each
                // ColumnDefinition's First is typeof(string) whenever the assertion holds.
                Trace.Assert(columnField.FieldType == typeof(string));
                columnName = (string)columnField.GetValue(columnsCollection);
                columns.Add(new ColumnDefinition(columnField.FieldType, columnField, columnName));
            }
            return columns;
        }

        #endregion

        #endregion
    }
}
