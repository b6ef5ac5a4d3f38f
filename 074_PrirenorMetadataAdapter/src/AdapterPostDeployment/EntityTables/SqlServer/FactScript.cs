/*
 * Builds SQL Server EXEC statements for a fact, which links a parent entity to a right entity,
 * choosing the statements by the fact's relational type. A many-to-many fact gets a link table
 * with a composite clustered key plus an index. One-to-many and one-to-one facts get only indexes
 * on the entity tables. Entities are looked up by Id in the given list, and the bigint flag from
 * the constructor decides the id column type.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.SqlServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Prirenor.DA.Defs;
    using Prirenor.Metadata.Entities;
    using Prirenor.Metadata.Entities.Enum;
    using HtmlAgilityPack;
    using Newtonsoft.Json;

    class FactScript : IFactScript
    {
        /// <summary>
        /// Set once by the constructor. bigint is used only when this flag is true and
        /// Util.ApplyBigIntDataType also returns true for the entity.
        /// </summary>
        bool _applyBigInt;

        public FactScript(bool applyBigInt)
        {
                _applyBigInt = applyBigInt;
        }

        public List<string> GetScripts(List<Entity> entities, Fact fact)
        {
            switch (fact.RelationalType)
            {
                case FactRelationalType.MultipleMultiple:
                    return GetScriptsMultipleMultiple(entities, fact);
                case FactRelationalType.SingleMultiple:
                    return GetScriptsSingleMultiple(entities, fact);
                case FactRelationalType.SingleSingle:
                    return GetScriptsSingleSingle(entities, fact);
                default:
                    // Any other relational type yields an empty list, so no statements run.
                    return new List<string>();                   
            }
        }        

        private List<string> GetScriptsMultipleMultiple(List<Entity> entities, Fact fact)
        {
            var scripts = new List<string>();
            // With no Source there is no link table name, so no statements are produced.
            if (!string.IsNullOrEmpty(fact.Source))
            {
                var dataLeft = this.FindIdDataTypeByName(fact.ParentId, entities);
                var dataRight = this.FindIdDataTypeByName(fact.RightEntity, entities);

                var idLeft = this.FindIdName(fact.ParentId, entities);
                var idRight = this.FindIdName(fact.RightEntity, entities);

                // Example: Source REL, left key idA of type int and right key idB of type bigint
                // give CREATE TABLE REL ( idA int NOT NULL, idB bigint NOT NULL ) with primary key
                // REL_PK on (idA, idB).
                scripts.Add(string.Format("EXEC SPBA_DB_CREATETABLE '{0}', 'CREATE TABLE {1} (  {2} {3} NOT NULL, {4} {5} NOT NULL )', 'ALTER TABLE {6} WITH NOCHECK ADD CONSTRAINT {7}_PK PRIMARY KEY  CLUSTERED ({8}, {9}) '", fact.Source, fact.Source, idLeft, dataLeft, idRight, dataRight, fact.Source, fact.Source, idLeft, idRight));
                scripts.Add(string.Format("EXEC SPBA_DPLY_CREATEFACTINDEX '{0}', '{1}'", fact.Source, idRight));
            }
            return scripts;
        }

        private List<string> GetScriptsSingleMultiple(List<Entity> entities, Fact fact)
        {
            var scripts = new List<string>();         
            var rightEntityName = this.FindEntityName(fact.RightEntity, entities);
            // Here fact.Source names the column to index on the right entity's table, not a table.
            scripts.Add(string.Format("EXEC SPBA_DPLY_CREATEFACTINDEX '{0}', '{1}'", rightEntityName, fact.Source));

            return scripts;
        }

        private List<string> GetScriptsSingleSingle(List<Entity> entities, Fact fact)
        {
            var scripts = new List<string>();
            var leftEntityName = this.FindEntityName(fact.ParentId, entities);
            var rightEntityName = this.FindEntityName(fact.RightEntity, entities);

            var idLeft = this.FindIdName(fact.ParentId, entities);
            var idRight = this.FindIdName(fact.RightEntity, entities);

            // Each side's table is indexed on the other side's key column.
            scripts.Add(string.Format("EXEC SPBA_DPLY_CREATEFACTINDEX '{0}', '{1}'", leftEntityName, idRight));
            scripts.Add(string.Format("EXEC SPBA_DPLY_CREATEFACTINDEX '{0}', '{1}'", rightEntityName, idLeft));

            return scripts;
        }

        private string FindEntityName(Guid? guid, List<Entity> entities)
        {
            // FirstOrDefault returns null when no entity has the id, and reading Source then
            // throws NullReferenceException. The same holds for SurrogateKey in FindIdName.
            return entities.FirstOrDefault(e => e.Id == guid).Source;
        }

        private string FindIdName(Guid? guid, List<Entity> entities)
        {
            return entities.FirstOrDefault(e => e.Id == guid).SurrogateKey;
        }

        private string FindIdDataTypeByName(Guid? guid, List<Entity> entities)
        {
            var entity = entities.FirstOrDefault(e => e.Id == guid);
            // When _applyBigInt is false, the && short-circuits and "int" is returned without
            // calling Util.ApplyBigIntDataType.
            return _applyBigInt && Util.ApplyBigIntDataType(entity) ? "bigint" : "int";
        }
    }
}
