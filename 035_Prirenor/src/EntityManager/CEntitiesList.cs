using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using Prirenor.Interfaces.Entities;
using Prirenor.Trace;
using Prirenor.BusinessEntities.Entities;
using Prirenor.DA;
using Prirenor.UtilCommon;
using PrireNor.Defs;
using LanguageExt;
using static LanguageExt.Prelude;


namespace PrireNor.EntityManager
{
    /// <summary>
    /// Keeps the surrogate keys of the entities linked to one fact and loads each entity on first
    /// access, caching it by its typed key. The datatable of keys must have a primary key, because
    /// Rows.Contains and Rows.Find are used on it.
    /// </summary>
    public class CEntitiesList
    {
        private object _enumeratorGenerationLock = new object();

        // fact to which the list is attached
        private CFact m_oFact;

        // internal list of IDs as datatable
        private DataTable m_dtEntitiesIDs;

        //Entities by Ids
        HashMap<object, CEntity> _entitiesByIds;

        // internal list of entities as datatable
        private DataTable m_dtEntities;

        // last filter criteria
        private string m_sFilterAttrib;
        private int m_idFilterAttrib;
        private object m_oFilterValue;
        private string m_sFilterText;
        private string m_sOrderAttrib;
        private int m_idOrderAttrib;
	    private bool m_valuesFilled;

