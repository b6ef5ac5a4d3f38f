/*
 * Builds the Oracle procedure calls that reset and recreate an entity's business-key structures,
 * using one of two paths. For virtual or replicated entities, the calls drop the old EK indexes
 * and primary key and rebuild the key from the business-key columns. For other entities, the calls
 * drop the EK indexes on the source table and index the key attributes only when some exist.
 */
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Entities;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Oracle
{
    /// <summary>
    /// Scripts of business key.
    /// </summary>
    internal class BusinessKeyScript : IBusinessKeyScript
    {
        /// <summary>
        /// Gets the scripts.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attribs">The attribs.</param>
        /// <returns></returns>
        public List<string> GetScripts(Entity entity, List<Attrib> attribs)
        {
            return Util.IsVirtualOrReplicated(entity) ? this.BuildVirtualOrReplicatedBusinessKeyScript(entity, attribs) : this.BuildUniqueKeyScript(entity, attribs);
        }

        /// <summary>
        /// Builds the scripts of virtual entities with BKs
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attribs">The attribs.</param>
        /// <returns></returns>
        private List<string> BuildVirtualOrReplicatedBusinessKeyScript(Entity entity, List<Attrib> attribs)
        {
            string businessKeys = Util.GetNamesBusinessKeys(entity, attribs);
            if (string.IsNullOrEmpty(businessKeys))
                throw new ApplicationException(string.Format("[Adapter] Entity \"{0}\" has not bussinessKeys", entity.DisplayName));
            string script = UtilOracle.BuildPrimaryKeysScript(entity, entity.Source.ToUpper(), businessKeys);
            // Order matters: the old key must be dropped first, because SPBA_DB_CREATEPRIMARYKEY
            // runs its script only on a table with no primary key.
            return new List<string>
                                     {
                                         string.Format("SPBA_DPLY_REMOVEBUSINESSKEYS ('{0}', '{1}');", entity.External.EkTableName.ToUpper(), entity.Source.ToUpper()),
                                         string.Format("SPBA_DB_CREATEPRIMARYKEY('{0}', '{1}');", entity.Source.ToUpper(), script),
                                         string.Format("SPBA_EM_CREATEKEYATTRIBINDEX ('{0}', '{1}');", entity.External.EkTableName.ToUpper(), businessKeys.ToUpper())
                                     };
        }

        private List<string> BuildUniqueKeyScript(Entity entity, List<Attrib> attribs)
        {
            List<string> scripts = new List<string>();
            string businessKeys = Util.GetNamesBusinessKeys(entity, attribs);
            // One-argument form: pkTableName defaults to null in the procedure, so only EK indexes
            // are dropped and the primary key stays.
            string businnessKeyScript = string.Format("SPBA_DPLY_REMOVEBUSINESSKEYS ('{0}');", entity.Source.ToUpper());
            string attributeIndexKeyScript = string.Format("SPBA_EM_CREATEKEYATTRIBINDEX ('{0}', '{1}');", entity.Source.ToUpper(), businessKeys.ToUpper());
            scripts.Add(businnessKeyScript);
            // The removal call is always emitted, so stale EK indexes go even when no business
            // keys remain; the index is recreated only when some exist.
            if (!string.IsNullOrEmpty(businessKeys))
            {
                scripts.Add(attributeIndexKeyScript);
            }

            return scripts;
        }
    }
}
