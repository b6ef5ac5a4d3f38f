/*
 * Implements IBaseEntity by passing every member straight to one wrapped entity, with no state of
 * its own beyond that reference. Reads, writes, relation and collection changes, and persistence
 * calls all act on the wrapped instance, so changes made through the wrapper show up on the
 * original at once. Results that are entities come back unwrapped. The class does not override
 * Equals, so a wrapper and its entity compare unequal, and type checks see LocalizableBaseEntity
 * rather than the concrete entity class.
 */
using System;
using PrireNor.PAL;

namespace PrireNor.PAL.I18N
{
    /// <summary>
    /// Wraps an entity so that the XPath steps evaluated on it (XpathExpression) read localized
    /// values through InstanceLocalizationUtil; every IBaseEntity member is passed on to the
    /// wrapped entity. Its callers are LocalizeExpression, LocalizeAttributeValueExpression and
    /// XpathExpression.
    /// </summary>
    public class LocalizableBaseEntity : IBaseEntity
    {
        /// <summary>
        /// The only state; fixed at construction, so one wrapper always speaks for the same entity.
        /// </summary>
        private readonly IBaseEntity _entity;

        public LocalizableBaseEntity(IBaseEntity entity)
        {
            // The argument is stored without a check. A null entity fails with
            // NullReferenceException on the first forwarded member, not here.
            _entity = entity;
        }

        /// <summary>
        /// The wrapped entity.
        /// </summary>
        public IBaseEntity Entity
        {
            // Returns the very instance passed to the constructor, which lets callers unwrap
            // before type checks or reference comparisons.
            get { return _entity; }
        }

        public long getId()
        {
            return _entity.getId();
        }

        public Guid GetGuid()
        {
            return _entity.GetGuid();
        }

        public string getEntityName()
        {
            return _entity.getEntityName();
        }

        public string getSurrogateKey()
        {
            return _entity.getSurrogateKey();
        }

        public int? getEntityType()
        {
            return _entity.getEntityType();
        }

        public int getIdEnt()
        {
            return _entity.getIdEnt();
        }

        public Guid getGuidEnt()
        {
            return _entity.getGuidEnt();
        }

        public void SetGuid(Guid guid)
        {
            // Writes through to the wrapped entity; the wrapper keeps no copy of the Guid.
            _entity.SetGuid(guid);
        }

        public void setId(long pId)
        {
            // Changes the wrapped entity's identity directly, so every other holder of that entity
            // sees the new id.
            _entity.setId(pId);
        }

        public string getClassName()
        {
            return _entity.getClassName();
        }

        public bool isLoaded()
        {
            return _entity.isLoaded();
        }

        public void setLoaded(bool loaded)
        {
            _entity.setLoaded(loaded);
        }

        public bool isNew()
        {
            return _entity.isNew();
        }

        public void setNew(bool isNew)
        {
            _entity.setNew(isNew);
        }

        public void setModified(bool modified)
        {
            _entity.setModified(modified);
        }

        public PrireNor.EntityManager.Persistence.PersistenceManager getPersistenceManager()
        {
            return _entity.getPersistenceManager();
        }

        public void setPersistenceManager(PrireNor.EntityManager.Persistence.PersistenceManager persistenceManager)
        {
            _entity.setPersistenceManager(persistenceManager);
        }

        public PrireNor.PAL.historylog.IHistoryLog getHistoryLog()
        {
            return _entity.getHistoryLog();
        }

        public void setHistoryLog(PrireNor.PAL.historylog.IHistoryLog historyLog)
        {
            _entity.setHistoryLog(historyLog);
        }

        public void applyChanges(PrireNor.PAL.historylog.IHistoryLog histLog)
        {
            _entity.applyChanges(histLog);
        }

        public void applyFactChanges(PrireNor.PAL.historylog.IHistoryLog histLog, string factName)
        {
            _entity.applyFactChanges(histLog, factName);
        }

        public IBaseEntity addRelationWithId(string path, long id, bool createBackRelationScopeAction, bool createHistoryLogActions, bool isAttach)
        {
            // The returned entity is whatever the wrapped entity returns, not wrapped again; all
            // flags pass through unchanged.
            return _entity.addRelationWithId(path, id, createBackRelationScopeAction, createHistoryLogActions, isAttach);
        }

        public void removeRelation(string xpathRemove, bool deleteEntity, bool addHistoryLog)
        {
            _entity.removeRelation(xpathRemove, deleteEntity, addHistoryLog);
        }

        public void RemoveImage(PrireNor.PAL.historylog.IScopeAction action)
        {
            _entity.RemoveImage(action);
        }

        public object CreateImage(string attributeName)
        {
            return _entity.CreateImage(attributeName);
        }

        public string GetPropertyTypeString(string propertyName)
        {
            return _entity.GetPropertyTypeString(propertyName);
        }

        public void ClearFactValues()
        {
            _entity.ClearFactValues();
        }

        public void delete()
        {
            _entity.delete();
        }

