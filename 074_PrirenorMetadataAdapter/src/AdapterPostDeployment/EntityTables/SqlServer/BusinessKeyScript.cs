/*
 * Builds the SQL Server EXEC statements that put an entity's business keys in place. For virtual
 * or replicated entities the primary key is replaced by the business keys. Other entities keep
 * their primary key and get a key index on the business keys. Both paths first remove the old
 * business-key indexes, so the steps can be run again.
 */
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.SqlServer
{
    using System;
    using System.Collections.Generic;
    using Prirenor.DA.Defs;
    using Prirenor.Metadata.Entities;
    using Prirenor.Metadata.Entities.Enum;
    using HtmlAgilityPack;
    using Newtonsoft.Json;

    class BusinessKeyScript : IBusinessKeyScript
    {
        public List<string> GetScripts(Entity entity, List<Attrib> attribs)
        {
            // Util.IsVirtualOrReplicated picks the path, and the returned list holds the
            // statements in the order they must run.
            var result = Util.IsVirtualOrReplicated(entity)
                         ? this.BuildVirtualOrReplicatedBusinessKeyScript(entity, attribs)
                         : this.BuildUniqueKeyScript(entity, attribs);
            return result;
        }

        private List<string> BuildVirtualOrReplicatedBusinessKeyScript(Entity entity, List<Attrib> attribs)
        {
            var strBusinessKeys = Util.GetNamesBusinessKeys(entity, attribs);
            
            if (string.IsNullOrEmpty(strBusinessKeys))
            {
                // A virtual or replicated entity needs at least one business key, because those
                // keys become its primary key.
                throw new ApplicationException(string.Format("[Adapter] Entity \"{0}\" has not bussinessKeys", entity.DisplayName));
            }
            
            var script = UtilSqlServer.BuildPrimaryKeysScript(entity, entity.Source, strBusinessKeys);

            // Order matters here. SPBA_DPLY_REMOVEBUSINESSKEYS first drops the EK indexes and the
            // current primary key on Source, because SPBA_DB_CREATEPRIMARYKEY runs its script only
            // when the table has no primary key.
            return new List<string>
            { 
                // Replace the primary key to business keys                 
                string.Format("EXEC SPBA_DPLY_REMOVEBUSINESSKEYS '{0}', '{1}'", entity.External.EkTableName, entity.Source),
                string.Format("EXEC SPBA_DB_CREATEPRIMARYKEY '{0}', '{1}'", entity.Source, script),
                string.Format("EXEC SPBA_EM_CREATEKEYATTRIBINDEX '{0}', '{1}'", entity.External.EkTableName, strBusinessKeys)
            };
        }

        private List<string> BuildUniqueKeyScript(Entity entity, List<Attrib> attribs)
        {
            List<string> listUKScript = new List<string>();

            var strBusinessKeys = Util.GetNamesBusinessKeys(entity, attribs);
           
            string removeUKScript = string.Format("EXEC SPBA_DPLY_REMOVEBUSINESSKEYS '{0}'", entity.Source);
            string uKScript = string.Format("EXEC SPBA_EM_CREATEKEYATTRIBINDEX '{0}', '{1}'", entity.Source, strBusinessKeys);
            listUKScript.Add(removeUKScript);
            // The removal call gets no primary key table, so only the EK indexes are dropped. The
            // index is recreated only when business keys exist.
            if (!string.IsNullOrEmpty(strBusinessKeys))
            {
                listUKScript.Add(uKScript);
            }
            
            return listUKScript;
        }
    }
}
