using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Enum;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Oracle
{
    /// <summary>
    /// Fact scripts builder
    /// </summary>
    internal class FactScript : IFactScript
    {
        /// <summary>
        /// Given an entity generates the scripts to create the tables for facts
        /// </summary>
        /// <param name="entities">The entities list</param>
        /// <param name="fact">The fact.</param>
        /// <returns></returns>
        public List<string> GetScripts(List<Entity> entities, Fact fact)
        {
            // A relation type not listed below produces no scripts.
            switch (fact.RelationalType)
            {
                case FactRelationalType.MultipleMultiple:
                    return GetScriptsMultipleMultiple(entities, fact);

                case FactRelationalType.SingleMultiple:
                    return GetScriptsSingleMultiple(entities, fact);

                case FactRelationalType.SingleSingle:
                    return GetScriptsSingleSingle(entities, fact);

                default:
                    return new List<string>();
            }
        }

        /// <summary>
        /// Multiple-Multiple relations creates a intermediate table with all the ids and all the indexs
        /// </summary>
        /// <param name="entities">the entities</param>
        /// <param name="fact">the fact</param>
        /// <returns></returns>
        List<string> GetScriptsMultipleMultiple(List<Entity> entities, Fact fact)
        {
            // Without a Source name there is no intermediate table to create, so an empty list is
            // returned.
            List<string> outputScripts = new List<string>();
            if (!string.IsNullOrEmpty(fact.Source))
            {
                string leftIdName = this.FindIdName(fact.ParentId, entities);
                string rightIdName = this.FindIdName(fact.RightEntity, entities);

                // The intermediate table holds the two surrogate ids, and both are part of a
                // composite primary key named <Source>_PK.
                outputScripts.Add(string.Format("SPBA_DB_CREATETABLE ('{0}', 'CREATE TABLE {1} (  {2} NUMBER(10) NOT NULL, {3} NUMBER(10) NOT NULL )', 'ALTER TABLE {4} ADD CONSTRAINT {5}_PK PRIMARY KEY ({6}, {7}) ');", fact.Source, fact.Source, leftIdName, rightIdName, fact.Source, fact.Source, leftIdName, rightIdName));

                // Only the right-side id gets a separate index, because the left id is already the
                // leading column of the primary key.
                outputScripts.Add(string.Format("SPBA_DPLY_CREATEFACTINDEX ('{0}', '{1}');", fact.Source, rightIdName));
            }

            return outputScripts;
        }

        /// <summary>
        /// Single-Multiple relations creates index with the column matchs the primary column of the 'single' table
        /// </summary>
        /// <param name="entities">the entities</param>
        /// <param name="fact">the fact</param>
        /// <returns></returns>
        List<string> GetScriptsSingleMultiple(List<Entity> entities, Fact fact)
        {
            List<string> outputScripts = new List<string>();

            // In this relation the index goes on the right entity's table, and fact.Source is used
            // as the column name.
            var rightTable = FindEntityName(fact.RightEntity, entities);

            outputScripts.Add(string.Format("SPBA_DPLY_CREATEFACTINDEX ('{0}', '{1}');", rightTable, fact.Source));

            return outputScripts;
        }

        /// <summary>
        /// Single-Single relations creates addtional indexs on columns that not are surrogate key of table
        /// </summary>
        /// <param name="entities">the entities</param>
        /// <param name="fact">the fact</param>
        /// <returns></returns>
        List<string> GetScriptsSingleSingle(List<Entity> entities, Fact fact)
        {
            List<string> outputScripts = new List<string>();

            var leftTable = this.FindEntityName(fact.ParentId, entities);
            var rightTable = this.FindEntityName(fact.RightEntity, entities);

            var leftIdName = this.FindIdName(fact.ParentId, entities);
            var rightIdName = this.FindIdName(fact.RightEntity, entities);
            // Each side's table is indexed on the other side's surrogate key column, in both
            // directions.
            outputScripts.Add(string.Format("SPBA_DPLY_CREATEFACTINDEX ('{0}', '{1}');", leftTable, rightIdName));
            outputScripts.Add(string.Format("SPBA_DPLY_CREATEFACTINDEX ('{0}', '{1}');", rightTable, leftIdName));

            return outputScripts;
        }

        string FindEntityName(Guid? guid, List<Entity> entities)
        {
            // FirstOrDefault returns null when the id is not in the list, and reading Source from
            // it then throws. The entity must be present.
            return entities.FirstOrDefault(e => e.Id == guid).Source;
        }

        string FindIdName(Guid? guid, List<Entity> entities)
        {
            // Returns the surrogate key column name, with the same requirement that the entity is
            // present.
            return entities.FirstOrDefault(e => e.Id == guid).SurrogateKey;
        }
    }
}