        public object getLocalizedValue(string attributeName, System.Globalization.CultureInfo culture = null)
        {
            // A null culture is passed on as it is; what null selects is decided by the wrapped
            // entity.
            return _entity.getLocalizedValue(attributeName, culture);
        }

        public System.Collections.Generic.Dictionary<string, object> getVirtualBusinessKey()
        {
            return _entity.getVirtualBusinessKey();
        }

        public string GetFactOwnerEntityName(string factName)
        {
            return _entity.GetFactOwnerEntityName(factName);
        }

        public IBaseEntity clone(System.Collections.Hashtable reentrance)
        {
            // Returns the wrapped entity's clone, not a new wrapper; callers wanting the wrapper's
            // behaviour on the copy must wrap it again. The reentrance table is passed unchanged.
            return _entity.clone(reentrance);
        }

        public bool Disabled
        {
            // Both accessors go to the wrapped entity, so setting Disabled here disables the
            // original.
            get { return _entity.Disabled; }
            set { _entity.Disabled = value; }
        }

        public bool isDeleted()
        {
            return _entity.isDeleted();
        }

        public bool isModified()
        {
            return _entity.isModified();
        }

        public bool isVirtualEntity()
        {
            return _entity.isVirtualEntity();
        }

        public void setRetrieved(bool retrieved)
        {
            _entity.setRetrieved(retrieved);
        }

        public void setPersisting(bool persisting)
        {
            _entity.setPersisting(persisting);
        }

        public void SetSystemAttributes()
        {
            _entity.SetSystemAttributes();
        }

        public void SetSystemAttributes(string className, long id, IBaseEntity entity, PrireNor.PAL.historylog.IHistoryLog historyLog)
        {
            _entity.SetSystemAttributes(className, id, entity, historyLog);
        }

        public void SetIdFinalEnitity(int IdFinalEntity)
        {
            _entity.SetIdFinalEnitity(IdFinalEntity);
        }

        public int GetIdFinalEntity()
        {
            return _entity.GetIdFinalEntity();
        }

        public string GetFactOwnerAttribute(string factKey)
        {
            return _entity.GetFactOwnerAttribute(factKey);
        }

        public bool ExistsFactOwnerAttribute(string factKey)
        {
            return _entity.ExistsFactOwnerAttribute(factKey);
        }

        public object getXPath(string path)
        {
            // The path reaches the wrapped entity unchanged; this class adds no handling of its
            // own around the value it returns.
            return _entity.getXPath(path);
        }

        public void setXPath(string path, object value)
        {
            _entity.setXPath(path, value);
        }

        public IBaseEntity addRelation(string xpathRelation)
        {
            // The new related entity comes back unwrapped.
            return _entity.addRelation(xpathRelation);
        }

        public IBaseEntity addRelation(string xpathRelation, long id)
        {
            return _entity.addRelation(xpathRelation, id);
        }

        public void removeRelation(string xpathRelation, bool deleteEntity)
        {
            _entity.removeRelation(xpathRelation, deleteEntity);
        }

        public void RemoveImage(string xpathRelation, bool deleteEntity)
        {
            _entity.RemoveImage(xpathRelation, deleteEntity);
        }

        public IBaseEntity newCollectionItem(string path)
        {
            // The new item comes back unwrapped, like every other entity result here.
            return _entity.newCollectionItem(path);
        }

        public void attachCollectionItem(string path, IBaseEntity item)
        {
            // The item is passed as given; if it is itself a LocalizableBaseEntity, the wrapped
            // entity receives the wrapper, not its inner entity.
            _entity.attachCollectionItem(path, item);
        }

        public void attachCollectionItems(string path, object itemsToAttach)
        {
            _entity.attachCollectionItems(path, itemsToAttach);
        }

        public void detachCollectionItem(string path, IBaseEntity item)
        {
            _entity.detachCollectionItem(path, item);
        }

        public void detachCollectionItems(string path, object itemsToRemove)
        {
            _entity.detachCollectionItems(path, itemsToRemove);
        }

        public void detachAllCollectionItems(string path)
        {
            _entity.detachAllCollectionItems(path);
        }

        public void deleteCollectionItem(string path, IBaseEntity item)
        {
            _entity.deleteCollectionItem(path, item);
        }

        public void deleteCollectionItems(string path, object itemsToDelete)
        {
            _entity.deleteCollectionItems(path, itemsToDelete);
        }

        public void deleteAllCollectionItems(string path)
        {
            _entity.deleteAllCollectionItems(path);
        }

        public object getCollectionItemsFromFilter(string path, string filter)
        {
            // Path and filter reach the wrapped entity unchanged; the result is not wrapped.
            return _entity.getCollectionItemsFromFilter(path, filter);
        }

        public object GetPropertyValue(string propertyName)
        {
            // Returns the wrapped entity's value with no conversion added.
            return _entity.GetPropertyValue(propertyName);
        }

        public void SetPropertyValue(string propertyName, object newValue)
        {
            _entity.SetPropertyValue(propertyName, newValue);
        }

        public bool containsAttribute(string propertyName)
        {
            // Answers for the wrapped entity's attributes only.
            return _entity.containsAttribute(propertyName);
        }
    }
}
