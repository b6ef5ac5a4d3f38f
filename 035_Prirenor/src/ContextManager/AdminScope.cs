using System;
using PrireNor.PAL;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL.historylog;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager;
using PrireNor.PAL.BeanUtils;
using System.Linq;

namespace PrireNor.ContextManager
{
    /// <summary>
    /// Define the scope used when user does not have a 
    /// work task or working into user administration
    /// </summary>
    class AdminScope : GenericScope, IScopeable, IXPathable, IPropertyNavigator
    {
        /// <summary>
        /// Caches the loaded base entity for performance.
        /// </summary>
        private IBaseEntity _baseEntity;

        /// <summary>
        /// Full name of the entity to which this scope belongs.
        /// </summary>
        private readonly string _entityName;

        /// <summary>
        /// Surrogate key of the entity to which this scope belongs.
        /// </summary>
        private object _surrogateKey;

        /// <summary>
        /// IdCase property
        /// </summary>
        public int IdCase
        {
            get
            {
                // Admin scopes have no case, so reading the case id always throws instead of
                // returning a default.
                throw new ScopeNotFoundException("Invalid Scope. Can't get idCase from AdminScope. Scope Id: " + Id);
            }
        }

        /// <summary>
        /// Definition property
        /// </summary>
        public PrireNor.Web.Interfaces.ContextManager.IScopeDefinition Definition
        {
            get
            {
                // Admin scopes carry no scope definition, so any code that reads Definition fails
                // here.
                throw new ScopeNotFoundException("Invalid Scope. Can't get Scope Definition from AdminScope. Scope Id: " + Id);
            }
        }

        /// <summary>
        /// Entity identifier
        /// </summary>
        internal int IdEntity
        {
            get;
            private set;
        }

        /// <summary>
        /// Indicates if the scope is allowed to commit. Use it to prevent commit in the middle of a transaction.
        /// </summary>
        private bool _isCommittable = true;

        /// <summary>
        /// Indicates if the scope is allowed to commit. Use it to prevent commit in the middle of a transaction.
        /// </summary>
        private bool IsCommittable
        {
            get { return _isCommittable; }
            set { _isCommittable = value; }
        }

