/*
 * Splits each table's rows that carry a value in any known foreign key column into two versions.
 * An unchanged copy goes into a new DataSet that is returned. The rows in the input are changed in
 * place, so their foreign keys become DBNull or 1 and their unique key columns get random text.
 * Tables are matched by upper-cased name against two fixed maps, one of foreign key columns and
 * one of unique key columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class ShapeDataAccordingToForeignKeys: IShapeDataAccordingToForeignKeys

    {
        public DataSet GetDataWithforeignKeysToAdapt(DataSet dataToAdapt)
        {
            var temporalModifiedData = new DataSet();
            var referredColumns = ListReferredColumns();
            var ukColumns = UniqueKeyComposedByReferredColumns();
            foreach (DataTable table in dataToAdapt.Tables)
            {
                var tableName = table.TableName.ToUpper();
                // Tables not in the foreign key map are skipped and never appear in the returned
                // DataSet.
                if (!referredColumns.ContainsKey(tableName))
                {
                    continue;
                }

                var columns = GetColumnsForTable(referredColumns, tableName);
                var uniqueKeys = GetColumnsForTable(ukColumns, tableName);
                // Clone copies the schema but no rows, so the copy starts empty.
                var clonedTable = table.Clone();

                DataRow[] foreignRows = ListRowsWithHandledForeignKeys(table, columns);

                // A table whose rows all have null foreign keys is left out of the result
                // entirely.
                if(!foreignRows.Any())
                {
                    continue;
                }
                SetTemporalRow(temporalModifiedData, columns, uniqueKeys, clonedTable, foreignRows, 1);
            }
       
            return temporalModifiedData;
        }

        private IEnumerable<string> GetColumnsForTable(Dictionary<string, List<string>> tableColumns, string tableName)
        {
            List<string> columns;
            if (!tableColumns.TryGetValue(tableName, out columns))
            {
                columns = new List<string>();
            }
            return columns;
        }

        private void SetTemporalRow(DataSet temporalModifiedData, IEnumerable<string> referredColumns, IEnumerable<string> ukColumns, DataTable clonedTable, DataRow[] foreignRows, object defaultValueWhenNotNullable)
        {
            foreach (var row in foreignRows)
            {
                // ItemArray is copied into the clone before the loops below run. The clone
                // therefore keeps the original values, and only the row in the input table is
                // overwritten.
                clonedTable.Rows.Add(row.ItemArray);
                foreach (var column in referredColumns)
                {
                    // AllowDBNull is read from the clone, whose columns match the input table's.
                    // It decides between DBNull and the default value, which the caller passes as
                    // 1.
                    if (clonedTable.Columns[column].AllowDBNull)
                    {
                        row[column] = DBNull.Value;
                        continue;
                    }
                    row[column] = defaultValueWhenNotNullable;
                }

                foreach (var uniqueKey in ukColumns)
                {
                    // The "n" format gives 32 hex digits without hyphens, and the first 10 are
                    // kept. Each row and each unique key column therefore gets its own random
                    // value.
                    var uniqueRandomValue = Guid.NewGuid().ToString("n").Substring(0, 10);
                    row[uniqueKey] = uniqueRandomValue;
                }
            }
            temporalModifiedData.Tables.Add(clonedTable);
        }

        private DataRow[] ListRowsWithHandledForeignKeys(DataTable table, IEnumerable<string> columns)
        {
            var whereConditions = new List<string>();
            foreach (var column in columns)
            {
                whereConditions.Add($"{column} is not null");
            }
            // For ORGPOSITION this gives "idParentPosition is not null OR idOrg is not null", so a
            // row is selected when any one of its foreign keys is set.
            var expression = string.Join(" OR ", whereConditions);
            var foreignRows = table.Select($"{expression}");
            return foreignRows;
        }

        private Dictionary<string, List<string>> ListReferredColumns()
        {
            return new Dictionary<string, List<string>>
            {
                { "CATEGORY", new List<string> { "idParentCategory" } },
                { "ENTITY", new List<string> { "idParentEnt" } },
                { "FACT", new List<string> { "idParentRelation" } },
                { "FUNCTIONALAREA", new List<string> { "idParentFunctionalArea" } },
                { "LOCATION", new List<string> { "idParentLocation", "idOrg" } },
                { "ORGPOSITION", new List<string> { "idParentPosition", "idOrg" } },
                { "TASK", new List<string> { "idTaskToSync", "idCompensationTargetTask", "idTaskLinkTo", "idTaskLinkFrom", "idFunctionalArea" } },
                { "WFUSER", new List<string> { "idBossUser", "idDelegate" } }
            };
        }

        private Dictionary<string, List<string>> UniqueKeyComposedByReferredColumns()
        {
            return new Dictionary<string, List<string>>
            {
                { "LOCATION", new List<string> { "locName", "locDisplayName" } },
                { "ORGPOSITION", new List<string> { "posName", "posDisplayName" } }
            };
        }
    }
}
