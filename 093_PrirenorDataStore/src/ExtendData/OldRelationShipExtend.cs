/*
 * Builds link tables for relationships and fills them from a join over the source database.
 * CreateRelation makes, per relationship, a two-column nullable table named after it, with column
 * names formed from the first two DatastorePath entries' Table and Column.Name. AddData assembles
 * a SELECT over the main case table, aliased c, and joins each EntityPath step to the previous one
 * using foreign columns found by MetadataService. It then inserts each result row into the
 * relationship table under the same DatastorePath names, binding by position. Both services are
 * created fresh per call.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.UtilCommon;

namespace Prirenor.DataStore.ExtendData
{
    class OldRelationshipExtend : IRelationshipExtend
    {
        public void CreateRelation(RelationshipContract contract)
        {
            IConfigurationService configurationService = new ConfigurationService();
            for (int i = 0; i < contract.Relationships.Count; i++)
            {
                // Each relationship gets a provider built from its own Target configuration, so
                // relationships can be written to different databases.
                var data = configurationService.BuildProvider(contract.Relationships[i].Configuration.Target);
                string query = " CREATE TABLE dbo.{TABLE_NAME} ({COLUMNS}) ".Replace("{TABLE_NAME}", contract.Relationships[i].Name);
                List<string> columns = new List<string>();
                // Joins Table and Column.Name with no separator: Table "Order" with Column "Id" of
                // type "int" gives "OrderId int NULL ". Only DatastorePath[0] and [1] are read, so
                // each relationship needs at least two entries.
                var column = contract.Relationships[i].DatastorePath[0].Table+contract.Relationships[i].DatastorePath[0].Column.Name
                                + " " + contract.Relationships[i].DatastorePath[0].Column.Type
                                + (contract.Relationships[i].DatastorePath[0].Column.Type.Equals("int", System.StringComparison.InvariantCultureIgnoreCase)
                                ? " "
                                : $"({contract.Relationships[i].DatastorePath[0].Column.Length}) ")
                                +"NULL ";
                columns.Add(column);
                column = contract.Relationships[i].DatastorePath[1].Table + contract.Relationships[i].DatastorePath[1].Column.Name
                                + " " + contract.Relationships[i].DatastorePath[1].Column.Type
                                + (contract.Relationships[i].DatastorePath[1].Column.Type.Equals("int", System.StringComparison.InvariantCultureIgnoreCase)
                                ? " "
                                : $"({contract.Relationships[i].DatastorePath[1].Column.Length}) ")
                                + "NULL ";
                columns.Add(column);
                query=query.Replace("{COLUMNS}", string.Join(", ", columns));
                data.RunQuery(query);
            }
        }

        public void AddData(RelationshipContract contract)
        {
            // Replace swaps every occurrence, so the single {TABLE} value fills both the joined
            // table and the left side of its ON clause.
            string selectQuery = " SELECT {COLUMNS} FROM {TABLE} {JOINS} ";
            string joinQuery = " LEFT OUTER JOIN {TABLE} ON {TABLE}.{COLUMN} = {RELATED_TABLE}.{RELATED_COLUMN}";
            IConfigurationService configurationService = new ConfigurationService();
            IMetadataService metadataService = new MetadataService(configurationService);
            foreach (var relation in contract.Relationships)
            {
                var target = configurationService.BuildProvider(relation.Configuration.Target);
                var source = configurationService.BuildProvider(relation.Configuration.Source);
                List<string> columns = new List<string>();
                var firstPath = relation.EntityPath[0];
                var joinTables = new List<string>();
                // When the first path has a SelectColumn, every path adds its own
                // Table.SelectColumn and no PV join is made. Otherwise the select takes c.idCase
                // (when the first path has a Type) plus the last path's Column, and joins the PV
                // tables from metadata.
                if (firstPath.SelectColumn != null)
                    {
                        columns = relation.EntityPath.Select(p => p.Table + "." + p.SelectColumn.Name).ToList();
                    }
                    else
                    {
                        if (firstPath.Type != null)
                        {
                            columns.Add("c.idCase");
                        }

                        columns.Add(relation.EntityPath.Last().Table + "." + relation.EntityPath.Last().Column.Name);

                        string joinPv = metadataService.GetPvTableJoin(firstPath, relation.Configuration.Source);
                        joinTables.Add(joinPv);
                    }

                // Joins start at the second path, each linking a table to its predecessor. For
                // example, Order then Customer, with Column "idCustomer" and looked-up foreign
                // column "customerRef", give "LEFT OUTER JOIN Customer ON Customer.idCustomer =
                // Order.customerRef".
                for (int y = 1; y < relation.EntityPath.Count; y++)
                {
                    var actualPath = relation.EntityPath[y];
                    string currentJoin = joinQuery.Replace("{TABLE}", actualPath.Table);
                    currentJoin = currentJoin.Replace("{COLUMN}", actualPath.Column.Name);
                    currentJoin = currentJoin.Replace("{RELATED_TABLE}", relation.EntityPath[y - 1].Table);
                    currentJoin = currentJoin.Replace("{RELATED_COLUMN}", metadataService.GetForeignColumnForJoin(relation.EntityPath[y - 1].Table,
                        actualPath.Table, relation.Configuration.Source));

                    joinTables.Add(currentJoin);
                }

                string currentSelectQuery = selectQuery.Replace("{COLUMNS}", string.Join(", ", columns));
                // GetMainTable yields WFCASECL or WFCASE, aliased c to match c.idCase in the
                // columns and the PV join. An invalid first path throws here, before the source
                // query runs.
                currentSelectQuery = currentSelectQuery.
                    Replace("{TABLE}",metadataService.GetMainTable(firstPath)+ " c " );
                currentSelectQuery = currentSelectQuery.Replace("{JOINS}", string.Join(" ", joinTables));

                var data = source.RunQuery(currentSelectQuery, "DATA").Tables["DATA"];

                string insertQuery = " INSERT INTO {TABLE} ({COLUMNS}) VALUES ({VALUES}) ";
                columns = new List<string>();
                using (target)
                {
                    for (int i = 0; i < data.Rows.Count; i++)
                    {
                        string currentQuery = insertQuery;
                        currentQuery = currentQuery.Replace("{TABLE}", relation.Name);
                        // Insert column names use the same Table plus Column.Name concatenation as
                        // CreateRelation, so they match the created table.
                        columns = relation.DatastorePath.Select(p => p.Table + p.Column.Name).ToList();
                        string insertColumns = string.Join(", ", columns);
                        currentQuery = currentQuery.Replace("{COLUMNS}", insertColumns);

                        var parameters = columns.Select(p => "@" + p).ToList();
                        string values = string.Join(", ", parameters);
                        currentQuery = currentQuery.Replace("{VALUES}", values);
                        target.ClearParameters();
                        // Result columns bind to parameters by position. Values that
                        // UtilCommons.IsNull reports as null are sent as VarChar DBNull.Value with
                        // size 0; all others go through the two-argument AddParameter.
                        for (int columnIndex = 0; columnIndex < data.Columns.Count; columnIndex++)
                        {
                            var column = data.Columns[columnIndex];
                            if(UtilCommons.IsNull(data.Rows[i][column.ColumnName]))
                            {
                                target.AddParameter(parameters[columnIndex], Prirenor.DA.Defs.EDataType.VarChar, 0, System.DBNull.Value);
                                continue;
                            }
                            target.AddParameter(parameters[columnIndex], data.Rows[i][column.ColumnName]);
                        }
                        target.RunQuery(currentQuery);
                    }
                }
            }
        }
    }
}
