/*
 * Saves and reloads the history log of a scope's actions in the BASCOPELOG table. insertActions
 * counts the actions not yet persisted, serializeActions and getBytes write those actions into one
 * byte blob, and doInsert stores the blob as a new row with the next slOrder for the scope.
 * findHistoryLogByScope checks the global cache first. Otherwise it reads the enabled rows (for
 * case scopes only the latest one), deserializes them into one action table, marks every action
 * persisted and caches the resulting log. executeClearRemove disables the log and scope rows of a
 * scope and its direct children. File data is stored in BAFILEUPLOG or passed to an external
 * upload helper.
 */
using Prirenor.DA.Defs;
using System.Collections;
using System.IO;
using PrireNor.PAL.Util;

using PrireNor.Defs;
using System;
using System.Collections.Generic;
using System.Text;
using BAObjectOutputStream = PrireNor.PAL.BeanUtils.BAObjectOutputStream;
using PrireNor.Util;
using System.Data;
using System.Diagnostics;
using Prirenor.DA;
using Prirenor.Injection;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.BusinessEntities.Rules.Policies.Exceptions;
using PrireNor.Cache;
using PrireNor.ContentManager;
using PrireNor.PAL.Deserializer;
using System.Linq;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.PAL.historylog
{
    internal static class HistoryLogDA
    {
        #region Insert

        /// <summary>
        /// Method to save the logged actions current scope
        /// </summary>
        /// <param name="histLog"></param>
        /// <exception cref="IOException">IOException</exception>
        internal static void insertActions(long idScope, HistoryLog histLog)
        {
            try
            {
                // Removed actions are appended after the current ones, so serializeActions writes
                // them in that order and they land in the same blob.
                var allActionsOrdered = histLog.getActions();
                allActionsOrdered.AddRange(histLog.getRemovedActions());

                // The count uses the same getPersisted test that serializeActions uses to pick
                // records, so the header matches the record count. For example, with five actions
                // of which three are already persisted, the header is 2 and two records follow.
                int actionsCount = 0;
                foreach (var action in allActionsOrdered)
                {
                    if (!((ScopeAction) action).getPersisted())
                    {
                        actionsCount++;
                    }
                }

                // When every action is already persisted, no row is inserted and the cache is left
                // unchanged.
                if (actionsCount > 0)
                {
                    byte[] bytes = serializeActions(idScope, allActionsOrdered, actionsCount);
                    // The row is inserted with disabled 0, so GetHistoryLogData's disabled = 0
                    // filter returns it.
                    doInsert(idScope, 0, bytes);

                    // The earlier cache entry for the scope is removed before the current log is
                    // added, so the cache holds the log as it was just saved. The lifetime
                    // defaults to 30 minutes when HistoryLogCacheTime is unset. A value that is
                    // not numeric makes Convert.ToInt32 throw a FormatException, which the
                    // IOException handler does not catch.
                    if (CSettingsFactory.Settings["EnableHistoryLogCache"] == "1")
                    {
                        CCacheManager.GlobalCache.Remove("HIST_LOG_SCOPE", string.Format("{0}", idScope));
                        var minutosCache = CSettingsFactory.Settings["HistoryLogCacheTime"] == null
                            ? 30
                            : Convert.ToInt32(CSettingsFactory.Settings["HistoryLogCacheTime"]);
                        CCacheManager.GlobalCache.Add("HIST_LOG_SCOPE", string.Format("{0}", idScope), histLog,
                            TimeSpan.FromMinutes(minutosCache), CacheItemPriority.Normal);
                    }
                }

            }
            catch (IOException iOEx)
            {
                // Only IOException is wrapped. Database errors from doInsert's final attempt
                // propagate unchanged.
                throw new PrireNorRuntimeException(iOEx);
            }
        }

        internal class ActionComparator : IComparer<ScopeAction>
        {
            /// <summary>
            /// Orders actions by id. When ids are equal, it returns -1 only if act1 is enabled and
            /// act2 is disabled, and 1 in every other case. For example, an enabled action with id
            /// 7 sorts before a disabled one with id 7.
            /// </summary>
            public int Compare(ScopeAction act1,
                    ScopeAction act2)
            {
                int compared = act1.getId().CompareTo(act2.getId());

                if (compared == 0)
                {
                    if (act1.isDisabled() || !act2.isDisabled())
                    {
                            return 1;
                    }
                    return -1;
                }
                return compared;
            }
        }
        /// <summary>
        /// Serialize a list of actions
        /// </summary>
        /// <param name="idScope">
        /// the id of the scope in which the action was performed </param>
        /// <param name="actionsToSave">
        /// the actions to serialize </param>
        /// <param name="actionsCount">
        /// the number of actions to serialize </param>
        /// <returns> a byte array with all the bytes of all serialized actions
        /// </returns>
        /// <exception cref="IOException">
        /// IOException </exception>
        private static byte[] serializeActions(long idScope, List<IScopeAction> actionsToSave, int actionsCount)
        {
            // The stream is closed in the finally block whether serialization succeeds or throws.
            BAObjectOutputStream stream = null;
            //
            try
            {
                stream = new BAObjectOutputStream();

                // The blob starts with the record count computed by insertActions, followed by one
                // record per unpersisted action.
                stream.writeInt(actionsCount);

                // Each element is cast to ScopeAction, so an IScopeAction of another class throws
                // InvalidCastException here.
                foreach (ScopeAction action in actionsToSave)
                {

                    if (!action.getPersisted())
                    {
                        // The order of these writes is the stored record layout: type name, id,
                        // order and disabled flag, then the entity class and key, then the adhoc
                        // fields, then the attribute fields. Adding, removing or reordering a
                        // write changes what every stored blob looks like.
                        stream.writeString(action.GetType().FullName);
                        stream.writeInt(action.getId());
                        stream.writeInt(action.getOrder());
                        stream.writeBoolean(action.isDisabled());

                        var entityAction = action as EntityAction;

                        if (entityAction != null)
                        {
                            stream.writeString(entityAction.getEntityClassName());
                            stream.writeLong(entityAction.getEntityPrimaryKey());
                        }

                        // Each of the four casts writes its field only when the action is of that
                        // type. An action matching several of them writes the fields in this fixed
                        // order.
                        if (IsAdhocAction(action))
                        {
                            AdhocAttributeAction adhocAttributeAction = action as AdhocAttributeAction;
                            if (adhocAttributeAction != null) stream.writeString(adhocAttributeAction.BusinessKey);
                            SetXPathAdhocEntityAction setAdhocAction = action as SetXPathAdhocEntityAction;
                            if (setAdhocAction != null) stream.writeString(setAdhocAction.GetEntityGuid().ToString());

                            AdhocCollectionAction addAdhocAction = action as AdhocCollectionAction;
                            if (addAdhocAction != null) stream.writeBoolean(addAdhocAction.Delete);

                            DeleteAdhocFileUploadAction deleteAdhocAction = action as DeleteAdhocFileUploadAction;
                            if (deleteAdhocAction != null) stream.writeString(deleteAdhocAction.RecordId);
                        }

                        if (action is AttributeAction attributeAction)
                        {
                            getFullPath(CSettingsFactory.Settings["UploadPath"]);

                            // Values are encrypted only for entity actions whose attribute
                            // IsAttributeEncryptable accepts. Non-entity attribute actions are
                            // always written in plain form.
                            bool writeEncryptedValue = (entityAction != null) && IsAttributeEncryptable(entityAction.getEntityClassName(), attributeAction.getAttributeName());

                            stream.writeString(attributeAction.getAttributeName());

                            // Adhoc attribute actions write entity values with their attribute
                            // name through WriteAdhocEntity, and all others use WriteEntity.
                            // getBytes calls this delegate only for entity-typed values and for
                            // ArrayList items.
                            Action<BAObjectOutputStream, object> actionWriteEntity = null;
                            if (IsAdhocAction(attributeAction))
                            {
                                actionWriteEntity = (s, o) => CommonUtil.WriteAdhocEntity(s, attributeAction.getAttributeName(), o);
                            }
                            else actionWriteEntity = (s, o) => CommonUtil.WriteEntity(s, o);

                            // The old value is encrypted before serialization, so getBytes records
                            // the type name of the encrypted object rather than of the original
                            // value.
                            byte[] oldvalue = getBytes(writeEncryptedValue ? CryptographyFacadeAdapter.EncryptData(attributeAction.getOldValue()) : attributeAction.getOldValue(), actionWriteEntity);
                            stream.writeBytes(oldvalue);

                            // Special case for file uploads
                            if (entityAction != null &&
                                (entityAction.getEntityClassName().Equals("PrireNor.EntityManager.Entities.FileUploadRecord")
                                    || entityAction.getEntityClassName().Equals("PrireNor.EntityManager.Entities.LetterUploadRecord"))
                                && attributeAction.getAttributeName() != null
                                && attributeAction.getAttributeName().Equals("data"))
                            {
                                if (attributeAction.getNewValue() != null)
                                {
                                    saveFileUpload(idScope, entityAction, attributeAction);
                                }
                            }
                            else
                            {
                                byte[] newvalue = getBytes(writeEncryptedValue ? CryptographyFacadeAdapter.EncryptData(attributeAction.getNewValue()) : attributeAction.getNewValue(), actionWriteEntity);
                                stream.writeBytes(newvalue);
                            }

                            // These fields follow the two values in the record, one block for each
                            // matching action type.
                            var addRelationAction = action as AddRelationAction;
                            if (addRelationAction != null)
                            {
                                stream.writeLong(addRelationAction.getEntityPkAdded());
                            }

                            var deleteRelationAction = action as DeleteRelationAction;
                            if (deleteRelationAction != null)
                            {
                                stream.writeBoolean(deleteRelationAction.getDeleteEntity());
                                stream.writeLong(deleteRelationAction.getEntityPkDeleted());
                            }

                            var attachCollectionItemAction = action as AttachCollectionItemAction;
                            if (attachCollectionItemAction != null)
                            {
                                stream.writeLong(attachCollectionItemAction.getEntityPkAdded());
                            }

                            var deleteFileUploadAction = action as DeleteFileUploadAction;
                            if (deleteFileUploadAction != null)
                            {
                                stream.writeInt(deleteFileUploadAction.getIdAttrib());
                                stream.writeString(deleteFileUploadAction.getFileName());
                            }

                            var deleteImageAction = action as DeleteImageAction;
                            if (deleteImageAction != null)
                            {
                                stream.writeInt(deleteImageAction.GetIdAttrib());
                                stream.writeString(deleteImageAction.GetFileName());
                            }
                        }
                        // Marking the action persisted keeps a later insertActions call from
                        // writing it into a second blob.
                        action.setPersisted(true);
                    }
                }

                stream.flush();
                return stream.toByteArray();
            }
            finally
            {
                if (stream != null)
                {
                    stream.close();
                }
            }

        }

        private static bool IsAdhocAction(ScopeAction attributeAction)
        {
            // The is test also accepts subclasses of AdhocAttributeAction.
            return (attributeAction is AdhocAttributeAction);
        }

        private static string getFullPath(string sUploadPath)
        {
            // A null or empty path is returned unchanged. Otherwise one separator is appended if
            // the last character is not one, so on a platform whose separator is '\', "data"
            // becomes "data\" and "data\" stays as it is.
            if (!string.IsNullOrEmpty(sUploadPath))
            {
                // Add a slash if path doesn't have one
                if (sUploadPath.Substring(sUploadPath.Length - 1) != System.IO.Path.DirectorySeparatorChar.ToString())
                {
                    sUploadPath += System.IO.Path.DirectorySeparatorChar.ToString();
                }
            }

            return sUploadPath;

        }

        private static bool IsAttributeEncryptable(string entityClassName, string attributeName)
        {
            // Only the last dot-separated segment is compared and passed on, so
            // "PrireNor.EntityManager.Entities.FileUploadRecord" becomes "FileUploadRecord".
            string entityName = entityClassName.Split('.').Last();

            // Avoid file uploads, which are not supported yet
            if (entityName == "ECMFileUploadRecord" || entityName == "FileUploadRecord" || entityName == "LetterUploadRecord")
            {
                // Upload record entities return false without loading the entity-manager assembly.
                return false;
            }

            return CEntityManagerAdapter.IsEntityAttributeEncrypted(entityName, attributeName);
        }

        /// <summary>
        /// Method to do the insert on the database
        /// </summary>
        /// <param name="idScope">idScope</param>
        /// <param name="disabled">disabled</param>
        /// <param name="histLogValue">histLogValue</param>
        private static void doInsert(long idScope, int disabled, byte[] histLogValue)
        {
            bool insertSucceded = false;
            int attempts = 0;
            // A failed insert is tried again, up to three attempts in all; the exception of the
            // last attempt is passed on to the caller.
            while (!insertSucceded)
            {
                try
                {
                    // Every attempt creates its own provider, reads a fresh slOrder and generates
                    // a new key.
                    var databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                    int slOrder = 0;

                    databaseProvider.AddParameter("@idScope", EDataType.BigInt, 8, idScope);
                    var obj = databaseProvider.RunQueryScalar("select max(slOrder) from bascopelog " + databaseProvider.DatabaseProperties.SelectWithNoLock + " where idScope = @idScope");

                    // With no log rows for the scope, max returns DBNull and slOrder stays 0, so
                    // the first row gets slOrder 1. If the current maximum is 4, the new row gets
                    // 5.
                    if (obj != DBNull.Value)
                    {
                        slOrder = Convert.ToInt32(obj);
                    }

                    var sql = new StringBuilder();
                    // The version is fixed at 5, and findHistoryLogByScope passes it to the
                    // deserializer when the row is read back.
                    sql.Append("INSERT INTO BASCOPELOG (id, idScope, disabled, historyLog, version, slOrder) " + "VALUES (?, ?, ?, ?, 5, ?)");

                    long idLog = BAKeyGenerator.getKey("BASCOPELOG");

                    databaseProvider.AddParameter("id", EDataType.BigInt, 8, idLog);
                    databaseProvider.AddParameter("idScope", EDataType.BigInt, 8, idScope);
                    databaseProvider.AddParameter("disabled", EDataType.Int, 0, disabled);
                    databaseProvider.AddParameter("historyLog", EDataType.Image, histLogValue.Length, histLogValue);
                    databaseProvider.AddParameter("slOrder", EDataType.Int, 0, slOrder + 1);

                    databaseProvider.ExecuteQuery(sql.ToString());
                    insertSucceded = true;
                }
                catch (Exception)
                {
                    // attempts counts failures, and the third failure is rethrown with throw;,
                    // which keeps its original stack trace.
                    if (++attempts == 3)
                    {
                        throw;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Method to do check the IdScope is in BA_Scope table
        /// </summary>
        /// <param name="scopes">
        /// The list values of the IdScopes
        /// </param>
        /// <returns>
        /// Integer with the values that exist yet in BAScope table.
        /// </returns>
        public static int existInBascope(List<long> scopes)
        {
            var databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            // The ids are joined with commas, so [3, 8, 12] becomes "3,8,12" inside the IN list.
            System.String scopesChain = "";

            for (int i = 0; i < scopes.Count; i++)
            {
                scopesChain += scopes[i];
                if (i != scopes.Count - 1)
                {
                    scopesChain+= ",";
                }
            }
            var cursor = databaseProvider.RunQueryScalar(" select count(1) from bascope where idScope  in ( "+ scopesChain +" )");

            // Returns -1 only when the scalar result is null, and otherwise the count of matching
            // BASCOPE rows.
            return cursor == null ? -1 : int.Parse(cursor.ToString());
        }

        /// <summary>
        /// Serialize an object into an array of bytes. If the object is an array
        /// or a BeanMap or a java.util.Map a special serialization is done (for
        /// arrays and maps avoid problems with entities serialization, for BeanMap
        /// allow transmission between java and .net). Otherwise, the object is
        /// serialized normally. </summary>
        /// <param name="obj">      object to serialize </param>
        /// <param name="actionWriteEntity"> the action used to write entities </param>
        /// <returns> the array of bytes that represents the object </returns>
        /// <exception cref="IOException">
        ///             IOException </exception>
        private static byte[] getBytes(object obj, Action<BAObjectOutputStream, object> actionWriteEntity)
        {
            // A null value yields null and writes nothing, not even a type name.
            if (obj == null)
            {
                return null;
            }
            BAObjectOutputStream objectStream = null;
            //
            try
            {
                objectStream = new BAObjectOutputStream();

                string objClass = null;
                // We need to store also enums but users in Java wont recognize enum types so we're working with a workaround
                objClass = obj.GetType().FullName;
                // Enum type names get ", " and the assembly name appended. For example, enum
                // A.B.Color in assembly X is written as "A.B.Color, X".
                if (obj is System.Enum)
                    objClass = obj.GetType().FullName + ", " + obj.GetType().Assembly.GetName().Name;

                objectStream.writeString(objClass);
                // The branches are tried in this order: entity types recognised by type name,
                // ArrayList, ECMFileUploadMetadata, IDictionary, enum, and finally general object
                // serialization. A value matching an earlier branch never reaches a later one.
                if (objClass.StartsWith("PrireNor.EntityManager.Entities") || objClass.EndsWith("GenericBaseEntity") || objClass.EndsWith("GenericFileUploadRecord"))
                {
                    actionWriteEntity.Invoke(objectStream, obj); 
                }

                else if (obj is ArrayList)
                {
                    ArrayList list = obj as ArrayList;
                    // The count is written first, then each item through the entity delegate,
                    // whatever the item's type.
                    objectStream.writeInt(list.Count); 
                    foreach (object item in list)
                    {
                        actionWriteEntity.Invoke(objectStream, item);
                    }
                }
                else if (obj is ECMFileUploadMetadata)
                {
                    ECMFileUploadMetadata metadata = (ECMFileUploadMetadata)obj;
                    objectStream.writeString(metadata.getMetadataId());
                    objectStream.writeString(metadata.getXpath());
                    // A null metadata value is written as a null string, so the three-string
                    // layout stays the same.
                    if(metadata.getValue() != null)
                        objectStream.writeString(metadata.getValue().ToString());
                    else
                        objectStream.writeString(null);
                }
                else if (obj is IDictionary)
                {
                    // The dictionary type must have two generic arguments, the key and value
                    // types. Their full names are written before the entry count.
                    Type[] types = obj.GetType().GetGenericArguments();
                    string typeName = types[0].FullName;
                    objectStream.writeString(typeName);
                    string valueType = types[1].FullName;
                    objectStream.writeString(valueType);
                    IDictionary dictionary = obj as IDictionary;
                    objectStream.writeInt(dictionary.Count);
                    IDictionaryEnumerator enumerator = dictionary.GetEnumerator();
                    while (enumerator.MoveNext())
                    {

                        DictionaryEntry item = (DictionaryEntry)enumerator.Current;
                        // Keys and values are serialized recursively into nested byte arrays, so
                        // they may themselves be entities, lists or dictionaries.
                        byte[] keyValue = getBytes(item.Key, actionWriteEntity);
                        objectStream.writeBytes(keyValue);
                        byte[] value = getBytes(item.Value, actionWriteEntity);
                        objectStream.writeBytes(value);
                    }
                }
                else if (obj is System.Enum)
                {
                    objectStream.writeString(obj.ToString());
                }
                else
                {
                    if (obj.GetType().FullName == "java.util.Date")
                    {
                        // A value whose type name is java.util.Date is rejected with an
                        // ApplicationException.
                        throw new System.ApplicationException("Illegal type. java.util.Date is not supported.");
                    }
                    // Other values are passed through CommonUtil.Java2Net before the generic
                    // writeObject call.
                    obj = CommonUtil.Java2Net(obj);
                    objectStream.writeObject(obj);
                }

                objectStream.flush();
                return objectStream.toByteArray();
            }
            finally
            {
                if (objectStream != null)
                {
                    objectStream.close();
                }
            }
        }

        /// <summary>
        /// This method was introduced to solve the issue
        /// MP-9.019-000021: generation of scopes where the ScopeWrapper is not
        /// created due to the existence of layers on composite scopes during the
        /// deserialization process. Please note as well that this is not a real
        /// solution for the problem of missing ScopeWrappers but should prevent the
        /// problem of NullPointerExceptions.
        /// </summary>
        internal static void clearHistoryLog(long idScope)
        {
            // Like removeHistoryLog, this only disables rows through executeClearRemove and
            // deletes nothing.
            executeClearRemove(idScope);
        }

        /// <summary>
        /// Method to remove a scope
        /// </summary>
        /// <param name="histLog">The HistoryLog</param>
        internal static void removeHistoryLog(HistoryLog histLog)
        {
            executeClearRemove(histLog.getIdScope());
        }

        /// <summary>
        /// Method to Clear or Delete a defined idScope as unit of work
        /// </summary>
        /// <param name="idScope">The id of the scope to clear or delete</param>
        private static void executeClearRemove(long idScope)
        {
            using(var databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                StringBuilder query = new StringBuilder("SELECT COUNT(*) FROM BASCOPE WHERE idParentScope = @idScope");
                databaseProvider.AddParameter("@idScope", EDataType.BigInt, 8, idScope);
                // Counts the direct child scopes. When the count is 0, the two statements that act
                // on child scopes are skipped.
                int numParentScopes = Convert.ToInt32(databaseProvider.RunQueryScalar(query.ToString()));

                query = new StringBuilder("UPDATE BASCOPELOG " + databaseProvider.DatabaseProperties.UpdateWithRowLock + " ");

                // Disables every log row of the scope, so GetHistoryLogData and
                // GetHistoryLogDataForCaseScope no longer return them.
                query.Append(" SET disabled = 1 WHERE idScope = @idScope");
                databaseProvider.AddParameter("@idScope", EDataType.BigInt, 8, idScope);
                databaseProvider.ExecuteQuery(query.ToString());

                if (numParentScopes > 0)
                {
                    query = new StringBuilder("UPDATE BASCOPELOG " + databaseProvider.DatabaseProperties.UpdateWithRowLock + " ");

                    // Reaches only direct children through idParentScope. Grandchild scopes are
                    // not disabled.
                    query.Append(" SET disabled = 1 WHERE idScope IN (SELECT idScope FROM BASCOPE ");
                    query.Append(databaseProvider.DatabaseProperties.SelectWithNoLock);
                    query.Append(" WHERE idParentScope = @idScope)");

                    databaseProvider.AddParameter("@idScope", EDataType.BigInt, 8, idScope);
                    databaseProvider.ExecuteQuery(query.ToString());
                }

                query = new StringBuilder("UPDATE BASCOPE " + databaseProvider.DatabaseProperties.UpdateWithRowLock + " ");
                query.Append(" SET DISABLED = 1 ");
                // The scope row itself is disabled only when speScopeType is 1 or 2. Its log rows
                // were disabled above whatever its type.
                query.Append("WHERE (speScopeType in (1,2) AND idScope = @idScope)");

                databaseProvider.AddParameter("@idScope", EDataType.BigInt, 8, idScope);
                databaseProvider.ExecuteQuery(query.ToString());

                if (numParentScopes > 0)
                {
                    query = new StringBuilder("UPDATE BASCOPE " + databaseProvider.DatabaseProperties.UpdateWithRowLock + " ");
                    query.Append(" SET DISABLED = 1 ");
                    // Disables the direct child scope rows whatever their type.
                    query.Append("WHERE idParentScope = @idScope AND idParentScope IS NOT NULL");

                    databaseProvider.AddParameter("@idScope", EDataType.BigInt, 8, idScope);
                    databaseProvider.ExecuteQuery(query.ToString());
                }
            }
        }

        /// <summary>
        /// Method to find the HistoryLog
        /// </summary>
        /// <param name="idScope">Scope Id</param>
        /// <returns>The HistoryLog</returns>
        internal static HistoryLog findHistoryLogByScope(long idScope, EScopeType scopeType)
        {
            // With the setting absent or false, case scopes read only their latest log row.
            // Setting it to true makes case scopes read all rows like every other scope type.
            if (!CSettingsFactory.GetBoolean("PERF_DISABLE_CASESCOPE_OPTIMIZATION", false))
            {
                if (scopeType == EScopeType.CASE)
                {
                    return findHistoryLogByScope(idScope, scopeType, GetHistoryLogDataForCaseScope);
                }
                else return findHistoryLogByScope(idScope, scopeType, GetHistoryLogData);
            }
            else return findHistoryLogByScope(idScope, scopeType, GetHistoryLogData);
        }

        private static DataTable GetHistoryLogData(long idScope)
        {
            using(var databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                var query = new StringBuilder();
                query.Append("SELECT * FROM BASCOPELOG ");
                query.Append(databaseProvider.DatabaseProperties.SelectWithNoLock);
                // All enabled rows of the scope are read in ascending slOrder, so actions
                // deserialized from later rows are applied after those from earlier rows.
                query.Append(" WHERE idScope = @idScope and disabled = 0 order by slOrder ASC");

                databaseProvider.AddParameter("idScope", EDataType.BigInt, 8, idScope);
                DataSet dsLog = databaseProvider.RunQuery(query.ToString(), "BASCOPELOG");
                DataTable dtLog = dsLog.Tables[0];
                // An empty result returns null, not an empty table.
                if (dtLog.Rows.Count == 0)
                {
                    return null;
                }

                return dtLog;
            }
        }

        private static DataTable GetHistoryLogDataForCaseScope(long idScope)
        {
            using(var databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string sQuery;
                // Both branches select only the enabled row with the highest slOrder: TOP 1 with
                // NOLOCK on SQL Server, and a ROWNUM subquery on other providers.
                if (databaseProvider.ProviderType == EProviderType.SqlServer)
                {
                    sQuery = "SELECT TOP 1  * FROM BASCOPELOG WITH (NOLOCK) WHERE idScope = @idScope AND " /*WITH (READUNCOMMITTED)) is the same as WITH (NOLOCK)*/
                    + "disabled = 0 ORDER BY slOrder DESC";
                }
                else
                {
                    sQuery = "SELECT * FROM (SELECT * FROM BASCOPELOG WHERE idScope = @idScope AND disabled = 0 "
                    + "ORDER BY slOrder DESC) WHERE ROWNUM <= 1";
                }

                databaseProvider.AddParameter("idScope", EDataType.BigInt, 8, idScope);
                DataSet dsLog = databaseProvider.RunQuery(sQuery, "BASCOPELOG");
                DataTable dtLog = dsLog.Tables[0];
                if (dtLog.Rows.Count == 0)
                {
                    return null;
                }

                return dtLog;
            }
        }

        private static HistoryLog findHistoryLogByScope(long idScope, EScopeType scopeType, Func<long, DataTable> getHistoryLogData)
        {
            try
            {
                var log2 =
                    (HistoryLog)
                        CCacheManager.GlobalCache.GetData("HIST_LOG_SCOPE", string.Format("{0}", idScope));

                // A cached log is returned as the same object that was stored, without reading the
                // database.
                if (log2 != null) return log2;
                var log = new HistoryLog(idScope, scopeType);

                DataTable dtLog = getHistoryLogData(idScope);
                if (dtLog == null)
                {
                    // With no enabled rows, null is returned and nothing is cached.
                    return null;
                }

                // Actions from every row are collected into one table, and each row's version is
                // passed to the deserializer with its blob. Blobs of length 0 are skipped.
                var actions = new LinkedHashtable<IScopeAction>();
                foreach (DataRow drLog in dtLog.Rows)
                {
                    byte[] historyLog = (byte[])drLog["historyLog"];
                    if (historyLog.Length != 0)
                    {
                        int version = Convert.ToInt32(drLog["version"]);
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IActionDeserializerFacade>.Service
                            .DeserializeActions(historyLog, version, actions);
                    }
                }

                foreach (var act in actions.Values)
                {
                    if (act != null)
                    {
                        log.add(act);
                        // Loaded actions are marked persisted, so a later insertActions writes
                        // only actions added after this load.
                        act.setPersisted(true);
                    }
                }
                // Caching uses the same region, key and lifetime rules as insertActions.
                if (CSettingsFactory.Settings["EnableHistoryLogCache"] == "1")
                {
                    var minutosCache = CSettingsFactory.Settings["HistoryLogCacheTime"] == null
                        ? 30
                        : Convert.ToInt32(CSettingsFactory.Settings["HistoryLogCacheTime"]);
                    CCacheManager.GlobalCache.Add("HIST_LOG_SCOPE", string.Format("{0}", idScope), log,
                        TimeSpan.FromMinutes(minutosCache), CacheItemPriority.Normal);
                }

                return log;
            }
            catch (PrireNorRuntimeException bzExpos) when (bzExpos?.InnerException is CEntityManagerException)
            {
                var exxx = bzExpos.InnerException as CEntityManagerException;
                if (PoliciesBaseApplicationException.ENumberError.SetupFileLoadError.Equals((PoliciesBaseApplicationException.ENumberError)exxx.codError))
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(exxx.Message, EventLogEntryType.Warning);
                }
                else
                {
                    throw bzExpos;
                }
            }
            catch (IOException iOEx)
            {
                throw new PrireNorRuntimeException(iOEx);
            }
            return null;
        }

        /// <summary>
        /// Method to create a FileUpload Log
        /// </summary>
        /// <param name="idScope">
        ///            the scope of the file upload </param>
        /// <param name="idFileUpload">
        ///            the id of the file upload to be stored </param>
        /// <param name="data">
        ///            the actual data of the file </param>
        /// <exception cref="PrireNorRuntimeException">
        ///             where a problem occures </exception>
        internal static void createFileUploadLog(long idScope, long idFileUpload, sbyte[] data)
        {
            var databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            // Convert the sbyte[] into byte[]
            byte[] buffer = new byte[data.Length];
            // The bytes are copied bit for bit, so sbyte -1 becomes byte 255.
            Buffer.BlockCopy(data, 0, buffer, 0, data.Length);

            // Try to update first
            var query = new StringBuilder();
            query.Append("UPDATE BAFILEUPLOG ");
            query.Append(" SET FULLOG = ?, FULDISABLED = 0 WHERE IDFILEUPLOAD = ?");

            databaseProvider.AddParameter("FULLOG", EDataType.Image, buffer.Length, buffer);
            databaseProvider.AddParameter("IDFILEUPLOAD", EDataType.BigInt, 8, idFileUpload);
            // An existing row for the upload has its data replaced and is re-enabled. An insert
            // runs only when the update matched no row.
            int rows = databaseProvider.ExecuteQuery(query.ToString());
            if (rows == 0)
            {
                // Insert a new file upload
                query = new StringBuilder();
                query.Append("INSERT INTO BAFILEUPLOG (IDBAFILEUPLOG, IDFILEUPLOAD, FULLOG, FULDISABLED, FULIDSCOPE) ");
                query.Append("VALUES (?, ?, ?, 0, ?)");
                // A new key is generated only on the insert path.
                long idFileUploadLog = Convert.ToInt64(BAKeyGenerator.getKey("BAFILEUPLOG"));

                databaseProvider.AddParameter("IDBAFILEUPLOG", EDataType.BigInt, 8, idFileUploadLog);
                databaseProvider.AddParameter("IDFILEUPLOAD", EDataType.BigInt, 8, idFileUpload);
                databaseProvider.AddParameter("FULLOG", EDataType.Image, buffer.Length, buffer);
                databaseProvider.AddParameter("FULIDSCOPE", EDataType.BigInt, 8, idScope);
                databaseProvider.ExecuteQuery(query.ToString());
            }
        }

        /// <summary>
        /// Method to find the FileUploedLog
        /// </summary>
        /// <param name="fileRecord">the fileRecord</param>
        /// <returns>the stored file data</returns>
        internal static sbyte[] findFileUploadLog(IFileUploadRecord fileRecord)
        {
            using(var databaseProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string query = "SELECT FULLOG FROM BAFILEUPLOG WHERE IDFILEUPLOAD = ?";
                databaseProvider.AddParameter("IDFILEUPLOAD", EDataType.BigInt, 8, fileRecord.getId());
                using(var table = databaseProvider.RunQuery(query, "BAFILEUPLOG").Tables["BAFILEUPLOG"])
                {
                    IEnumerator rowsF = table.Rows.GetEnumerator();
                    // Only the first matching row is read. As a side effect, the record's
                    // DataSource is set to Database when a row is found.
                    if (rowsF.MoveNext())
                    {
                        DataRow definition = (DataRow)rowsF.Current;
                        byte[] buffer = (byte[])definition["FULLOG"];
                        // Convert the byte[] into sbyte[]
                        sbyte[] data = new sbyte[buffer.Length];
                        Buffer.BlockCopy(buffer, 0, data, 0, buffer.Length);
                        fileRecord.DataSource = PrireNor.PAL.StorageSource.Database;
                        return data;
                    }
                }
            }
            // Null is returned when no log row exists for the upload.
            return null;
        }

        private static void saveFileUpload(long idScope, EntityAction entityAction,
            AttributeAction attributeAction)
        {
            long entityId = entityAction.getEntityPrimaryKey();

            // Save the file to an external source and return the new location
            sbyte[] data = (sbyte[])attributeAction.getNewValue();
            UploadHelperFactory.GetUploadInstance().CreateUpload(idScope, entityId, data);
        }
    }
}
