/*
 * Reads, de-identifies and anonymizes a user's stored personal data, using direct SQL through a
 * data provider plus metadata about custom user properties. GetPersonalInfo builds one DataSet
 * from the user row, a USER_PROPERTIES table built from metadata, and four log tables read by user
 * id or user name. DeletePersonalIformation rewrites the user row and scrubs or deletes its log
 * rows inside one transaction on a shared provider, then writes an audit entry and removes the
 * user from the global cache. Query helpers each open their own provider and dispose it after
 * running, while the delete helpers receive the caller's provider so their writes join its
 * transaction. The list of custom property ids is rebuilt from metadata on every call and always
 * extended with a fixed list of attribute ids.
 */
using System;
using System.Linq;
using System.Data;
using System.Text;
using System.Collections.Generic;
using Prirenor.DA;
using PrireNor.Organization.DA;
using Prirenor.DA.Defs;
using PrireNor.Log;
using Prirenor.Metadata;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Entities.UserProperties;
using PrireNor.Cache;
using Prirenor.UtilCommon;
using PrireNor.EntityManager.DA;

namespace PrireNor.Organization.PersonalInformation
{
    /// <summary>
    /// Registered for injection with a transient lifetime; instances hold no per-user state beyond
    /// their two readonly collaborators, so one instance can serve any user id.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public class PersonalInformationDataManager : IPersonalInformationDataManager
    {
        /// <summary>
        /// Data-access object used only to read a user row by id, both when gathering information
        /// and before a delete.
        /// </summary>
        private readonly CUserManagerDA _userManagerDa;
        /// <summary>
        /// Source of UserProperty metadata, queried with a full load each time the custom-property
        /// filter runs.
        /// </summary>
        private readonly IMetadataManager _metadataManager;

        //-------------------------------------------------------------------------------------------------------------------
        // Constructors
        //-------------------------------------------------------------------------------------------------------------------

        public PersonalInformationDataManager(IMetadataManager metadataManager)
        {
            _metadataManager = metadataManager;
            // Created here rather than passed in, so only the metadata manager can be supplied
            // through the constructor.
            _userManagerDa = new CUserManagerDA();
        }

        //-------------------------------------------------------------------------------------------------------------------
        // Public functions implementation
        //-------------------------------------------------------------------------------------------------------------------

        /// <summary>
        /// GetPersonalInfo, used to get user personal information, logs and user properties
        /// </summary>
        /// <param name="idUser"> user identifier</param>
        /// <returns>Dataset with personal information, logs and user properties</returns>
        #region SetPersonalInformation
        public DataSet GetPersonalInfo(int idUser)
        {
            // Tables are added in a fixed order: the user row first, because GetUserProperties
            // reads its values from the table named USER inside this DataSet, then properties,
            // then logs.
            DataSet information = new DataSet();
            // Copy detaches the table so it can be added here, since DataSet.Tables.Add throws if
            // a table already belongs to another DataSet.
            DataTable userTable = _userManagerDa.getUser(idUser).Copy();
            // An unknown id throws instead of returning an empty DataSet, so callers never get a
            // result without a user row.
            if (userTable.Rows.Count == 0)
                throw new Exception("the user don't exist");

            //Add User information table!
            information.Tables.Add(userTable);

            //Add User properties
            GetUserProperties(information);

            //Add user log information
            GetUserLogs(information, idUser, userTable.Rows[0]["userName"].ToString());
            // For a user with custom properties the result holds the user table, USER_PROPERTIES,
            // ENTITYLOG, OAUTHLOG, SAMLLOG and AUTHLOG; with no matching properties
            // USER_PROPERTIES is absent.
            return information;
        }

        #endregion SetPersonalInformation

        //-------------------------------------------------------------------------------------------------------------------
        // Public functions implementation
        //-------------------------------------------------------------------------------------------------------------------
        #region GetUserLog

        /// <summary>
        /// Gets an entity Log
        /// </summary>
        /// <param name="entityName">Entity name</param>
        /// <param name="attributeName">Attribute name</param>
        /// <param name="surrogateKey">SurrogateKey</param>
        /// <returns>Dataset with entity log information</returns>
        public DataSet GetEntityLog(string entityName, string attributeName, int surrogateKey)
        {
            // Resolves names to ids in three steps (entity, then attribute within that entity,
            // then the log query), throwing at the first step that finds nothing.
            DataTable entityTable = GetEntity(entityName);
            if (entityTable.Rows.Count == 0)
                throw new Exception("Entity don't exist");

            // Only an entType of 1 passes; any other value throws, and int.Parse throws
            // FormatException if the column holds empty text.
            int entType = int.Parse(entityTable.Rows[0]["entType"].ToString());
            if (entType != 1)
                throw new Exception("Entity is not type Master");

            // When several rows share the entity name, only the first row's id is used.
            string idEnt = entityTable.Rows[0]["idEnt"].ToString();
            DataTable attribTable = GetAttribute(attributeName, idEnt);
            if (attribTable.Rows.Count == 0)
                throw new Exception("Attribute don't exist");

            string idAttrib = attribTable.Rows[0]["idAttrib"].ToString();
            return GetEntityLogs(idEnt, idAttrib, surrogateKey);
        }
        #region GetEntityLog

        /// <summary>
        /// Returns the change history of one attribute of one record, merging the two log tables
        /// with UNION ALL so duplicate rows are kept, sorted newest first, in a table named
        /// ENTITYLOG.
        /// </summary>
        private DataSet GetEntityLogs(string idEntity, string idAttribute, int surrogateKey)
        {
            IDataProvider dataProvider = GetDataprovider();

            string strQuery = @"SELECT * FROM (
             SELECT ENTITY.entDisplayName as entityName, ATTRIB.attribDisplayName as attribName, ATTRIBLOG.alNewValue as value, ENTITYLOG.elEntryDate as ""date""
            FROM ENTITYLOG INNER JOIN ATTRIBLOG ON (ATTRIBLOG.idEntityLog = ENTITYLOG.idEntityLog) INNER JOIN ENTITY ON(ENTITY.idEnt = ENTITYLOG.idEnt) INNER JOIN ATTRIB ON(ATTRIB.idAttrib = ATTRIBLOG.idAttrib) WHERE ENTITYLOG.idSurrogateKey = @surrogateKey AND ENTITYLOG.idEnt = @entity  AND ATTRIBLOG.idAttrib = @attribute
            UNION ALL
            SELECT ENTITY.entDisplayName as entityName, ATTRIB.attribDisplayName as attribName, ATTRIBCHARLOG.aclNewValue as value, ENTITYLOG.elEntryDate as ""date""
            FROM ENTITYLOG INNER JOIN ATTRIBCHARLOG ON(ATTRIBCHARLOG.idEntityLog = ENTITYLOG.idEntityLog) INNER JOIN ENTITY ON(ENTITY.idEnt = ENTITYLOG.idEnt) INNER JOIN ATTRIB ON(ATTRIB.idAttrib = ATTRIBCHARLOG.idAttrib) WHERE ENTITYLOG.idSurrogateKey = @surrogateKey AND ENTITYLOG.idEnt = @entity AND ATTRIBCHARLOG.idAttrib = @attribute
            
            ) log ORDER BY ""date"" DESC";

            // Parameter names must match the placeholders in the query text; each placeholder
            // appears in both halves of the union, so one binding serves both.
            dataProvider.AddParameter("@surrogateKey", EDataType.Int, 0, surrogateKey);
            dataProvider.AddParameter("@entity", EDataType.VarChar, idEntity.Length, idEntity);
            dataProvider.AddParameter("@attribute", EDataType.VarChar, idAttribute.Length, idAttribute);
            var result = dataProvider.RunQuery(strQuery, "ENTITYLOG");
            // Disposed once the DataSet is in hand; the caller keeps only the returned DataSet.
            DisposeDataProvider(dataProvider);
            return result;
        }
        #endregion GetEntityLog

