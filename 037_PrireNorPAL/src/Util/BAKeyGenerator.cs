/*
 * Hands out numeric keys from the IKeyGenerator service, and for entities uses the generator named
 * after the root of the entity's inheritance chain. The map from entity name to root name is
 * static and shared by all callers. It is filled from the ENTITY table on the first lookup miss,
 * and the shown code never removes entries from it.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Interfaces.Persistence;
using Prirenor.UtilCommon;
using System.Collections.Concurrent;
using System.Data;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.PAL.Util
{
    /// <summary>
    /// Generates keys for entities
    /// </summary>
    public class BAKeyGenerator
    {
        static ConcurrentDictionary<string, string> topEntities = new ConcurrentDictionary<string, string>();

        public static int getKey()
        {
            return GlobalLazyComponentForLegacyCode<IKeyGenerator>.Service.GetHostOnlyKey();
        }
        public static int getKey(IKeyGenerator keyGenerator)
        {
            return keyGenerator.GetHostOnlyKey();
        }

        public static long getKey(string generatorName)
        {
            return GlobalLazyComponentForLegacyCode<IKeyGenerator>.Service.GetKey(generatorName);
        }

        /// <summary>
        /// Returns the key for the top parent entity
        /// </summary>
        /// <param name="entityName"></param>
        /// <returns></returns>
        public static long getEntityKey(string entityName)
        {
            // Strips any namespace, e.g. 'A.B.Order' becomes 'Order', because the map is keyed by
            // bare entity name.
            entityName = getSingleName(entityName);
            if (!topEntities.ContainsKey(entityName)) refreshTopEntities();
            // A name still absent after the refresh makes the indexer throw KeyNotFoundException.
            return getKey(topEntities[entityName]);
        }

        private static string getSingleName(string entityName)
        {
            int i = entityName.LastIndexOf(".");
            if (i > -1) entityName = entityName.Substring(i + 1);

            return entityName;
        }
        private static void refreshTopEntities()
        {
            DataTable dt = CDatabaseFactory.getDatabaseFactory().createDataProvider().RunQuery(
            "SELECT e.entName , b.entName AS extendName FROM ENTITY e LEFT JOIN ENTITY b ON e.extend = b.idEnt AND b.deleted = 0 WHERE e.deleted = 0 ",
            "ENTITIES").Tables[0];

            // Keying the table by entName lets Rows.Find follow each extend link.
            dt.PrimaryKey = new DataColumn[] {dt.Columns["entName"]};

            foreach (DataRow dr in dt.Rows)
            {
                var drNew = dr;

                // Walks up while a parent exists: if X extends Y and Y extends Z, X maps to Z. A
                // deleted parent comes through the left join as a null extendName and ends the
                // walk.
                while (!UtilCommons.IsNull(drNew["extendName"]))
                {
                    drNew = dt.Rows.Find(drNew["extendName"]);
                }

                // TryAdd keeps existing entries, so a later refresh never overwrites a mapping.
                topEntities.TryAdd((string)dr["entName"], (string)drNew["entName"]);
            }
        }
    }
}