        /// <summary>
        /// Define the type of scope
        /// </summary>
        public override EScopeType ScopeType
        {
            get { return EScopeType.ADMIN; }
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public AdminScope(long id) : base(id)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="idEntity"></param>
        public AdminScope(long id, Guid idEntity) : this(id, idEntity, null)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="guidEntity"></param>
        /// <param name="surrogateKey">En EntityAdminSecurity scope, the surrogate key that identifies the current entity</param>
        public AdminScope(long id, Guid guidEntity, object surrogateKey)
            : base(id)
        {
            // The guid is turned into the numeric entity id first, because the entity name lookup
            // below needs it.
            IdEntity = CEntityManager.GetEntityIdFromGuid(guidEntity);
            _surrogateKey = surrogateKey;
            // An unknown entity id makes getEntityName throw, so construction fails instead of
            // leaving a scope without a name.
            _entityName = getEntityName(IdEntity);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="IdEntityParam"></param>
        /// <param name="surrogateKey">En EntityAdminSecurity scope, the surrogate key that identifies the current entity</param>
        public AdminScope(long id, int IdEntityParam, object surrogateKey)
            : base(id)
        {
            IdEntity = IdEntityParam;
            _surrogateKey = surrogateKey;
            _entityName = getEntityName(IdEntity);
        }

        /// <summary>
        /// Getting the entity full name by identifier
        /// </summary>
        /// <param name="idEntity">Entity identifier</param>
        /// <returns>Entity full name</returns>
        private string getEntityName(int idEntity)
        {
            IMetadataEntity metadataEntity = CEntityManager.GetEntityForMetadata(idEntity);
            if (metadataEntity == null)
            {
                throw new EntityNotFoundException("Entity not found. Id = " + idEntity);
            }
            return metadataEntity.Name;
        }


        /// <summary>
        /// Return the BaseEntity from the scope
        /// </summary>
        public IBaseEntity getBaseEntity(bool throwOnError = true)
        {
            try
            {
                // Get the persistence manager
                PersistenceManager pm = PersistenceManagerFactory.getPersistenceManager(this);

                // Get the history log
                IHistoryLog historyLog = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);

                // Apply changes to the available history log
                foreach (ScopeAction action in historyLog.getActions())
                {
                    // Entity actions are skipped here, and only the other recorded actions are
                    // replayed onto the base entity.
                    if (!(action is EntityAction))
                    {
                        // A SetXPath action replaces _baseEntity with the entity it recorded, so
                        // the replay can swap the instance before the null check below.
                        ApplyChange(action);
                    }
                }

                // Get the base entity from the history log
                if (_baseEntity == null)
                {
                    // Without a surrogate key a new entity is created, and its creation is logged
                    // as a "baseEntity" set action so later calls can rebuild it from the log.
                    if (_surrogateKey == null)
                    {
                        _baseEntity = BAPropertyUtils.createEntityInstance(_entityName);
                        historyLog.add(_baseEntity, ScopeActionFactory.getSetXPathAction("baseEntity", _baseEntity, null));
                    }
                    else
                    {
                        // With a surrogate key the existing record is loaded by its numeric id, so
                        // the key must convert to Int64.
                        _baseEntity = pm.find("PrireNor.EntityManager.Entities." + _entityName, Convert.ToInt64(_surrogateKey));
                    }
                }
                _baseEntity.setHistoryLog(historyLog);
                _baseEntity.setPersistenceManager(pm);
                // The key is refreshed from the entity, so a newly created entity is later found
                // by its id.
                _surrogateKey = _baseEntity.getId();
                return _baseEntity;
            }
            catch (BABeanUtilsException)
            {
                // With throwOnError false a bean utilities failure makes this return null, so
                // callers that dereference the result will fail there.
                if (throwOnError)
                    throw;
                return null;
            }
        }

        /// <summary>
        /// Get te value of a property
        /// </summary>
        /// <param name="path">var path</param>
        /// <returns>value of the property</returns>
        public override object getXPath(string path)
        {
            try
            {
                // A failure to resolve the path yields null instead of an exception.
                return getBaseEntity().getXPath(path);
            }
            catch (BABeanUtilsException)
            {
                return null;
            }
        }

        /// <summary>
        /// Set the value of a variable Scope
        /// </summary>
        /// <param name="path">path</param>
        /// <param name="value"> value</param>
        public override void setXPath(string path, object value)
        {
            getBaseEntity().setXPath(path, value);
        }

        /// <summary>
        /// Add a realtion
        /// </summary>
        /// <param name="xpathRelation">Relation name</param>
        /// <returns></returns>
        public override IBaseEntity addRelation(string xpathRelation)
        {
            return getBaseEntity().addRelation(xpathRelation);
        }

        /// <summary>
        /// Add a realtion
        /// </summary>
        /// <param name="xpathRelation">Relation name</param>
        /// <param name="id">id</param>
        /// <returns></returns>
        public override IBaseEntity addRelation(string xpathRelation, long id)
        {
            return getBaseEntity().addRelation(xpathRelation, id);
        }

        /// <summary>
        /// Remove a relation
        /// </summary>
        /// <param name="xpathRelation">XPath relation to remove</param>
        /// <param name="deleteEntity"> if true, then the entity is deleted.</param>
        public override void removeRelation(string xpathRelation, bool deleteEntity)
        {
            getBaseEntity().removeRelation(xpathRelation, deleteEntity);
        }
        
        public void RemoveImage(string xpathRelation, bool deleteEntity)
        {
            getBaseEntity().RemoveImage(xpathRelation, deleteEntity);
        }

        /// <summary>
        /// Rollback all changes made from the scope, this function does nothing 
        /// because a rollback on a AdminScope should do nothing, cause AdminScope is not cached
        /// </summary>
        public override void RollBackAll()
        {
        }

        /// <summary>
        /// Rollback the changes made from the scope and mark the rolled back added relations as deleted
        /// </summary>
        public override void RollBack()
        {
            base.RollBack();
            // Added relations removed by the rollback stay in their collections, so they are
            // marked deleted to hide them from later reads.
            MarkRollbackedAddRelationsAsDeleted();
        }

        /// <summary>
        /// Crea an empty BaseEntity and add this to a object reference by path
        /// </summary>
        /// <param name="path">xpath to a collection attribute</param>
        /// <returns></returns>
        public override IBaseEntity newCollectionItem(string path)
        {
            return getBaseEntity().newCollectionItem(path);
        }

        /// <summary>
        /// Attach an item to a collection
        /// </summary>
        /// <param name="path">XPath to a collection attribute</param>
        /// <param name="item">Item to attach</param>
        public override void attachCollectionItem(string path, IBaseEntity item)
        {
            getBaseEntity().attachCollectionItem(path, item);
        }

        public override void attachCollectionItems(string path, object itemsToAttach)
        {
            getBaseEntity().attachCollectionItems(path, itemsToAttach);
        }

        /// <summary>
        /// detach an item from collection
        /// </summary>
        /// <param name="path">Xpath to a collection attribute</param>
        /// <param name="item">Item to detach</param>
        public override void detachCollectionItem(string path, IBaseEntity item)
        {
            getBaseEntity().detachCollectionItem(path, item);
        }

        /// <summary>
        /// Detach items from collection
        /// </summary>
        /// <param name="path">XPath to a collection attribute</param>
        /// <param name="itemsToRemove">Items to detach.</param>
        public override void detachCollectionItems(string path, object itemsToRemove)
        {
            getBaseEntity().detachCollectionItems(path, itemsToRemove);
        }

        /// <summary>
        /// Detach all items from collection
        /// </summary>
        /// <param name="path">XPath to a collection attribute</param>
        public override void detachAllCollectionItems(string path)
        {
            getBaseEntity().detachAllCollectionItems(path);
        }

        /// <summary>
        /// Delete an item from collection
        /// </summary>
        /// <param name="path">XPath to a collection attribute</param>
        /// <param name="item">Item to delete</param>
        public override void deleteCollectionItem(string path, IBaseEntity item)
        {
            getBaseEntity().deleteCollectionItem(path, item);
        }

        /// <summary>
        /// Delete items from collection
        /// </summary>
        /// <param name="path">XPath to a collection attribute</param>
        /// <param name="itemsToDelete">Items to delete.</param>
        public override void deleteCollectionItems(string path, object itemsToDelete)
        {
            getBaseEntity().deleteCollectionItems(path, itemsToDelete);
        }

        /// <summary>
        /// Delete all items from collection
        /// </summary>
        /// <param name="path">XPath to a collection attribute</param>
        public override void deleteAllCollectionItems(string path)
        {
            getBaseEntity().deleteAllCollectionItems(path);
        }

        /// <summary>
        /// Returns the items of a collection filtered by the given filter expression.
        /// </summary>
        /// <param name="path">Collection path</param>
        /// <param name="filter">Filter expression</param>
        /// <returns></returns>
        public override object getCollectionItemsFromFilter(string path, string filter)
        {
            return getBaseEntity().getCollectionItemsFromFilter(path, filter);
        }

        /// <summary>
        /// Return the value of the property
        /// </summary>
        /// <param name="name">Property Name</param>
        /// <returns></returns>
        public override object GetPropertyValue(string name)
        {
            try
            {
                // Reserved context words are loaded from the context manager instead of the entity
                // and get the current history log.
                if (BAContextManager.ReservedWords.Contains(name))
                {
                    IBaseEntity resPath = GenericScope.PrirenorContextManager.LoadBAContext(GetPersistenceManager(), name);
                    IHistoryLog historyLog = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
                    resPath.setHistoryLog(historyLog);
                    return resPath;
                }

                object xpathResult = getBaseEntity().getXPath(name);
                var collection = xpathResult as PrirenorArrayList;
                if (collection != null)
                {
                    // Filtering deleted collection items (unsaved collection items that were "deleted" via delete() do persist in the collection)
                    return PrirenorArrayList.CreateWrapper(new System.Collections.ArrayList(
                        collection
                        .Cast<BaseEntity>()
                        .Where(collectionItem => !collectionItem.isDeleted())
                        .ToArray()));
                }
                return xpathResult;
            }
            catch (BABeanUtilsException)
            {
                return null;
            }
        }

        /// <summary>
        /// Set the value of the property
        /// </summary>
        /// <param name="name">Property Name</param>
        /// <param name="value">Property value</param>
        public override void SetPropertyValue(string name, object value)
        {
            getBaseEntity().setXPath(name, value);
        }

        /// <summary>
        /// Verify if the variable scope exists
        /// </summary>
        /// <param name="name">var name</param>
        /// <returns></returns>
        public override bool containsAttribute(string name)
        {
            // This always returns false, so callers can never see an admin scope attribute as
            // present.
            return false;
        }

        /// <summary>
        /// Save changes done in scope
        /// </summary>
        public override void commit()
        {
            // Get the persistence manager
            PersistenceManager pm = PersistenceManagerFactory.getPersistenceManager(this);

            // Get the history log
            IHistoryLog historyLog = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
            // The persistence manager applies every change recorded in this scope's history log.
            pm.apply(historyLog);
        }

        /// <summary>
        /// Execute the commit changes in the scopes
        /// </summary>
        public override void commitData()
        {
            // Get the history log
            IHistoryLog historyLog = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
            historyLog.commit();

            // While checkpoints remain open, or when the scope was marked uncommittable, the data
            // is not persisted.
            if (!historyLog.hasCheckPoints())
            {
                // Copy all changed attributes to de collection
                // of values
                if (IsCommittable)
                    commit();
            }
        }

        /// <summary>
        /// Set the scope as not committable.
        /// </summary>
        public void SetUncommittable()
        {
            // Once set, nothing shown here sets the flag back, so commitData never persists for
            // this scope again.
            IsCommittable = false;
        }

        /// <summary>
        /// Mark all removed AddRelationEntityAction as deleted
        /// </summary>
        private void MarkRollbackedAddRelationsAsDeleted()
        {
            var historyLog = (HistoryLog)HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
            var removedActions = historyLog.getRemovedActions();
            // A null or empty list of removed actions means there is nothing to mark.
            if (removedActions != null && removedActions.Count > 0)
            {
                removedActions.ForEach(a => MarkRemovedActionAsDeleted(a));
            }
        }

        /// <summary>
        /// Mark the removed action as deleted if its an AddRelationEntityAction
        /// </summary>
        /// <param name="action">The remove scope action</param>
        private void MarkRemovedActionAsDeleted(ScopeAction action)
        {
            var addRelationAction = action as AddRelationEntityAction;
            if (addRelationAction != null)
            {
                var attributeName = addRelationAction.getAttributeName();
                var attributeValue = getXPath(attributeName) as PrirenorArrayList;
                if (attributeValue != null)
                {
                    // Only collection items whose id matches the rolled-back added primary key are
                    // marked deleted.
                    var addedEntityId = addRelationAction.getEntityPkAdded();
                    attributeValue
                        .Cast<BaseEntity>()
                        .Where(entity => entity.id == addedEntityId)
                        .ToList()
                        .ForEach(e => e.delete());
                }
            }
        }

        /// <summary>
        /// Apply a change action to the current base entity
        /// </summary>
        /// <param name="action">The action to perform</param>
        private void ApplyChange(ScopeAction action)
        {
            SetXPathAction set = action as SetXPathAction;
            if (set != null)
            {
                _baseEntity = ((BaseEntity)(set.getNewValue()));
                _baseEntity.setHistoryLog(PrireNor.PAL.historylog.HistoryLogManager.getCurrentLogHistory(Id, ScopeType));
                _baseEntity.setPersistenceManager(PersistenceManagerFactory.getPersistenceManager(this));
                // The new entity must get its history log and persistence manager before applying
                // changes, because applyChanges reads the log from the entity.
                _baseEntity.applyChanges(_baseEntity.getHistoryLog());
            }
        }

        /// <summary>
        /// Gets the persistent manager.
        /// </summary>
        /// <returns></returns>
        protected internal override PersistenceManager GetPersistenceManager()
        {
            return PersistenceManagerFactory.getPersistenceManager(this);
        }
    }
}
