/*
 * Holds the on-premises stored procedure names under the same member names as StoredProcedures,
 * without its _DB suffixes, plus UpdateContentResolved, which StoredProcedures lacks.
 */
namespace Prirenor.Cloud.Catalog.Common.Persistence
{
    public class StoredProceduresOnPremises
    {
        public static string PrirenorCatalogMerge = "spBA_SQL_PrirenorCatalogMerge";
        public static string CleanCatalog = "spBA_SQL_CleanCatalog";
        public static string GetDependencyTree = "spBA_SQL_GetDependencyTree";
        public static string GetReferences = "spBA_SQL_GetReferences";
        public static string SetShardMappingLocal = "spBA_SQL_SetShardMappingLocal";
        public static string ImportPackage = "spBA_SQL_ImportPackage";
        public static string SaveStatistics = "spBA_SQL_SaveStatistics";
        public static string UpdateRefsAndContents = "spBA_SQL_UpdateRefsAndContents";
        public static string UpdateShardletSize = "spBA_SQL_UpdateShardletSize";
        public static string GetInfoTenants = "spBA_SQL_GetInfoTenants";
        /// <summary>
        /// This one ends in 1 with no underscore, where StoredProcedures has _DB1.
        /// </summary>
        public static string SetShardMappingGlobal = "spBA_SQL_SetShardMappingGlobal1";
        /// <summary>
        /// Code that picks between the two classes by member name finds this member only here.
        /// </summary>
        public static string UpdateContentResolved = "spBA_SQL_UpdateContentResolved";
        public static string PrirenorMarkMetadata = "spBA_SQL_PrirenorMarkMetadata";
    }
}