        /// <summary>
        /// Both arguments are required; a null fact or a null key table throws right away, so every
        /// later member can rely on m_oFact and m_dtEntitiesIDs being set.
        /// </summary>
        public CEntitiesList(CFact oFact, DataTable dtEntitiesIDs)
        {
            // validate fact exists
            if (oFact != null)
            {
                m_oFact = oFact;
            }
            else
            {
                // Throw exception, Fact is invalid
				throw new CEntityManagerException(BaseApplicationException.ENumberError.ListFactInvalid, 
					Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_InvalidFact", "CEntitiesList - Fact object invalid."));
            }
            // validate datatable of IDs
            if (dtEntitiesIDs !=  null)
            {
                m_dtEntitiesIDs = dtEntitiesIDs;
            }
            else
            {
                // Throw exception, Datatable of IDs is invalid
				throw new CEntityManagerException(BaseApplicationException.ENumberError.ListIDsInvalid, 
					Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_IdsInvalid", "CEntitiesList - Entities IDs datatable invalid."));
            }
            // initialize last filter criteria
            m_sFilterAttrib = m_sFilterText = m_sOrderAttrib = string.Empty;
            // -1 and empty strings mark "no filter", which matches the default GetDataTable call,
            // so VerifyFilter sees no change on that first call; m_dtEntities being null is what
            // still forces the first load.
            m_idFilterAttrib = m_idOrderAttrib = -1;			
			this.m_valuesFilled = false;
            this._entitiesByIds = new HashMap<object, CEntity>();
        }

        /// <summary>
        /// Keys are converted to the right entity's surrogate key type before lookup, so a string
        /// "5" and an int 5 reach the same row when the key type is numeric.
        /// </summary>
        public CEntity this[object oKey]
        {
            get
            {
                // validate fact has been set
                if (m_oFact != null)
                {
                    // get typed key value
                    object oTypedKey = GetTypedKey(oKey);
                    // verify entity exists
                    if (m_dtEntitiesIDs.Rows.Contains(oTypedKey))
                    {
                        // resolve based on entity's type
                        if (!_entitiesByIds.ContainsKey(oTypedKey))
                        {
                            // The entity is loaded only the first time its key is read; later
                            // reads come from the cache.
                            CEntity entity = CEntityManager.GetEntity(m_oFact.IdRightEntity, oTypedKey);
                            // HashMap is immutable, so AddOrUpdate returns a new map that must be
                            // assigned back, or the cached entity is lost.
                            _entitiesByIds = _entitiesByIds.AddOrUpdate(oTypedKey, entity);
                        }

                        return _entitiesByIds[oTypedKey];
                    }
                    else
                    {
                        throw new CEntityManagerException(BaseApplicationException.ENumberError.ListEntityNotFoundInList, Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_NotFoundList", "CEntitiesList - Entity not found in internal list."));
                    }
                }
                else
                {
                    // This branch runs only when m_oFact is null, which the constructor already
                    // prevents.
                    if (!_entitiesByIds.ContainsKey(oKey))
                        return _entitiesByIds[oKey];
                    else
                    {
                        // Throw exception, No entity loaded
                        throw new CEntityManagerException(BaseApplicationException.ENumberError.ListEntityNotSet, Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_NotFound", "CEntitiesList - Entity not found."));
                    }
                }
            }
        }

        /// <summary>
        /// The index follows the row order of the key table, so it runs from 0 to Count - 1;
        /// anything outside that range throws.
        /// </summary>
        public CEntity GetByIndex(int index)
        {
            // validate fact has been set
            if (m_oFact != null)
            {
                // verify entity exists
                if (index >= 0 && index <= m_dtEntitiesIDs.Rows.Count - 1)
                {
                    // Column 0 of the key table holds the surrogate key.
                    object oTypedKey = GetTypedKey(m_dtEntitiesIDs.Rows[index][0]);
                    if (!_entitiesByIds.ContainsKey(oTypedKey))
                    {
                        CEntity entity = CEntityManager.GetEntity(m_oFact.IdRightEntity, oTypedKey);
                        _entitiesByIds = _entitiesByIds.AddOrUpdate(oTypedKey, entity);
                    }
                    return _entitiesByIds[oTypedKey];
                }
                else
                {
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ListEntityNotFoundInList,
                        Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_NotFoundList", "CEntitiesList - Entity not found in internal list."));
                }
            }
            else
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ListNotSet,
                    Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_NotSet", "CEntitiesList - Entity list not set."));
            }

        }

        public object GetDataTableObj()
        {
            return GetDataTable();
        }

        /// <summary>
        /// Default (not filtered) GetDataTable method
        /// </summary>
        public DataTable GetDataTable()
        {
            return InternalGetDataTable(string.Empty, -1, null, string.Empty, string.Empty, -1, false);
        }

        /// <summary>
        /// Default (not filtered) GetDataTable method
        /// </summary>
        public DataTable GetDataTable(bool bFillSchema)
        {
            return InternalGetDataTable(string.Empty, -1, null, string.Empty, string.Empty, -1, bFillSchema);
        }

        /// <summary>
        /// GetDataTable with filter by attribute Name
        /// </summary>
        /// <param name="sFilterAttrib">Filter's Attribute Name</param>
        /// <param name="oFilterValue">Filter's Value</param>
        /// <param name="bFillSchema">true - fill Schema</param>
        public DataTable GetDataTable(string sFilterAttrib, object oFilterValue, bool bFillSchema)
        {
            return InternalGetDataTable(sFilterAttrib, -1, oFilterValue, string.Empty, string.Empty, -1, bFillSchema);
        }

        /// <summary>
        /// GetDataTable with filter by attribute ID
        /// </summary>
        /// <param name="idFilterAttrib">Filter's Attribute ID</param>
        /// <param name="oFilterValue">Filter's Value</param>
        /// <param name="bFillSchema">true - fill Schema</param>
        public DataTable GetDataTable(int idFilterAttrib, object oFilterValue, bool bFillSchema)
        {
            return InternalGetDataTable(string.Empty, idFilterAttrib, oFilterValue, string.Empty, string.Empty, -1, bFillSchema);
        }

        /// <summary>
        /// GetDataTable with filter by general criteria
        /// </summary>
        /// <param name="sFilterText">Filter's text</param>
        /// <param name="bFillSchema">true - fill Schema</param>
        public DataTable GetDataTable(string sFilterText, bool bFillSchema)
        {
            return InternalGetDataTable(string.Empty, -1, null, sFilterText, string.Empty, -1, bFillSchema);
        }

        /// <summary>
        /// GetDataTable with filter by attribute Name and ordered by attribute Name
        /// </summary>
        /// <param name="sFilterAttrib">Filter's Attribute Name</param>
        /// <param name="oFilterValue">Filter's Value</param>
        /// <param name="sFilterText">Filter's text</param>
        /// <param name="sOrderAttrib">Order's Attribute Name</param>
        /// <param name="bFillSchema">true - fill Schema</param>
        public DataTable GetDataTable(string sFilterAttrib, object oFilterValue, string sFilterText, string sOrderAttrib, bool bFillSchema)
        {
            return InternalGetDataTable(sFilterAttrib, -1, oFilterValue, sFilterText, sOrderAttrib, -1, bFillSchema);
        }

        /// <summary>
        /// GetDataTable with filter by attribute ID and ordered by attribute ID
        /// </summary>
        /// <param name="idFilterAttrib">Filter's Attribute ID</param>
        /// <param name="oFilterValue">Filter's Value</param>
        /// <param name="sFilterText">Filter's text</param>
        /// <param name="idOrderAttrib">Order's Attribute ID</param>
        /// <param name="bFillSchema">true - fill Schema</param>
        public DataTable GetDataTable(int idFilterAttrib, object oFilterValue, string sFilterText, int idOrderAttrib, bool bFillSchema)
        {
            return InternalGetDataTable(string.Empty, idFilterAttrib, oFilterValue, sFilterText, string.Empty, idOrderAttrib, bFillSchema);
        }

        /// <summary>
        /// Add an entity with specified key value to the list
        /// </summary>
        /// <remarks>Valid only over multiple facts</remarks>
        /// <param name="oNewEntityKeyValue">Value for the entity's surrogate key</param>
        /// <returns>True if add succeeds</returns>
        public bool Add(object oNewEntityKeyValue)
        {
            return Add(oNewEntityKeyValue, -1);
        }

        /// <summary>
        /// Add an entity with specified key value to the list, with an specific user
        /// </summary>
        /// <remarks>Valid only over multiple facts</remarks>
        /// <param name="oNewEntityKeyValue">Value for the entity's surrogate key</param>
        /// <param name="idUser">Executor user's ID, use -1 for a non-user-related call</param>
        /// <returns>True if add succeeds</returns>
        public bool Add(object oNewEntityKeyValue, int idUser)
        {
            // The entity is disposed only when it was not stored in the cache by Add.
            CEntity oNewEntity = CEntityManager.GetEntity(m_oFact.RightEntity.Id, oNewEntityKeyValue);
            bool bExists = Add(oNewEntity, idUser);
            if (!bExists)
            {
                oNewEntity.Dispose();
            }
            return bExists;
        }

        /// <summary>
        /// Adds an entity to the list
        /// </summary>
        /// <remarks>Valid only over multiple facts</remarks>
        /// <param name="oNewEntity">Entity to add</param>
        /// <returns>True if add succeeds</returns>
        public bool Add(CEntity oNewEntity)
        {
            return Add(oNewEntity, -1);
        }

        /// <summary>
        /// Adds an entity to the list
        /// </summary>
        /// <remarks>Valid only over multiple facts</remarks>
        /// <param name="oNewEntity">Entity to add</param>
        /// <param name="idUser">Executor user's ID, use -1 for a non-user-related call</param>
        /// <returns>True if add succeeds</returns>
        public bool Add(CEntity oNewEntity, int idUser)
        {
            // validate fact has been set
            if (m_oFact != null)
            {
                // validate fact is multiple
                if (m_oFact.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Multiple)
                {
                    // Throw exception, Can't add/delete to/from a list belonging to a single-multiple fact
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ListNotEditable,
                        Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_AddDelForbidden", "CEntitiesList - Adding to or deleting entities from a single-multiple fact is forbidden."));
                }
                // validate new entity exists
                if (oNewEntity.Id == m_oFact.IdRightEntity && oNewEntity.SurrogateKeyValue !=  null)
                {
                    // validate new entity does not exist in the list
                    if (!Exists(oNewEntity.SurrogateKeyValue))
                    {
                        // add to the list on the database
                        m_oFact.AddEntityToTable(oNewEntity.SurrogateKeyValue, idUser);
                        // add to the datatable of IDs
                        m_dtEntitiesIDs.Rows.Add(new object[] { oNewEntity.SurrogateKeyValue });
                        // add to the datatable of entities (only if required, so we don't duplicate information)
                        if (m_dtEntities != null)
                        {
                            // get datarow of the new item being added, we need an empty representation of the column w/out foreign key columns
                            DataRow oNewEntityRow = oNewEntity.GetDataTable().Rows[0];
                            // The new row is built column by column from the list's own schema,
                            // because the entity's table may hold columns the list table lacks.
                            DataRow oListEntityRow = m_dtEntities.NewRow();
                            foreach (DataColumn dc in m_dtEntities.Columns)
                            {
                                // The key column is compared without regard to case, since the
                                // column name and SurrogateKey may differ in casing.
                                if (dc.ColumnName.ToUpper() == oNewEntity.SurrogateKey.ToUpper())
                                {
                                    oListEntityRow[dc.ColumnName] = oNewEntity.SurrogateKeyValue;
                                }
                                else
                                {
                                    oListEntityRow[dc.ColumnName] = oNewEntityRow[dc.ColumnName];
                                }
                            }
                            m_dtEntities.Rows.Add(oListEntityRow);
                        }
                        // add to the hashtable of entities
                        _entitiesByIds = _entitiesByIds.AddOrUpdate(oNewEntity.SurrogateKeyValue, oNewEntity);
                        return true;
                    }
                    else
                    {
                        // Throw exception, Entity already exists in fact
                        throw new CEntityManagerException(BaseApplicationException.ENumberError.ListAlreadyExists,
                            Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_Already", "CEntitiesList - Entity already present in fact."));
                    }
                }
                else
                {
                    // Throw exception, Entity to be added is invalid
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ListInvalidAdd,
                        Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_AddInvalid", "CEntitiesList - Entity to add invalid."));
                }
            }
            else
            {
                // Throw exception, Cannot add an entity because the list is not searchable over a fact
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ListNotSet,
                    Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_NotSet", "CEntitiesList - Entity list not set."));
            }
        }

        /// <summary>
        /// Deletes an entity from the list
        /// </summary>
        /// <remarks>Valid only over multiple facts</remarks>
        /// <param name="oEntityToDelete">Entity to delete</param>
        /// <param name="idUser">Executor user's ID, use -1 for a non-user-related call</param>
        /// <returns>True if delete succeeds</returns>
        public bool Remove(CEntity oEntityToDelete, int idUser)
        {
            return Remove(oEntityToDelete.SurrogateKeyValue, idUser);
        }

        /// <summary>
        /// Deletes an entity from the list
        /// </summary>
        /// <remarks>Valid only over multiple facts</remarks>
        /// <param name="oEntityToDeleteKeyValue">Value for the entity's surrogate key</param>
        /// <returns>True if delete succeeds</returns>
        public bool Remove(object oEntityToDeleteKeyValue)
        {
            return Remove(oEntityToDeleteKeyValue, -1);
        }

        /// <summary>
        /// Deletes an entity from the list
        /// </summary>
        /// <remarks>Valid only over multiple facts</remarks>
        /// <param name="oEntityToDeleteKeyValue">Value for the entity's surrogate key</param>
        /// <param name="idUser">Executor user's ID, use -1 for a non-user-related call</param>
        /// <returns>True if delete succeeds</returns>
        public bool Remove(object oEntityToDeleteKeyValue, int idUser)
        {
            // get typed key value
            object oTypedKey = GetTypedKey(oEntityToDeleteKeyValue);
            // validate fact has been set
            if (this.m_oFact != null)
            {
                // validate fact is multiple
                if (this.m_oFact.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Multiple)
                {
                    // Throw exception, Can't add/delete to/from a list belonging to a single-multiple fact
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ListNotEditable, 
                        Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_AddDelForbidden", "CEntitiesList - Adding to or deleting entities from a single-multiple fact is forbidden."));
                }
                // validate entity has been added
                if (this.Exists(oTypedKey))
                {
                    // remove from list on the database
                    m_oFact.DeleteEntityFromTable(oTypedKey, idUser);
                    // remove from datatable of IDs
                    m_dtEntitiesIDs.Rows.Remove(m_dtEntitiesIDs.Rows.Find(oTypedKey));
                    // remove from datatable of entities (only if required, so we don't duplicate information)
                    if (this.m_dtEntities != null)
                    {
                        DataRow oEntityRow = m_dtEntities.Rows.Find(oTypedKey);
                        if (oEntityRow != null)
                        {
                            m_dtEntities.Rows.Remove(oEntityRow);
                        }
                    }
                    // remove from hashtable of entities (only if required, so we don't duplicate information)
                    if (_entitiesByIds.ContainsKey(oTypedKey))
                    {
                        try
                        {
                            // HashMap.Remove returns a new map, so it must be assigned back.
                            _entitiesByIds = _entitiesByIds.Remove(oTypedKey);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                        }
                    }
                    return true;
                }
                else
                {
                    // Throw exception, Entity does not belong to fact
                    throw new CEntityManagerException(BaseApplicationException.ENumberError.ListEntityNotFoundInList,
                        Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_NotInFact", "CEntitiesList - Entity not found in fact."));
                }
            }
            else
            {
                // Throw exception, Cannot delete an entity because the list is not searchable over a fact
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ListNotSet,
                    Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_NotSet", "CEntitiesList - Entity list not set."));
            }
        }

        /// <summary>
        /// Determines if an entity exists in the list
        /// </summary>
        /// <param name="oEntity">Entity object to search for</param>
        /// <returns>True if entity exists in the list</returns>
        public bool Exists(CEntity oEntity)
        {
            return Exists(oEntity.SurrogateKeyValue);
        }

        /// <summary>
        /// Determines if an entity exists in the list
        /// </summary>
        /// <param name="oEntityKeyValue">Value for the entity's surrogate key</param>
        /// <returns>True if entity exists in the list</returns>
        public bool Exists(object oEntityKeyValue)
        {
            return m_dtEntitiesIDs.Rows.Contains(GetTypedKey(oEntityKeyValue));
        }

        /// <summary>
        /// Double-checked locking means only one thread fills the cache. The flag is set only when
        /// the left entity is Auxiliary, so for any other type every enumeration reloads every
        /// entity from the manager.
        /// </summary>
        public System.Collections.Generic.IEnumerator<CEntity> GetEnumerator()
        {
            if (!m_valuesFilled)
            {
                lock (_enumeratorGenerationLock)
                {
                    if (!m_valuesFilled)
                    {
                        foreach (DataRow dataRow in m_dtEntitiesIDs.Rows)
                        {
                            // Here the key is read by the surrogate key's column name, whereas
                            // GetByIndex uses column 0.
                            object oTypedKey = GetTypedKey(dataRow[m_oFact.RightEntity.SurrogateKey]);
                            CEntity entity = CEntityManager.GetEntity(m_oFact.IdRightEntity, oTypedKey);
                            _entitiesByIds = _entitiesByIds.AddOrUpdate(oTypedKey, entity);
                        }

                        if (m_oFact.LeftEntity.Type == EntityType.Auxiliary)
                        {
                            m_valuesFilled = true;
                        }
                    }
                }
            }

            // The order follows the HashMap's own key ordering, not the row order of the key
            // table.
            return _entitiesByIds.Values.GetEnumerator();
        }

        /// <summary>
        /// Number of entities in the list
        /// </summary>
        public int Count => m_dtEntitiesIDs.Rows.Count;
        /// <summary>
        /// Holds only entities already loaded, which can be fewer than Count.
        /// </summary>
        public IEnumerable<CEntity> Values => _entitiesByIds.Values;
        public bool ContainsKey(object key)
        {
            return _entitiesByIds.ContainsKey(key);
        }

        /// <summary>
        /// Returns a datatable with the filtered collection and fill the datatable schema if requested
        /// </summary>
        /// <param name="sFilterAttrib">Filter's Attribute Name</param>
        /// <param name="idFilterAttrib">Filter's Attribute ID</param>
        /// <param name="oFilterValue">Filter's Value</param>
        /// <param name="sFilterText">Filter's text</param>
        /// <param name="sOrderAttrib">Order's Attribute Name</param>
        /// <param name="idOrderAttrib">Order's Attribute ID</param>
        /// <param name="bFillSchema">true - fill Schema</param>
        /// <returns>a datatable with the filtered collection</returns>
        private DataTable InternalGetDataTable(string sFilterAttrib, int idFilterAttrib, object oFilterValue,
            string sFilterText, string sOrderAttrib, int idOrderAttrib, bool bFillSchema)
        {
            // validate fact has been set
            if (m_oFact !=  null)
            {
                // add, delete or filter values changed
                if (VerifyFilter(sFilterAttrib, idFilterAttrib, oFilterValue, sFilterText, sOrderAttrib, idOrderAttrib) || m_dtEntities == null)
                {
                    // set aux filters
                    string sAuxFilterValues = string.Empty;
                    // For single-multiple facts the related rows are picked by a foreign key equal
                    // to the left entity's key and not by the ID list, and any caller filter is
                    // joined with AND inside brackets.
                    string sAuxFilterText = sFilterText;
                    // check fact relation type
                    if (m_oFact != null && m_oFact.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Multiple)
                    {
                        // filter by ids hack to be reused for single-multiple relationships
                        sAuxFilterText = string.Format("{0} = {1}",
                                            m_oFact.RightEntity.Attributes[m_oFact.Source].Source,
                                            CDAUtil.GetQuotedValue(m_oFact.LeftEntity.SurrogateKeyValue)
                                        );
                        // concatenate dynamic filter
                        if (sFilterText.Length > 0)
                        {
                            sAuxFilterText += " AND (" + sFilterText + ")";
                        }
                    }
                    else
                    {
                        // filter by internal list of IDs                    
                        string[] keyArray;
                        if (m_dtEntitiesIDs.Rows.Count > 0)
                        {
                            keyArray = new string[m_dtEntitiesIDs.Rows.Count];
                            int i = 0;
                            foreach (DataRow row in m_dtEntitiesIDs.Rows)
                            {
                                // Text keys are quoted and single quotes doubled so that each ID
                                // becomes a valid SQL literal; for example O'Brien becomes
                                // 'O''Brien'.
                                keyArray[i++] = m_oFact.RightEntity.SurrogateKeyType == EntityKeyType.String ? "'" + row[0].ToString().Replace("'", "''") + "'" : row[0].ToString();
                            }
                        }
                        else
                        {
                            // An empty list still needs a non-empty IN list, so "-1" is used as a
                            // key that is not expected to match any row.
                            keyArray = new[] { m_oFact.RightEntity.SurrogateKeyType == EntityKeyType.String ? "'-1'" : "-1" };
                        }
                        sAuxFilterValues = String.Join(",", keyArray);

                    }
                    // fill schema
                    m_oFact.RightEntity.FillSchema = bFillSchema;

                    // A reload from the database is forced only for synchronized sources, and the
                    // flag is set back to false after the query so other lists are not affected.
                    m_oFact.RightEntity.TableManager.ForceDataTableFromDB = m_oFact.RightEntity.SourceType == EntitySourceType.Synchronized;

                    // filter using method 1 (available only in dynamic sources)
                    if ((sFilterAttrib.Length > 0 && oFilterValue != null) || sOrderAttrib.Length > 0)
                    {
                        // Filtering by attribute name wins over filtering by attribute ID when
                        // both are given.
                        m_dtEntities = m_oFact.RightEntity.GetDataTableFromList("*", sAuxFilterValues, sFilterAttrib, oFilterValue, sAuxFilterText, sOrderAttrib);
                    }
                    // filter using method 2
                    else if ((idFilterAttrib > 0 && oFilterValue != null) || idOrderAttrib > 0)
                    {
                        m_dtEntities = m_oFact.RightEntity.GetDataTableFromList(0, sAuxFilterValues, idFilterAttrib, oFilterValue, sAuxFilterText, idOrderAttrib);
                    }
                    // filter using general filter text (SQL)
                    else if (oFilterValue == null)
                    {
                        m_dtEntities = m_oFact.RightEntity.GetDataTableFromList("*", sAuxFilterValues, string.Empty, null, sAuxFilterText, string.Empty);
                    }
                    // Wrong call
                    else
                    {
                        // The only case that reaches here is a filter value given with no filter
                        // attribute and no order.
                        throw new CEntityManagerException(BaseApplicationException.ENumberError.ListGetDataTable, 
                            Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_GetDataTable", "CEntitiesList - Invalid GetDataTable() call"), new ArgumentException(string.Format("Filter value without filter attribute: {0}.",oFilterValue)));
                    }                    
                    // unfill schema to allow other lists to not have it
                    m_oFact.RightEntity.TableManager.ForceDataTableFromDB = false;

                    // Estableciendo llave primaria para la tabla
                    m_dtEntities.Constraints.Clear();
                    // Column 0 becomes the primary key so that Remove can call Rows.Find on the
                    // loaded table.
                    m_dtEntities.Constraints.Add("PK_" + m_dtEntities.TableName, m_dtEntities.Columns[0], true);
                }
                // return a copy to deny editing of the internal object
                return m_dtEntities.Copy();
            }
            else
            {
                // Throw exception, Cannot retrieve datatable because the list is not searchable over a fact
                throw new CEntityManagerException(BaseApplicationException.ENumberError.ListNotSet,
                    Prirenor.UtilCommon.CResources.GetResourceString("CEntitiesList_NotSet", "CEntitiesList - Entity list not set."));
            }
        }

        /// <summary>
        /// Verifies if filter values have changed or not
        /// </summary>
        /// <param name="sFilterAttrib">Filter's Attribute Name</param>
        /// <param name="idFilterAttrib">Filter's Attribute ID</param>
        /// <param name="oFilterValue">Filter's Value</param>
        /// <param name="sFilterText">Filter's text</param>
        /// <param name="sOrderAttrib">Order's Attribute Name</param>
        /// <param name="idOrderAttrib">Order's Attribute ID</param>
        /// <returns>true if additional filters have been specified, false if nothing has changed and we can use current collection</returns>
        private bool VerifyFilter(string sFilterAttrib, int idFilterAttrib, object oFilterValue,
            string sFilterText, string sOrderAttrib, int idOrderAttrib)
        {
            // verify if any parameter has changed
            bool bResult = sFilterAttrib != m_sFilterAttrib
                    || idFilterAttrib != m_idFilterAttrib
                    || oFilterValue != m_oFilterValue
                    || sFilterText != m_sFilterText
                    || sOrderAttrib != m_sOrderAttrib
                    || idOrderAttrib != m_idOrderAttrib;
            // change the filter if necessary
            if (bResult)
            {
                m_sFilterAttrib = sFilterAttrib;
                m_idFilterAttrib = idFilterAttrib;
                m_oFilterValue = oFilterValue;
                m_sFilterText = sFilterText;
                m_sOrderAttrib = sOrderAttrib;
                m_idOrderAttrib = idOrderAttrib;
            }
            return bResult;
        }


        /// <summary>
        /// Convert the key value to its correcsponding type and checks it is correct
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private object GetTypedKey(object key)
        {
            // All key conversion and checking goes through the right entity's surrogate key type.
            return CEMUtil.CheckEntityKeyType(m_oFact.RightEntity.SurrogateKeyType, key, m_oFact.RightEntity.Id);
        }
    }
}