        /// <summary>
        /// Looks up the attribute id by name, restricted to the given entity so that equal names in
        /// other entities don't match; an empty table means there is no such attribute.
        /// </summary>
        private DataTable GetAttribute(string attributeName, string idEnt)
        {
            IDataProvider dataProvider = GetDataprovider();
            string strQuery = @"SELECT idAttrib FROM ATTRIB WHERE attribName = @attribName AND idEnt = @idEntity";
            dataProvider.AddParameter("@attribName", EDataType.VarChar, attributeName.Length, attributeName);
            dataProvider.AddParameter("@idEntity", EDataType.VarChar, idEnt.Length, idEnt); 
            // The result table is named ENTITY although it holds attribute rows; the name passed
            // to RunQuery and to Tables must stay equal, or the indexer returns null.
            DataTable attribTable = dataProvider.RunQuery(strQuery, "ENTITY").Tables["ENTITY"];
            DisposeDataProvider(dataProvider);
            return attribTable;

        }

        /// <summary>
        /// Returns idEnt and entType for the named entity; GetEntityLog reads both from the first
        /// row.
        /// </summary>
        private DataTable GetEntity(string entityName)
        {
            IDataProvider dataProvider = GetDataprovider();
            string strQuery = @" SELECT idEnt,entType FROM ENTITY WHERE entName = @entName";
            dataProvider.AddParameter("@entName", EDataType.VarChar, entityName.Length, entityName);

            DataTable entityTable = dataProvider.RunQuery(strQuery, "ENTITY").Tables["ENTITY"];
            DisposeDataProvider(dataProvider);
            return entityTable;
        }

