/*
 * Holds stored procedure names as public static strings for callers to pass by name. Several carry
 * a suffix such as _DB14 that the matching member of StoredProceduresOnPremises lacks, while five,
 * such as GetDependencyTree, are identical in both.
 */
namespace Prirenor.Cloud.Catalog.Common.Persistence
{
    public class StoredProcedures
    {
        /// <summary>
        /// The fields are static but not readonly, so reassigning one changes the name for every
        /// caller.
        /// </summary>
        public static string PrirenorCatalogMerge = "spBA_SQL_PrirenorCatalogMerge_DB14";
        public static string CleanCatalog = "spBA_SQL_CleanCatalog_DB8";
        public static string GetDependencyTree = "spBA_SQL_GetDependencyTree";
        public static string GetReferences = "spBA_SQL_GetReferences";
        public static string SetShardMappingLocal = "spBA_SQL_SetShardMappingLocal";
        public static string ImportPackage = "spBA_SQL_ImportPackage_DB7";
        public static string SaveStatistics = "spBA_SQL_SaveStatistics";
        public static string UpdateRefsAndContents = "spBA_SQL_UpdateRefsAndContents_DB15";
        public static string UpdateShardletSize = "spBA_SQL_UpdateShardletSize";
        public static string GetInfoTenants = "spBA_SQL_GetInfoTenants_DB1";
        public static string SetShardMappingGlobal = "spBA_SQL_SetShardMappingGlobal_DB1";
        public static string PrirenorMarkMetadata = "spBA_SQL_PrirenorMarkMetadata_DB18";
    }
}
