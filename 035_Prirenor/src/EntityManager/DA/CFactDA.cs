using PrireNor.Defs;
using PrireNor.EntityManager.Interfaces.CustomSource;
using Prirenor.BusinessEntities.Entities;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.Interfaces;
using PrireNor.Log;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace PrireNor.EntityManager.DA
{
    /// <summary>
    /// Manages db operations across fact tables
    /// </summary>
    public class CFactDA
    {

        /// <summary>
        /// Shared by every CFactDA instance. Setting it changes the connection used by all later
        /// calls in the process, including those from other instances.
        /// </summary>
        private static CConfiguration _configuration;

        /// <summary>
        /// Configuration to query data
        /// </summary>
        public static CConfiguration Configuration
        {
            get
            {
                return _configuration;
            }
            set
            {
                _configuration = value;
            }
        }


        /// <summary>
        /// Default Constructor
        /// </summary>
        public CFactDA()
        {
        }


        /// <summary>
        /// Gets the Dataprovider instance using the configured connection parameters
        /// if the connection parameters are null the DefaultSettings will be used
        /// </summary>
        /// <returns>The dataprovider instance</returns>
        private IDataProvider GetDataProvider()
        {

            // When no configuration was set, the default is stored into the static field. Later
            // calls keep that default, even if Configuration is set to null again.
            if (_configuration == null)
                _configuration = CConfiguration.DefaultConfiguration;

            // Each call builds a new provider. Parameters added to one provider are never seen by
            // another, so every method adds its parameters to the provider it runs on.
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(_configuration);
        }


        /// <summary>
        /// Closes running dataproviders
        /// </summary>
        /// <param name="oDataProvider">DataProvider to close</param>
        private void DisposeDataProvider(IDataProvider oDataProvider)
        {
            //-- No more connections to close
            if (oDataProvider != null && !oDataProvider.InTransaction)
                oDataProvider.Dispose();
        }


        /// <summary>
        /// Gets the metadata from the Fact from the db repository system
        /// </summary>
        /// <param name="idFact">IDFact to look of</param>
        /// <returns>Data table with the metadata</returns>
        public DataTable GetFactMetaData(int idFact)
        {



            // The id is an int and is concatenated into the SQL text, so no parameter is needed
            // here.
            IDataProvider oDataProvider = GetDataProvider();
            string sSQL;
            try
            {
                sSQL = @"SELECT
						FACT.idFact,
						FACT.factName,
						FACT.factDisplayName,						
						FACT.idFactRelationType,
						FACT.factSrc,
						FACT.idLeftEntity,
						FACT.idRightEntity,						
						FACT.factDisplayOrder,
                        FACT.automapped,
                        FACT.guidFact
					FROM FACT
					WHERE FACT.idFact = " + idFact.ToString();

                // Returns an empty table, not null, when no FACT row matches idFact, as long as
                // the provider always creates the named table.
                return oDataProvider.RunQuery(sSQL, "FACTDATA").Tables["FACTDATA"];

            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                //-- Close open connections
                DisposeDataProvider(oDataProvider);
            }

        }



        /// <summary>
        /// Returns a set of Entity ids related to the Single or Singleset Rigth Entity
        /// </summary>
        /// <param name="attribSource">Right source attribute</param>
        /// <param name="sRightEntityTable">Right Entity table</param>
        /// <param name="sRightEntitySurrogateKey">Right Entity surrogate key</param>
        /// <param name="sRightEntityKeyTable">Right Entity key table</param>
        /// <param name="arrsRightEntityKeyAttribs">Pk attribs for right entity (if defined)</param>
        /// <param name="bIncludeCacheDate">true if bacacheDate must be included</param>
        /// <returns>All entity ids related</returns>
        public DataTable GetChildEntitiesIDsForSingleMultiple(CAttribData attribSource, string sRightEntityTable, string sRightEntitySurrogateKey, string sRightEntityKeyTable, string[] arrsRightEntityKeyAttribs, bool bIncludeCacheDate)
        {
            // Keeps the older signature, which never loads all attributes.
            return GetChildEntitiesIDsForSingleMultiple(attribSource, sRightEntityTable, sRightEntitySurrogateKey, sRightEntityKeyTable, arrsRightEntityKeyAttribs, bIncludeCacheDate, false);
        }

        /// <summary>
        /// Returns a set of Entity ids related to the Single or Singleset Rigth Entity
        /// </summary>
        /// <param name="attribSource">Right source attribute</param>
        /// <param name="sRightEntityTable">Right Entity table</param>
        /// <param name="sRightEntitySurrogateKey">Right Entity surrogate key</param>
        /// <param name="sRightEntityKeyTable">Right Entity key table</param>
        /// <param name="arrsRightEntityKeyAttribs">Pk attribs for right entity (if defined)</param>
        /// <param name="bIncludeCacheDate">true if bacacheDate must be included</param>
        /// <param name="bLoadAllAttributes">true if all entity attributes must be included</param>
        /// <returns>All entity ids related</returns>
        public DataTable GetChildEntitiesIDsForSingleMultiple(CAttribData attribSource, string sRightEntityTable,
            string sRightEntitySurrogateKey, string sRightEntityKeyTable, string[] arrsRightEntityKeyAttribs,
            bool bIncludeCacheDate, bool bLoadAllAttributes)
        {


            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                var sbSQL = new StringBuilder();

                // With bLoadAllAttributes the surrogate key name becomes "*". The select list is
                // then either "*" or "KeyTable.*", depending on the branch below.
                sRightEntitySurrogateKey = bLoadAllAttributes ? "*" : sRightEntitySurrogateKey;
                // With no key attributes the entity table is read directly, and bIncludeCacheDate
                // is ignored.
                if (arrsRightEntityKeyAttribs == null)
                {
                    sbSQL.AppendFormat("SELECT {1} FROM {0} ", sRightEntityTable, sRightEntitySurrogateKey);
                }
                else
                {
                    if (bIncludeCacheDate)
                    {
                        // The surrogate key and BAInstanceCacheDate are read from the key table.
                        // The entity table is joined only so the filter below can be applied.
                        sbSQL.AppendFormat("SELECT {0}.{1},{0}.{2} FROM {0} INNER JOIN {3} ON ",
                            sRightEntityKeyTable, sRightEntitySurrogateKey, "BAInstanceCacheDate", sRightEntityTable);
                    }
                    else
                    {
                        sbSQL.AppendFormat("SELECT {0}.{1} FROM {0} INNER JOIN {2} ON ", sRightEntityKeyTable, sRightEntitySurrogateKey, sRightEntityTable);
                    }
                    // Appends the join conditions after "ON" on the entity key attributes. The SQL
                    // is incomplete until this call has run.
                    CEntityDA.AddEntityKeyJoinClauses(sbSQL, sRightEntityTable, sRightEntityKeyTable, arrsRightEntityKeyAttribs, true);

                }
                // Filters on the entity table column named by the attribute's Source. The value
                // itself is always passed as a parameter.
                sbSQL.AppendFormat(" WHERE {0}.{1} = @FactParam", sRightEntityTable, attribSource.Source);

                // The null flag is taken from UtilCommons.IsEmpty, so an empty value is sent as
                // null. With null, "=" matches no rows.
                oDataProvider.AddParameter("@FactParam", attribSource.Type, attribSource.Size, UtilCommons.IsEmpty(attribSource.Value), attribSource.Value);

                return oDataProvider.RunQuery(sbSQL.ToString(), "CHILDENTITIES").Tables["CHILDENTITIES"];
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                //-- Closes running connections
                DisposeDataProvider(oDataProvider);
            }

        }

        /// <summary>
        /// Returns a set of Rigth Entity ids related to to the left entity key
        /// </summary>
        /// <param name="sFactTable">Fact table</param>
        /// <param name="sLeftEntityKeyCol">Column right entity key</param>
        /// <param name="sLeftEntityKeyCol">Left entity key</param>
        /// <param name="sRightEntityKeyCol">Right entity key</param>
        /// <returns>Child Entity Ids for FACT</returns>
        public DataTable GetChildEntitiesIDsForMultipleMultiple(string sFactTable, string sLeftEntityKeyCol, object oLeftEntityKey, string sRightEntityKeyCol, string surrogateKeyAlias = null)
        {

            string sSQL;
            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                // The alias is added only when one is given. Callers reading the result by column
                // name must use the alias when they pass one.
                sSQL = "SELECT " + sRightEntityKeyCol +
                    (string.IsNullOrEmpty(surrogateKeyAlias) ? "" : " AS " + surrogateKeyAlias) +
                    " FROM " + sFactTable +
                    " WHERE " + sLeftEntityKeyCol + "= @value";

                // The type and size of the key are left to the provider, which infers them from
                // the value.
                oDataProvider.AddParameter("@value", oLeftEntityKey);

                return oDataProvider.RunQuery(sSQL, "CHILDENTITIES").Tables["CHILDENTITIES"];
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                //-- Closes running connections
                DisposeDataProvider(oDataProvider);
            }
        }

        /// <summary>
        /// Relates left and right entity instances at Fact Table
        /// </summary>
        /// <param name="sFactSrc">Fact source</param>
        /// <param name="sLeftEntityKeyCol">Left Entity KeyCol</param>
        /// <param name="oLeftEntityKeyValue">Left Entity KeyValue</param>
        /// <param name="sRightEntityKeyCol">Right Entity KeyCol</param>
        /// <param name="oRightEntityKeyValue">Right Entity KeyValue</param>
        /// <returns>True if successfully associated</returns>
        public bool AddEntityKeyToFactTable(string sFactSrc, string sLeftEntityKeyCol, object oLeftEntityKeyValue, string sRightEntityKeyCol, object oRightEntityKeyValue)
        {

            string sSQL;
            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                // Only the two key columns are written. The table's primary key on both columns
                // makes a repeated pair fail here, and that error is rethrown.
                sSQL = "INSERT INTO " + sFactSrc + "(" + sLeftEntityKeyCol + ","
                    + sRightEntityKeyCol + ") "
                + "VALUES (" // Value
                    + "@leftKeyValue,"
                    + "@rightKeyValue)";
                // A null key is sent as DBNull. The NOT NULL constraints on link tables then make
                // the insert fail rather than store an empty link.
                oDataProvider.AddParameter("@leftKeyValue", oLeftEntityKeyValue ?? DBNull.Value);
                oDataProvider.AddParameter("@rightKeyValue", oRightEntityKeyValue ?? DBNull.Value);
                // Returns true on every run that does not throw. A failure surfaces as an
                // exception, never as false.
                oDataProvider.RunQueryScalar(sSQL);
                return true;
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                //-- Closes running connections
                DisposeDataProvider(oDataProvider);
            }

        }

        /// <summary>
        /// DELETE Entity instance id from Fact Table
        /// </summary>
        /// <param name="sFactSrc">Fact table source</param>
        /// <param name="sLeftKeyCol">Left entity key col</param>
        /// <param name="oLeftKeyValue">Left entity key value</param>
        /// <param name="sRightKeyCol">Right entity key col</param>
        /// <param name="oRightKeyValue">Right entity key value</param>
        /// <returns>Returns a boolean value</returns>
        public bool DeleteEntityKeyFromFactTable(string sFactSrc, string sLeftKeyCol, object oLeftKeyValue, string sRightKeyCol, object oRightKeyValue)
        {

            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                // Both keys must match, so only the single pair is removed. If the pair is not
                // there, nothing is deleted and the method still returns true.
                String sSQL = "DELETE FROM " + sFactSrc
                    + " WHERE " + sLeftKeyCol + "=@leftKeyValue"
                    + " AND " + sRightKeyCol + "=@rightKeyValue";

                // A null key becomes DBNull. Compared with "=", it matches no rows, so nothing is
                // deleted.
                oDataProvider.AddParameter("@leftKeyValue", oLeftKeyValue ?? DBNull.Value);
                oDataProvider.AddParameter("@rightKeyValue", oRightKeyValue ?? DBNull.Value);
                oDataProvider.RunQueryScalar(sSQL);

                return true;
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                //-- Closes running connections
                DisposeDataProvider(oDataProvider);
            }
        }

        /// <summary>
        /// Add a new fact metadata
        /// </summary>
        /// <param name="sName">Fact Name</param>
        /// <param name="sDisplayName">Fact Display Name</param>
        /// <param name="eRelationType">Fact Relation Type</param>
        /// <param name="sSource">Fact Source</param>
        /// <param name="idLeftEntity">Id left Entity</param>
        /// <param name="idRightEntity">Id rigth Entity</param>
        /// <param name="enableMMFactLog">true to enable Fact Log (Only supported for Multiple to Multiple and Entity With History)</param>
        /// <param name="isBidirectional">if is bidirectional</param>
        /// <param name="idParentRelation">Id parent relationship</param>
        /// <param name="iDisplayOrder">Fact display order</param>
        /// <param name="guidFact">Guid reference to FACT</param>
        /// <returns>Id new fact</returns>
        public int AddFactMetadata(string sName, string sDisplayName, FactRelationType eRelationType,
            string sSource, int idLeftEntity, int idRightEntity, bool enableMMFactLog, bool isBidirectional,
            int idParentRelation, int iDisplayOrder, Guid guidFact, bool isVisible)
        {


            IDataProvider oDataProvider = GetDataProvider();
            try
            {

                string sSQL = @"INSERT INTO FACT
                (factName,                
                factDisplayName,
                idFactRelationType,
                factSrc,
                idLeftEntity,
                idRightEntity,
                factLogged,
                bidirectional,
                idParentRelation,
                factDisplayOrder,
                guidFact,
                automapped,                
                isVisible) 
                VALUES 
                (@factName,
                @factDisplayName,
                @idFactRelationType,
                @factSource,
                @idLeftIdentity,
                @idRightIdentity,
                @factLogged,
                @bidirectional,
                @idParentRelation,
                @factDisplayOrder,
                @guidFact,
                @automapped,                
                @isVisible)";

                // sName and sDisplayName must not be null, because .Length is read. An empty
                // string is sent as null.
                oDataProvider.AddParameter("@factName", EDataType.Text, 52, sName.Length == 0, sName);
                oDataProvider.AddParameter("@factDisplayName", EDataType.Text, 80, sDisplayName.Length == 0, sDisplayName);
                // The relation type is cast to byte before being stored as an integer, so its enum
                // values must fit in 0..255.
                oDataProvider.AddParameter("@idFactRelationType", EDataType.Int, 4, (byte)eRelationType);
                // For sSource, unlike the names, a null value is accepted and is sent as null.
                oDataProvider.AddParameter("@factSource", EDataType.NVarChar, 52, sSource == null || sSource.Length == 0, sSource);
                oDataProvider.AddParameter("@idLeftIdentity", EDataType.Int, 4, idLeftEntity);
                oDataProvider.AddParameter("@idRightIdentity", EDataType.Int, 4, idRightEntity);
                oDataProvider.AddParameter("@factLogged", EDataType.Boolean, 0, enableMMFactLog);
                oDataProvider.AddParameter("@bidirectional", EDataType.Boolean, 0, isBidirectional);
                // Any value of 0 or less means "no parent" and is stored as NULL.
                oDataProvider.AddParameter("@idParentRelation", EDataType.Int, 4, idParentRelation > 0 ? idParentRelation : (object)DBNull.Value);
                oDataProvider.AddParameter("@factDisplayOrder", EDataType.Int, 4, iDisplayOrder);
                oDataProvider.AddParameter("@guidFact", EDataType.Guid, 4, guidFact);
                // New rows are always marked automapped. Only UpdateFactMetadata can change this.
                oDataProvider.AddParameter("@automapped", EDataType.Boolean, 0, true);
                oDataProvider.AddParameter("@isVisible", EDataType.Boolean, 0, isVisible);

                // Runs the insert and returns the new idFact generated for the FACT table.
                var idNewFact = oDataProvider.RunInsertIdentity(sSQL, new AppTableIdentity("Fact", "idFact"));

                // A value of 0 or less means the row was written but its id could not be read
                // back. In that case an exception is thrown instead of returning the id.
                if (idNewFact > 0)
                {
                    return idNewFact;
                }

                throw new CEntityManagerException(
                    BaseApplicationException.ENumberError.InvalidAttribute_Value_Type,
                    CResources.GetResourceString("CFactDA_NoIdentity", "CFactDA - Row Inserted, but identity value is unknown."));
            }

            catch (System.Exception)
            {
                throw;
            }
            finally
            {                
                DisposeDataProvider(oDataProvider);
            }
        }

        /// <summary>
        /// Update an existing fact metadata
        /// </summary>
        /// <param name="idFact">Fact identifier</param>
        /// <param name="sName">Fact Name</param>
        /// <param name="sDisplayName">Fact Display Name</param>
        /// <param name="eRelationType">Fact Relation Type</param>
        /// <param name="sSource">Fact Source</param>
        /// <param name="idLeftEntity">Id left Entity</param>
        /// <param name="idRightEntity">Id rigth Entity</param>
        /// <param name="enableMMFactLog">true to enable Fact Log (Only supported for Multiple to Multiple and Entity With History)</param>
        /// <param name="bidirectional">true if it is bidirectional</param>
        /// <param name="iDisplayOrder">Fact display order</param>
        /// <param name="automapped">if a fact is automapped or not</param>
        /// <returns>Returns a boolean value</returns>
        public bool UpdateFactMetadata(int idFact, string sName, string sDisplayName, FactRelationType eRelationType,
            string sSource, int idLeftEntity, int idRightEntity, bool enableMMFactLog, bool bidirectional,
            int iDisplayOrder, bool automapped, bool isVisible)
        {

            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                // idParentRelation and guidFact are not in the SET list, so an update keeps their
                // stored values.
                string sSQL = @"UPDATE FACT SET factName = @factName, 
                 factDisplayName = @factDisplayName, 
                 idFactRelationType = @idFactRelationType, 
                 factSrc = @factSource, 
                 idLeftEntity = @idLeftIdentity, 
                 idRightEntity = @idRightIdentity, 
                 factLogged = @factLogged, 
                 bidirectional = @bidirectional, 
                 factDisplayOrder = @factDisplayOrder, automapped = @automapped,
                 isVisible = @isVisible
                 WHERE idFact = @idFact";

                // Same rules as on insert: the names must not be null, and empty strings are
                // stored as null.
                oDataProvider.AddParameter("@factName", EDataType.Text, 52, sName.Length == 0, sName);
                oDataProvider.AddParameter("@factDisplayName", EDataType.Text, 80, sDisplayName.Length == 0, sDisplayName);
                oDataProvider.AddParameter("@idFactRelationType", EDataType.Int, 4, (byte)eRelationType);
                oDataProvider.AddParameter("@factSource", EDataType.NVarChar, 52, sSource == null || sSource.Length == 0, sSource);
                oDataProvider.AddParameter("@idLeftIdentity", EDataType.Int, 4, idLeftEntity);
                oDataProvider.AddParameter("@idRightIdentity", EDataType.Int, 4, idRightEntity);
                oDataProvider.AddParameter("@factLogged", EDataType.Boolean, 0, enableMMFactLog);
                oDataProvider.AddParameter("@bidirectional", EDataType.Boolean, 0, bidirectional);
                oDataProvider.AddParameter("@factDisplayOrder", EDataType.Int, 4, iDisplayOrder);
                oDataProvider.AddParameter("@idFact", EDataType.Int, 4, idFact);
                oDataProvider.AddParameter("@automapped", EDataType.Boolean, 0, automapped);
                oDataProvider.AddParameter("@isVisible", EDataType.Boolean, 0, isVisible);

                // No check is made on the affected row count. An unknown idFact still returns
                // true.
                oDataProvider.RunQuery(sSQL);

            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                DisposeDataProvider(oDataProvider);
            }

            return true;
        }



        /// <summary>
        /// Delete the relatioship from database
        /// </summary>
        /// <param name="idFact">Fact Id</param>
        /// <returns></returns>
        public bool DeleteFactMetadata(int idFact)
        {
            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                // Removes only the FACT metadata row. The link table and its indexes are dropped
                // separately, through DeleteFactInternalTable.
                String sSQL = @"DELETE FROM FACT WHERE idFact = " + idFact;
                oDataProvider.RunQuery(sSQL);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                DisposeDataProvider(oDataProvider);
            }

            return true;

        }

        /// <summary>
        /// Check if the name or displayname of the relationship already exists
        /// </summary>
        /// <param name="idEntity">Entity Id</param>
        /// <param name="name">name of the relationship</param>
        /// <param name="displayName">display name of the relationship</param>
        /// <returns>True if exists else false</returns>
        public bool ExistsFactName(int idEntity, string name, string displayName)
        {
            // Unlike the other methods, using disposes the provider even when it is in a
            // transaction.
            using (IDataProvider oDataProvider = GetDataProvider())
            {
                // A null name is compared as an empty string, so it only matches stored names that
                // are empty.
                oDataProvider.AddParameter("@name", name ?? string.Empty);
                // The check is scoped to links whose left entity is idEntity, and the name
                // comparison ignores case.
                string sSQL = @"SELECT COUNT(*)
                            FROM FACT 
                            WHERE idLeftEntity = " + idEntity + @" AND UPPER(factName) = UPPER(@name)";
                // The count is converted to int first and then widened to long.
                long recordCount = Convert.ToInt32(oDataProvider.RunQueryScalar(sSQL));
                if (recordCount > 0)
                {
                    return true;
                }
                else
                {
                    // The display name is checked only when the name is free and the display name
                    // is not blank. A blank display name never counts as a duplicate.
                    if (!string.IsNullOrWhiteSpace(displayName))
                    {
                        // The @name parameter added earlier is still on the provider, but this
                        // second query does not use it.
                        oDataProvider.AddParameter("@displayName", displayName);
                        sSQL = @"SELECT COUNT(*)
                            FROM FACT 
                            WHERE idLeftEntity = " + idEntity + @" AND UPPER(factDisplayName) = UPPER(@displayName)";

                        recordCount = Convert.ToInt32(oDataProvider.RunQueryScalar(sSQL));

                        return (recordCount > 0);
                       
                    }

                    return false;
                }

            };
            
        }


        /// <summary>
        /// Returns true if the table exists
        /// </summary>
        /// <param name="sTableName">TableName</param>
        /// <returns>Exists table</returns>
        public bool ExistsTable(string sTableName)
        {
            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                // Looks the table up in the VWBA_SYNC_ALLTABLES view. The comparison ignores case,
                // so "Fact_X" and "FACT_X" count as the same table.
                string sSQL = @"SELECT COUNT(*) FROM
                            VWBA_SYNC_ALLTABLES WHERE upper(table_name) = upper(@tableName)";
                oDataProvider.AddParameter("@tableName", sTableName ?? string.Empty);
                long recordCount = Convert.ToInt32(oDataProvider.RunQueryScalar(sSQL));
                return (recordCount > 0);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                //-- Closes running connections
                DisposeDataProvider(oDataProvider);
            }
        }

        /// <summary>
        /// Create a internal table for the set entity-entity
        /// </summary>
        /// <param name="sTableName">Table Name</param>
        /// <param name="sLeftEntityColumn">Left Entity Column</param>
        /// <param name="sRightEntityColumn">Right Entity Column</param>
        /// <returns>job result</returns>
        public bool CreateFactInternalTable(string sTableName, CEntityMD sLeftEntityColumn, CEntityMD sRightEntityColumn)
        {
            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                // Both key columns get named NOT NULL constraints, <table>_NN1 and <table>_NN2.
                // Their types follow each entity's real surrogate key type. The storage clause
                // depends on the database.
                String sSQL = @"CREATE TABLE " + sTableName + @" ("
                    + sLeftEntityColumn.SurrogateKey + " " + CDAUtil.GetDBType(sLeftEntityColumn.SurrogateKeyTypeReal) + " CONSTRAINT " + sTableName + "_NN1 NOT NULL" + ", "
                    + sRightEntityColumn.SurrogateKey + " " + CDAUtil.GetDBType(sRightEntityColumn.SurrogateKeyTypeReal) + " CONSTRAINT " + sTableName + "_NN2 NOT NULL) "
                    + oDataProvider.DatabaseProperties.KeywordStorageTable;
                oDataProvider.RunQuery(sSQL);

                // The composite primary key (left, right) is added only after the table exists. It
                // stops the same link from being stored twice.
                sSQL = "ALTER TABLE " + sTableName
                    + " ADD CONSTRAINT " + sTableName + "_PK PRIMARY KEY (" + sLeftEntityColumn.SurrogateKey + "," + sRightEntityColumn.SurrogateKey + ")";
                oDataProvider.RunQuery(sSQL);

                /* FactIndex */
                CreateFactIndex(sTableName, sRightEntityColumn.SurrogateKey, false);

            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                //-- Closes running connections
                DisposeDataProvider(oDataProvider);
            }

            return true;
        }

        /// <summary>
        /// Delete a internal table
        /// </summary>
        /// <param name="sTableName">Table Name</param>
        /// <returns>Delete result</returns>
        public bool DeleteFactInternalTable(string sTableName)
        {
            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                // Drops only the table. FACT rows that point to it are left for the caller to
                // remove.
                String sSQL = @"DROP TABLE " + sTableName;
                oDataProvider.RunQuery(sSQL);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                //-- Closes running connections
                DisposeDataProvider(oDataProvider);
            }

            return true;
        }

        /// <summary>
        /// Update a internal table
        /// </summary>
        /// <param name="sOldTableName">Old Table Name</param>
        /// <param name="sTableName">Table Name</param>
        /// <param name="sOldRightEntityColumn">Old Right Entity Column</param>
        /// <param name="sRightEntityColumn">Right Entity Column</param>
        /// <returns>Update result</returns>
        public bool UpdateFactInternalTable(string sOldTableName, string sTableName, string sOldRightEntityColumn, string sRightEntityColumn)
        {
            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                /* Renamed table */
                oDataProvider.AddParameter("sOldTableName", EDataType.NVarChar, 50, sOldTableName);
                oDataProvider.AddParameter("sNewTableName", EDataType.NVarChar, 50, sTableName);
                // The rename must run before the attribute source is changed, because
                // ChangeAttribSource is given the new table name.
                oDataProvider.RunProc("spBA_DB_RenameTable");

                /* Relationship Info */
                /* set right entity attribute source */
                return CAttributeDA.ChangeAttribSource(oDataProvider, sTableName, sOldRightEntityColumn, sRightEntityColumn);

            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                //-- Closes running connections
                DisposeDataProvider(oDataProvider);
            }


        }

        /// <summary>
        /// Remove all internal table info
        /// </summary>
        /// <param name="sTableName"></param>
        public void TruncateFactInternalTable(string sTableName)
        {
            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                // Deletes every row but keeps the table, its constraints and its indexes.
                string sSQL = @"DELETE FROM " + sTableName;
                oDataProvider.RunQuery(sSQL);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                //-- Closes running connections
                DisposeDataProvider(oDataProvider);
            }
        }

        /// <summary>
        /// Search for uses of a fact in table render and table task
        /// </summary>
        /// <param name="idFact">idFact to know if it can be deleted</param>
        /// <returns>true if it can be deleted otherwise  false</returns>
        public bool SearchFact(Int32 idFact)
        {
            bool result;


            IDataProvider oDataProvider = GetDataProvider();
            try
            {

                // Returns true when the fact is in use, that is, when it cannot be deleted. The
                // TASK count is skipped when a RENDER row is already found.
                result = Convert.ToInt32(oDataProvider.RunQueryScalar("SELECT COUNT(*) FROM RENDER WHERE idFact = " + idFact)) > 0;

                if (!result)
                    result = Convert.ToInt32(oDataProvider.RunQueryScalar("SELECT COUNT(*) FROM TASK WHERE idMultiInstanceFact = " + idFact)) > 0;

                return result;

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DisposeDataProvider(oDataProvider);
            }


        }


        /// <summary>
        /// Create index for a column in internal table
        /// </summary>
        /// <param name="sTableName">Table Name</param> 
        /// <param name="sFactColumn">Fact Column</param>
        /// <param name="bUnique">Unique</param>
        /// <returns></returns>
        public bool CreateFactIndex(string sTableName, string sFactColumn, bool bUnique)
        {
            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                // Both name parameters are sized to the longest identifier the database allows, so
                // long table or column names are not cut short.
                var dbIdLength = oDataProvider.DatabaseProperties.MaxDbIdLength;

                oDataProvider.AddParameter("@sTableName", EDataType.NVarChar, dbIdLength, sTableName);
                oDataProvider.AddParameter("@sColumnName", EDataType.NVarChar, dbIdLength, sFactColumn);
                oDataProvider.AddParameter("@bIsUnique", EDataType.Boolean, 1, bUnique);
                // The procedure builds and names the index. DeleteFactIndex must get the same
                // table and column to drop it.
                oDataProvider.RunProc("spBA_EM_CreateFactIndex");

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DisposeDataProvider(oDataProvider);
            }
            return true;
        }

        /// <summary>
        /// Delete index for a column in internal table
        /// </summary>
        /// <param name="sTableName">Table Name</param>
        /// <param name="sFactColumn">Fact Column</param>
        /// <returns></returns>
        public bool DeleteFactIndex(string sTableName, string sFactColumn)
        {
            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                var dbIdLength = oDataProvider.DatabaseProperties.MaxDbIdLength;
                
                oDataProvider.AddParameter("@sTableName", EDataType.NVarChar, dbIdLength, sTableName);
                oDataProvider.AddParameter("@sColumnName", EDataType.NVarChar, dbIdLength, sFactColumn);
                oDataProvider.RunProc("spBA_EM_DropFactIndex");
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DisposeDataProvider(oDataProvider);
            }
            return true;

        }

        /// <summary>
        /// Gets Fact GUID by idfact
        /// </summary>
        /// <param name="idFact">Fact Id</param>
        /// <returns>Returns Fact GUID</returns>
        public Guid GetFactGuid(int idFact)
        {
            
            string sSQL;
            IDataProvider oDataProvider = GetDataProvider();
            try
            {
                sSQL = @"SELECT FACT.guidFact FROM FACT WHERE FACT.idFact = @idFact";

                oDataProvider.AddParameter("@idFact", EDataType.Int, 0, idFact);
                var dtFact = oDataProvider.RunQuery(sSQL, "FACTDATA").Tables["FACTDATA"];
                // Returns Guid.Empty both when no row exists and when guidFact is NULL.
                if (dtFact.Rows.Count > 0 && dtFact.Rows[0]["guidFact"] != DBNull.Value)
                {
                    // The value is parsed from its string form, so this works whatever type the
                    // column is read back as.
                    return new Guid(dtFact.Rows[0]["guidFact"].ToString());
                }


            }
            finally
            {
                //Dispose of DataProvider connections
                DisposeDataProvider(oDataProvider);
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Method used metadataMigration
        /// Gets all facts of a db by entityGUID
        /// </summary>
        /// <returns>Lisf of facts data</returns>
        public DataTable GetAllFactsByEntityGUID(Guid entityGUID)
        {

            string sSQL = @"SELECT FACT.idFact, FACT.factName, FACT.factDisplayName, FACT.idFactRelationType, FACT.factSrc, FACT.idLeftEntity, FACT.idRightEntity, 
                            FACT.factLogged, FACT.bidirectional, FACT.idParentRelation, FACT.guidFact, FACT.factDisplayOrder, FACT.isVisible, FACT.automapped 
                            FROM FACT INNER JOIN ENTITY ON FACT.idLeftEntity = ENTITY.idEnt WHERE ENTITY.guidEnt = '" + entityGUID.ToString() + "'";


            IDataProvider oDataProvider = GetDataProvider();
            try
            {               

                // The first table is read by index, not by the name "FACT".
                return oDataProvider.RunQuery(sSQL, "FACT").Tables[0];
            }
            finally
            {
                //Dispose of DataProvider connections
                DisposeDataProvider(oDataProvider);
            }

        }

        /// <summary>
        /// Add a new Fact log
        /// </summary>
        /// <param name="idFact">Fact id</param>
        /// <param name="oKeyValue">FactKeyValue</param>
        /// <param name="idUser">Id User</param>
        /// <param name="eFactLogType">Fact Log Type</param>
        /// <param name="idLeftEntityKey">Left Entity Key</param>
        /// <returns>Fact Log</returns>
        internal static CFactLog AddFactLog(int idFact, object oKeyValue, Int32 idUser, FactLogType eFactLogType, Object idLeftEntityKey)
        {
            // default: not logged
            CFactLog oFactLog = null;

            // checking empty idUser
            if (idUser != -1)
            {
                // default: logged, chequeamos el manager
                PrireNor.Log.CLogManager oLManager = PrireNor.Log.CLogManager.getInstance();

                // actualizamos el lastlogtype -> en el Log
                oFactLog = (CFactLog)oLManager.getLogger(PrireNor.Defs.LogType.FACT_LOG);
                // The entry date uses the local server time, not UTC.
                oFactLog.entryDate = System.DateTime.Now;
                oFactLog.idFact = idFact;
                oFactLog.idLeftEntityKey = idLeftEntityKey;
                oFactLog.eFactLogOpType = eFactLogType;
                oFactLog.idSurrogateKey = oKeyValue;
                oFactLog.idUser = idUser;

                // escribimos el Log
                oLManager.write(oFactLog);
            }
            return oFactLog;
        }

    }
}
