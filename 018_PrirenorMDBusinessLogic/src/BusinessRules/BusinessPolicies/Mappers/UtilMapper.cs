/*
 * Static helpers shared by the policy mappers. They look up ids and GUIDs in the ENTITY,
 * APPLICATION and WFCLASS tables, build GUIDs for entity instances, and walk up the metadata tree,
 * with a cache, to find the owning PolicyVersion. Each database helper opens a fresh data provider
 * from CDatabaseFactory and disposes it when its query finishes. The version cache is a
 * process-wide static ConcurrentDictionary, so every mapper instance and every thread sees the
 * same entries.
 */
using Prirenor.DA;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.MD.BusinessEntities.Entities;
using System;
using System.Collections.Concurrent;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    /// <summary>
    /// To be documented by Methodology
    /// </summary>
    public class UtilMapper
    {
        /// <summary>
        /// Keyed by the id a lookup started from, not only by the version's own id. Entries are
        /// only ever added, so a resolved id stays cached for the life of the process.
        /// </summary>
        private static ConcurrentDictionary<Guid, PolicyVersion> _policyVersionCache = new ConcurrentDictionary<Guid, PolicyVersion>();

        /// <summary>
        /// Gets the Entity id.
        /// </summary>
        /// <param name="guid">The unique.</param>
        /// <returns>System.Int32.</returns>
        public static int GetIdEntity(Guid guid)
        {
            // If the scalar comes back as a null reference, Convert.ToInt32 returns 0; any other
            // value must convert to an int.
            return Convert.ToInt32(RunScalar(string.Format("SELECT idEnt from ENTITY where guidEnt = '{0}'", guid)));
        }

        /// <summary>
        /// Gets the Entity guid.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>System.Guid.</returns>
        public static Guid GetGuidEntity(int id)
        {
            // 0 and -1 both mean no entity and return Guid.Empty without touching the database.
            if (id == 0 || id == -1)
                return Guid.Empty;

            // Throws if the returned value is not text in a GUID format.
            return new Guid(Convert.ToString(RunScalar("SELECT guidEnt from ENTITY where idEnt = " + id)));
        }

        /// <summary>
        /// Gets the guid for a instance of entity
        /// </summary>
        /// <param name="guidEntity">The unique entity</param>
        /// <param name="value">The value.</param>
        /// <returns>System.Guid.</returns>
        public static Guid GetGuidInstanceEntity(Guid guidEntity, string value)
        {
            //fill a empty guid to complete the quantity of character needs
            Guid temp = Guid.Empty;
            // Pads value on the left with the leading characters of Guid.Empty's text up to 36
            // characters; a 3-character value, for example, keeps the first 33. The value must be
            // at most 36 characters long and must produce valid GUID text. The result is the
            // fallback returned whenever no source table applies.
            Guid guidEntityInstance = new Guid(temp.ToString().Substring(0, 36 - value.Length) + value);

            using (IDataProvider dp = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                // Only entity rows whose entType is not 1 count; with no match, the padded
                // fallback is returned.
                using (var ds = dp.RunQuery(string.Format("SELECT entSrc, entSrcType, entEKSrc from ENTITY where guidEnt = '{0}' and entType <> 1", guidEntity), "ENTITYINFO"))
                {
                    if (ds.Tables[0].Rows.Count == 0)
                        return guidEntityInstance;

                    var r = ds.Tables[0].Rows[0];
                    var sourceEntity = Convert.ToString(r["entSrc"]);
                    var sourceEntityExt = Convert.ToString(r["entEKSrc"]);
                    // When entSrcType is 3, the table to query is named by entEKSrc; otherwise it
                    // is named by entSrc.
                    var sourceName = Convert.ToInt32(r["entSrcType"].ToString()) == 3 ? sourceEntityExt : sourceEntity;

                    // Entities with no source, or with a WFUSER source (compared after
                    // upper-casing), keep the padded fallback.
                    if (string.IsNullOrWhiteSpace(sourceEntity))
                        return guidEntityInstance;
                    if (sourceEntity.ToUpper() == "WFUSER")
                        return guidEntityInstance;
                    // ORG sources use the fixed column names guidOrganization and idOrg instead of
                    // names built from the source.
                    if (sourceEntity.ToUpper() == "ORG")
                        return new Guid(Convert.ToString(dp.RunQueryScalar(string.Format("SELECT guid{0} from {2} where idOrg = {1}", "Organization", value, sourceName))));

                    // Column names are built from the source entity name: for a source X, this
                    // reads guidX from the table in sourceName where idX equals value. The same
                    // provider is reused while the dataset is still open.
                    return new Guid(Convert.ToString(dp.RunQueryScalar(string.Format("SELECT guid{0} from {2} where id{0} = {1}", sourceEntity, value, sourceName))));
                }
            }
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public static Entity GetEntity(int id)
        {
            // Uses the same 0 and -1 rule as GetGuidEntity, but returns null instead of an entity
            // with an empty id.
            if (id != 0 && id != -1)
                return new Entity { Id = GetGuidEntity(id) };
            else
                return null;
        }

        /// <summary>
        /// Gets the policy version.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="metadataAdapter">The metadata adapter.</param>
        /// <returns></returns>
        public static PolicyVersion GetPolicyVersion(Guid id, IMetadataAdapterService metadataAdapter)
        {
            // Answers from the cache first. Two threads can both miss and load; TryAdd then keeps
            // whichever value was stored first.
            PolicyVersion policyVersion = null;

            // Cache the policy version
            if (_policyVersionCache.TryGetValue(id, out policyVersion))
            {
                return policyVersion;
            }

            Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter parent = metadataAdapter.GetById(id, Metadata.LoadType.FullLoad);
            // A version found directly is cached under its own id.
            if (parent is PolicyVersion)
            {
                policyVersion = parent as PolicyVersion;
                _policyVersionCache.TryAdd(id, policyVersion);
                return policyVersion;
            }
            else
            {
                // The walk stops with null at a missing object or at a root with no parent; that
                // null is not cached for the current id.
                if (parent == null || !parent.ParentId.HasValue)
                {
                    return null;
                }
                // Each call climbs one level until a PolicyVersion or the root is reached.
                // Whatever comes back, null included, is cached under the starting id, so a later
                // lookup for that id returns it without loading again.
                policyVersion = GetPolicyVersion(parent.ParentId.Value, metadataAdapter);
                _policyVersionCache.TryAdd(id, policyVersion);
                return policyVersion;
            }
        }

        /// <summary>
        /// Gets the Application id.
        /// </summary>
        /// <param name="guid">The unique.</param>
        /// <returns>System.Int32.</returns>
        public static int GetIdApplication(Guid guid)
        {
            // Same pattern as GetIdEntity, for applications; a null scalar gives 0.
            return Convert.ToInt32(RunScalar(string.Format("SELECT idApplication from APPLICATION where guidApplication = '{0}'", guid)));
        }

        /// <summary>
        /// Gets the Wf class id.
        /// </summary>
        /// <param name="guid">The unique.</param>
        /// <returns>System.Int32.</returns>
        public static int GetIdWfClass(Guid guid)
        {
            // Same pattern as GetIdEntity, for workflow classes; a null scalar gives 0.
            return Convert.ToInt32(RunScalar(string.Format("SELECT idWfClass from WFCLASS where guidWFClass = '{0}'", guid)));
        }

        /// <summary>
        /// Runs a scalar query on a new data provider, which is disposed before returning.
        /// </summary>
        private static object RunScalar(string sql)
        {
            using (IDataProvider dp = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                return dp.RunQueryScalar(sql);
            }
        }
    }
}
