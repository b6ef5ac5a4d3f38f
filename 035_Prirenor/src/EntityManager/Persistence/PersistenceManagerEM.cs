/*
 * Loads entity beans from the entity manager and writes them back, keeping one shared cache of
 * loaded beans per operation keyed by short entity name and id. Reads go through find, findAll and
 * the getEntities family; these turn query results or surrogate keys into beans by creating an
 * instance and copying model attributes, system attributes and relation stubs into it. Writes go
 * through persist, which first persists the bean's related objects recursively and only then
 * creates, updates or deletes the bean itself. The reentrance table stops cycles during that
 * recursion. The three dependency tables carry references to entities that only get their real
 * surrogate key once created, so foreign-key attributes and upload records can be written
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;
using LanguageExt;

namespace PrireNor.EntityManager.Persistence
{
    /**
 * Persistence Manager for Entities over Entity Manager
 */

    [Prirenor.Injection.Attributes.DefaultInterfaceImplementation(
        LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public class PersistenceManagerEM : EntityManager.Persistence.IPersistenceManagerPrivateServices, PersistenceManager
    {
        /// <summary>
        /// Beans this instance has started persisting, keyed by buildEntityKey ("Name id"). Entries
        /// are only re-keyed in createNewEntity and never dropped, so a second persist of the same
        /// bean through the same instance returns false at once. A related bean found here while
        /// still unloaded is one further up the current persist chain.
        /// </summary>
        private Hashtable reentrance;
        /// <summary>
        /// Keyed by the key of a referenced entity that was still unsaved. Each value is a list of
        /// EntityDependency naming a referrer (entity name, its saved surrogate key, attribute).
        /// updateDependencies writes the referenced entity's new id into those attributes once it
        /// is created.
        /// </summary>
        private Hashtable globalDependencies;
        /// <summary>
        /// Keyed by the key a referring bean had when it was persisted. Each value is a list of
        /// EntityDependency naming an unloaded, in-progress related bean and the attribute pointing
        /// to it. updateGlobalDependencies moves these into globalDependencies under the related
        /// bean's key.
        /// </summary>
        private Hashtable localDependencies;
        /// <summary>
        /// Modified FileUploadRecords grouped by the key of their parent bean. They are queued
        /// during persistEntity and written only after the parent's create or update, when the
        /// parent's id is known.
        /// </summary>
        private Hashtable uploadRecordDependencies;

        /// <summary>
        /// -1 together with ST_UNDEFINED means no scope has been set. LoadStakeholder passes both
        /// values to the history log lookup, so call setGenericScope before loading stakeholders if
        /// they need the case history.
        /// </summary>
        private long _idScope = -1;
        private PrireNor.PAL.EScopeType _scopeType;

        /**
     * Constructor
     */

        public PersistenceManagerEM()
        {
            // The tables belong to this instance only, unlike the bean cache, which is shared
            // across instances through the operation cache.
            reentrance = new Hashtable();
            globalDependencies = new Hashtable();
            localDependencies = new Hashtable();
            uploadRecordDependencies = new Hashtable();
        }

        /**
     * Gets the entity given the fully qualified class of the entity and the object ID.
     * @param className string with the entity and package name e.g. com.prirenor.entities.basedatos.Ticket
     * @param id number representing the object ID
     */

        public PrireNor.PAL.IBaseEntity find(string className, long id)
        {
            // Delegates to internalFind, which does the cache lookup and the load.
            try
            {
                return internalFind(className, id);
            }
            catch (TypeLoadException e)
            {
                throw new PrireNor.PAL.BeanUtils.BABeanUtilsException(
                    string.Format("Cannot found class '{0}' in entities assembly.", className), e);
            }
        }
        //End function find

        private PrireNor.PAL.IBaseEntity internalFind(string className, long id, CEntity entity = null)
        {
            try
            {
                // Reduces the class name to its last segment, so "a.b.Ticket" with id 42 gives
                // cache key "Ticket_42". Beans of the same short name share cache slots even when
                // their namespaces differ.
                var entityName = GetEntityName(className);
                var loadedEntities = GetPersistentManagerCache();
                    //get the loaded objects context of the persistence manager

                var hashKey = entityName + "_" + id;

                // A hit returns the same instance every caller already holds, so changes made
                // through one reference are seen by all users of the operation cache.
                var ret = (PrireNor.PAL.IBaseEntity) loadedEntities[hashKey]; //Get from Cache the object

                if (ret != null)
                    return ret;
                // On a miss the bean is created, filled from the model and given this manager. It
                // is cached only after these steps succeed, so a failed load leaves nothing behind
                // in the cache.
                ret = PrireNor.PAL.BeanUtils.BAPropertyUtils.createEntityInstance(entityName, id);
                loadObject(ret, id, entity); //Load the object attributes
                ret.setPersistenceManager(this);

                loadedEntities[hashKey] = ret; //Set it in Cache
                return ret;
            }
            catch (Exception e)
            {
                // Every failure, including one from creating the instance, reaches the caller as a
                // RuntimeException carrying the original message and exception.
                throw new Defs.RuntimeException(e.Message, e);
            } //RuntimeException shouldn't be a checked Exception
        }
        //End function internalFind

        /**
     * Gets a collection of entities given the fully qualified class of the entity and the object IDs.
     * @param className string with the entity and package name e.g. com.prirenor.entities.basedatos.Ticket
     * @param ids numbers representing the object IDs
     */

        public List<PrireNor.PAL.IBaseEntity> findAll(string className, List<long> ids)
        {
            // Same contract as find, for many ids at once; the result follows the order of ids.
            try
            {
                return internalFindAll(className, ids);
            }
            catch (TypeLoadException e)
            {
                throw new PrireNor.PAL.BeanUtils.BABeanUtilsException(
                    string.Format("Cannot found class '{0}' in entities assembly.", className), e);
            }
        }
        //End function findAll

        private List<PrireNor.PAL.IBaseEntity> internalFindAll(string className, List<long> ids)
        {
            try
            {
                // Each id is resolved from one of three places: the operation cache, the entity
                // manager's instance cache (built into a bean through find), or one batched
                // data-table read for everything left over.
                var entities = new List<PrireNor.PAL.IBaseEntity>();

                var unloadedIds = new List<long>();
                var entityName = GetEntityName(className);
                var entityDef = CEntityManager.GetEntity(entityName);
                var loadedEntities = GetPersistentManagerCache();
                    //get the loaded objects context of the persistence manager

                foreach (var id in ids)
                {
                    var hashKey = entityName + "_" + id;

                    var entity = (PrireNor.PAL.IBaseEntity) loadedEntities[hashKey]; //Get from Cache the object
                    //Verify the entity existence in the entity cache
                    CEntity cachedEntity;
                    // An instance already in the entity manager cache is cheaper to build through
                    // find than to fetch again, so only ids found in neither cache go into the
                    // batch.
                    if (entity == null && CEntityManager.TryGetEntityInstanceFromCache(entityDef.Id, id, out cachedEntity))
                    {
                        entity = find(className, id);
                    }

                    if (entity == null)
                        unloadedIds.Add(id);
                    else
                        entities.Add(entity);
                }

                // A single query fetches every remaining id. Ids with no row are simply absent
                // from the result, and an empty list of unloadedIds still makes the call.
                foreach (DataRow row in DA.CEntityDA.GetDataTableFromSurrogateKeys(entityDef, unloadedIds).Rows)
                {
                    // The surrogate key column is read through ToString and long.Parse, so any
                    // column type whose text is an integer is accepted.
                    var id = long.Parse(row[entityDef.SurrogateKey].ToString());
                    var entity = PrireNor.PAL.BeanUtils.BAPropertyUtils.createEntityInstance(entityName, id);
                    // Rows are converted with loadObjectFromDataRow, which builds the model from
                    // the row instead of fetching each entity again.
                    loadObjectFromDataRow(entity, id, row); //Load the object attributes
                    entity.setPersistenceManager(this);

                    var hashKey = entityName + "_" + id;
                    loadedEntities[hashKey] = entity; //Set it in Cache

                    entities.Add(entity);
                }

                //Keep the order of the requested ids
                entities = entities.OrderBy(entity =>
                {
                    // Example: ids [7, 3, 9] with 3 cached gives [3, 7, 9] before sorting and [7,
                    // 3, 9] after. For a repeated id, IndexOf uses its first position.
                    var index = ids.IndexOf(entity.getId());
                    // Beans whose id is not in ids sort last. OrderBy is stable, so ties keep the
                    // order in which they were added.
                    return index != -1 ? index : int.MaxValue;
                }).ToList();

                return entities;
            }
            catch (Exception e)
            {
                throw new Defs.RuntimeException(e.Message, e);
            } //RuntimeException shouldn't be a checked Exception
        }
        //End function findAll
        
        private static Hashtable GetPersistentManagerCache()
        =>
            (Hashtable)
            Cache.CCacheManager.OperationCache.AddIfAbsentAndGetData<Hashtable>("LOADEDOBJECTS",
                "1", () => new Hashtable());
        

        /// <summary>
        /// Optionally resolves the name to the runtime type's full name first, then keeps only the
        /// text after the last dot; a name with no dot is returned unchanged.
        /// </summary>
        private static string GetEntityName(string className)
        {
            var entityName = className;
            //Avoid to use any original non generated entity
            if (Prirenor.Settings.CSettingsFactory.GetBoolean("Feature.DisableNonGeneratedEntities", false))
                entityName = PrireNor.PAL.Util.BAClassLoader.classForName(entityName).FullName;

            //Get the last word after the point (remove the packages path)
            var dotIndex = entityName.LastIndexOf('.');
            if (dotIndex > -1)
                entityName = entityName.Substring(dotIndex + 1);
            return entityName;
        }

        /**
     * Gets an empty entity given the fully qualified class of the entity and the object ID.
     * Creates a new instance only if not found
     * @param className string with the entity and package name e.g. com.prirenor.entities.basedatos.Ticket
     * @param id number representing the object ID
     */

        public PrireNor.PAL.IBaseEntity addNewInstance(string className, long id)
        {
            // Unlike internalFind, this neither calls loadObject nor sets the persistence manager.
            // A later find for the same class and id returns this unfilled instance from the cache
            // instead of loading it.
            try
            {
                var entityName = GetEntityName(className);
                var loadedEntities = GetPersistentManagerCache();
                    //get the loaded objects context of the persistence manager
                var hashKey = entityName + "_" + id;

                var ret = (PrireNor.PAL.IBaseEntity) loadedEntities[hashKey]; //Get from Cache the object
                if (ret != null)
                    return ret;

                ret = PrireNor.PAL.BeanUtils.BAPropertyUtils.createEntityInstance(entityName, id);
                loadedEntities[hashKey] = ret; //Set it in Cache
                return ret;
            }
            catch (TypeLoadException e)
            {
                throw new PrireNor.PAL.BeanUtils.BABeanUtilsException(
                    string.Format("Cannot found class '{0}' in entities assembly.", className), e);
            }
            catch (Exception e)
            {
                throw new Defs.RuntimeException(e.Message, e);
            } //RuntimeException shouldn't be a checked Exception
        }
        //end function addNewInstance

        /**
     * Sets the current scope to support historical lists
     * @param genScope case scope (ProcessInstance or WorkItem or ExecutionWorkItem)
     */

        public void setGenericScope(object genScope)
        {
            // A null scope resets to -1 and ST_UNDEFINED. A non-null object that is not IScopeable
            // makes the cast throw InvalidCastException.
            var scope = (PrireNor.PAL.IScopeable) genScope;
            _idScope = scope != null ? scope.Id : -1;
            _scopeType = scope != null ? scope.ScopeType : PrireNor.PAL.EScopeType.ST_UNDEFINED;
        }
        //End function Set Scope

        private void loadObject(PrireNor.PAL.IBaseEntity bean, long id, CEntity entity)
        {
            try
            {
                // internalFind may pass in an already-fetched model; otherwise the model is
                // fetched here by the bean's entity name and id.
                if (entity == null)
                    entity = CEntityManager.GetEntity(bean.getEntityName(), id);

                bean.setId(id);

                // The bean is flagged loaded, retrieved and not new before any property is set.
                // The persist path treats such beans as existing rows to update or delete.
                bean.setLoaded(true);
                bean.setRetrieved(true);
                bean.setNew(false);

                // Catalog beans get their disabled flag and GUID, letter beans only the GUID, and
                // stakeholder beans go through LoadStakeholder. Other entity types get none of
                // these.
                switch (entity.Type)
                {
                    case Prirenor.Interfaces.Entities.EntityType.CATALOG:
                        bean.Disabled = entity.Disabled;
                        bean.SetGuid(entity.GUID);
                        break;
                    case Prirenor.Interfaces.Entities.EntityType.LETTER:
                        bean.SetGuid(entity.GUID);
                        break;
                    case Prirenor.Interfaces.Entities.EntityType.StakeHolder:
                        LoadStakeholder(bean, id, entity);
                        break;
                }

                bean.SetIdFinalEnitity(entity.FinalEntityId);
                // System attributes are copied under their own names before the regular
                // attributes, so a regular attribute mapped to the same property overwrites the
                // system value.
                entity.SystemAttributes.Keys.Iter(attName => ((PrireNor.PAL.IPropertyNavigator) bean).SetPropertyValue(attName, entity.GetSystemAttributeValue(attName)));

                CAttributesHashTable attributes = null;
                // CEntityClassInterface models expose their attributes directly. Other models must
                // supply values through TryGetAttributesValues; when that fails the bean keeps
                // only its flags and system attributes.
                if (entity is CEntityClassInterface)
                {
                    attributes = entity.Attributes;
                }
                else
                {
                    if (!entity.TryGetAttributesValues(out attributes))
                    {
                        return;
                    }
                }

                foreach (var key in attributes.Keys)
                {
                    var attrib = attributes[key];

                    var attributeName = attrib.Name;
                    // Attribute names are mapped to the bean's property names before assignment,
                    // so bean properties need not match the model's attribute names.
                    attributeName = PrireNor.PAL.BeanUtils.BAPropertyUtils.getMappedProperty(bean, attributeName);

                    var value = attrib.Value;

                    var attType = attrib.AttributeType.AttributeType;

                    // A relation with a non-null value becomes a stub bean of the related entity
                    // carrying only its id. The stub is marked loaded but not retrieved, shares
                    // this bean's manager and history log, and is not put in the cache.
                    if (attrib.IdRelatedEntity > 0 && !UtilCommons.IsNull(value))
                    {
                        /* Create the related bean */
                        var relId = Convert.ToInt64(value); //related entity id
                        // The related entity's name comes from its metadata id, so the stub has
                        // the concrete type the relation points to.
                        var relatedEntityName = CEntityManager.GetEntityForMetadata(attrib.IdRelatedEntity).Name;

                        var relatedBean = PrireNor.PAL.BeanUtils.BAPropertyUtils.createEntityInstance(relatedEntityName, relId);
                        relatedBean.setLoaded(true);
                        relatedBean.setRetrieved(false);
                        relatedBean.setNew(false);
                        relatedBean.setPersistenceManager(bean.getPersistenceManager());
                        relatedBean.setHistoryLog(bean.getHistoryLog());
                        relatedBean.setModified(false);
                        ((PrireNor.PAL.IPropertyNavigator) bean).SetPropertyValue(attributeName, relatedBean);
                    }
                    else if (attType != EAttributeType.ARRAY
                             && attType != EAttributeType.Upload
                             && attType != EAttributeType.IMAGE
                             && attType != EAttributeType.Letter
                            )
                    {
                        ((PrireNor.PAL.IPropertyNavigator) bean).SetPropertyValue(attributeName, value);
                    }
                }
                // Clearing the modified flag last undoes the dirty marks left by the setter calls
                // above, so a freshly loaded bean does not count as changed in updateEntity.
                bean.setModified(false);

                
            }
            catch (ApplicationException)
            {
            }
            catch (Exception e)
            {
                // Other failures are wrapped in BABeanUtilsException, which internalFind in turn
                // wraps in a RuntimeException.
                throw new PrireNor.PAL.BeanUtils.BABeanUtilsException(e);
                //RuntimeException shouldn't be a checked Exception
            }
        }
        //End function loadObject

        private void loadObjectFromDataRow(PrireNor.PAL.IBaseEntity bean, long id, DataRow row)
        {
            try
            {
                // Builds the model from the row already read in findAll rather than querying per
                // entity. The mapping below mirrors loadObject with the relation test inverted, so
                // changes to one method should be made to both.
                var entity = CEntityManager.GetEntityFromDataRow(bean.getIdEnt(), id, row);

                bean.setId(id);

                bean.setLoaded(true);
                bean.setRetrieved(true);
                bean.setNew(false);

                switch (entity.Type)
                {
                    case Prirenor.Interfaces.Entities.EntityType.CATALOG:
                        bean.Disabled = entity.Disabled;
                        bean.SetGuid(entity.GUID);
                        break;
                    case Prirenor.Interfaces.Entities.EntityType.LETTER:
                        bean.SetGuid(entity.GUID);
                        break;
                    case Prirenor.Interfaces.Entities.EntityType.StakeHolder:
                        LoadStakeholder(bean, id, entity);
                        break;
                }

                bean.SetIdFinalEnitity(entity.FinalEntityId);
                entity.SystemAttributes.Keys.Iter(attName => ((PrireNor.PAL.IPropertyNavigator) bean).SetPropertyValue(attName, entity.GetSystemAttributeValue(attName)));

                CAttributesHashTable attributes = null;
                if (entity is CEntityClassInterface)
                {
                    attributes = entity.Attributes;
                }
                else
                {
                    if (!entity.TryGetAttributesValues(out attributes))
                    {
                        return;
                    }
                }

                foreach (var key in attributes.Keys)
                {
                    var attrib = attributes[key];

                    var attributeName = attrib.Name;
                    attributeName = PrireNor.PAL.BeanUtils.BAPropertyUtils.getMappedProperty(bean, attributeName);

                    var value = attrib.Value;
                    var attType = attrib.AttributeType.AttributeType;

                    // Plain values and null relations are assigned directly. ARRAY, Upload, IMAGE
                    // and Letter attributes are left to their own loaders.
                    if (attrib.IdRelatedEntity <= 0 || UtilCommons.IsNull(value))
                    {
                        if (attType != EAttributeType.ARRAY && attType != EAttributeType.Upload &&
                            attType != EAttributeType.IMAGE && attType != EAttributeType.Letter)
                            ((PrireNor.PAL.IPropertyNavigator) bean).SetPropertyValue(attributeName, value);
                    }
                    else
                    {
                        /* Create the related bean */
                        var relId = Convert.ToInt64(value); //related entity id
                        string entNameRel = CEntityManager.GetEntityForMetadata(attrib.IdRelatedEntity).Name;
                        // Same stub construction as in loadObject: the related bean holds only its
                        // id and is flagged loaded but not retrieved.
                        var relatedBean = PrireNor.PAL.BeanUtils.BAPropertyUtils.createEntityInstance(entNameRel, relId);
                        relatedBean.setLoaded(true);
                        relatedBean.setRetrieved(false);
                        relatedBean.setNew(false);
                        relatedBean.setPersistenceManager(bean.getPersistenceManager());
                        relatedBean.setHistoryLog(bean.getHistoryLog());
                        relatedBean.setModified(false);
                        ((PrireNor.PAL.IPropertyNavigator) bean).SetPropertyValue(attributeName, relatedBean);
                    }
                }
                // Clears the dirty state left by the setters, exactly as loadObject does.
                bean.setModified(false);
            }
            catch (ApplicationException)
            {
            }
            catch (Exception e)
            {
                throw new PrireNor.PAL.BeanUtils.BABeanUtilsException(e);
                //RuntimeException shouldn't be a checked Exception
            }
        }
        //End function loadObjectFromDataRow
        
        private void LoadStakeholder(PrireNor.PAL.IBaseEntity bean, long id, CEntity entity)
        {
            // The manager is set here, before the associated user is resolved, even though
            // internalFind sets it again afterwards.
            bean.setPersistenceManager(this);

            PrireNor.PAL.IBaseEntity associatedUser;
            // Without a stored associated user id, the stakeholder manager service resolves the
            // user from this stakeholder's id and entity definition id; a null answer leaves the
            // bean without a user.
            if (entity.IdAssociatedUser == null)
            {
                associatedUser = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode
                    <EntityFacade.IStakeHoldeManager>.Service.GetUserForStakeholder(id, entity.Id);
                if (associatedUser != null)
                    ((Entities.BaseEntity) bean).setAssociatedUser(associatedUser);
            }
            else
            {
                ((Entities.BaseEntity) bean).setAssociatedUser(entity.IdAssociatedUser);
                // When the model already has the user id, the bean is given that id and the user
                // bean is read back from it so a history log can be attached.
                associatedUser = ((Entities.BaseEntity) bean).getAssociatedUser();
            }

            // The history log for the current scope is attached only if the user has none yet, so
            // an existing log is never replaced.
            if (associatedUser != null && associatedUser.getHistoryLog() == null)
                associatedUser.setHistoryLog(
                    PrireNor.PAL.historylog.HistoryLogManager.getCurrentLogHistory(
                        _idScope,
                        _scopeType)
                );

            ((Entities.BaseEntity) bean).Disabled = entity.Disabled;
        }
        /// <summary>
        /// Keys here use a space ("Ticket 42") while the bean cache uses an underscore
        /// ("Ticket_42"); the dependency tables and reentrance rely only on this form. An unsaved
        /// bean's key uses whatever id it holds before creation.
        /// </summary>
        private string buildEntityKey(PrireNor.PAL.IBaseEntity entity) => entity.getEntityName() + " " + entity.getId();

        /**
     * Updates the entity in database.
     * Saves all the related properties that are new .
     * Adds new instances to related properties.
     * Deletes instances from related properties
     * @param entity Entity object
     */

        //Persist function

        public bool persist(PrireNor.PAL.IBaseEntity entity)
        {
            // Returning false on a key already in reentrance is what ends recursion when two beans
            // refer to each other.
            string entityKey = buildEntityKey(entity);
            if (reentrance.ContainsKey(entityKey))
                return false;

            bool result;
            try
            {
                // Related properties are persisted before the bean itself, so new related beans
                // get their ids first and can be stored as foreign keys by createNewEntity or
                // updateEntity.
                entity.setPersisting(true);
                reentrance[entityKey] = entity;
                result = persistRelatedProperties((Entities.BaseEntity) entity);
                // Not loaded and not deleted means a new row and always reports true. Loaded and
                // not deleted updates and ORs the result. Loaded and deleted removes the row.
                if (!entity.isLoaded())
                {
                    if (!entity.isDeleted())
                    {
                        createNewEntity(entity);
                        entityKey = buildEntityKey(entity);
                        result = true;
                    }
                }
                else if (!entity.isDeleted())
                    result |= updateEntity(entity);
                else
                    deleteEntity(entity);
                // After any branch the bean counts as an existing, unmodified row, so persisting
                // it again through a new instance will only update it if it changes again.
                entity.setLoaded(true);
                entity.setRetrieved(true);
                entity.setModified(false);

                return result;
            }
            finally
            {
                // The persisting flag is cleared even when persistence throws, while the
                // reentrance entry stays in place.
                entity.setPersisting(false);
            }
        }
        //End function Persist

        private bool persistRelation(Entities.BaseEntity entity, ArrayList elements, string propertyName)
        {
            // Null when propertyName is a plain attribute rather than a fact; the list is then
            // persisted element by element with no link bookkeeping.
            var fact = getFact(entity, propertyName);

            bool modified = false;
            foreach (var element in elements)
            {
                var add = false;
                try
                {
                    // Each element goes through persistEntity, so only new beans are written and
                    // upload records are queued.
                    add = persistEntity(element);
                }
                catch (Defs.CEntityManagerException)
                {
                    // A CEntityManagerException from an element counts as a change and skips the
                    // link step for that element; the finally block still ORs the flag.
                    add = true;
                    continue;
                }
                finally
                {
                    modified |= add;
                }

                // Only many-to-many facts have their child list kept in step with the collection.
                if (fact == null || fact.RelationType != Prirenor.BusinessEntities.Entities.FactRelationType.Multiple_Multiple)
                    continue;

                var relatedEntity = element as Entities.BaseEntity;
                // Links are added only when both sides already exist as rows; upload records and
                // non-bean elements are never linked.
                if (relatedEntity == null 
                    || relatedEntity is Entities.FileUploadRecord
                    || !entity.isLoaded() || !relatedEntity.isLoaded())
                    continue;

                var cEntity = CEntityManager.GetEntity(relatedEntity.getIdEnt(), relatedEntity.getId());
                if (cEntity.Type != Prirenor.Interfaces.Entities.EntityType.NORMAL)
                    continue;

                // Refreshing before the Exists check reads the current children from the store, so
                // a child added by an earlier element is not added twice.
                fact.Refresh();
                if (!fact.ChildEntities.Exists(cEntity))
                {
                    fact.ChildEntities.Add(cEntity);
                    cEntity.Update();
                }
            }

            if (fact != null)
            {
                // After new links are added, children missing from the list are removed, so a
                // many-to-many fact whose right side is NORMAL ends up matching the collection
                // exactly.
                if (fact.RelationType.Equals(Prirenor.BusinessEntities.Entities.FactRelationType.Multiple_Multiple)
                    && fact.RightEntity.Type == Prirenor.Interfaces.Entities.EntityType.NORMAL)
                    clearFact(fact, elements);
            }

            return modified;
        }

        private bool persistRelatedProperties(Entities.BaseEntity entity)
        {
            try
            {
                // Visits every bean property: lists are handed to persistRelation and everything
                // else to persistEntity.
                ArrayList allPropertyNames = PrireNor.PAL.BeanUtils.BAPropertyUtils.GetPropertyNames(entity);
                bool modified = false;
                for (int i = 0; i < allPropertyNames.Count; i++)
                {
                    string propertyName = allPropertyNames[i].ToString();
                    object relatedObject = PrireNor.PAL.BeanUtils.BAPropertyUtils.getProperty(entity, propertyName);
                    if (relatedObject is ArrayList)
                        modified = persistRelation(entity, (ArrayList) relatedObject, propertyName);
                    else
                    {
                        var relatedEntity = relatedObject as Entities.BaseEntity;
                        if (relatedEntity != null)
                        {
                            // A related bean that is unloaded yet already in reentrance is higher
                            // up the current persist chain and has no id yet. Recording a local
                            // dependency lets its id be written into this bean's attribute once it
                            // is created.
                            string idKey = buildEntityKey(relatedEntity);
                            //If the related entity is not loaded, stores it as a dependency.
                            if (!relatedEntity.isLoaded() && reentrance.ContainsKey(idKey))
                            {
                                var dependency = new EntityDependency(
                                    relatedEntity.getEntityName(), relatedEntity.getId(), propertyName);
                                addLocalDependency(entity, dependency);
                            }
                        }

                        modified = persistEntity(relatedObject);
                    }
                }
                return modified;
            }
            catch (PrireNor.PAL.BeanUtils.BABeanUtilsException e)
            {
                // Bean utility failures leave as PersistenceException.
                throw new PersistenceException(e);
            }
        }

        private CFact getFact(Entities.BaseEntity entity, string factName)
        {
            // The entity definition is checked first. A name that is an attribute, in either its
            // raw or method-name form, is a scalar or reference property and has no fact.
            var cEntity = CEntityManager.GetEntity(entity.getIdEnt());
            var methodName = PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyMethodName(factName);
            if (cEntity.Attributes.ContainsKey(factName)
                || cEntity.Attributes.ContainsKey(methodName))
                return null;

            var cBaseEntity = CEntityManager.GetEntity(entity.getIdEnt(), entity.getId());
            try
            {
                // Facts are looked up on the stored instance by method name first. The raw
                // property name is tried only when that lookup throws CEntityManagerException.
                return cBaseEntity.Facts[methodName];
            }
            catch (Defs.CEntityManagerException)
            {
                return cBaseEntity.Facts[factName];
            }
        }

        /**
     * Deletes the entity instance
     * @param entity Entity object
     */

        public void deleteEntity(PrireNor.PAL.IBaseEntity entity)
        {
            try
            {
                // Loads the stored model by the bean's short class name and id and deletes it; the
                // bean's own flags are left to the caller.
                CEntityManager.GetEntity(GetEntityName(entity), entity.getId()).Delete();
            }
            catch (PrireNor.PAL.BeanUtils.BABeanUtilsException e)
            {
                throw new PersistenceException(e);
            }
        }

        private bool persistEntity(object object_Renamed)
        {
            bool modified = false;
            // Null properties need nothing.
            if (object_Renamed == null)
                return false;

            var fileUploadRecord = object_Renamed as Entities.FileUploadRecord;
            // Upload records are only queued here, because their parent may still lack an id;
            // addUploadRecordDependency ignores records that are unmodified or have no parent.
            if (fileUploadRecord != null)
            {
                addUploadRecordDependency(fileUploadRecord);
                return modified;
            }

            var relatedEntity = object_Renamed as Entities.BaseEntity;
            // Only new beans are persisted through a relation. Existing related beans are not
            // updated from here, and the method reports false for them and for any other object.
            if (relatedEntity != null && relatedEntity.isNew())
                return persist(relatedEntity);

            return false;
        }
        //End function persistEntity

        /**
     * Creates a new entity only if not exists.
     * This function is very dependent of the class generator and should be modified
     * if the generator design is changed.
     */

        //CreateNewEntity function
        void createNewEntity(PrireNor.PAL.IBaseEntity entity)
        {
            try
            {
                // A model fetched by name alone has no instance behind it and is filled and added
                // as a new row.
                var cEntity = CEntityManager.GetEntity(GetEntityName(entity));
                ArrayList allPropertyNames = PrireNor.PAL.BeanUtils.BAPropertyUtils.GetPropertyNames(entity);
                for (int i = 0; i < allPropertyNames.Count; i++)
                {
                    string propertyName = allPropertyNames[i].ToString();

                    // The id is never copied because the store assigns it on Add.
                    if (string.Equals(propertyName, "id", StringComparison.OrdinalIgnoreCase))
                        continue;

                    object relatedObject = PrireNor.PAL.BeanUtils.BAPropertyUtils.getProperty(entity, propertyName);
                    string propertyNameMethod = PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyMethodName(propertyName);
                    // LetterUploadRecord properties are skipped during creation.
                    if (relatedObject is Entities.LetterUploadRecord)
                        continue;

                    var relatedEntity = relatedObject as Entities.BaseEntity;
                    // Related beans are stored by their id. That id is passed as a plain long, so
                    // setValue does not apply its unloaded-bean check here.
                    if (relatedEntity != null)
                        setValue(cEntity, entity, propertyNameMethod, relatedEntity.getId());
                    else
                        setValue(cEntity, entity, propertyNameMethod, relatedObject);
                }

                // Add inserts the row; SurrogateKeyValue then holds the generated id.
                cEntity.Add(true);
                var id = Convert.ToInt64(cEntity.SurrogateKeyValue);
                // The old key is taken before setId, because the dependency tables and
                // uploadRecordDependencies are all indexed by the key the bean had while unsaved.
                var oldEntityKey = buildEntityKey(entity);

                // First fills in referrers that were waiting for this bean's id, then moves this
                // bean's own pending references into globalDependencies under the referenced
                // beans' keys.
                updateDependencies(entity, id);
                updateGlobalDependencies(entity, id);

                // reentrance is re-keyed to the new id so later lookups in the same persist chain
                // find the saved bean under its real key.
                reentrance.Remove(buildEntityKey(entity));
                entity.setId(id);
                reentrance[buildEntityKey(entity)] = entity;

                foreach (CAttribute cAttribute in cEntity.Attributes.Values)
                {
                    // Attributes filled from an external source during Add are copied back to the
                    // bean, since the bean did not supply their values.
                    if (cAttribute.AutoFillFromExternalSource)
                    {
                        PrireNor.PAL.BeanUtils.BAPropertyUtils.setPropertyXPath(entity, cAttribute.Name, cAttribute.Value);
                    }
                }

                // Upload records queued under the unsaved key are written only now that the parent
                // row exists.
                updateFileUploadRecordDependencies(oldEntityKey);
            }
            catch (PrireNor.PAL.BeanUtils.BABeanUtilsException e)
            {
                throw new PersistenceException(e);
            }
        }

        /**
    * Updates the entity data
    * @param entity entity to update
    */

        //Update Entity
        private bool updateEntity(PrireNor.PAL.IBaseEntity entity)
        {
            try
            {
                // Unmodified beans are skipped, so persist reports false for them unless a related
                // property changed.
                if (!entity.isModified())
                    return false;

                var cEntity = CEntityManager.GetEntity(GetEntityName(entity), entity.getId());
                ArrayList allPropertyNames = PrireNor.PAL.BeanUtils.BAPropertyUtils.GetPropertyNames(entity);
                for (int i = 0; i < allPropertyNames.Count; i++)
                {
                    string propertyName = allPropertyNames[i].ToString();
                    if (string.Equals(propertyName, "id", StringComparison.OrdinalIgnoreCase))
                        continue;
                    object relatedObject = PrireNor.PAL.BeanUtils.BAPropertyUtils.getProperty(entity, propertyName);
                    var relatedEntity = relatedObject as Entities.BaseEntity;
                    if (relatedEntity != null)
                    {
                        string idKey = buildEntityKey(relatedEntity);
                        //If the related entity is not loaded, stores it as a dependency.
                        if (!relatedEntity.isLoaded() && reentrance.ContainsKey(idKey))
                        {
                            // Here the dependency stores the attribute-name form of the property,
                            // while persistRelatedProperties stores the raw property name;
                            // updateDependencies tries the method-name form when an attribute is
                            // not found.
                            string attributeNameEM = PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyAttributeName(propertyName);
                            var dependency = new EntityDependency(
                                relatedEntity.getEntityName(), relatedEntity.getId(), attributeNameEM);
                            addLocalDependency(entity, dependency);
                        }
                    }

                    // setValue drops unloaded related beans, so their attribute is written later
                    // through the dependency tables rather than now.
                    setValue(cEntity, entity, propertyName, relatedObject);
                }

                cEntity.Update();
                // The id is read back from the model after Update and assigned to the bean, and
                // the same dependency and upload steps as createNewEntity follow.
                var id = Convert.ToInt64(cEntity.SurrogateKeyValue);
                string oldEntityKey = buildEntityKey(entity);

                updateDependencies(entity, id);
                updateGlobalDependencies(entity, id);

                entity.setId(id);

                updateFileUploadRecordDependencies(oldEntityKey);
                return true;
            }
            catch (PrireNor.PAL.BeanUtils.BABeanUtilsException e)
            {
                throw new PersistenceException(e);
            }
        }
        //End function updateEntity

        //Set Value
        private void setValue(
            CEntity entity, object thatRealEntity, string propertyNameEntityManager, object attrValue)
        {
            // Unloaded related beans have no stored id yet, so nothing is written for them here.
            var relatedEntity = attrValue as Entities.BaseEntity;
            if (relatedEntity != null && !relatedEntity.isLoaded())
                return;

            // Resolution order: the attribute-name form of the property, then the method-name form
            // of that result. Properties matching neither are not model attributes and are
            // silently skipped.
            propertyNameEntityManager =
                PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyAttributeName(propertyNameEntityManager);
            if (!entity.Attributes.ContainsKey(propertyNameEntityManager))
            {
                propertyNameEntityManager =
                    PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyMethodName(propertyNameEntityManager);

                if (!entity.Attributes.ContainsKey(propertyNameEntityManager))
                {
                    return;
                }
            }

            // Collections are persisted through persistRelation, never as attribute values.
            if (attrValue is ArrayList)
                return; //Do not persist collections

            if (relatedEntity == null)
            {
                try
                {
                    // If setting the value throws CEntityManagerException, the attribute-name form
                    // of the resolved name is tried once more, and a second failure propagates.
                    entity.Attributes[propertyNameEntityManager].Value = attrValue;
                }
                catch (Defs.CEntityManagerException)
                {
                    propertyNameEntityManager =
                        PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyAttributeName(propertyNameEntityManager);
                    entity.Attributes[propertyNameEntityManager].Value = attrValue;
                }
            }
            else
            {
                var letterUploadRecord = attrValue as Entities.LetterUploadRecord;
                // LetterUploadRecord references are stored by their template id; every other
                // related bean is stored by its own id.
                attrValue = letterUploadRecord != null
                    ? letterUploadRecord.getIdTemplate()
                    : relatedEntity.getId();
                try
                {
                    entity.Attributes[propertyNameEntityManager].Value = attrValue;
                }
                catch (Defs.CEntityManagerException)
                {
                    propertyNameEntityManager =
                        PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyAttributeName(propertyNameEntityManager);
                    entity.Attributes[propertyNameEntityManager].Value = attrValue;
                }
            }
        }

        private void clearFact(CFact fact, ArrayList current)
        {
            // Children are collected first and removed in a second pass, so ChildEntities is not
            // changed while it is being enumerated.
            var toremove = new ArrayList();
            fact.Refresh();

            foreach (CEntity childEntity in fact.ChildEntities)
            {
                bool present = false;

                foreach (object element in current)
                {
                    // Each list element is cast to BaseEntity and compared by id with the child's
                    // surrogate key; an element of another type throws InvalidCastException. An
                    // empty list removes every child.
                    if (((Entities.BaseEntity) element).getId() == Convert.ToInt64(childEntity.SurrogateKeyValue))
                        present = true;
                }

                if (!present)
                    toremove.Add(childEntity);
            }

            foreach (CEntity childEntity in toremove)
            {
                // Children are removed by surrogate key value, not by object.
                fact.ChildEntities.Remove(childEntity.SurrogateKeyValue);
            }
        }

        private static string GetEntityName(PrireNor.PAL.IBaseEntity bean)
        {
            // LastIndexOf returns -1 when there is no dot, and adding 1 gives 0, so the whole
            // class name is kept.
            var entityName = bean.getClassName();
            return entityName.Substring(entityName.LastIndexOf('.') + 1);
        }

        /**
     * @param idEnt entity id
     * @param filterExpression entity filter (empty string if not exists)
     */
        //getEntities function
        public ArrayList getEntities(int idEnt, string filterExpression)
        {
            // Resolves the definition id to a name; maxRows 0 means no limit, and disabled
            // instances are excluded.
            var entDef = CEntityManager.GetEntity(idEnt);
            return getEntities(entDef.Name, filterExpression, 0,false);
        }

        //End function getEntities

        /**
     * @param entName entity name
     * @param filterExpression entity filter (empty string if not exists)
     */
        //getEntities function
        public ArrayList getEntities(string entName, string filterExpression)
        {
            // Same query by name, with no row limit and without disabled instances.
            return getEntities(entName, filterExpression, 0,false);
        }
        //End function getEntities

        /**
     * @param idEnt entity id
     * @param filterExpression entity filter (empty string if not exists)
     */
        //getEntitiesShowDisabledInstances function
        public ArrayList getEntitiesShowDisabledInstances(int idEnt, string filterExpression)
        {
            // Like getEntities but includes disabled instances.
            var entDef = CEntityManager.GetEntity(idEnt);
            return getEntities(entDef.Name, filterExpression, 0,true);
        }

        //End function getEntitiesShowDisabledInstances

        /**
     * @param entName entity name
     * @param filterExpression entity filter (empty string if not exists)
     */
        //getEntitiesShowDisabledInstances function
        public ArrayList getEntitiesShowDisabledInstances(string entName, string filterExpression)
        {
            // Name-based form that includes disabled instances.
            return getEntities(entName, filterExpression, 0,true);
        }
        //End function getEntitiesShowDisabledInstances

        /*
     * Builds the surrogate id that must correspond to the given entity, iterating recursively through its related entities.
     */

        //GetEntitySurrogateKey
        private long GetEntitySurrogateKey(WFES.Query.Facade.BusinessKeyVO vo)
        {
            // The surrogate key is resolved from the business key values alone, in the order the
            // value collection enumerates them.
            var businessKeys = new Dictionary<string, string>();
            foreach (var key in vo.BusinessKeys.Keys)
            {
                var value = vo.BusinessKeys[key]?.ToString();
                businessKeys.Add(key, value);
            }


            // The values must follow the depth-first order of the entity's key attributes, because
            // BuildKeyAttributesValues consumes them strictly left to right.
            var businessKeysAsArray = new object[vo.BusinessKeys.Count];
            vo.BusinessKeys.Values.CopyTo(businessKeysAsArray, 0);


            object[] keyAttributesValues = BuildKeyAttributesValues(vo.IdEntity, businessKeysAsArray);
            // Fetches the instance whose key attributes equal the built values and returns its
            // surrogate key.
            var entityModel = CEntityManager.GetEntity(vo.IdEntity, keyAttributesValues);

            long sKey = Convert.ToInt64(entityModel.SurrogateKeyValue);
            return sKey;
        }
        //End function GetEntitySurrogateKey

        private static object[] BuildKeyAttributesValues(int idEntity, object[] businessKey)
        {
            // Starts consumption at the first business key value; the offset is shared across the
            // recursion through ref.
            var businessKeyOffset = 0;
            return BuildKeyAttributesValues(idEntity, businessKey, ref businessKeyOffset );
        }

        private static object[] BuildKeyAttributesValues(int idEntity, object[] businessKey, ref int businessKeyOffset)
        {
            CEntity entity = CEntityManager.GetEntity(idEntity);
            object[] keyAttributesValues = new object[entity.KeyAttributes.Length];
            for (int i = 0; i < entity.KeyAttributes.Length; i++)
            {
                CAttribute key = entity.KeyAttributes[i];
                // Example: key attributes [Country (related), Code] with Country keyed by IsoCode
                // and values ["ES", "123"]. The recursion takes "ES" at offset 0, looks up the
                // country (say surrogate 5), then Code takes "123" at offset 1, giving [5, "123"].
                if (key.IdRelatedEntity > 0)
                {
                    //entity that looks by it's related entity surrogate key
                    CEntity relatedEntity = key.RelatedEntity;
                    var relevantAttributeValues = BuildKeyAttributesValues(relatedEntity.Id, businessKey, ref businessKeyOffset);
                    CEntity relatedEntityModel = CEntityManager.GetEntity(relatedEntity.Id, relevantAttributeValues);
                    keyAttributesValues[i] = relatedEntityModel.SurrogateKeyValue;
                }
                else
                {
                    // Plain key attributes take the next business key value. Too few values make
                    // indexing throw IndexOutOfRangeException.
                    keyAttributesValues[i] = businessKey[businessKeyOffset++];
                }
            }

            return keyAttributesValues;
        }

        /// <summary>
        /// </summary>
        /// <param name="entName">Entity name, with its full name</param>
        /// <param name="filterExpression">Query</param>
        /// <param name="maxRows">Max number of rows to return</param>
        /// <param name="ShowDisabledInstances">False, do not show disbled instances</param>
        /// <returns></returns>
        //getEntities function
        public ArrayList getEntities(string entName, string filterExpression, int maxRows, bool ShowDisabledInstances)
        {
            // The filter is parsed up front, and a ";" variable literal is rejected before any
            // query path runs; that exception and parse errors reach the caller.
            if (!string.IsNullOrWhiteSpace(filterExpression))
            {
                var parser = new Prirenor.Expression.ExpressionParser();
                parser.ParseExpression(filterExpression, false);
                if (parser.VariableLiterals.ContainsKey(";"))
                    throw new Entity.CEntityQueryNotSupportedException("Illegal characters in filter");
            }

            ArrayList list;
            // Supported entities try the CEntityQuery path first; excludeDisabled is the inverse
            // of ShowDisabledInstances.
            if (Entity.CEntityQuery.IsEntitySupported(entName))
            {
                try
                {
                    list = getEntitiesHighPerformance(entName, filterExpression, maxRows,
                        !ShowDisabledInstances);
                }
                catch (Entity.CEntityQueryNotSupportedException)
                {
                    // Only CEntityQueryNotSupportedException falls back to the query facade; every
                    // other exception from the fast path propagates.
                    list = getEntitiesOriginal(entName, filterExpression, maxRows, ShowDisabledInstances);
                }
            }
            else
                return getEntitiesOriginal(entName, filterExpression, maxRows, ShowDisabledInstances);

            return list;
        }
        //getEntities function
        /// <summary>
        /// </summary>
        /// <param name="entName">Entity name</param>
        /// <param name="filterExpression">Query</param>
        /// <param name="maxRows">Max number of rows to return</param>
        /// <param name="ShowDisabledInstances">False, do not show disbled instances</param>
        /// <returns></returns>
        public ArrayList getEntitiesOriginal(string entName, string filterExpression, int maxRows, bool ShowDisabledInstances)
        {
            try
            {
                var entDef = CEntityManager.GetEntity(entName);
                // Queries through the query facade in pages of 500 with AllResults set; a non-zero
                // maxRows caps both MaxRowsAllowed and MaxRows.
                var qd = new WFES.Query.Facade.EntityQueryDefinition(entDef.Id);
                qd.Configuration.PageSize = 500;
                qd.Configuration.AllResults = true;

                if (maxRows != 0)
                {
                    qd.MaxRowsAllowed = maxRows;
                    qd.Configuration.MaxRows = maxRows;
                }

                // Only the id column is read; beans are then built from the ids.
                qd.AddOutputXPaths("id");

                //Add process filter when entity is WFUser
                if (entName.ToLower() == "wfuser" && string.IsNullOrEmpty(filterExpression))
                    filterExpression = "enabled=1";

                // Escaped backslashes and quotes are swapped for temporary markers so the next
                // step turns only unescaped double quotes into single quotes, then the escapes are
                // restored. Example: name="a\"b" becomes name='a\"b'.
                filterExpression = filterExpression.Replace(@"\\", "\x03");
                filterExpression = filterExpression.Replace(@"\'", "\x02");
                filterExpression = filterExpression.Replace(@"\""", "\x01");

                filterExpression = filterExpression.Replace(@"""", "'");

                filterExpression = filterExpression.Replace("\x01", "\\\"");
                filterExpression = filterExpression.Replace("\x02", "\\'");
                filterExpression = filterExpression.Replace("\x03", "\\\\");

                // A filter starting with "idUser ==" has every "==" in it replaced by "=", not
                // just the first.
                filterExpression = filterExpression.StartsWith("idUser ==")
                    ? filterExpression.Replace("==", "=")
                    : filterExpression;

                qd.AdditionalWhereClause = filterExpression;
                qd.AddSortByColumn("id", true);
                if (ShowDisabledInstances)
                    qd.Configuration.ShowDisabledInstances = true;
                var qra = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode
                    <WFES.Query.IQueryFacade>.Service.ExecuteQuery(
                        WFES.Query.EQueryClass.ENTITIES, qd, null, WFES.Query.CultureInformation.CurrentCulture());

                var toret = new ArrayList();
                //Avoid to requery data for because PersistenceManager should return business related objects if is versioned.
                var isVirtualEntity = entDef.IsVirtualOrReplicated;
                var isVersionedEntity = entDef.Type == Prirenor.Interfaces.Entities.EntityType.CATALOG || entDef.Type == Prirenor.Interfaces.Entities.EntityType.LETTER;

                //Iterate over all pages until reaching maxRows
                int nRows = 0;

                for (int page = 1; page <= qra.MaxPages; page++)
                {
                    var toretTmp = new List<long>();

                    // Pages are numbered from 1 up to MaxPages, and each page's ids are batched
                    // separately.
                    qra.CurrentPageNumber = page;
                    foreach (var qrow in (List<List<object>>) qra.GetCurrentPageData())
                    {
                        if (maxRows != 0 && nRows > maxRows)
                            break;
                        nRows++;
                        // A row's first column is either a plain id or a BusinessKeyVO whose
                        // surrogate key is resolved through its business key values.
                        var businessKeyVo = qrow[0] as WFES.Query.Facade.BusinessKeyVO;
                        var entityId = businessKeyVo == null
                            ? Convert.ToInt64(qrow[0])
                            : GetEntitySurrogateKey(businessKeyVo);
                        if (isVirtualEntity || isVersionedEntity)
                        {
                            var businessEntity = find("PrireNor.EntityManager.Entities." + entName, entityId);
                            toret.Add(businessEntity);
                        }
                        else
                            toretTmp.Add(entityId);
                    }

                    if (toretTmp.Any())
                    {
                        // The batch keeps the page's query order, since findAll sorts its result
                        // by the requested ids.
                        var t = findAll("PrireNor.EntityManager.Entities." + entName, toretTmp);
                        toret.AddRange(t);
                    }

                }

                return toret;
            }
            catch (Exception)
            {
                // Any failure is logged with the filter and entity name and turned into an empty
                // list, so callers cannot tell an error from no matches.
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Commons.Logger.EventLogCore.IEventLogService>
                        .Service.WriteErrorInEventLog("Cannot execute filter <" + filterExpression + "> on entity <" +
                                                      entName + ">");
                return new ArrayList();
            }
        }
        //End function getEntitiesOriginal

        /**
     * Optimized version which uses CEntityQuery.
     * @param entName Entity name
     * @param filterExpression Query expression language
     * @maxRows Maximum number of rows to return
     */

        //GetEntitiesHighPerformance
        public ArrayList getEntitiesHighPerformance(
            string entName, string filterExpression, int maxRows, bool excludeDisabled)
        {
            // Runs the CEntityQuery filter and turns each resulting model into a cached bean
            // through find.
            var cEntities = getEntityList(entName, filterExpression, maxRows, excludeDisabled);
            return createBaseEntitiesFromEntityList(entName, cEntities);
        }

        //End function getEntitiesHighPerformance

        private CEntity[] getEntityList(string entName, string filterExpression, int maxRows, bool excludeDisabled)
        {
            //Add process filter when entity is WFUser
            if (entName.ToLower() == "wfuser" && string.IsNullOrEmpty(filterExpression))
                filterExpression = "enabled=1";

            // Escaped single quotes become plain single quotes, an escaped double quote preceded
            // by an escaped backslash is kept as a double quote via a marker, and remaining double
            // quotes become single quotes. Example: name="x" becomes name='x'.
            filterExpression = filterExpression.Replace(@"\\'", "'");
            filterExpression = filterExpression.Replace(@"\'", "'");
            filterExpression = filterExpression.Replace(@"\\\""", "\x03");
            filterExpression = filterExpression.Replace(@"""", "'");
            filterExpression = filterExpression.Replace("\x03", "\"");

            // Same "idUser ==" rewrite as getEntitiesOriginal.
            filterExpression = filterExpression.StartsWith("idUser ==")
                ? filterExpression.Replace("==", "=")
                : filterExpression;

            //Load every instance of the table
            if (filterExpression.Trim().Length == 0)
                return CEntityManager.GetEntity(entName).GetEntityList(excludeDisabled);

            try
            {
                // A blank filter has already returned every row above, so this part always has an
                // expression to parse.
                var entDefinition = CEntityManager.GetEntity(entName);

                //Parse expression
                Prirenor.Expression.ExpressionParser ep = new Prirenor.Expression.ExpressionParser();
                ep.ParseExpression(filterExpression, false);

                //Check id entity not exists
                Prirenor.Expression.Elements.Literals.VariableLiteral varId = ep.GetVariableLiteral("id");
                // When the filter names "id", the parser is rebuilt from only "<surrogate
                // key>=<value>", so any other condition in the filter is not applied.
                if (varId != null)
                {
                    string literalValue = ep.FindLiteralValue(varId, false);
                    ep = new Prirenor.Expression.ExpressionParser();
                    ep.ParseExpression(entDefinition.SurrogateKey + "=" + literalValue, false);
                }

                Dictionary<string, Prirenor.Expression.Elements.Literals.VariableLiteral> currentVariableLiterals =
                    ep.VariableLiterals;

                // The filter carries both the parser and one part per variable that maps to a
                // column.
                var cEntityFilter = new Entity.CEntityQueryFilter();
                cEntityFilter.FilterExpressionParser = ep;
                cEntityFilter.Parts = getQueryPartsFromVariableLiterals(ep, currentVariableLiterals);

                var entities = entDefinition.GetEntityQuery(cEntityFilter);
                return entities;
            }
            catch (Entity.CEntityQueryNotSupportedException)
            {
                // Rethrown unchanged so getEntities can fall back to the query facade.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure becomes a RuntimeException naming the expression.
                throw new Defs.RuntimeException("Cannot parse expression " + filterExpression, e);
            }
        }
        //End function getEntityList

        //GetEntityListSingleFilter

        private CEntity[] getEntityListSingleFilter(string entName, string filterExpression)
        {
            var ent = CEntityManager.GetEntity(entName);
            // Every occurrence of "disabled" in the filter, including inside longer words, is
            // replaced with the entity's disabled column name before the filter is passed on as a
            // raw condition.
            filterExpression = filterExpression.Replace("disabled", ent.DisabledColumnName);
            return ent.GetEntityList("", null, filterExpression, "", false);
        }

        //End function GetEntityListSingleFilter

        //GetEntityListById
        private CEntity[] getEntityListById(string entName, string sValue)
        {
            CEntity[] cEntities = null;
            // Yields a one-element array, or an empty one when no instance is returned.
            CEntity cEntity = CEntityManager.GetEntity(entName, sValue);

            if (cEntity != null)
            {
                cEntities = new CEntity[] {cEntity};
            }
            else
            {
                cEntities = new CEntity[0];
            }

            return cEntities;
        }
        //End function GetEntityListById

        //createBaseEntitiesFromEntityList
        private ArrayList createBaseEntitiesFromEntityList(string entName, CEntity[] entities)
        {
            try
            {
                ArrayList result = new ArrayList();
                for (int i = 0; i < entities.Length; i++)
                {
                    // Surrogate keys are converted with Convert.ToInt32, so a key outside the int
                    // range throws OverflowException, which surfaces as the RuntimeException
                    // below.
                    int surrogateKey = Convert.ToInt32(entities[i].SurrogateKeyValue);
                    // Each model is loaded through find, so beans already in the operation cache
                    // are reused.
                    object entity = find("PrireNor.EntityManager.Entities." + entName, surrogateKey);
                    result.Add(entity);
                }

                return result;
            }
            catch (Exception)
            {
                // The wrapped exception carries no inner exception, so the original cause is not
                // available to callers.
                throw new Defs.RuntimeException("Cannot load base entities from a query result (Entity Manager)");
            }
        }
        //End function createBaseEntitiesFromEntityList

        //getQueryPartsFromVariableLiterals
        private List<Entity.CEntityQueryFilterPart> getQueryPartsFromVariableLiterals(
            Prirenor.Expression.ExpressionParser expressionParser,
            Dictionary<string, Prirenor.Expression.Elements.Literals.VariableLiteral> variableLiterals)
        {
            List<Entity.CEntityQueryFilterPart> cParts = new List<Entity.CEntityQueryFilterPart>();
            foreach (Prirenor.Expression.Elements.Literals.VariableLiteral variable in variableLiterals.Values)
            {
                // Variables whose SQL parameter starts with "@" get no filter part; every other
                // variable becomes one part.
                if (!variable.SQLParameter.StartsWith("@"))
                {
                    var part = new Entity.CEntityQueryFilterPart {Variable = variable};
                    CalculateMustUserInnerJoin(variable, part);
                    cParts.Add(part);
                }
            }

            return cParts;
        } //End function getQueryPartsFromVariableLiterals

        private static void CalculateMustUserInnerJoin(Prirenor.Expression.Elements.Literals.VariableLiteral variable,
                                                       Entity.CEntityQueryFilterPart part)
        {
            //Calculate must use inner join
            Prirenor.Expression.Elements.Element parent = GetRootNode(variable);
            // Only the root of the expression is checked, not the variable's direct parent. In
            // "a.b=1 AND c=2" the root is an AND, so "a.b" gets an inner join while "c" does not;
            // under an OR root no part does.
            if (parent is Prirenor.Expression.Elements.Binary.AndOperator)
            {
                //Can be a relationship variable
                if (variable.ToString().Contains('.'))
                    part.MustUseInnerJoin = true;
            }
        }

        private static Prirenor.Expression.Elements.Element GetRootNode(Prirenor.Expression.Elements.Element parent)
        {
            Prirenor.Expression.Elements.Element current = parent;
            // Follows Parent links until reaching the node that has none; a node that is already
            // the root is returned as is.
            while (current.Parent != null)
            {
                current = current.Parent;
            }

            return current;
        }

        private static Prirenor.Expression.Elements.Element GetNodeGrandParent(Prirenor.Expression.Elements.Element parent)
        {
            Prirenor.Expression.Elements.Element current = parent;
            // Returns null when the node has no grandparent.
            if (current.Parent != null && current.Parent.Parent != null)
            {
                return current.Parent.Parent;
            }

            return null;
        }

        private void addGlobalDependency(string parentEntityKey, EntityDependency dependency)
        {
            // Creates the list on first use and appends; duplicates are kept.
            ArrayList parentList = (ArrayList) globalDependencies[parentEntityKey];
            if (parentList == null)
            {
                parentList = new ArrayList();
            }

            parentList.Add(dependency);
            globalDependencies[parentEntityKey] = parentList;
        }

        private void addLocalDependency(PrireNor.PAL.IBaseEntity childEntity, EntityDependency dependency)
        {
            // Indexed by the referring bean's key at the time of recording; for an unsaved bean
            // that key uses its id before creation.
            string entityKey = buildEntityKey(childEntity);
            ArrayList childrenList = (ArrayList) localDependencies[entityKey];
            if (childrenList == null)
            {
                childrenList = new ArrayList();
            }

            childrenList.Add(dependency);
            localDependencies[entityKey] = childrenList;
        }

        private void addUploadRecordDependency(Entities.FileUploadRecord fileUploadRecord)
        {
            // Unmodified records and records with no parent are not queued, so they are never
            // written by this manager.
            if (!fileUploadRecord.isModified())
                return;

            if (fileUploadRecord.getParentEntity() != null)
            {
                string entityKey = buildEntityKey(fileUploadRecord.getParentEntity());
                ArrayList childrenList = (ArrayList) uploadRecordDependencies[entityKey];
                if (childrenList == null)
                {
                    childrenList = new ArrayList();
                }

                childrenList.Add(fileUploadRecord);
                uploadRecordDependencies[entityKey] = childrenList;
            }
        }


        private void updateDependencies(PrireNor.PAL.IBaseEntity entity, long newKey)
        {
            // Looks up referrers waiting on this bean under the key it had while unsaved; callers
            // run this before setId.
            var entityKey = buildEntityKey(entity);
            ArrayList dependencies = (ArrayList) globalDependencies[entityKey];
            if (dependencies != null)
            {
                for (int i = 0; i < dependencies.Count; i++)
                {
                    var dependency = (EntityDependency) dependencies[i];
                    object depEntityKey = dependency.getEntityKey();
                    // The referrer's model is fetched to check which name form its attribute uses.
                    // If the stored name is missing, the method-name form is used instead.
                    var depEntity = CEntityManager.GetEntity(dependency.getEntityName(), depEntityKey);
                    string attName = dependency.getAttributeName();
                    if (!depEntity.Attributes.Contains(attName))
                        attName = PrireNor.PAL.BeanUtils.BAPropertyUtils.getPropertyMethodName(attName);

                    // Writes the newly assigned id into the referrer's attribute in the store. The
                    // list stays in globalDependencies afterwards.
                    CEntityManager.setAttrib(dependency.getEntityName(), depEntityKey, attName, newKey);
                }
            }
        }
        //End function updateDependencies

        //updateFileUploadRecordDependencies function
        private void updateFileUploadRecordDependencies(string oldEntityKey)
        {
            // Looked up by the parent's key before it got its id, matching the key used when the
            // records were queued.
            var fileUploadRecords = (ArrayList) uploadRecordDependencies[oldEntityKey];
            if (fileUploadRecords != null)
            {
                for (int i = 0; i < fileUploadRecords.Count; i++)
                {
                    var fileUploadRecord = (Entities.FileUploadRecord) fileUploadRecords[i];
                    // Each record is written by the data access object chosen from its content
                    // type.
                    Entities.DA.FileUploadDAFactory.getFileUploadDA(fileUploadRecord.getIdContentType())
                        .persistUploadRecord(fileUploadRecord);
                }
            }
        }

        //End function updateFileUploadRecordDependencies

        //updateGlobalDependencies function
        private void updateGlobalDependencies(PrireNor.PAL.IBaseEntity entity, long newKey)
        {
            // Each local dependency names a bean this one points to. The entry is re-filed under
            // that bean's key with this bean's new id, so the reference can be written when that
            // bean is created.
            string oldEntityKey = buildEntityKey(entity);
            ArrayList dependencies = (ArrayList) localDependencies[oldEntityKey];
            if (dependencies != null)
            {
                for (int i = 0; i < dependencies.Count; i++)
                {
                    var dependency = (EntityDependency) dependencies[i];
                    var depEntity = new EntityDependency(entity.getEntityName(), newKey, dependency.getAttributeName());
                    // Built the same way as buildEntityKey ("Name id"), so updateDependencies
                    // finds it when the referenced bean is saved.
                    string depKey = dependency.getEntityName() + " " + dependency.getEntityKey();
                    addGlobalDependency(depKey, depEntity);
                }
            }
        }

        //End function updateGlobalDependencies

        public void apply(PrireNor.PAL.historylog.IHistoryLog histLog) => //persist all modified instances in the scope
            throw
                new NotSupportedException("This operation is not supported directly, use a PersistenceManagerLog instead");

        /// <summary>
        /// History logs are not applied by this manager: beans and lists are returned unchanged.
        /// </summary>
        public PrireNor.PAL.IBaseEntity applyHistoryLog(PrireNor.PAL.IBaseEntity entity) => //Return the original object
            entity;

        public ArrayList applyHistoryLog(ArrayList lst) => lst;

        /// <summary>
        /// Does nothing, but it was required by IPersistenceManager
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="factName"></param>
        public void applyHistoryLogToFact(PrireNor.PAL.IBaseEntity entity, string factName)
        {
        }

        public string GetSrcNameByGuid(System.Guid guidEnt)
        {
            // Delegates the lookup by GUID to CEntityManager.
            return CEntityManager.GetSrcNameByGuid(guidEnt);
        }

        /// <summary>
        /// A fixed triple of entity name, surrogate key and attribute name. In localDependencies it
        /// names the unsaved bean being referenced; in globalDependencies it names the saved
        /// referrer whose attribute must receive the new id.
        /// </summary>
        private class EntityDependency
        {
            //Description of a reference from another entity to this entity.
            private string entityName; //entity name
            private long entityKey; //surrogate id of the object
            private string attributeName; //name of the attribute used to make the reference


            public EntityDependency(string entityName, long entityKey, string attributeName)
            {
                this.entityName = entityName;
                this.entityKey = entityKey;
                this.attributeName = attributeName;
            }

            //End constructor

            public string getEntityName() => entityName;
            //End function getEntityName

            public long getEntityKey() => entityKey;
            //End function getEntityKey

            public string getAttributeName() => attributeName;
        }
        ;
//End Class EntityDependency
    }
}
