/*
 * Produces drop scripts for the facts, entities and attributes flagged as deleted in a catalog
 * set. GetScripts collects the Guids of deleted items and looks up their physical table and column
 * names in relational rows that are still live. It then wraps each name in a provider-specific
 * stored-procedure call. The list holds fact table drops first, then entity table drops, then
 * column drops.
 */
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using Prirenor.DA.Defs;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables
{
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Transient)]
    internal class EntityTablesRelationalRemover : IEntityTablesRelationalRemover
    {
        public List<string> GetScripts(CatalogObjectsSet catalogObjectsSet, IDataProvider dataProvider)
        {
            // These are deferred LINQ queries. They are evaluated again each time they are
            // enumerated, including once per attribute inside the Contains check below.
            var removedFacts = catalogObjectsSet.FactsCatalog.Where(x => x.Deleted == 1).Select(x => x.Id);
            var removedEntities = catalogObjectsSet.EntitiesCatalog.Where(x => x.Deleted == 1).Select(x => x.Id);
            // Deleted attributes whose parent entity is also deleted are left out, since dropping
            // the whole table already removes their columns. Every deleted attribute must have a
            // ParentId, or Value throws.
            var removedAttribs = catalogObjectsSet.AttribsCatalog.Where(x => x.Deleted == 1 && !removedEntities.Contains(x.ParentId.Value)).Select(x => x.Id);

            var factsToRemove = LoadFactsToRemove(dataProvider, removedFacts);
            var entitiesToRemove = LoadEntitiesToRemove(dataProvider, removedEntities);
            var attribsToRemove = LoadAttribsToRemove(dataProvider, removedAttribs);

            var scriptsList = new List<string>();
            scriptsList.AddRange(GenerateScriptsForRemoveTables(dataProvider.ProviderType, factsToRemove));
            scriptsList.AddRange(GenerateScriptsForRemoveTables(dataProvider.ProviderType, entitiesToRemove));
            scriptsList.AddRange(GenerateScriptsForRemoveColumns(dataProvider.ProviderType, attribsToRemove));

            return scriptsList;
        }

        private List<string> GenerateScriptsForRemoveTables(EProviderType providerType, List<string> tablesToRemove)
        {
            var scriptsForRemove = new List<string>();

            foreach (var table in tablesToRemove)
            {
                scriptsForRemove.Add(CreateRemoveTableSingleScript(providerType, table));
            }

            return scriptsForRemove;
        }

        private List<string> GenerateScriptsForRemoveColumns(EProviderType providerType, List<KeyValuePair<string, string>> columnsToRemove)
        {
            var scriptsForRemove = new List<string>();

            foreach (var column in columnsToRemove)
            {
                scriptsForRemove.Add(CreateRemoveColumnSingleScript(providerType, column.Key, column.Value));
            }

            return scriptsForRemove;
        }

        /// <summary>
        /// Doubles single quotes so a name can sit inside a quoted SQL literal; for example,
        /// O'Brien becomes O''Brien. A null name stays null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        private string CreateRemoveTableSingleScript(EProviderType providerType, string tableName)
        {
            tableName = EscapeLiteral(tableName);
            // A provider other than SQL Server or Oracle yields an empty string, and that empty
            // string is still added to the result list.
            switch (providerType)
            {
                case EProviderType.SqlServer:
                    return $"SPBA_DPLY_REMOVETABLE '{tableName}'";
                case EProviderType.Oracle:
                    return $"BEGIN SPBA_DPLY_REMOVETABLE('{tableName}'); END;";
                default:
                    return "";
            }
        }

        private string CreateRemoveColumnSingleScript(EProviderType providerType, string tableName, string columnName)
        {
            tableName = EscapeLiteral(tableName);
            columnName = EscapeLiteral(columnName);
            switch (providerType)
            {
                case EProviderType.SqlServer:
                    return $"SPBA_DPLY_REMOVECOLUMN '{tableName}', '{columnName}'";
                case EProviderType.Oracle:
                    return $"BEGIN SPBA_DPLY_REMOVECOLUMN('{tableName}', '{columnName}'); END;";
                default:
                    return "";
            }
        }

        private List<string> LoadFactsToRemove(IDataProvider dataProvider, IEnumerable<Guid> facts)
        {
            var factsToRemove = new List<string>();

            // Returns an empty list without querying when there is nothing to remove.
            if (!facts.Any())
            {
                return factsToRemove;
            }

            // Joining lowercase Guids a and b with "','" gives "a','b". Inside the surrounding
            // quotes and parentheses this forms the list ('a','b').
            var factsGuids = string.Join("','", facts.Select(x => x.ToString().ToLower()));
            // Only rows still marked deleted = 0 in the relational store are returned, so tables
            // already removed produce no script. Only facts with idFactRelationType = 2 have a
            // table to drop here.
            var query = $"select factsrc from fact where deleted = 0 and idFactRelationType = 2 and guidFact in ('{factsGuids}')";
            var dataSet = dataProvider.RunQuery(query, "FactNames");

            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                factsToRemove.Add(row[0].ToString());
            }

            return factsToRemove;
        }

        private List<string> LoadEntitiesToRemove(IDataProvider dataProvider, IEnumerable<Guid> entities)
        {
            var entitiesToRemove = new List<String>();

            if (!entities.Any())
            {
                return entitiesToRemove;
            }

            var entitiesGuids = string.Join("','", entities.Select(x => x.ToString().ToLower()));
            // The union also returns the EK table name for entities whose entsrctype is 3, so both
            // of their tables are dropped. UNION removes duplicate names.
            var query = $"select entSrc from Entity where deleted = 0 and GuidEnt in ('{entitiesGuids}') union select entEKSrc from Entity where deleted = 0 and entsrctype = 3 and GuidEnt in ('{entitiesGuids}')";
            var dataSet = dataProvider.RunQuery(query, "EntityNames");

            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                entitiesToRemove.Add(row[0].ToString());
            }

            return entitiesToRemove;
        }

        private List<KeyValuePair<string, string>> LoadAttribsToRemove(IDataProvider dataProvider, IEnumerable<Guid> attribs)
        {
            var columnsToRemove = new List<KeyValuePair<string, string>>();

            if (!attribs.Any())
            {
                return columnsToRemove;
            }

            var attribsGuids = string.Join("','", attribs.Select(x => x.ToString().ToLower()));
            // The join to entity supplies the table that owns each column. Key holds the table
            // name and Value holds the column name.
            var query = $"select e.entsrc, a.attribsrc from attrib a, entity e where a.deleted = 0 and a.ident = e.ident and a.guidAttrib in ('{attribsGuids}')";
            var dataSet = dataProvider.RunQuery(query, "AttribNames");

            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                columnsToRemove.Add(new KeyValuePair<string, string>(row[0].ToString(), row[1].ToString()));
            }

            return columnsToRemove;
        }
    }
}
