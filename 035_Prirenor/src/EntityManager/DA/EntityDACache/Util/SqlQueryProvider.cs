using System.Text;

namespace PrireNor.EntityManager.DA.EntityDACache.Util
{
    /// <summary>
    /// Provides the SQL text to be executed used for the population of the cached objects.
    /// Encapsulates the creation of the SQL text.
    /// </summary>
    internal static class SqlQueryProvider
    {
        /// <summary>
        /// Provides the SQL text for retrieving the source type of all entities
        /// </summary>
        public static string GetAllEntitySourceTypeSql()
        {
            // The column order here is the one GetEntitySourceTypeRow documents: idEnt,
            // entSrcType, entReplicated.
            return "SELECT idEnt, entSrcType, entReplicated FROM ENTITY";
        }

        /// <summary>
        /// Provides the SQL text and the name of the parameter of the idEnt parameter
        /// </summary>
        /// <param name="entityIdParameterName">The name of the entityIdParameter</param>
        public static string GetOneEntitySourceTypeSql(out string entityIdParameterName)
        {
            entityIdParameterName = "@idEnt";
            // The WHERE is appended to the bare query; this only holds because the base query has
            // no WHERE of its own.
            return string.Format("{0} WHERE idEnt={1}", GetAllEntitySourceTypeSql(), entityIdParameterName);
        }

        /// <summary>
        /// Provides the SQL text for retrieving all entity metadata attributes
        /// </summary>
        public static string GetAllEntityMetadataSql(bool includeMetadata)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT DISTINCT ENTITY.idEnt, ENTITY.entName, ENTITY.entDisplayName, ENTITY.entDescription, ENTITY.entType, ENTITY.entEKSrc, ");
            sql.Append("ENTITY.entSrc, ENTITY.entSrcType, ENTITY.entSurrogateKey, ENTITY.idParentEnt, ENTITY.entDisplayAttrib, ENTITY.guidEnt, ");
            sql.Append("ENTITY.entAdministrable, ENTITY.entLogged, ENTITY.entContentType, ENTITY.entSrcSystem, ENTITY.formsVersion, ENTITY.guidSystem, ");
            // Without metadata the four extended columns become NULL placeholders, so both
            // variants return the same column set and only the ENTITYEX join is dropped.
            sql.AppendFormat("ENTITY.extend, {0}entSrcCacheTimeOut, {0}entSrcGlobalTimeOut, {0}guidSrcClass, {1}entXML, ", includeMetadata ? "ENTITY." : "NULL AS ", includeMetadata ? "ENTITYEX." : "NULL AS ");
            sql.Append("ENTITY.idDisplayForm, ENTITY.idEditForm, ENTITY.idAddForm, ENTITY.allowDelete, ENTITY.entReplicated, ENTITY.guidReplication, ");
            // isEntityProcess is 1 when the entity has a workflow class link. It relies on the
            // BAWFCLASS_ENTITY join added last.
            sql.Append("ENTITY.entExtSrc, ENTITY.pkName, ENTITY.dplyEnt, ENTITY.guidSrcProvider, CASE WHEN idWFCLassEntity IS NULL THEN 0 else 1 end isEntityProcess FROM ENTITY ");
            if (includeMetadata)
            {
                sql.Append(" LEFT OUTER JOIN ENTITYEX ON ENTITY.idEnt = ENTITYEX.idEnt ");
            }
            sql.Append("LEFT OUTER JOIN BAWFCLASS_ENTITY EP ON ENTITY.Ident = EP.Ident");
            return sql.ToString();
        }

        /// <summary>
        /// Provides the SQL text and the name of the parameter of the idEnt parameter
        /// </summary>
        /// <param name="entityIdParameterName">The name of the entityIdParameter</param>
        public static string GetOneEntityMetadataSql(bool includeMetadata, out string entityIdParameterName)
        {
            entityIdParameterName = "@idEnt";
            return string.Format("{0} WHERE ENTITY.idEnt={1}", GetAllEntityMetadataSql(includeMetadata), entityIdParameterName);
        }


        /// <summary>
        /// Provides the SQL text for retrieving all entity business keys attributes
        /// </summary>
        public static string GetAllEntityBusinessKeyAttributesSql(bool containsDeletedColumn)
        {
            if (containsDeletedColumn)
            {
                // Both variants end in a WHERE clause, so callers can always append an AND
                // condition.
                return "SELECT ENTITYBIZKEY.idEntityBizKey, ENTITYBIZKEY.idEnt, ENTITYBIZKEY.idAttrib FROM ENTITYBIZKEY WHERE DELETED = 0";
            }
            else
            {
                return "SELECT ENTITYBIZKEY.idEntityBizKey, ENTITYBIZKEY.idEnt, ENTITYBIZKEY.idAttrib FROM ENTITYBIZKEY WHERE 1=1";
            }
        }

        /// <summary>
        /// Provides the SQL text for retrieving all entity business keys attributes where the entity id is a concrete one.
        /// </summary>
        public static string GetOneEntityBusinessKeyAttributesSql(bool containsDeletedColumn, out string entityIdParameterName)
        {
            entityIdParameterName = "@idEnt";
            // Used with a single integer parameter, the IN list holds exactly one id.
            return string.Format("{0} AND ENTITYBIZKEY.idEnt IN ({1})", GetAllEntityBusinessKeyAttributesSql(containsDeletedColumn), entityIdParameterName);
        }

        /// <summary>
        /// Provides the SQL text for retrieving the ids and upper-case names of all entities
        /// </summary>
        internal static string GetAllEntityNameSql()
        {
            // Names are upper-cased in SQL, which matches the ToUpper lookup in CachedEntityName.
            return "SELECT idEnt, upper(entName) entName FROM ENTITY";
        }

        internal static string GetOneEntityNameSql(out string entityNameParameterName)
        {
            entityNameParameterName = "@entityName";
            return string.Format("SELECT idEnt FROM ENTITY WHERE upper(entName) = {0}", entityNameParameterName);
        }

        internal static string GetOneEntitySourceSql(out string entitySourceParameterName)
        {
            entitySourceParameterName = "@entityName";
            // The parameter is named @entityName although it filters on upper(entSrc); callers
            // pass an already upper-cased value.
            return "SELECT idEnt FROM ENTITY WHERE upper(entSrc) = " + entitySourceParameterName;
        }

    }
}
