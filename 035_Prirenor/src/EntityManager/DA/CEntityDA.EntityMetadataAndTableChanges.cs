using System;
using System.Data;
using System.Collections.Generic;

using PrireNor.Defs;
using PrireNor.Cache;

using Prirenor.UtilCommon;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Entities;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Settings;
using PrireNor.EntityManager.DA.EntityDACache;
using Prirenor.Interfaces.Entities;
using Prirenor.DataServices;

using Prirenor.Injection;
using Prirenor.MD;
using Prirenor.Trace;
using Prirenor.EntityManager;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.DA
{
    /// <summary>
    /// Entity Manager DataAccess Layer
    /// </summary>
    public partial class CEntityDA : IDisposable
    {
        #region ENTITY METADATA METHODS

        /// <summary>
        /// Gets all the metadata information of an entity's facts
        /// </summary>
        /// <param name="idEntity">The entity id</param>
        /// <returns>A datatable with the fact information</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if there are errors reading the metadata information
        /// </exception>
        public static DataTable GetEntityFactsMD(int idEntity)
        {
            // Create the SQL to get the facts
            const string sql = "SELECT FACT.idFact, FACT.factName, FACT.factDisplayName, FACT.idFactRelationType, FACT.factSrc, " +
                "FACT.idLeftEntity, FACT.idRightEntity, FACT.guidFact, FACT.factLogged,Fact.idParentRelation,Fact.bidirectional, fact.factDisplayOrder, " +
                "FACT.isVisible, FACT.dplyFact , FACT.automapped, FACT.guidFact " +
                "FROM FACT " +
                "WHERE FACT.idLeftEntity = @idEnt ";

            IDataProvider proveedor = getDataProvider();
            try
            {
                proveedor.AddParameter("@idEnt", EDataType.Int, 0, idEntity);
                return proveedor.RunQuery(sql, "ENTITYFACTS").Tables["ENTITYFACTS"];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Gets all the entities in the metadata
        /// </summary>
        /// <returns>A datatable with the entity information</returns>		
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if there are errors reading the metadata information
        /// </exception>
        public static DataTable GetAllEntitiesInfo(string sWhereFilter)
        {
            // Create the SQL to get the entities
            string sql = string.Format("SELECT idEnt, entName, entDisplayName, entDescription, entType, entSrc, idParentEnt, guidEnt, entContentType, dplyEnt,idEditForm,idAddForm,idDisplayForm" +
                                      " FROM ENTITY WHERE {0} AND deleted = @deleted ORDER BY entType, entDisplayName", sWhereFilter);

            IDataProvider proveedor = getDataProvider();
            try
            {
                proveedor.AddParameter("@deleted", EDataType.Int, 1, 0);
                return proveedor.RunQuery(sql, "ENTITY").Tables[0];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Gets all the entities in the metadata
        /// </summary>
        /// <param name="parameterName">The parameter to filter with</param>
        /// <param name="value">Value to compare</param>
        /// <returns>A datatable with the entity information</returns>		
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if there are errors reading the metadata information
        /// </exception>
        public static DataTable GetAllEntitiesInfo(string parameterName, int value)
        {
            // Create the SQL to get the entities
            string sql = "SELECT idEnt, entName, entDisplayName, entDescription, entType, entSrc, idParentEnt, guidEnt, entContentType, dplyEnt " +
                                      "FROM ENTITY WHERE " + parameterName + " =@parameter " + "AND deleted = @deleted ORDER BY entType, entDisplayName";

            IDataProvider proveedor = getDataProvider();
            try
            {
                proveedor.AddParameter("@deleted", EDataType.Int, 1, 0);
                proveedor.AddParameter("@parameter", EDataType.Int, 4, value);
                return proveedor.RunQuery(sql, "ENTITY").Tables[0];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Gets all the entities in the metadata
        /// </summary>
        /// <param name="parameterName">The parameter to filter with</param>
        /// <param name="comparator">Comparator to use</param>
        /// <param name="value">Value to compare</param>
        /// <returns>A datatable with the entity information</returns>		
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if there are errors reading the metadata information
        /// </exception>
        public static DataTable GetAllEntitiesInfo(string parameterName, string comparator, int value)
        {
            // Create the SQL to get the entities
            string sql = "SELECT idEnt, entName, entDisplayName, entDescription, entType, entSrc, idParentEnt, guidEnt, entContentType, dplyEnt " +
                                      "FROM ENTITY WHERE " + parameterName + comparator + "@parameter " + "AND deleted = @deleted ORDER BY entType, entDisplayName";

            IDataProvider proveedor = getDataProvider();
            try
            {
                proveedor.AddParameter("@deleted", EDataType.Int, 1, 0);
                proveedor.AddParameter("@parameter", EDataType.Int, 4, value);
                return proveedor.RunQuery(sql, "ENTITY").Tables[0];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Retrieves all entities with process indicator 
        /// </summary>
        public static DataTable GetAllEntitiesDetailInfo()
        {
            // Create the SQL to get the entities
            string sql = "SELECT DISTINCT EN.idEnt, entName, entDisplayName, entDescription, entType, entSrc, idParentEnt, guidEnt, entContentType, dplyEnt, CASE WHEN idWFCLassEntity IS NULL THEN 0 else 1 end isEntityProcess " +
                         " FROM ENTITY EN LEFT OUTER JOIN BAWFCLASS_ENTITY EP ON EN.Ident = EP.Ident " +
                         " ORDER BY entType, entDisplayName ";

            IDataProvider proveedor = getDataProvider();
            try
            {
                return proveedor.RunQuery(sql, "ENTITY").Tables[0];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }

        }
        /// <summary>
        ///  Gets all the attributes in the metadata
        /// </summary>
        /// <returns>A datatable with the attributes information</returns>
        public static DataTable GetAllAttributesInfo()
        {
            // Create the SQL to get the attributes
            const string sql = "SELECT idAttrib, attribName, attribDisplayName, attribType, idEnt, idEntRelated, guidAttrib, dplyAttrib" +
                " FROM ATTRIB ORDER BY idEnt, attribDisplayName";

            IDataProvider proveedor = getDataProvider();
            try
            {
                return proveedor.RunQuery(sql, "ATTRIB").Tables[0];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }
        /// <summary>
        ///  Gets all the facts in the metadata
        /// </summary>
        /// <returns>A datatable with the facts information</returns>
        public static DataTable GetAllFactsInfo()
        {
            // Create the SQL to get the facts
            const string sql = "SELECT idFact, factName, factDisplayName, idFactRelationType, factSrc, idLeftEntity, idRightEntity, guidFact, factDisplayOrder, automapped " +
                               "FROM FACT ORDER BY idLeftEntity, factDisplayName";

            IDataProvider proveedor = getDataProvider();
            try
            {
                return proveedor.RunQuery(sql, "FACT").Tables[0];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Checks if the entity definition or table already exists
        /// </summary>
        /// <param name="sName">Entity name</param>
        /// <param name="sTableName">Entity table name</param>
        /// <returns>True if the entity already exists</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if the entity or source already exists
        /// </exception>
        public static bool ExistsEntity(string sName, string sTableName)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                //-- check if the entity already exists
                if (CEntityDA.GetEntityIdByName(sName) > 0)
                {
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.eT203,
                                                        CResources.GetResourceString("CEntityDA_Exists", "CEntityDA - Entity already exists"));
                }

                //-- Check for reserved word
                if (!string.Equals(proveedor.GetQuotedName(sTableName), sTableName))
                {
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.eT204,
                                                        CResources.GetResourceString("CEntityDA_ReservedWord", "CEntityDA - Prirenor Reserved Word"));
                }

                //-- check if the entity table already exists
                if (CEntityDA.ExistsTable(sTableName))
                {
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.eT205,
                                                        CResources.GetResourceString("CEntityDA_ExistsTable", "CEntityDA - Entity table already exists"));
                }
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
            return false;
        }

        /// <summary>
        /// Validates the entity instance existence
        /// </summary>
        /// <param name="sName">Entity instance name</param>
        /// <param name="surrogateKey">Entity instance surrogate key </param>
        /// <param name="surrogateKeyValue">Entity instance surrogate key value</param>
        /// <returns>True if the entity instance already exists</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if the entity instance already exists
        /// </exception>
        public static bool ExistsEntityInstance(string sName, string surrogateKey, object surrogateKeyValue)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                return proveedor.CheckIfExists(sName, surrogateKey, surrogateKeyValue);
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Gets an entity identity from its name
        /// </summary>
        /// <param name="sName">Entity name</param>
        /// <returns>Proccess entity identity</returns>
        public static int GetEntityIdByName(string sName)
        {
            var key = GET_ENTITY_ID_BY_NAME_PREFIX + sName;

            // Check if data is in cache
            var cacheValue = CCacheManager.GlobalCache.GetData("EK", key);
            if (cacheValue != null)
                return (int)cacheValue;

            // Get entity id from database			
            var idEntity = DatabaseDataProvider.GetEntityId(sName);

            // Add entity id to cache if value is found
            if (idEntity > 0)
                CCacheManager.GlobalCache.Add("EK", key, idEntity, CacheItemPriority.High);

            return idEntity;
        }

        /// <summary>
        /// Gets an entity identity from its display name
        /// </summary>
        /// <param name="sDisplayName">Entity display name</param>
        /// <returns>Entity identity</returns>
        public static int GetEntityIdByDisplayName(string sDisplayName)
        {
            //Prepare SQL
            string sql = "SELECT idEnt FROM ENTITY WHERE entDisplayName = " + CDAUtil.GetQuotedValue(sDisplayName);
            IDataProvider proveedor = getDataProvider();
            try
            {
                object result = proveedor.RunQueryScalar(sql);

                if (result == null)
                    return -1;
                else
                    return int.Parse(result.ToString());
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        internal static int GetEntityIdByGuid(Guid guidEnt)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                proveedor.AddParameter("@guidEnt", guidEnt.ToString());
                object result = proveedor.RunQueryScalar("SELECT idEnt FROM ENTITY WHERE guidEnt = @guidEnt");

                return result == null ? -1 : int.Parse(result.ToString());
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        internal static Guid GetEntityGuidById(long idEntity)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                proveedor.AddParameter("@idEntity", EDataType.Int, 0, idEntity);
                object result = proveedor.RunQueryScalar("SELECT guidEnt FROM ENTITY WHERE idEnt = @idEntity");

                return result == null ? Guid.Empty : new Guid(result.ToString());
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Gets an entity identity from his external source
        /// </summary>
        /// <param name="sExternalSource">External source</param>
        /// <returns>Entity identity</returns>
        public static int GetEntityIdFromExternalSource(Guid guidProvider, string sExternalSource)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                sExternalSource = (sExternalSource ?? string.Empty).Replace("'", "''");

                string[] quotedNames = new string[]
                {
                    string.Format("'[{0}]'", sExternalSource),
                    string.Format("'\"{0}\"'", sExternalSource)
                };

                string nameWithoutQuotes = string.Format("'{0}'", sExternalSource);

                proveedor.AddParameter("@guidProvider", EDataType.Guid, 36, guidProvider);
                object result = proveedor.RunQueryScalar(string.Format("SELECT idEnt FROM ENTITY WHERE guidSrcProvider = @guidProvider AND (entExtSrc IN ({1}) or (entSrc = {0} and entExtSrc is null))", nameWithoutQuotes, String.Join(", ", quotedNames)));
                return result == null ? -1 : int.Parse(result.ToString());
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }
        /// <summary>
        /// Get an entity Id from a schema and table name from the external source
        /// </summary>
        /// <returns>Entity identity</returns>
        public static int GetEntityIdFromExternalSource(Guid guidProvider, string externalSourceSchema, string externalSourceTableName)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                externalSourceSchema = (externalSourceSchema ?? string.Empty).Replace("'", "''");
                externalSourceTableName = (externalSourceTableName ?? string.Empty).Replace("'", "''");

                List<string> quotedNames = new List<string>();
                //Try with quotes in diferentes ways, when entExtSrc has not schema just the table name in this way [tableName]  "tableName"
                if (string.IsNullOrWhiteSpace(externalSourceSchema))
                {
                    quotedNames.AddRange(new string[]
                    {
                       string.Format("'[{0}]'", externalSourceTableName),
                       string.Format("'\"{0}\"'", externalSourceTableName),
                       string.Format("'{0}'", externalSourceTableName)
                    });
                }
                else
                {
                    quotedNames.AddRange(new string[]
                    {
                       string.Format("'[{0}].[{1}]'", externalSourceSchema,externalSourceTableName),
                       string.Format("'\"{0}\".\"{1}\"'",externalSourceSchema,externalSourceTableName),
                       //This is in the case we have double quoted the schema like this "\"dbo\""
                       string.Format("'{0}.{1}'",externalSourceSchema,externalSourceTableName),
                    });
                }
                //From Classic
                string nameWithoutQuotes = string.Format("'{0}'", externalSourceTableName);

                //-- Quoted values 
                proveedor.AddParameter("@guidProvider", EDataType.Guid, 36, guidProvider);
                object result = proveedor.RunQueryScalar(string.Format("SELECT idEnt FROM ENTITY WHERE guidSrcProvider = @guidProvider AND (entExtSrc IN ({0}) or (entSrc = {1} and entExtSrc is null)) "
                                                                        , string.Join(", ", quotedNames), nameWithoutQuotes));
                return result == null ? -1 : int.Parse(result.ToString());
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Gets an autoincrement key
        /// </summary>
        /// <param name="sTableName">Table name</param>
        /// <param name="sSurrogateKey">Surrogate key of table</param>
        /// <returns>Autoincrement key of table</returns>
        public static long GetNextKeyValue(string sTableName, string sSurrogateKey)
        {
            //Prepare sql
            string sql = "SELECT MAX(" + sSurrogateKey + ") FROM " + sTableName;
            IDataProvider proveedor = getDataProvider();
            try
            {
                object result = proveedor.RunQueryScalar(sql);
                return result != DBNull.Value ? Convert.ToInt64(result) + 1 : 1;
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Gets the relating attribute of foreign key fact Ids of the indicated entity
        /// </summary>
        /// <param name="idEntity">The entity id</param>
        /// <returns>A datatable with the relating attributes</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if there are errors getting the attribute's information
        /// </exception>
        public static DataTable GetRelatingAttribsIDs(int idEntity)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                // Returns the relating attributes that are in the same enitity as the foreign key attributes (for parent relations)
                return proveedor.RunQuery("SELECT idEnt, idAttrib FROM ATTRIB WHERE idEntRelated = " + idEntity.ToString(),
                    "RELATINGATTRIBS").Tables["RELATINGATTRIBS"];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Gets all the entity -> child entities relations (including many to many relations)
        /// </summary>
        /// <param name="idEntity">The entity id</param>
        /// <returns>A datatable with all the child and many to many fact ids</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if there are errors getting the fact information
        /// </exception>
        public static DataTable GetFactIDs(int idEntity)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                // Returns all the parent facts
                return proveedor.RunQuery("SELECT idFact FROM FACT WHERE idLeftEntity = " +
                    idEntity.ToString() + " OR idRightEntity = " + idEntity.ToString(), "CHILDENTITIES").Tables["CHILDENTITIES"];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Gets the metadata information of a fact
        /// </summary>
        /// <param name="guidFact">The fact information</param>
        /// <returns>A datarow with the fact information</returns>
        public static DataRow GetFactMDRow(Guid guidFact)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                string sql = "SELECT FACT.idFact, FACT.factName, FACT.factDisplayName, FACT.idFactRelationType, " +
                    "FACT.factSrc, FACT.idLeftEntity, FACT.idRightEntity, " +
                    " FACT.guidFact, FACT.factLogged, FACT.bidirectional, FACT.idParentRelation, " +
                    " FACT.factDisplayOrder, FACT.isVisible, FACT.dplyFact, FACT.automapped " +
                    " FROM FACT" +
                    " WHERE FACT.guidFact = '" + guidFact.ToString() + "'";

                DataTable oDataTable = proveedor.RunQuery(sql, "FACT").Tables["FACT"];

                if (oDataTable.Rows.Count == 0)
                    throw new Exception("Fact not found");

                return oDataTable.Rows[0];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Gets all the entity child entities
        /// </summary>
        /// <param name="idEntity">The entity id</param>
        /// <returns>A datatable with all the child entity ids</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if there are errors getting the child entity information
        /// </exception>
        public static DataTable GetChildEntitiesIDs(int idEntity)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                // Returns all the parent facts
                return proveedor.RunQuery("SELECT idEnt FROM ENTITY WHERE idParentEnt = " + idEntity.ToString(), "CHILDENTITIES").Tables["CHILDENTITIES"];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        public static DataTable GetEntityForms(int idEntity)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                const string sqlFormAutoGeneratedFormat = "SELECT idForm, guidForm, frmClsName, frmDisplayName, idEnt, IsAdministrable, IsReusable FROM FORM,FORMCLASS WHERE FORM.idFormClass = FORMCLASS.idFormClass AND idEnt = {0}";
                return proveedor.RunQuery(string.Format(sqlFormAutoGeneratedFormat, idEntity), "FORM").Tables[0];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Gets the schema from database
        /// </summary>
        /// <param name="iEntityId">Entity id</param>
        /// <param name="sSchemaName">Schema name</param>
        /// <returns>Schema of entity</returns>
        public DataTable GetSchema(int iEntityId, string sSchemaName)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                if (sSchemaName != null)
                    sSchemaName = sSchemaName.Replace("'", "''");

                //Prepare sql
                string sql = "SELECT entSchXml FROM ENTITYSCHEMA WHERE idEnt = " + iEntityId + " " + (sSchemaName == null ? "AND entSchDefault = 1 " : " AND entSchName = '" + sSchemaName + "'");

                return proveedor.RunQuery(sql, "ENTITYSCHEMA").Tables["ENTITYSCHEMA"];
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Gets the xsl file from database based on schema name and xsl name
        /// </summary>
        /// <param name="iEntityId">Entity id</param>
        /// <param name="sSchemaName">Schema name</param>
        /// <param name="sXslName">Xsl name</param>
        /// <returns>File information</returns>
        public DataTable GetXsl(int iEntityId, string sSchemaName, string sXslName)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                sSchemaName = (sSchemaName ?? string.Empty).Replace("'", "''");
                sXslName = (sXslName ?? string.Empty).Replace("'", "''");

                string sql = "SELECT ENTITYSCHEMAXSL.xslFile FROM ENTITYSCHEMAXSL, ENTITYSCHEMA "
                    + "WHERE ENTITYSCHEMA.idEntitySchema = ENTITYSCHEMAXSL.idEntitySchema "
                    + "AND ENTITYSCHEMA.idEnt = " + iEntityId
                    + " AND ENTITYSCHEMA.entSchName = '" + sSchemaName + "'"
                    + " AND ENTITYSCHEMAXSL.xslName = '" + sXslName + "'";

                DataTable stXslTable = proveedor.RunQuery(sql, "ENTITYSCHEMAXSL").Tables["ENTITYSCHEMAXSL"];
                return stXslTable;
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        #endregion

        internal static int GetEntityTableCount(string sEntSource, string sFilterText)
        {
            using (IDataProvider proveedor = getDataProvider())
            {
                string sql = string.Format("SELECT count(0) FROM {0}", sEntSource);

                if (!string.IsNullOrEmpty(sFilterText))
                {
                    sql += string.Format(" WHERE {0}", sFilterText);
                }

                return Convert.ToInt32(proveedor.RunQuery(sql, "TABLECOUNT").Tables["TABLECOUNT"].Rows[0][0]);
            }
        }

        #region APPLICATION DATABASE MODIFICATION METHODS

        /// <summary>
        /// Creates a new entity table
        /// </summary>
        /// <param name="sTableName">Table name</param>
        /// <param name="sSurrogateKeyName">Surrogate key name</param>
        /// <param name="eKeyType">Primary key type.</param>
        /// <returns>True if creation succeeds</returns>
        public static bool CreateEntityTable(string sTableName, string sSurrogateKeyName, EntityKeyType eKeyType)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                //-- Set pk column name
                sSurrogateKeyName = (UtilCommons.IsNull(sSurrogateKeyName)) ? "id" + sTableName : sSurrogateKeyName;

                //Special: ENTITY TABLE SQL					
                string sSQL = "CREATE TABLE " + sTableName + " (" + sSurrogateKeyName;

                switch (eKeyType)
                {
                    case EntityKeyType.Identity:
                        sSQL += string.Format(" {0} {1}", CDAUtil.GetDBType(EDataType.BigInt), proveedor.DatabaseProperties.IdentityTypeModifier);
                        break;
                    case EntityKeyType.String:
                        sSQL += " " + CDAUtil.GetDBType(EDataType.BigInt);
                        break;
                    case EntityKeyType.Time:
                        sSQL += " " + CDAUtil.GetDBType(EDataType.Int);
                        break;
                    case EntityKeyType.Date:
                        sSQL += " " + CDAUtil.GetDBType(EDataType.VarChar) + "(10)";
                        break;
                }

                //-- Look for the entity definition to decide how the finalEnt column is created
                var entity = DataContext.Entities.GetEntityBySource(sTableName);
                int idEntity = -1;
                DataRow entityRow = null;
                if (entity != null)
                {
                    idEntity = entity.Id;
                    DataTable entityMetadata = GetEntityMetaData(idEntity, true);
                    if (entityMetadata.Rows.Count > 0)
                        entityRow = entityMetadata.Rows[0];
                }

                if (sTableName.EndsWith("_EK")
                    || (idEntity != -1 && GetEntityMetadata(idEntity).IsReplicated)
                    || (entityRow != null && EntityType.Parameter.Equals((EntityType)int.Parse(entityRow["entType"].ToString()))))
                {
                    sSQL = CreateFinalEntScriptForExternalAndParameterEntities(sTableName, sSurrogateKeyName, proveedor, sSQL);
                }
                else if (entityRow != null && idEntity != -1)
                {
                    sSQL = CreateFinalEntForEntity(sTableName, sSurrogateKeyName, proveedor, sSQL, idEntity);
                }
                else if (entityRow == null && idEntity == -1)
                {
                    sSQL = CreateFinalEntScriptForApplicationCLEntities(sTableName, sSurrogateKeyName, proveedor, sSQL);
                }

                proveedor.RunQuery(sSQL);
                //-Add an entry to identity when needed
                if (eKeyType == EntityKeyType.Identity)
                {
                    proveedor.AddParameter("sTableName", EDataType.VarChar, 80, sTableName);
                    proveedor.AddParameter("sColumnName", EDataType.VarChar, 80, sSurrogateKeyName);
                    proveedor.RunProc("spBA_DB_CreateIdentityObj");
                }
                return true;
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Completes the table script with a not null finalEnt column that defaults to the entity id
        /// </summary>
        private static string CreateFinalEntForEntity(string sTableName, string sSurrogateKeyName, IDataProvider m_oDataProvider, string sSQL, int idEnt)
        {
            string sIntegerType = m_oDataProvider.DatabaseProperties.IntegerDataTypeName + m_oDataProvider.DatabaseProperties.IntegerDefaultLength;

            //-- Add finalEnt column with the entity id as default value
            if (m_oDataProvider.ProviderType.Equals(EProviderType.MSSqlClient))
                sSQL += " NOT NULL, finalEnt " + sIntegerType + " NOT NULL DEFAULT((" + idEnt + ")) ";
            else
                sSQL += " NOT NULL, finalEnt " + sIntegerType + " DEFAULT((" + idEnt + ")) NOT NULL  ";

            sSQL += ", CONSTRAINT " + sTableName + "_PK" + " PRIMARY KEY (" + sSurrogateKeyName + ") "
                        + m_oDataProvider.DatabaseProperties.KeywordStorageIndex + " ";

            //-- Allocate the table in the specific location
            sSQL += ") " + m_oDataProvider.DatabaseProperties.KeywordStorageTable;
            return sSQL;
        }

        private static string CreateFinalEntScriptForApplicationCLEntities(string sTableName, string sSurrogateKeyName, IDataProvider m_oDataProvider, string sSQL)
        {
            //-- Special: Define various keys in the table			 					
            sSQL += " NOT NULL";

            //-- Add finalEnt column
            sSQL += ", finalEnt " + m_oDataProvider.DatabaseProperties.IntegerDataTypeName + m_oDataProvider.DatabaseProperties.IntegerDefaultLength + "  NULL";

            //--End special
            sSQL += ", CONSTRAINT " + sTableName + "_PK" + " PRIMARY KEY (" + sSurrogateKeyName + ") "
                        + m_oDataProvider.DatabaseProperties.KeywordStorageIndex + " ";

            //-- Allocate the table in the specific location
            sSQL += ") " + m_oDataProvider.DatabaseProperties.KeywordStorageTable;
            return sSQL;
        }

        /// <summary>
        /// Completes the table script with a not null finalEnt column without default value
        /// </summary>
        private static string CreateFinalEntScriptForExternalAndParameterEntities(string sTableName, string sSurrogateKeyName, IDataProvider m_oDataProvider, string sSQL)
        {
            //-- Add finalEnt column
            sSQL += " NOT NULL, finalEnt " + m_oDataProvider.DatabaseProperties.IntegerDataTypeName + m_oDataProvider.DatabaseProperties.IntegerDefaultLength + " NOT NULL";

            sSQL += ", CONSTRAINT " + sTableName + "_PK" + " PRIMARY KEY (" + sSurrogateKeyName + ") "
                        + m_oDataProvider.DatabaseProperties.KeywordStorageIndex + " ";

            //-- Allocate the table in the specific location
            sSQL += ") " + m_oDataProvider.DatabaseProperties.KeywordStorageTable;
            return sSQL;
        }

        /// <summary>
        /// Deletes an existing entity table
        /// </summary>
        /// <param name="sTableName">Table name</param>
        /// <param name="sEntSource">Entity source</param>
        /// <param name="eType">Entity type</param>
        /// <param name="eKeyType">Primary key type.</param>
        /// <returns>True if deletion succeeds</returns>
        public static bool DeleteEntityTable(string sTableName, string sEntSource, EntityType eType, EntityKeyType eKeyType)
        {
            IDataProvider proveedor = getDataProvider();
            string sSQL = string.Empty;

            try
            {
                //-Remove any existing constraint in identity table (if any)
                proveedor.AddParameter("sTableName", EDataType.VarChar, 80, sTableName);
                proveedor.RunProc("spBA_DB_DeleteIdentityObj");

                if (eType == EntityType.Parameter)
                {
                    //Delete only if there is a parameter type that is not related to another entity (many to many)
                    if (eKeyType != EntityKeyType.Guid || sTableName != sEntSource)
                    {
                        //-- Remove any relation to this entity table					
                        RemoveParameterConstraintsToEntityTable(sTableName, sEntSource, false);
                    }
                }
                else if (eType == EntityType.PrirenorAutomaticGeneration)
                {
                    //* Delete data from the process entity closed items table
                    sSQL = " DROP TABLE " + CEMUtil.GetClosedItemsTable(proveedor.GetQuotedName(sTableName), eType);
                    proveedor.RunQuery(sSQL);
                }

                // Remove relation when the entity is a stakeholder
                if (eType == EntityType.StakeHolder)
                {
                    var entityId = GetEntityIdByName(sTableName);
                    var stakeholderManager = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.EntityManager.EntityFacade.IStakeHoldeManager>.Service;
                    stakeholderManager.DeleteStakeholderRelationsByEnt(entityId);
                }

                //* Drop table
                sSQL = " DROP TABLE " + proveedor.GetQuotedName(sTableName);
                proveedor.RunQuery(sSQL);

                return true;
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Creates a new column in the indicated table
        /// </summary>
        /// <param name="sColumnName">Column name</param>
        /// <param name="eType">Column type</param>
        /// <param name="iMaxLength">Column length, (use -1 for no length)</param>
        /// <param name="sTableName">Table name</param>
        /// <param name="bNullable">Indicates is the column allows null values</param>
        /// <returns>True if creation succeeds</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if it can't create the indicated column
        /// </exception>
        public static bool AddColumnToEntityTable(string sColumnName, EDataType eType, int iMaxLength, string sTableName, bool bNullable)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                return AddColumnToEntityTable(proveedor, sColumnName, eType, iMaxLength, sTableName, bNullable);
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Creates a new column in the indicated table
        /// </summary>
        /// <param name="dataProvider">Data access to use</param>
        /// <param name="columnName">Column name</param>
        /// <param name="dataType">Column type</param>
        /// <param name="maxLength">Column length, (use -1 for no length)</param>
        /// <param name="tableName">Table name</param>
        /// <param name="nullable">Indicates is the column allows null values</param>        
        /// <returns>True if creation succeeds</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if it can't create the indicated column
        /// </exception>
        public static bool AddColumnToEntityTable(IDataProvider dataProvider, string columnName, EDataType dataType, int maxLength, string tableName, bool nullable)
        {
            //-- Execute query 
            string sql = string.Format("ALTER TABLE {0} ADD {1} {2} {3} NULL ", tableName, columnName, CDAUtil.GetDBType(dataType), CDAUtil.TypeHasLength(dataType) ? "(" + maxLength + ")" : string.Empty);
            dataProvider.RunQuery(sql);

            // Change column as not null
            if(!nullable)
                ChangeColumnTypeInEntityTable(dataProvider, columnName, dataType, maxLength, tableName, nullable);

            // Change column tablespace (only if connection string has specific value for database tablespaces)
            ChangeColumnTablespaceLocation(columnName, dataType, tableName);

            return true;
        }

        /// <summary>
        /// adds the required BA columns as BAGLOBALTABLE for entities
        /// </summary>
        /// <param name="sTableName"></param>
        public static void AddBAColumnsToTable(string sTableName)
        {
            AddColumnBaCreatedTimeToEntityTable(sTableName);
            AddColumnBaGuidToEntityTable(sTableName);
        }

        /// <summary>
        /// Removes the column baCreatedTime and baguid for sTableName 
        /// </summary>
        /// <param name="sTableName"></param>
        public static void RemoveBAColumnsFromTable(string sTableName)
        {
            invokeWithProvider<object>(m_oDataProvider =>
            {
                RemoveColumnDefaultConstraint(m_oDataProvider, sTableName, "baCreatedTime");
                DeleteColumnInEntityTable(m_oDataProvider, "baCreatedTime", sTableName);
                RemoveColumnDefaultConstraint(m_oDataProvider, sTableName, BaGuidColumnName);
                DeleteColumnInEntityTable(m_oDataProvider, BaGuidColumnName, sTableName);
                return null;
            });
        }

        /// <summary>
        /// Creates the baCreatedTime column in the indicated table
        /// </summary>
        /// <param name="sTableName">Table name</param>        
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if it can't create the indicated column
        /// </exception>
        static private void AddColumnBaCreatedTimeToEntityTable(string sTableName)
        {
            invokeWithProvider<object>(m_oDataProvider =>
            {
                string sColumnName = "baCreatedTime";
                EDataType eType = EDataType.BigInt;

                // Add column
                string sql = EProviderType.MSSqlClient.Equals(m_oDataProvider.ProviderType)
                            ? ADD_BACREATEDTIME_MS_SQL : ADD_BACREATEDTIME_ORACLE;
                sql = string.Format(sql, sTableName, sColumnName, CDAUtil.GetDBType(eType));

                m_oDataProvider.RunQuery(sql);

                // Change column tablespace (only if connection string has specific value for database tablespaces)
                ChangeColumnTablespaceLocation(sColumnName, eType, sTableName);
                return null;
            });
        }

        /// <summary>
        /// Creates the baGuid column in the indicated table
        /// </summary>
        /// <param name="sTableName">Table name</param>        
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if it can't create the indicated column
        /// </exception>
        static private void AddColumnBaGuidToEntityTable(string sTableName)
        {
            invokeWithProvider<object>(m_oDataProvider =>
            {
                string sColumnName = BaGuidColumnName;
                EDataType eType = EDataType.Guid;
                // Add column
                int iMaxLength = 0;

                // Add column baGuid as null
                AddColumnToEntityTable(m_oDataProvider, sColumnName, eType, iMaxLength, sTableName, true);

                // Add values to the column using stored procedure
                setNullValuesToDefault(m_oDataProvider, sTableName, sColumnName, "NEWID()");
                ExecuteProc(m_oDataProvider, sColumnName, sTableName);

                // Set the column as NOT NULL
                AlterColumnToNotNull(m_oDataProvider, sColumnName, eType, sTableName);
                return null;
            });
        }

        /// <summary>
        /// Sets a column of the indicated table as not null
        /// </summary>
        /// <param name="dataProvider">The data acess service</param>
        /// <param name="columnName">Column name</param>
        /// <param name="dataType">Column type</param>
        /// <param name="tableName">Table name</param>        
        /// <returns>True if the change succeeds</returns>
        public static bool AlterColumnToNotNull(IDataProvider dataProvider, string columnName, EDataType dataType, string tableName)
        {
            string sql = dataProvider.ProviderType.Equals(EProviderType.MSSqlClient)
                        ? SET_BAGUID_NOTNULL_MS_SQL : SET_BAGUID_NOTNULL_ORACLE;
            sql = string.Format(sql, tableName, columnName, CDAUtil.GetDBType(dataType));

            dataProvider.RunQuery(sql);
            return true;
        }

        /// <summary>
        /// Runs the procedure that fills the guid default values of a column
        /// </summary>
        /// <param name="dataProvider">The data acess service</param>
        /// <param name="columnName">Column name</param>
        /// <param name="tableName">Table name</param>
        /// <returns>True if execution succeeds</returns>			
        public static bool ExecuteProc(IDataProvider dataProvider, string columnName, string tableName)
        {
            return invokeWithProvider(m_oDataProvider =>
            {
                //Set parameters
                m_oDataProvider.AddParameter("sTableName", EDataType.VarChar, 80, tableName);
                m_oDataProvider.AddParameter("sColumnName", EDataType.VarChar, 80, columnName);

                // Run Query
                m_oDataProvider.RunProc("spBA_DB_CreateGuidDefault");
                return true;
            });
        }

        /// <summary>
        /// Deletes data bound to an attribute from the 'fileupload' table
        /// </summary>
        /// <param name="idAttrib">Attribute identity</param>
        /// <returns>True if deletion succeeds</returns>
        public static bool DeleteRelatedAttribData(int idAttrib)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                proveedor.RunQuery(String.Format("DELETE BAFILEUPLOAD WHERE idAttrib = {0}", idAttrib));
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }

            return true;
        }

        /// <summary>
        /// Deletes a column from the indicated table
        /// </summary>
        /// <param name="sColumnName">Column name</param>
        /// <param name="sTableName">Table name</param>
        /// <returns>True if creation succeeds</returns>
        public static bool DeleteColumnInEntityTable(string sColumnName, string sTableName)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                return DeleteColumnInEntityTable(proveedor, sColumnName, sTableName);
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Deletes a column from the indicated table
        /// </summary>
        /// <param name="oDataProvider">The data acess service</param>
        /// <param name="sColumnName">Column name</param>
        /// <param name="sTableName">Table name</param>
        /// <returns>True if creation succeeds</returns>
        public static bool DeleteColumnInEntityTable(IDataProvider oDataProvider, string sColumnName, string sTableName)
        {
            //-- Execute query 
            string sql = string.Format("ALTER TABLE {0} DROP COLUMN {1}", sTableName, sColumnName);
            oDataProvider.RunQuery(sql);

            return true;
        }

        /// <summary>
        /// Changes a table column type
        /// </summary>
        /// <param name="sColumnName">Column name</param>
        /// <param name="eType">Column type</param>
        /// <param name="iMaxLength">Column length, (use -1 for no length)</param>
        /// <param name="sTableName">Table name</param>
        /// <param name="bNullable">Indicates is the column allows null values</param>
        /// <returns>True if change succeeds</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if it can't alter the table in the database
        /// </exception>
        public static bool ChangeColumnTypeInEntityTable(string sColumnName,
            EDataType eType, int iMaxLength, string sTableName, bool bNullable)
        {
            IDataProvider proveedor = getDataProvider();
            try
            {
                return ChangeColumnTypeInEntityTable(proveedor, sColumnName, eType, iMaxLength, sTableName, bNullable);
            }
            finally
            {
                DisposeDataProvider(proveedor);
            }
        }

        /// <summary>
        /// Changes a table column type
        /// </summary>
        /// <param name="oDataProvider">The data acess service</param>
        /// <param name="sColumnName">Column name</param>
        /// <param name="eType">Column type</param>
        /// <param name="iMaxLength">Column length, (use -1 for no length)</param>
        /// <param name="sTableName">Table name</param>
        /// <param name="bNullable">Indicates is the column allows null values</param>
        /// <returns>True if change succeeds</returns>
        /// <exception cref="PrireNor.Defs.CEntityManagerException">
        /// Generates a CEntityManagerException if it can't alter the table in the database
        /// </exception>
        public static bool ChangeColumnTypeInEntityTable(IDataProvider oDataProvider, string sColumnName,
             EDataType eType, int iMaxLength, string sTableName, bool bNullable)
        {
            oDataProvider.AddParameter("sTableName", EDataType.VarChar, 80, sTableName);
            oDataProvider.AddParameter("sColumnName", EDataType.VarChar, 80, sColumnName);
            string sDataType = CDAUtil.GetDBType(eType) + (CDAUtil.TypeHasLength(eType) ? "(" + iMaxLength + ")" : string.Empty);
            oDataProvider.AddParameter("sDataType", EDataType.VarChar, 80, sDataType);
            oDataProvider.AddParameter("bNull", EDataType.Int, 1, Convert.ToInt32(bNullable));
            oDataProvider.RunProc("spBA_DB_AlterColumn");

            return true;
        }

        #endregion

    }
}
