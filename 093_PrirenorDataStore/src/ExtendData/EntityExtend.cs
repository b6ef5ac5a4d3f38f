/*
 * Copies table structure and rows from a source database to a target, driven by the Source table
 * definitions in a TableContract. CreateEntity issues one CREATE TABLE per table in the dbo
 * schema, then one ALTER TABLE per constraint, so each constraint can name columns that already
 * exist. AddData selects the listed columns from the source and inserts each row into the
 * same-named target table, binding values by position. Both methods get their providers from
 * ConfigurationService using the contract's Target and Source sets. The target tables must exist
 * before AddData runs, and CreateEntity is what makes them.
 */
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Prirenor.DataStore.ExtendData
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EntityExtend : IEntityExtend
    {
        /// <summary>
        /// Set only in the constructor, to a new ConfigurationService, so every provider this class
        /// uses comes from it.
        /// </summary>
        private readonly IConfigurationService _configurationService;

        public EntityExtend()
        {
            _configurationService = new ConfigurationService();
        }

        public void CreateEntity(TableContract contract)
        {
            // Disposed when the using block ends, after every table and constraint statement has
            // run on it.
            var target = _configurationService.BuildProvider(contract.Configuration.Target);
            using (target)
            {
                for (int i = 0; i < contract.Tables.Count; i++)
                {
                    string createQuery = " CREATE TABLE dbo.{TABLE_NAME} ({COLUMNS}) ".Replace("{TABLE_NAME}", contract.Tables[i].Table.Source.Name);
                    List<string> columns = new List<string>();
                    for (int j = 0; j < contract.Tables[i].Table.Source.Columns.Count; j++)
                    {
                        // For example, Name "Code", Type "varchar", Length 20 and Nullable false
                        // give "Code varchar(20) NOT NULL". For type "int", in any case, the
                        // length is left out, giving "Id int NOT NULL". Every other type gets a
                        // length, so Length must be meaningful for it.
                        string column = contract.Tables[i].Table.Source.Columns[j].Name
                                        + " " + contract.Tables[i].Table.Source.Columns[j].Type
                                        + (contract.Tables[i].Table.Source.Columns[j].Type.Equals("int", StringComparison.InvariantCultureIgnoreCase)
                                        ? " "
                                        : $"({contract.Tables[i].Table.Source.Columns[j].Length}) ")
                                        + (contract.Tables[i].Table.Source.Columns[j].Nullable
                                        ? "NULL"
                                        : "NOT NULL");

                        columns.Add(column);
                    }

                    createQuery = createQuery.Replace("{COLUMNS}", string.Join(", ", columns));
                    target.RunQuery(createQuery);

                    // Runs only after the CREATE TABLE for the same table. For example, Name
                    // "PK_Item", Type "PRIMARY KEY" and TargetColumn "Id" give "ALTER TABLE
                    // dbo.Item ADD CONSTRAINT PK_Item PRIMARY KEY ( Id )". Each constraint names a
                    // single column.
                    for (int j = 0; j < contract.Tables[i].Table.Source.Constraints.Count; j++)
                    {
                        string addColumn = " ALTER TABLE dbo.{TABLE_NAME} ADD CONSTRAINT {NAME} {TYPE} ( {COLUMN} )".Replace("{TABLE_NAME}", contract.Tables[i].Table.Source.Name);
                        addColumn = addColumn.Replace("{NAME}", contract.Tables[i].Table.Source.Constraints[j].Name);
                        addColumn = addColumn.Replace("{TYPE}", contract.Tables[i].Table.Source.Constraints[j].Type);
                        addColumn = addColumn.Replace("{COLUMN}", contract.Tables[i].Table.Source.Constraints[j].TargetColumn);
                        target.RunQuery(addColumn);
                    }
                }
            }

        }

        public void AddData(TableContract contract)
        {
            var target = _configurationService.BuildProvider(contract.Configuration.Target);
            var source = _configurationService.BuildProvider(contract.Configuration.Source);

            // Each Replace returns a new string and leaves these templates untouched, so their
            // placeholders stay available for every table and every row.
            string selectQuery = " SELECT {COLUMNS} FROM {TABLE} ";
            string insertQuery = " INSERT INTO {TABLE} ({COLUMNS}) VALUES ({VALUES}) ";
            for(int i = 0; i < contract.Tables.Count; i++)
            {
                // The select list follows Source.Columns order, which is the same order the insert
                // parameters use below.
                string columns = string.Join(", ", contract.Tables[i].Table.Source.Columns.Select(p => p.Name));
               
                string currentSelectQuery = selectQuery.Replace("{TABLE}", contract.Tables[i].Table.Source.Name);
                currentSelectQuery = currentSelectQuery.Replace("{COLUMNS}", columns);

                DataTable data;
                using (source)
                {
                    data = source.RunQuery(currentSelectQuery, "DATA").Tables["DATA"];
                }
                using (target)
                {
                    for(int j = 0;j < data.Rows.Count;j++)
                    {
                        string currentQuery = insertQuery;
                        currentQuery = currentQuery.Replace("{TABLE}", contract.Tables[i].Table.Source.Name);
                        string currentColumns = string.Join(", ", contract.Tables[i].Table.Source.Columns.Select(p => p.Name));
                        currentQuery = currentQuery.Replace("{COLUMNS}", currentColumns);

                        // Parameters are "@" plus each column name, such as "@Code", in
                        // select-list order. The inner loop pairs the k-th result column with the
                        // k-th parameter by position.
                        var parameters = contract.Tables[i].Table.Source.Columns.Select(p => "@" + p.Name).ToList();
                        string values = string.Join(", ", parameters);
                        currentQuery = currentQuery.Replace("{VALUES}", values);
                        // Clears the previous row's parameters so each INSERT binds only this
                        // row's values.
                        target.ClearParameters();
                        for (int columnIndex = 0; columnIndex < data.Columns.Count;columnIndex++)
                        {
                            var column = data.Columns[columnIndex];
                            target.AddParameter(parameters[columnIndex], data.Rows[j][column.ColumnName]);
                        }
                        target.RunQuery(currentQuery);
                    }
                }
            }
        }
    }
}