        /// <summary>
        /// Each log source is read with its own provider; each table comes from a query DataSet, so
        /// it is copied before being added to this one. The entity log is keyed by user id, the
        /// other three by user name.
        /// </summary>
        private void GetUserLogs(DataSet information, int idUser, string userName)
        {
            DataTable entityLog = GetEntityLog(idUser);
            DataTable oAuthLog = GetOAuthLog(userName);
            DataTable SAMLLog = GetSAMLLog(userName);
            DataTable AuthLog = GetAuthenticationLog(userName);

            information.Tables.Add(entityLog.Copy());
            information.Tables.Add(oAuthLog.Copy());
            information.Tables.Add(SAMLLog.Copy());
            information.Tables.Add(AuthLog.Copy());
        }

        /// <summary>
        /// Adds a two-column table of label/value pairs for custom user properties, reading each
        /// value from the first row of the USER table by the property's CatalogName, so it must run
        /// after that table is in the DataSet.
        /// </summary>
        private void GetUserProperties(DataSet information)
        {
            // Keeps properties that are not Basic, have IsSystem explicitly false (null is
            // excluded), are of type User and relate as Attrib; GetUserPropertiesIds and
            // ExecuteDelete apply the same test, which keeps the shown, logged and cleared columns
            // the same set.
            IEnumerable<UserProperty> userProperties = _metadataManager.GetAll<UserProperty>(LoadType.FullLoad).Where(i => (!i.Basic && i.IsSystem.HasValue && !i.IsSystem.Value) //It is a user property
                                                                                                        && i.TypeUserProperty == UserPropertyType.User //Its type is user
                                                                                                        && i.RelationType == UserPropertyRelationType.Attrib); //It is a regular attribute
            
            // With no matching property the table is not added at all, so readers must check for
            // USER_PROPERTIES before using it.
            if (userProperties.ToList().Count > 0)
            {
                DataTable userPropertiesDataTable = new DataTable("USER_PROPERTIES");
                userPropertiesDataTable.Columns.Add("columnName");
                userPropertiesDataTable.Columns.Add("value");

                foreach (var userProperty in userProperties)
                {
                    DataRow row = userPropertiesDataTable.NewRow();
                    // The label falls back to CatalogName when DisplayName is null or empty.
                    row["columnName"] = string.IsNullOrEmpty(userProperty.DisplayName) ? userProperty.CatalogName : userProperty.DisplayName;
                    // A CatalogName with no matching column throws ArgumentException; a DBNull
                    // value becomes an empty string.
                    row["value"] = information.Tables["USER"].Rows[0][userProperty.CatalogName].ToString();
                    userPropertiesDataTable.Rows.Add(row);
                }

                information.Tables.Add(userPropertiesDataTable);

            }
        }

        /// <summary>
        /// GetAuthenticationLog, used to get user Authentication information
        /// </summary>
        /// <param name="userName">user name identifier</param>
        /// <returns>Dataset with Authentication information</returns>
        private DataTable GetAuthenticationLog(string userName)
        {
            // Reads authentication events for the user name, joined to their event type name,
            // newest first, as table AUTHLOG.
            IDataProvider dataProvider = GetDataprovider();
            string strQuery = @"SELECT AUTHLOG.ipAddress as ""ipAddress"" ,AUTHLOG.alEntryDate as ""date"", AUTHEVENTTYPE.AuthEventTypeName as ""type""
                            FROM AUTHLOG INNER JOIN AUTHEVENTTYPE ON (AUTHLOG.idAuthEventType = AUTHEVENTTYPE.idAuthEventType) 
                                WHERE AUTHLOG.userName = @userName ORDER BY AUTHLOG.alEntryDate desc";
            dataProvider.AddParameter("@userName", EDataType.VarChar, userName.Length, userName);
            DataTable userLog = dataProvider.RunQuery(strQuery, "AUTHLOG").Tables["AUTHLOG"];
            DisposeDataProvider(dataProvider);
            return userLog;
        }

