/*
 * Ties one ad hoc case to a scope and routes XPath reads and writes, property access and relation
 * edits to that case's root entity. getBaseEntity is the hub for this. It first looks the entity
 * up in the operation cache under a key built from IdCase. If that misses, it loads the entity
 * through the scope's persistence manager, attaches the schema and history log, applies the log
 * and stores the result. commit clears the scope's history log and evicts the same cache key, so
 * the next read reloads from storage. Schema lookups turn schema property names into type names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection;
using PrireNor.Cache;
using PrireNor.ContextManager;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.EntityManager;
using PrireNor.EntityManager.EntityManager.Entities;
using PrireNor.EntityManager.Entities.DA;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using Prirenor.Metadata;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.PAL.XPath;
using PrireNor.Web.Interfaces.AdhocProcesses;
using PrireNor.Web.Interfaces.ContextManager;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.ContextManager
{
    internal class AdhocCaseScope : GenericScope, IAdhocCaseScope
    {
        /// <summary>
        /// Set only by the three-argument constructor; the one-argument constructor leaves it at 0.
        /// </summary>
        public virtual int IdCase { get; }

        public virtual Guid GuidAdhocProcess { get; }

        /// <summary>
        /// Loaded once at construction and read by GetPropertyType, GetAdhocPropertyType and
        /// getParentEntity, so those need an instance built with the three-argument constructor, or
        /// Schema stays null.
        /// </summary>
        public virtual AdhocDataSchema Schema { get; }

        public IScopeDefinition Definition
        {
            // Always throws, whatever the state of the scope.
            get { throw new ScopeNotFoundException("Invalid Scope. Can't get Scope Definition from AdminScope. Scope Id: " + Id); }
        }

        public override EScopeType ScopeType
        {
            get { return EScopeType.AdhocScope; }
        }

        /// <summary>
        /// Leaves IdCase at 0, GuidAdhocProcess at Guid.Empty and Schema null.
        /// </summary>
        public AdhocCaseScope(long id) : base(id)
        {
        }

        public AdhocCaseScope(long id, int idCase, Guid guidAdhocProcess) : this(id)
        {
            IdCase = idCase;
            GuidAdhocProcess = guidAdhocProcess;
            // The schema is resolved eagerly here through the service locator, so a failing lookup
            // surfaces when the scope is built, not at first use.
            Schema = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessDataSchemaService>.Service.FindBy(GuidAdhocProcess);
        }

        /// <summary>
        /// Returns the case's root entity with this scope's persistence manager and current history
        /// log attached. A cache hit returns the result of clone on the cached entity. A miss
        /// returns the very instance it has just put into the cache.
        /// </summary>
        public IBaseEntity getBaseEntity(bool throwOnError = true)
        {
            try
            {
                // The key is the type name plus the case id, e.g. case 42 gives
                // "PrireNor.EntityManager.Entities.GenericBaseEntity42" in region "TTT". commit
                // evicts under the same key, so both must stay in step.
                var cachedEntity = CCacheManager.OperationCache.GetData("TTT", "PrireNor.EntityManager.Entities.GenericBaseEntity" + IdCase) as IBaseEntity;
                // Both values are fetched before the cache check because both the hit path and the
                // miss path attach them.
                var persistenceManager = PersistenceManagerFactory.getPersistenceManager(this);
                var historyLog = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
                if (cachedEntity != null)
                {
                    // A new Hashtable is passed to each clone call.
                    var currentEntity = cachedEntity.clone(new System.Collections.Hashtable());
                    currentEntity.setPersistenceManager((PersistenceManager)persistenceManager);
                    currentEntity.setHistoryLog(historyLog);
                    return currentEntity;
                }
                // The factory's result must be an IAdhocPersistenceManager as well as a
                // PersistenceManager, or one of these casts throws InvalidCastException.
                var retrievedEntity = ((IAdhocPersistenceManager)persistenceManager).GetCaseData(IdCase);

                ((IGenericBaseEntity)retrievedEntity).GlobalSchema = Schema;
                retrievedEntity.setHistoryLog(historyLog);
                retrievedEntity.setPersistenceManager((PersistenceManager)persistenceManager);
                // Runs after setHistoryLog so the entity's own reference to the scope's log is the
                // one applied.
                retrievedEntity.applyChanges(retrievedEntity.getHistoryLog());
                // Caches the entity after the log has been applied, under the same key that commit
                // removes.
                CCacheManager.OperationCache.Add("TTT", "PrireNor.EntityManager.Entities.GenericBaseEntity" + IdCase, retrievedEntity);
                
                return retrievedEntity;
            }
            catch (BABeanUtilsException ex)
            {
                // Only BABeanUtilsException is turned into a null result; any other exception
                // propagates either way.
                if (throwOnError)
                    throw;
                return null;
            }
        }

        public override object getXPath(String xpath)
        {
            // Evaluates against the scope itself, whereas setXPath writes into the entity returned
            // by getBaseEntity.
            return XPathUtil.evaluateXPath(this, xpath);
        }


        public override void setXPath(string xpath, object value)
        {
            getBaseEntity().setXPath(xpath, value);
        }

        /// <summary>
        /// Order matters: base.commit runs first, then the log is cleared, then the cache entry is
        /// dropped so a later getBaseEntity reloads the committed data.
        /// </summary>
        public override void commit()
        {
            base.commit();
            HistoryLogManager.clearHistoryLog(Id, ScopeType);
            CCacheManager.OperationCache.Remove("TTT", "PrireNor.EntityManager.Entities.GenericBaseEntity" + IdCase);
        }

        /// <summary>
        /// Commits the current history log without clearing it or evicting the cached entity.
        /// </summary>
        public override void commitData()
        {
            HistoryLogManager.getCurrentLogHistory(Id, ScopeType).commit();
        }

        public IBaseEntity AddRelationFile(string xpathRelation)
        {
            try
            {
                var historyLog = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
                // getBaseEntity runs with throwOnError true here, so its BABeanUtilsException
                // reaches the caller unchanged.
                var entity = ((IGenericBaseEntity)getBaseEntity()).AddRelationFile(xpathRelation);
                entity.setHistoryLog(historyLog);
                entity.setPersistenceManager((PersistenceManager)PersistenceManagerFactory.getPersistenceManager(this));
                return entity;
            }
            catch (EntityNotFoundException ex)
            {
                // Wraps EntityNotFoundException so callers of relation methods deal with a single
                // exception type.
                throw new BABeanUtilsException(ex);
            }
        }

        public override IBaseEntity addRelation(string xpathRelation)
        {
            // An id of 0 means "no id". For example, addRelation("x") becomes addRelation("x", 0),
            // which calls the entity's one-argument addRelation.
            return addRelation(xpathRelation, 0);
        }

        public override IBaseEntity addRelation(string xpathRelation, long id)
        {
            try
            {
                var historyLog = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
                var entity = id == 0 ? getBaseEntity().addRelation(xpathRelation) : getBaseEntity().addRelation(xpathRelation, id);
                entity.setHistoryLog(historyLog);
                entity.setPersistenceManager((PersistenceManager)PersistenceManagerFactory.getPersistenceManager(this));
                // Only this relation path calls SetSystemAttributes; AddRelationFile does not.
                entity.SetSystemAttributes();
                return entity;
            }
            catch (EntityNotFoundException ex)
            {
                throw new BABeanUtilsException(ex);
            }
            
        }

        public override void removeRelation(string xpathRelation, bool deleteEntity)
        {
            getBaseEntity().removeRelation(xpathRelation, deleteEntity);
        }
        
        /// <summary>
        /// Matches the first property whose Name equals propertyName exactly. Returns null when no
        /// property matches, when its Type is null, or when the type is not listed below. For
        /// example, Number gives typeof(double).ToString(), which is "System.Double", while File
        /// gives the short name "GenericFileUploadRecord".
        /// </summary>
        public String GetPropertyType(string propertyName)
        {
            var property = Schema.Properties.FirstOrDefault(x => x.Name == propertyName);
            if (property != null && property.Type.HasValue)
            {
                switch (property.Type.GetValueOrDefault())
                {
                    case AdhocPropertyType.File:
                    case AdhocPropertyType.Image:
                        return "GenericFileUploadRecord";
                    case AdhocPropertyType.Entity:
                    case AdhocPropertyType.EntityCollection:
                        return "GenericBaseEntity";
                    case AdhocPropertyType.Text:
                        return typeof(string).ToString();
                    case AdhocPropertyType.Currency:
                    case AdhocPropertyType.Number:
                        return typeof(double).ToString();
                    case AdhocPropertyType.DateTime:
                        return typeof(DateTime).ToString();
                    case AdhocPropertyType.Boolean:
                        return typeof(Boolean).ToString();
                    case AdhocPropertyType.FileCollection:
                        return typeof(System.Collections.ArrayList).ToString();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null both for a missing property and for a property whose Type is null, so a
        /// caller cannot tell the two apart.
        /// </summary>
        public AdhocPropertyType? GetAdhocPropertyType(string propertyName)
        {
            var property = Schema.Properties.FirstOrDefault(x => x.Name == propertyName);
            if (property != null)
            {
                return property.Type;
            }

            return null;
        }

        public void RemoveImage(string xpathRelation, bool deleteEntity)
        {
            getBaseEntity().RemoveImage(xpathRelation, deleteEntity);
        }

        /// <summary>
        /// Each collection-item member from here on throws NotImplementedException on every call.
        /// </summary>
        public override IBaseEntity newCollectionItem(string path)
        {
            throw new System.NotImplementedException();
        }

        public override void attachCollectionItem(string path, IBaseEntity item)
        {
            throw new System.NotImplementedException();
        }

        public override void attachCollectionItems(string path, object itemsToAttach)
        {
            throw new System.NotImplementedException();
        }

        public override void detachCollectionItem(string path, IBaseEntity item)
        {
            throw new System.NotImplementedException();
        }

        public override void detachCollectionItems(string path, object itemsToRemove)
        {
            throw new System.NotImplementedException();
        }

        public override void detachAllCollectionItems(string path)
        {
            throw new System.NotImplementedException();
        }

        public override void deleteCollectionItem(string path, IBaseEntity item)
        {
            throw new System.NotImplementedException();
        }

        public override void deleteCollectionItems(string path, object itemsToDelete)
        {
            throw new System.NotImplementedException();
        }

        public override void deleteAllCollectionItems(string path)
        {
            throw new System.NotImplementedException();
        }

        public override object getCollectionItemsFromFilter(string path, string filter)
        {
            throw new System.NotImplementedException();
        }
        public override bool containsAttribute(string name)
        {
            // Always reports that no attribute exists, whatever the name.
            return false;
        }

        /// <summary>
        /// Names outside ReservedWords are read as XPath on the case entity. Reserved words load a
        /// context object through this scope's persistence manager and bind it to the current
        /// history log. Any BABeanUtilsException, including one rethrown by getBaseEntity, yields
        /// null.
        /// </summary>
        public override object GetPropertyValue(string name)
        {
            try
            {
                if (!BAContextManager.ReservedWords.Contains(name))
                {
                    return getBaseEntity().getXPath(name);
                }
                else
                {
                    IBaseEntity objContext = PrirenorContextManager.LoadBAContext(GetPersistenceManager(), name);

                    var historyLog = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
                    objContext.setHistoryLog(historyLog);

                    return objContext;
                }
            }
            catch (BABeanUtilsException ex)
            {
                return null;
            }
        }
        
        public override void SetPropertyValue(string name, object value)
        {
            // Behaves like setXPath and writes into the entity from getBaseEntity.
            getBaseEntity().setXPath(name, value);
        }

        protected internal override PersistenceManager GetPersistenceManager()
        {
            return PersistenceManagerFactory.getPersistenceManager(this);
        }

        private Guid? getParentEntity(string xpath)
        {
            // Returns the ParentEntity of the first schema property whose Name equals xpath, or
            // null when none matches.
            return Schema.Properties.FirstOrDefault(x => x.Name == xpath)?.ParentEntity;
        }
    }
}