        /// <summary>
        /// GetSAMLLog, used to get user SAML log information
        /// </summary>
        /// <param name="userName">user name identifier</param>
        /// <returns>Dataset with SAML information</returns>
        private DataTable GetSAMLLog(string userName)
        {
            IDataProvider dataProvider = GetDataprovider();
            // Each session creation time becomes one row in SAMLLOG, newest first.
            string strQuery = @"SELECT creationTime as ""date"" FROM BAASSERTIONSESSIONHANDLER WHERE userName = @userName Order By creationTime desc";
            dataProvider.AddParameter("@userName", EDataType.VarChar, userName.Length, userName);
            DataTable userLog = dataProvider.RunQuery(strQuery, "SAMLLOG").Tables["SAMLLOG"];
            DisposeDataProvider(dataProvider);
            return userLog;
        }

        /// <summary>
        /// GetOAuthLog, used to get user OAUTH log information
        /// </summary>
        /// <param name="userName">user name identifier</param>
        /// <returns>Dataset with OAuth information</returns>
        private DataTable GetOAuthLog(string userName)
        {
            IDataProvider dataProvider = GetDataprovider();
            // Token creation times keep their own column name, while the other log queries alias
            // their time column as date.
            string strQuery = @"SELECT creationTimeUTC FROM BAOAUTH2SERVERTOKEN WHERE userName = @userName ORDER BY creationTimeUTC desc";
            dataProvider.AddParameter("@userName", EDataType.VarChar, userName.Length, userName);
            DataTable userLog = dataProvider.RunQuery(strQuery, "OAUTHLOG").Tables["OAUTHLOG"];
            DisposeDataProvider(dataProvider);
            return userLog;
        }

        /// <summary>
        /// GetEntityLog, used to get the change log of the user's personal attributes
        /// </summary>
        /// <param name="idUser">user identifier</param>
        /// <returns>Table with the user's attribute log information</returns>
        private DataTable GetEntityLog(int idUser)
        {
            // Same shape as GetEntityLogs, but fixed to entity 1 and filtered by a list of
            // attribute ids instead of a single bound id.
            IDataProvider dataProvider = GetDataprovider();
            string userPropertiesIds = GetUserPropertiesIds();
            // Example: custom properties with attribute ids 101 and 102 give "101,102", which
            // becomes "101,102,2,3,42,43,44,73"; with no custom properties only the fixed list
            // remains, so the IN clause is never empty.
            userPropertiesIds = userPropertiesIds.Length > 0 ? userPropertiesIds + ",2,3,42,43,44,73" : "2,3,42,43,44,73";
            // One bound parameter cannot hold a list for IN, so the ids are written into the text
            // of both IN clauses.
            string strQuery = @"SELECT * FROM (
             SELECT ENTITY.entDisplayName as entityName, ATTRIB.attribDisplayName as attribName, ATTRIBLOG.alNewValue as value, ENTITYLOG.elEntryDate as ""date""
            FROM ENTITYLOG INNER JOIN ATTRIBLOG ON (ATTRIBLOG.idEntityLog = ENTITYLOG.idEntityLog) INNER JOIN ENTITY ON (ENTITY.idEnt = ENTITYLOG.idEnt) INNER JOIN ATTRIB ON (ATTRIB.idAttrib = ATTRIBLOG.idAttrib) WHERE ENTITYLOG.idSurrogateKey = @idUser AND ENTITYLOG.idEnt = 1 
             AND ATTRIBLOG.idAttrib IN (" + userPropertiesIds + @") 
            UNION ALL
            SELECT ENTITY.entDisplayName as entityName, ATTRIB.attribDisplayName as attribName, ATTRIBCHARLOG.aclNewValue as value, ENTITYLOG.elEntryDate as ""date""
            FROM ENTITYLOG INNER JOIN ATTRIBCHARLOG ON (ATTRIBCHARLOG.idEntityLog = ENTITYLOG.idEntityLog) INNER JOIN ENTITY ON (ENTITY.idEnt = ENTITYLOG.idEnt) INNER JOIN ATTRIB ON (ATTRIB.idAttrib = ATTRIBCHARLOG.idAttrib) WHERE ENTITYLOG.idSurrogateKey = @idUser AND ENTITYLOG.idEnt = 1
            AND ATTRIBCHARLOG.idAttrib IN (" + userPropertiesIds + @") 
            ) log ORDER BY ""date"" DESC";

            dataProvider.AddParameter("@idUser", EDataType.VarChar, 0, idUser);

            var result = dataProvider.RunQuery(strQuery, "ENTITYLOG").Tables["ENTITYLOG"];
            DisposeDataProvider(dataProvider);
            return result;
        }

        /// <summary>
        /// Maps each filtered UserProperty to the id of the attribute with the same CatalogName on
        /// entity 1 and joins the ids with commas; returns an empty string when no property
        /// matches.
        /// </summary>
        private string GetUserPropertiesIds()
        {
            var userEntity = PrireNor.EntityManager.CEntityManager.GetEntity(1);
            StringBuilder sbPropertiesIds = new StringBuilder();
            var userProperties = _metadataManager.GetAll<UserProperty>(LoadType.FullLoad).Where(i => (!i.Basic && i.IsSystem.HasValue && !i.IsSystem.Value) //It is a user property
                                                                                             && i.TypeUserProperty == UserPropertyType.User //Its type is user
                                                                                             && i.RelationType == UserPropertyRelationType.Attrib).ToList(); //It is a regular attribute
            if (userProperties.Count > 0)
            {
                foreach (var userProperty in userProperties)
                {
                    var attribute = PrireNor.EntityManager.CEntityManager.GetAttribute(userEntity, userProperty.CatalogName);
                    sbPropertiesIds.Append(attribute.Id);
                    // A comma follows every element except the last, so three properties with ids
                    // 101, 102 and 103 give "101,102,103".
                    if (userProperties.IndexOf(userProperty) != userProperties.Count - 1)
                    {
                        sbPropertiesIds.Append(",");
                    }
                }
            }
            return sbPropertiesIds.ToString();
        }

        private IDataProvider GetDataprovider()
        {
            // Each call creates a new provider from the default configuration; the caller owns it
            // and releases it through DisposeDataProvider.
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
        }

        private static void DisposeDataProvider(IDataProvider dataProvider)
        {
            // Accepts null so it can be called on a provider that was never created.
            if (dataProvider != null)
            {
                dataProvider.Dispose();
                dataProvider = null;
            }
        }
        #endregion GetUserLog

        #region DeletePersonalInformation

        /// <summary>
        /// Delete personal information
        /// </summary>
        /// <param name="idUser">User identifier</param>
        /// <param name="userCredential">User Credential</param>
        /// <returns>True or false</returns>
        public bool DeletePersonalIformation(int idUser, PrireNor.Defs.ICredential userCredential)
        {
            // Name and domain are read before the update, because the update overwrites userName,
            // and both values are still needed to find log rows and cache keys.
            DataTable user = GetUserName(idUser);
            string userName = user.Rows[0]["userName"].ToString();
            string domain = user.Rows[0]["domain"].ToString();
            IDataProvider dataProvider = GetDataprovider();
            int resultado = 0;
            // A fresh GUID makes the placeholder UserDeleted_<guid> distinct for each deletion;
            // the user row and AUTHLOG receive it in full and the attribute logs a 32-character
            // prefix.
            Guid id = Guid.NewGuid();

            // Every write in ExecuteDelete goes through this one provider, so the writes commit or
            // roll back together.
            dataProvider.BeginTransaction();
            try
            {
                resultado = ExecuteDelete(idUser, userName, dataProvider, id);
            }
            catch (Exception ex)
            {
                // On any failure the transaction is rolled back and a new Exception with the same
                // message is thrown, so the audit entry and cache removal never run for a failed
                // delete.
                dataProvider.Rollback(true);
                throw new Exception(ex.Message);
            }
            dataProvider.Commit();

            // The audit entry and cache removal run only after commit, outside the transaction.
            LogUserElimination(idUser, userCredential);
            //Removes user from cache
            CCacheManager.GlobalCache.Remove("USR", idUser.ToString());
            // Example: domain "DOM" and user name "User1" give the key "domuser1"; lowercasing
            // makes the key independent of the stored case.
            CCacheManager.GlobalCache.Remove("UNI", domain.ToLower() + userName.ToLower());

            // True when the WFUSER update affected at least one row; counts from the log updates
            // are not included.
            return resultado > 0;
        }

        #region DeletePersonalIformation

        /// <summary>
        /// GetUserName
        /// </summary>
        /// <param name="idUser">User identifier</param>
        /// <returns>UserName</returns>
        private DataTable GetUserName(int idUser)
        {
            // Returns the whole user row table, not just the name; the caller reads userName and
            // domain from row 0.
            DataTable userName = _userManagerDa.getUser(idUser);
            if (userName.Rows.Count == 0)
                throw new Exception("the user don't exist");

            return userName;
        }

        /// <summary>
        /// Execultes the delete
        /// </summary>
        /// <param name="idUser">User identifier</param>
        /// <param name="userName">User name</param>
        /// <param name="m_oDataProvider">oData provider</param>
        /// <returns>number of affected row</returns>
        private int ExecuteDelete(int idUser, string userName, IDataProvider m_oDataProvider, Guid id)
        {
            // Builds one UPDATE that overwrites identifying columns with fixed values, leaves
            // contact columns NULL when they already were NULL, clears the picture and disables
            // the account.
            StringBuilder strQuery = new StringBuilder("UPDATE WFUSER SET guidUser = '" + new Guid() + "', fullName = 'User Deleted', userName = 'UserDeleted_" + id.ToString() + "', contactCell = CASE WHEN contactCell IS NULL THEN NULL ELSE '0' END, contactEmail = CASE WHEN contactEmail IS NULL THEN NULL ELSE 'userdeleted@localhost' END, contactMessenger = CASE WHEN contactMessenger IS NULL THEN NULL ELSE 'UserDeleted' END, userPicture = NULL, enabled=0");

            //Delete user personal properties
            var userProperties = _metadataManager.GetAll<UserProperty>(LoadType.FullLoad).Where(i => (!i.Basic && i.IsSystem.HasValue && !i.IsSystem.Value) //It is a user property
                                                                                            && i.TypeUserProperty == UserPropertyType.User //Its type is user
                                                                                            && i.RelationType == UserPropertyRelationType.Attrib); //It is a regular attribute
            // Each matching property adds a clause; properties extra1 and extra2 for user 7 give
            // "... enabled=0 , extra1 = NULL , extra2 = NULL WHERE idUser = 7".
            if (userProperties.ToList().Count > 0)
            {
                foreach (var userProperty in userProperties)
                {
                    strQuery.Append(" , " + userProperty.CatalogName + " = NULL");
                }
            }

            strQuery.Append(" WHERE idUser = " + idUser + "");
            // The row count from this UPDATE becomes the method's result.
            int resultado = m_oDataProvider.ExecuteQuery(strQuery.ToString());
            // The log steps run after the user row update on the same provider; AUTHLOG rows are
            // renamed to the placeholder, while session and token rows are deleted.
            DeleteAuthLog(userName, "UserDeleted_" + id.ToString(), m_oDataProvider);
            DeletBAAssertionSessionHandlerLog(userName, m_oDataProvider);
            DeletBAOAuth2ServerTokenLog(userName, m_oDataProvider);
            // The placeholder is passed so that the attribute logs store it as the value for
            // attribute 3.
            DeleteEntityLog(idUser, "UserDeleted_" + id.ToString(), m_oDataProvider);
            return resultado;
        }
        #endregion DeletePersonalIformation

        #region Log

        /// <summary>
        /// Logs the user elimination
        /// </summary>
        /// <param name="idUser">User identifier</param>
        /// <param name="userCredential">User Credential</param>
        private void LogUserElimination(int idUser, PrireNor.Defs.ICredential userCredential)
        {
            // Builds a single attribute entry keyed by the userName attribute's name, with the
            // value "User De-identified" and length 18, and logs it as a delete of the user record
            // by the acting credential's user.
            var userEntity = PrireNor.EntityManager.CEntityManager.GetEntity(1);
            var attribUserName = PrireNor.EntityManager.CEntityManager.GetAttribute(userEntity, "userName");
            Dictionary<string, PrireNor.EntityManager.CAttribData> attribs = new Dictionary<string, PrireNor.EntityManager.CAttribData>();
            attribs.Add(attribUserName.Name, new PrireNor.EntityManager.CAttribData(userEntity.Name, userEntity.Id, 3, "User De-identified", attribUserName.AttributeType.DataType, "User De-identified".Length, attribUserName.Name, null));
            CEntityDA.LogDeleteEntityUser("", idUser, userEntity.Id, 0L,
                 userCredential.UserId, attribs);


            // Runs after the entry is logged; the provider transaction was already committed
            // before this method was called.
            CLogManager.getInstance().commitLogTransaction();
        }
        #endregion Log

        public void DeleteAuthLog(string userName, string newUserName, IDataProvider m_oDataProvider)
        {
            m_oDataProvider.AddParameter("@newUserName", EDataType.VarChar, newUserName.Length, newUserName);
            m_oDataProvider.AddParameter("@userName", EDataType.VarChar, userName.Length, userName);
            m_oDataProvider.ExecuteQuery("UPDATE AUTHLOG SET ipAddress='0.0.0.0', userName = @newUserName WHERE userName = @userName");
        }

        /// <summary>
        /// Removes every session row for the original user name.
        /// </summary>
        public void DeletBAAssertionSessionHandlerLog(string userName, IDataProvider m_oDataProvider)
        {
            m_oDataProvider.AddParameter("@userName", EDataType.VarChar, userName.Length, userName);
            m_oDataProvider.ExecuteQuery("DELETE FROM BAASSERTIONSESSIONHANDLER WHERE userName = @userName");
        }

        /// <summary>
        /// Removes every token row for the original user name.
        /// </summary>
        public void DeletBAOAuth2ServerTokenLog(string userName, IDataProvider m_oDataProvider)
        {
            m_oDataProvider.AddParameter("@userName", EDataType.VarChar, userName.Length, userName);
            m_oDataProvider.ExecuteQuery("DELETE FROM BAOAUTH2SERVERTOKEN WHERE userName = @userName");
        }

        /// <summary>
        /// Scrubs both attribute log tables for entity 1 and the given record id; userName here is
        /// the placeholder, not the original name.
        /// </summary>
        public void DeleteEntityLog(int idUser, string userName, IDataProvider m_oDataProvider)
        {
            DeleteAttibLog(idUser, userName, m_oDataProvider);
            DeleteAttibCharLog(idUser, userName, m_oDataProvider);
        }

        private void DeleteAttibLog(int idUser, string userName, IDataProvider m_oDataProvider)
        {
            // The id list is rebuilt from metadata separately for each of the two log tables.
            string userPropertiesIds = GetUserPropertiesIds();
            userPropertiesIds = userPropertiesIds.Length > 0 ? userPropertiesIds + ",2,3,42,43,44,73" : "2,3,42,43,44,73";
            // Only the first 32 characters are stored: "UserDeleted_" plus a 36-character GUID is
            // 48 characters, so the stored value is "UserDeleted_" followed by the first 20 GUID
            // characters.
            string shortUserName = userName.Length <= 32
                                       ? userName
                                       : userName.Substring(0, 32);
            // The CASE writes a fixed value for each listed id, keeps NULL for attributes 43 and
            // 44 when already NULL, and sets 73 and every custom property id to NULL; the outer IN
            // limits rows to the same list, so every updated row matches one WHEN branch.
            var strQuery = @"UPDATE ATTRIBLOG SET alNewValue = CASE WHEN  idAttrib = 2 THEN 'User Deleted' WHEN idAttrib = 3 THEN '" + shortUserName + @"' WHEN idAttrib = 42 THEN 'userdeleted@localhost' WHEN idAttrib = 43 THEN CASE WHEN alNewValue IS NULL THEN NULL ELSE 'UserDeleted' END WHEN idAttrib = 44 THEN CASE WHEN alNewValue IS NULL THEN NULL ELSE '0' END WHEN idAttrib = 73 THEN NULL WHEN idAttrib IN (" + userPropertiesIds + @") THEN NULL END  WHERE idAttribLog IN (
                SELECT ATTRIBLOG.idAttribLog
                FROM ENTITYLOG INNER JOIN ATTRIBLOG ON (ATTRIBLOG.idEntityLog = ENTITYLOG.idEntityLog) INNER JOIN ENTITY ON (ENTITY.idEnt = ENTITYLOG.idEnt) INNER JOIN ATTRIB ON (ATTRIB.idAttrib = ATTRIBLOG.idAttrib) WHERE ENTITYLOG.idSurrogateKey = @idUser AND ENTITYLOG.idEnt = 1
                 ) AND idAttrib IN (" + userPropertiesIds + ") ";

            m_oDataProvider.AddParameter("@idUser", EDataType.VarChar, 0, idUser);

            m_oDataProvider.ExecuteQuery(strQuery);
        }

        private void DeleteAttibCharLog(int idUser, string userName, IDataProvider m_oDataProvider)
        {
            string userPropertiesIds = GetUserPropertiesIds();
            userPropertiesIds = userPropertiesIds.Length > 0 ? userPropertiesIds + ",2,3,42,43,44,73" : "2,3,42,43,44,73";
            string shortUserName = userName.Length <= 32
                                       ? userName
                                       : userName.Substring(0, 32);
            // Same rewrite as DeleteAttibLog, applied to the character log table and its value
            // column.
            var strQuery = @" UPDATE ATTRIBCHARLOG SET aclNewValue = CASE WHEN  idAttrib = 2 THEN 'User Deleted' WHEN idAttrib = 3 THEN '" + shortUserName + @"' WHEN idAttrib = 42 THEN 'userdeleted@localhost' WHEN idAttrib = 43 THEN CASE WHEN aclNewValue IS NULL THEN NULL ELSE 'UserDeleted' END WHEN idAttrib = 44 THEN CASE WHEN aclNewValue IS NULL THEN NULL ELSE '0' END WHEN idAttrib = 73 THEN NULL WHEN idAttrib IN (" + userPropertiesIds + @") THEN NULL END  WHERE idAttribCharLog IN (
                SELECT ATTRIBCHARLOG.idAttribCharLog
                FROM ENTITYLOG INNER JOIN ATTRIBCHARLOG ON (ATTRIBCHARLOG.idEntityLog = ENTITYLOG.idEntityLog) INNER JOIN ENTITY ON (ENTITY.idEnt = ENTITYLOG.idEnt) INNER JOIN ATTRIB ON (ATTRIB.idAttrib = ATTRIBCHARLOG.idAttrib) WHERE ENTITYLOG.idSurrogateKey = @idUser  AND ENTITYLOG.idEnt = 1
                 ) AND idAttrib IN (" + userPropertiesIds + ") ";

            m_oDataProvider.AddParameter("@idUser", EDataType.VarChar, 0, idUser);

            m_oDataProvider.ExecuteQuery(strQuery);
        }

        #endregion DeletePersonalInformation

        #region UserAnonymize

        /// <summary>
        /// Anonymize entity log
        /// </summary>
        /// <param name="entityName">Entity name</param>
        /// <param name="attribName">Attribute name</param>
        /// <param name="surrogateKey">Surrogate key</param>
        public void AnonymizeEntityLog(string entityName, string attribName, int surrogateKey)
        {
            // Clears one attribute's logged values in both log tables for one record, matching
            // entity and attribute by name; unlike GetEntityLog there is no entType check and no
            // error when nothing matches.
            DeleteAttribLog(entityName, attribName, surrogateKey);
            DeleteAttribCharLog(entityName, attribName, surrogateKey);
        }
        #region AnonymizeEntityLog

        /// <summary>
        /// Delete attrib log
        /// </summary>
        /// <param name="entityName">Entity name</param>
        /// <param name="attribName">Attribute name</param>
        /// <param name="surrogateKey">Surrogate key</param>
        private void DeleteAttribLog(string entityName, string attribName, int surrogateKey)
        {
            // Uses its own provider and starts no transaction, so this update and the one in
            // DeleteAttribCharLog are applied independently.
            IDataProvider m_oDataProvider = GetDataprovider();
            // Sets only the logged value to NULL; the log rows and their dates remain.
            var strQuery = @"UPDATE ATTRIBLOG SET alNewValue = NULL WHERE idAttribLog IN (SELECT ATTRIBLOG.idAttribLog FROM ENTITYLOG INNER JOIN ATTRIBLOG ON (ATTRIBLOG.idEntityLog = ENTITYLOG.idEntityLog) INNER JOIN ENTITY ON (ENTITYLOG.idEnt = EnTITY.idEnt) INNER JOIN ATTRIB ON (ATTRIB.idAttrib = ATTRIBLOG.idAttrib) WHERE ENTITYLOG.idSurrogateKey = @surrogateKey AND ENTITY.entName = @entity AND ATTRIB.attribName = @attribute )";
            m_oDataProvider.AddParameter("@surrogateKey", EDataType.Int, 0, surrogateKey);
            m_oDataProvider.AddParameter("@entity", EDataType.VarChar, entityName.Length, entityName);
            m_oDataProvider.AddParameter("@attribute", EDataType.VarChar, attribName.Length, attribName);
            m_oDataProvider.ExecuteQuery(strQuery);
            DisposeDataProvider(m_oDataProvider);
        }

        /// <summary>
        /// Delete attrib char log
        /// </summary>
        /// <param name="entityName">Entity name</param>
        /// <param name="attribName">Attribute name</param>
        /// <param name="surrogateKey">Surrogate key</param>
        private void DeleteAttribCharLog(string entityName, string attribName, int surrogateKey)
        {
            // Mirrors DeleteAttribLog for the character log table, again with its own provider.
            IDataProvider m_oDataProvider = GetDataprovider();
            var strQuery = @"UPDATE ATTRIBCHARLOG SET aclNewValue = NULL WHERE idAttribCharLog IN (SELECT ATTRIBCHARLOG.idAttribCharLog FROM ENTITYLOG INNER JOIN ATTRIBCHARLOG ON (ATTRIBCHARLOG.idEntityLog = ENTITYLOG.idEntityLog) INNER JOIN ENTITY ON (ENTITYLOG.idEnt = EnTITY.idEnt) INNER JOIN ATTRIB ON (ATTRIB.idAttrib = ATTRIBCHARLOG.idAttrib) WHERE ENTITYLOG.idSurrogateKey = @surrogateKey AND ENTITY.entName = @entity AND ATTRIB.attribName = @attribute )";
            m_oDataProvider.AddParameter("@surrogateKey", EDataType.Int, 0, surrogateKey);
            m_oDataProvider.AddParameter("@entity", EDataType.VarChar, entityName.Length, entityName);
            m_oDataProvider.AddParameter("@attribute", EDataType.VarChar, attribName.Length, attribName);
            m_oDataProvider.ExecuteQuery(strQuery);
            DisposeDataProvider(m_oDataProvider);

        }
        #endregion UserAnonymize
        #endregion AnonymizeEntityLog
    }
}
