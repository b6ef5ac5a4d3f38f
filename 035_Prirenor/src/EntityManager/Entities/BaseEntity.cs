#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;
using Prirenor.BusinessEntities.Entities;
using Prirenor.DataServices;
using Prirenor.Injection;
using Prirenor.Interfaces.Entities;
using Prirenor.Metadata;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.Commons.Logger.EventLogCore;
using PrireNor.ContextManager;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.EntityManager;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.EntityManager.EntityManager.Entities;
using PrireNor.EntityManager.Entities.DA;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using PrireNor.PAL.Util;
using PrireNor.PAL.XPath;
using PrireNor.Util;
using PrireNor.Web.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

#endregion

namespace PrireNor.EntityManager.Entities
{
    /// <summary>
    /// Subclasses supply the entity type, ids, guid, surrogate key, fact-owner attribute mapping
    /// and XML form, and override addRelationWithId for their own facts; everything else here works
    /// through those members and the history log.
    /// </summary>
    public abstract class BaseEntity
        : IBaseEntity, IHistoryLogChangeable, ISerializable
    {
        /// <summary>
        /// Name of the single system attribute; SetPropertyValue converts any value stored under it
        /// to a long, and SetSystemAttributes fills it from a SetXPathEntityAction in the scope.
        /// </summary>
        protected const string TIME_STAMP_ATTRIBUTE = "baCreatedTime";
        /// <summary>
        /// Prefix that getClassName and loadFact put before a metadata entity name to build the
        /// class name passed to the persistence manager's find.
        /// </summary>
        private const string ENTITIES_NAMESPACE = "PrireNor.EntityManager.Entities.";
        private static IBAContextManager _contextManager;
        /// <summary>
        /// Starts true, so a freshly constructed entity reports isNew until setNew(false) is
        /// called, as getDefaultEntity and cloneRelation do.
        /// </summary>
        private bool _created = true;
        private bool _deleted;
        protected IHistoryLog _historyLog;
        private bool _loaded;
        private bool _modified;
        private PersistenceManager _persistenceManager;
        private bool _persisting;
        private bool _retrieved;

        /// <summary>
        /// Public, so besides setId it can also be written by deserialize, which only looks up
        /// public fields by name.
        /// </summary>
        public long id;

        private Guid _guid;
        private bool _disabled;

        private IBaseEntity _associatedUser;

        /// <summary>
        /// Copied by cloneRelation and cloneBaseValues; nothing else in this class reads it.
        /// </summary>
        private int _idFinalEntity;

        /// <summary>
        /// Holds values only for names in m_systemAttribs; SetPropertyValue rejects any other name,
        /// so this dictionary never gains other keys.
        /// </summary>
        private Dictionary<string, object> m_sysAttribValues = new Dictionary<string, object>();

        /// <summary>
        /// Initialised with the time stamp name and never changed here, so the base class accepts
        /// exactly one system attribute; cloneRelation and cloneBaseValues iterate it to copy
        /// values.
        /// </summary>
        private LanguageExt.Set<string>m_systemAttribs = LanguageExt.Prelude.Set(TIME_STAMP_ATTRIBUTE);

        /// <summary>
        /// Created on first access and then shared by every entity; GetPropertyValue uses it to
        /// resolve reserved words.
        /// </summary>
        internal static IBAContextManager PrirenorContextManager
        {
            get { return _contextManager ?? (_contextManager = new BAContextManager()); }
        }

        #region Abstracts

        public abstract int? getEntityType();

        public abstract IBaseEntity addRelation(string path, long id);

        /// <summary>
        /// Builds an entity of the given name and id through BAPropertyUtils and marks it loaded,
        /// not retrieved and not new, so it is treated as an existing record; bean-utility failures
        /// surface as PrireNorRuntimeException.
        /// </summary>
        public static IBaseEntity getDefaultEntity(string entName, int id)
        {
            try
            {
                IBaseEntity baseEntity = BAPropertyUtils.createEntityInstance(entName, id);
                baseEntity.setLoaded(true);
                baseEntity.setRetrieved(false);
                baseEntity.setNew(false);
                return baseEntity;
            }
            catch (BABeanUtilsException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }

        public abstract int getIdEnt();
        public abstract Guid getGuidEnt();

        #endregion

        #region SystemAttributesSet

        protected BaseEntity()
        { 
        }

        /// <summary>
        /// The base answer covers only the system attributes; subclasses may widen it, and
        /// SetPropertyValue and GetPropertyValueByName both depend on it.
        /// </summary>
        public virtual bool containsAttribute(string propertyName)
        {
            return m_systemAttribs.Contains(propertyName);
        }

        /// <summary>
        /// Stores a system attribute value; the time stamp goes through Convert.ToInt64, so the
        /// double 1234.6 is stored as 1235 and a null becomes 0, which HasTimeStampAttribute then
        /// counts as already set. Any name outside the system set throws.
        /// </summary>
        public virtual void SetPropertyValue(string propertyName, object newValue)
        {
            if (containsAttribute(propertyName))
            {
                if (String.Equals(propertyName, TIME_STAMP_ATTRIBUTE, StringComparison.InvariantCulture))
                {
                    newValue = Convert.ToInt64(newValue);
                }

                m_sysAttribValues[propertyName]= newValue;
            }
            else
            {
                throw new Exception(string.Format("Error trying to set value for Attribute {0} in Entity {1}", propertyName, GetType().Name));
            }
        }

        /// <summary>
        /// The base class has no facts, so every path throws here; addRelation and the replay
        /// methods addRelation(action) and attachCollectionItem(action) depend on subclasses
        /// overriding it.
        /// </summary>
        public virtual IBaseEntity addRelationWithId(string path, long id, bool createBackRelationScopeAction,
            bool createHistoryLogActions, bool isAttach)
        {
            throw new Exception("Fact not found Path:" + path);
        }

        /// <summary>
        /// For a known system attribute that was never set, TryGetValue leaves value null and null
        /// is returned; an unknown name throws.
        /// </summary>
        protected virtual object GetPropertyValueByName(string propertyName)
        {
            if (containsAttribute(propertyName))
            {
                object value = null;
                m_sysAttribValues.TryGetValue(propertyName, out value);

                return value;
            }
            else
            {
                throw new Exception("Property " + propertyName + " not found in Entity " + getEntityName());
            }
        }

        #endregion

        #region Virtual Entities
        public virtual bool isVirtualEntity()
        {
            return false;
        }

        public virtual Dictionary<string, object> getVirtualBusinessKey()
        {
            return new Dictionary<string, object>();
        }
        #endregion
        #region Virtual Entities
        /// <summary>
        /// Default answer for entity types; subclasses override it to refuse new instances.
        /// </summary>
        public virtual bool canCreateNewInstances()
        {
            return true;
        }
        #endregion
        #region IXPathable implementation
        /// <summary>
        /// The modified flag is set only after BAPropertyUtils succeeds. Any failure is logged
        /// through registerEventLog and rethrown; the outer catch then turns a BABeanUtilsException
        /// into an AttributeException, while other exception types reach the caller unchanged.
        /// </summary>
        public virtual void setXPath(string xpath, object oValue)
        {
            try
            {
                try
                {
                    BAPropertyUtils.setPropertyXPath(this, xpath, oValue);
                    setModified(true);
                }
                catch (Exception e)
                {
                    registerEventLog(e);
                    throw;
                }
            }
            catch (BABeanUtilsException ex)
            {
                throw new AttributeException(ex);
            }
        }

        /// <summary>
        /// Errors are logged and rethrown unchanged, so callers see the original exception type.
        /// </summary>
        public virtual object getXPath(string xpath)
        {
            try
            {
                return XPathUtil.evaluateXPath(this, xpath);
            }
            catch (Exception e)
            {
                registerEventLog(e);
                throw;
            }
        }

        /// <summary>
        /// Creates a new related item at the end of the path and records it. Missing intermediate
        /// entities are created (createPath true); the item is produced by the owner's
        /// addRelationWithId with id 0, back-relation and history-log flags on and attach off, and
        /// then the matching scope actions are logged.
        /// </summary>
        public virtual IBaseEntity addRelation(string path)
        {
            object[] solved = SolveDestinationBean(path, true);

            // skipping lists
            if (solved[0] is ArrayList)
            {
                // An ArrayList owner means the path passed through a collection, where there is no
                // single entity to add the item to.
                throw new BABeanUtilsException("The addRelation over inner facts is not supported");
            }

            BaseEntity bean = (BaseEntity) solved[0];
            path = (string)solved[1];
            IBaseEntity item = bean.addRelationWithId(path, 0, true, true, false);

            // Second save the relationship in HistoryLog by adding an AddRelationAction
            // to relation fact
            // This method must be adaptable to support diferent relations between entities

            // Added conditional to handle history log for file upload relations
            if (item is FileUploadRecord)
            {
                // Upload records get only the relation action, with no back-reference to the
                // owner.
                AddRelationItem(path, bean, item);
            }
            else
            {
                // When the owner defines an attribute of the form "<owner>_<fact>", the item also
                // gets its back-reference set, both in the log and in memory.
                if (!FactHasParentAttribute(item, bean, path))
                {
                    AddRelationItem(path, bean, item);
                }
                else
                {
                    var parentAttribute = GetParentFactAttribute(item, bean, path);
                    AddRelationItemForCollections(path, bean, item, parentAttribute);
                }
            }

            // Sets entity system time stamp
            SetSystemAttributes(item.getClassName(), item.getId(), item, getHistoryLog());
            return item;
        }

        /// <summary>
        /// Dispatches in order: reserved words go to the context manager with this entity's
        /// persistence manager; "associatedUser" returns the associated user only for Parameter
        /// entities and null otherwise; any other name goes to GetPropertyValueByName, which throws
        /// in the base class for unknown names.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            object longvalue = null;

            if (IsReservedWord(propertyName))
            {
                longvalue =  PrirenorContextManager.LoadBAContext(_persistenceManager, propertyName);
            }
            else if (propertyName.Equals("associatedUser"))
            {
                var entType = getEntityType();
                if (entType == (int)EntityType.Parameter)
                {
                    longvalue = getAssociatedUser();
                }
            }
            else 
            {
                longvalue =  GetPropertyValueByName(propertyName);
            }


            return longvalue;
        }

        /// <summary>
        /// Two-argument form always records history actions.
        /// </summary>
        public virtual void removeRelation(string xpathRemove, bool deleteEntity)
        {
            removeRelation(xpathRemove, deleteEntity, true);
        }

        /// <summary>
        /// Two-argument form always records history actions.
        /// </summary>
        public virtual void RemoveImage(string xpathRelation, bool deleteEntity)
        {
            RemoveImage(xpathRelation, deleteEntity, true);
        }

        #endregion

        /// <summary>
        /// Only sets the flag; nothing is logged here, and loadFact leaves out items whose flag is
        /// set.
        /// </summary>
        public virtual void delete()
        {
            _deleted = true;
        }

        public bool isDeleted()
        {
            return _deleted;
        }

        public long getId()
        {
            return id;
        }

        public void setId(long pId)
        {
            id = pId;
        }

        public void setPersisting(bool persisting)
        {
            _persisting = persisting;
        }

        public void setLoaded(bool loaded)
        {
            _loaded = loaded;
        }

        public bool isLoaded()
        {
            return _loaded;
        }

        public void setRetrieved(bool retrieved)
        {
            _retrieved = retrieved;
        }

        /// <summary>
        /// Throws on every call; the _retrieved flag is only written, copied and serialized.
        /// </summary>
        public bool isRetrieved()
        {
            throw new NotSupportedException("This operation is not longer supported.");
        }

        public bool isNew()
        {
            return _created;
        }

        public void setNew(bool isNew)
        {
            _created = isNew;
        }

        public void setModified(bool modified)
        {
            _modified = modified;
        }

        public bool isModified()
        {
            return _modified;
        }

        public IBaseEntity getAssociatedUser()
        {
            return _associatedUser;
        }

        /// <summary>
        /// A BaseEntity is stored directly. Any other non-null value is converted with
        /// Convert.ToInt32 and looked up as a WFUSER through the persistence manager, so a boxed
        /// long 42 loads user 42 and a value outside the int range throws. A null leaves the
        /// previous user in place.
        /// </summary>
        public void setAssociatedUser(object value)
        {
            var baseEntity = value as BaseEntity;
            if (baseEntity != null)
            {
                _associatedUser = baseEntity;
            }
            else
            {
                if (value != null)
                {
                    int id = Convert.ToInt32(value);
                    _associatedUser = getPersistenceManager().find("PrireNor.EntityManager.Entities.WFUSER", id);
                }
            }
        }

        /// <summary>
        /// Explicit interface form that forwards to the public clone with the caller's reentrance
        /// table.
        /// </summary>
        IBaseEntity IBaseEntity.clone(Hashtable reentrance)
        {
            return clone(reentrance);
        }

        /// <summary>
        /// Returns empty in the base class, so getClassName yields just the namespace prefix unless
        /// a subclass overrides this.
        /// </summary>
        public virtual string getEntityName()
        {
            return string.Empty;
        }

        public virtual string getClassName()
        {
            return ENTITIES_NAMESPACE + getEntityName();
        }

        public virtual PersistenceManager getPersistenceManager()
        {
            return _persistenceManager;
        }

        public void setPersistenceManager(PersistenceManager persistenceManager)
        {
            _persistenceManager = persistenceManager;
        }

        /// <summary>
        /// Returns the log currently registered for the stored log's scope id and scope type rather
        /// than the stored instance itself, or null when no log has been set.
        /// </summary>
        public virtual IHistoryLog getHistoryLog()
        {
            if (_historyLog == null)
            {
                return null;
            }
            return HistoryLogManager.getCurrentLogHistory(_historyLog.getIdScope(), _historyLog.getScopeType());
        }

        public void setHistoryLog(IHistoryLog historyLog)
        {
            _historyLog = historyLog;
        }

        #region IHistoryLogApplicable implementation
        /// <summary>
        /// An empty list returns -1. Otherwise the actions are applied in list order and the id of
        /// the last one is returned, so ids 3, 7, 5 give 5. Every element must be a ScopeAction or
        /// the foreach cast throws.
        /// </summary>
        public int ApplyChanges(List<IScopeAction> actions)
        {
            // returns the biggest id of all actions resulting in this entity,
            // this is used to know where to save entity changes again
            // (example: after a new instance is saved)
            int LastActionId = -1;
            foreach (ScopeAction action in actions)
            {
                applyChange(action);
                LastActionId = action.getId();
            }

            return LastActionId;
        }

        /// <summary>
        /// The history log drives the replay and calls back into this entity for each action.
        /// </summary>
        public virtual void applyChanges(IHistoryLog histLog)
        {
            histLog.applyChanges(this);
        }

        /// <summary>
        /// The entity's actions are read before the fact changes are applied, and the cache entry
        /// is written only when there were actions, the EnableScopeEntityCache setting is not "1"
        /// and the REFRESHGRIDCELL marker is present in the operation cache.
        /// </summary>
        public void applyFactChanges(IHistoryLog histLog, string factName)
        {
            var actions = histLog.getEntityActions(getClassName(), getId());
            histLog.applyFactChanges(this, factName);

            //Solution APPLYFACTCHANGES
            if (actions.Count > 0)
            {
                if (CSettingsFactory.Settings["EnableScopeEntityCache"] != "1")
                {
                    object data = CCacheManager.OperationCache.GetData("REFRESHGRIDCELL", "REFRESHGRIDCELL");
                    if (data != null)
                    {
                        // The value is read after the changes, so scope 12, class
                        // PrireNor.EntityManager.Entities.Order, fact "Lines" and id 5 are stored
                        // under region "APPLYFACTCHANGES@12" and key
                        // "PrireNor.EntityManager.Entities.Order-Lines-5".
                        CCacheManager.OperationCache.Add("APPLYFACTCHANGES" + "@" + histLog.getIdScope(), getClassName() + "-" + factName + "-" + getId(), GetPropertyValue(factName));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of the attribute in the specified culture
        /// </summary>
        /// <param name="attributeName">Attribute Name</param>
        /// <param name="culture">Culture information</param>
        /// <returns>Localized value</returns>
        public virtual object getLocalizedValue(string attributeName, CultureInfo culture = null)
        {
            // The base version ignores the culture and returns the raw attribute value.
            return getXPath(attributeName);
        }
        #endregion

        /// <summary>
        /// Underlying property to store the disabled state value.
        /// </summary>
        public bool Disabled
        {
            get
            {
                return _disabled;
            }
            set
            {
                // The PropertyAction is logged before the field changes; without a history log
                // only the field is updated.
                AddPropertyActionToHistoryLog(value);
                _disabled = value;
            }
        }

        /// <summary>
        /// Set the GUID of the entity
        /// </summary>
        /// <param name="guid">The guid of the entity</param>
        public void SetGuid(Guid guid)
        {
            _guid = guid;
        }

        /// <summary>
        /// Ge the GUID of the entity
        /// </summary>
        public Guid GetGuid()
        {
            return _guid;
        }

        public void SetIdFinalEnitity(int IdFinalEntity)
        {
            _idFinalEntity = IdFinalEntity;
        }

        public int GetIdFinalEntity()
        {
            return _idFinalEntity;
        }

        /// <summary>
        /// Adds the property action to the history log.
        /// </summary>
        /// <param name="value">The value of the action to add.</param>
        private void AddPropertyActionToHistoryLog(bool value)
        {
            // Adds nothing when no history log is available, so changes to Disabled then live only
            // in memory.
            var hitoryLog = getHistoryLog();
            if (hitoryLog != null)
            {
                var action = new PropertyAction();
                action.setDisabled(value);
                hitoryLog.add(this, action);
            }
        }

        #region IBaseEntity Members

        /// <summary>
        /// Two entities compare by id alone, whatever their entity types are.
        /// </summary>
        public int CompareTo(object obj)
        {
            var ibEntity = obj as IBaseEntity;
            if (ibEntity != null)
            {
                return getId().CompareTo(ibEntity.getId());
            }
            return Convert.ToDouble(obj).CompareTo(getId());
        }

        public virtual void applyChange(ScopeAction action)
        {
            // Uses the stored log directly, not getHistoryLog, so the field must be set before
            // replay.
            _historyLog.applyChange(this, action);
        }

        #endregion

        #region ISerializable Members
        /// <summary>
        ///  Function called to serialize the entity. 
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the lifecycle flags and id; the scope id comes from the stored history log,
            // which therefore must be set before serialization. Subclasses override this to add
            // their own values.
            info.AddValue("loaded", _loaded);
            info.AddValue("deleted", _deleted);
            info.AddValue("retrieved", _retrieved);
            info.AddValue("created", _created);
            info.AddValue("modified", _modified);
            info.AddValue("persisting", _persisting);
            info.AddValue("id", id);
            info.AddValue("idScope", _historyLog.getIdScope());
        }
        #endregion

        #region reload Methods
        public virtual object getXPath(PropertyTokenizer xPathTokenizer)
        {
            // Evaluates only the tokenizer's current path, without the event logging that
            // getXPath(string) adds.
            return PrireNor.PAL.XPath.XPathUtil.evaluateXPath(this, xPathTokenizer.getCurrentPath());
        }

        /// <summary>
        /// Reloads a fact to recover the current attribute values
        /// </summary>
        /// <param name="factName">FactName to reload</param>
        /// <returns>Returns the list of entities of the fact reloaded.</returns>
        public ArrayList reloadFact(string factName)
        {
            // Every exception, including a fact value that is not an ArrayList or is null, is
            // wrapped in PrireNorRuntimeException.
            try
            {
                ArrayList _list = new ArrayList();
                ArrayList value = (ArrayList)(this.GetPropertyValue(factName));

                for (int i = 0; i < value.Count; i++)
                {
                    IBaseEntity baseEntityBean = (IBaseEntity)value[i];
                    // Loaded items are fetched again through the persistence manager; other items
                    // are rebuilt from their name and id and then get this scope's changes, and in
                    // both cases the fact's own list slot is replaced in place.
                    if (baseEntityBean.isLoaded())
                    {
                        // Reload the fact attribute with the new values
                        value[i] = getPersistenceManager().find(baseEntityBean.getClassName(), baseEntityBean.getId());
                    }
                    else
                    {
                        // Build a new instance (Cached) and apply Scope modifications
                        baseEntityBean = BAPropertyUtils.createEntityInstance(baseEntityBean.getEntityName(), baseEntityBean.getId());
                        // The new instance needs a persistence manager before applyHistoryLog can
                        // replay scope actions onto it.
                        baseEntityBean.setPersistenceManager(this.getPersistenceManager());
                        baseEntityBean = this.getPersistenceManager().applyHistoryLog(baseEntityBean);

                        // Actualiza el valor del atributo
                        value[i] = baseEntityBean;
                    }

                    // Adiciona la entidad a la colección
                    _list.Add(baseEntityBean);
                }

                return _list;

            }
            catch (Exception ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }

        public virtual ArrayList loadFact(string factName)
        {
            // Reads the fact's child entities from metadata, but first checks the global cache
            // region "WFUSERFACTS_<id>" keyed by fact name and returns any list found there
            // unchanged.
            CEntity oEntity = CEntityManager.GetEntity(getEntityName(), this.id);
            CFact oFact = oEntity.Facts[factName];
            CEntitiesList entities = GetFactChildEntities(oEntity, oFact);
            // A cache miss builds the list from the child entities; a hit skips the time stamp and
            // parent handling below.
            ArrayList arrResults = (ArrayList)CCacheManager.GlobalCache.GetData("WFUSERFACTS_" + this.id.ToString(), oFact.Name);
                        
            //Begin "Validation on shared collection to create bi-directional relations"
            if (arrResults == null)
            {
                arrResults = new ArrayList();
                //End "Validation on shared collection to create bi-directional relations"

                if (entities.Count > 0)
                {
                    arrResults = new ArrayList();
                    IEnumerator iterEntities = entities.GetEnumerator();
                    while (iterEntities.MoveNext())
                    {
                        CEntity entity = (CEntity)iterEntities.Current;
                        // The child's surrogate key becomes the id, and the class name is the
                        // namespace prefix plus the metadata entity name.
                        long id = Convert.ToInt64(entity.SurrogateKeyValue);
                        string sClassName = ENTITIES_NAMESPACE + entity.Name;
                        IBaseEntity oItemEntity = this.getPersistenceManager().find(sClassName, id);

                        // Validates the timestap of the entity to collection
                        var timeStampExistingValue = entity.GetSystemAttributeValue(TIME_STAMP_ATTRIBUTE);
                        // A time stamp already held by the metadata entity is copied; otherwise it
                        // is found or created in this entity's history log.
                        if (timeStampExistingValue != null)
                            oItemEntity.SetPropertyValue(TIME_STAMP_ATTRIBUTE, timeStampExistingValue);
                        else
                            SetSystemAttributes(oItemEntity.getClassName(), oItemEntity.getId(), oItemEntity, this.getHistoryLog());

                        // Sets the parent
                        if (oFact.RelationType == FactRelationType.Single_Multiple)
                        {
                            try
                            {
                                // For Single_Multiple facts the fact's Source names the child
                                // attribute that points back to this owner, so each child gets
                                // this entity as its parent.
                                oItemEntity.SetPropertyValue(oFact.Source, this);
                            }
                            catch (Exception ex)
                            {
                                throw new BABeanUtilsException(ex);
                            }
                        }

                        // Deleted children are left out of the result but are still fetched and
                        // updated above.
                        if (!oItemEntity.isDeleted())
                        {
                            arrResults.Add(oItemEntity);
                        }
                    }
                }

                // Cache to the current fact
                if (oFact.IdLeftEntity == 1)
                {
                    // Here id is this entity's field again, because the loop variable is out of
                    // scope, so the key matches the lookup above; only facts whose IdLeftEntity is
                    // 1 are cached.
                    CCacheManager.GlobalCache.Add("WFUSERFACTS_" + id.ToString(), oFact.Name, arrResults);
                }
            }

            return arrResults;
        }
        #endregion

        #region reload Actions

        public IBaseEntity addRelation(AddRelationAction action)
        {
            // Replays a logged relation without creating back-relation or history actions, so the
            // replay does not log itself again.
            return this.addRelationWithId(action.getAttributeName(), action.getEntityPkAdded(), false, false, false);
        }

        public IBaseEntity attachCollectionItem(AttachCollectionItemAction action)
        {
            // Same as the relation replay but with the attach flag set.
            return this.addRelationWithId(action.getAttributeName(), action.getEntityPkAdded(), false, false, true);
        }

        public void removeRelation(DeleteRelationAction action)
        {
            // Builds a filter such as "Lines[id = 7]" so that only the logged item is removed,
            // with history logging off.
            var xpathRelation = action.getAttributeName() + "[id = " + action.getEntityPkDeleted() + "]";
            var deleteEntity = action.getDeleteEntity();
            this.removeRelation(xpathRelation, deleteEntity, false);
        }

        public void removeRelation(string xpathRemove, bool deleteEntity, bool addHistoryLog)
        {
            // Exceptions from bean utilities and reflection become PrireNorRuntimeException, while
            // every ArgumentException is ignored: a path leading to null, an unsupported list
            // element, or an item missing from the fact all leave the call without effect, apart
            // from work already done.
            try
            {
                object[] solved = this.SolveDestinationBean(xpathRemove, false);
                var dest = solved[0];
                string sName = (string)solved[1];
                BaseEntity entDest = dest as BaseEntity;
                if (entDest != null)
                {
                    // The full expression, including any predicate, selects the entities to
                    // remove.
                    ArrayList elementsToRemove = BAPropertyUtils.getValueAsCollection(entDest.getXPath(sName));

                    // The predicate is cut off to get the fact name, so "Lines[id = 7]" removes
                    // matches from "Lines".
                    if (sName.IndexOf('[') > -1)
                    {
                        sName = sName.Substring(0, sName.IndexOf('['));

                    }

                    RemoveRelationItems(entDest, sName, elementsToRemove, deleteEntity, addHistoryLog);
                }
                else
                {
                    if (dest is ArrayList)
                    {
                        foreach (object element in (ArrayList)dest)
                        {
                            BaseEntity baseEntityElement = element as BaseEntity;
                            if (baseEntityElement != null)
                            {
                                // A collection owner is handled by removing from each element
                                // through the two-argument overload, which logs history actions.
                                baseEntityElement.removeRelation(sName, deleteEntity);
                            }
                            else
                            {
                                // Elements processed before a non-entity stay changed when this is
                                // thrown, and the catch below then ignores the exception.
                                throw new ArgumentException("RemoveRelation not supported on: " + element);
                            }
                        }
                    }
                }
            }
            catch (BABeanUtilsException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (MissingFieldException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (MemberAccessException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (ArgumentException)
            {
            }
        }

        public void RemoveImage(IScopeAction action)
        {
            // The action is expected to be a DeleteImageAction; the image is removed without
            // logging again.
            DeleteImageAction imgScope = action as DeleteImageAction;
            var xpathRemove = imgScope.getAttributeName() + "[id = " + imgScope.getEntityPkDeleted() + "]";
            var deleteEntity = imgScope.getDeleteEntity();
            RemoveImage(xpathRemove, deleteEntity, false);
        }

        /// <summary>
        /// Single-valued counterpart of removeRelation for image attributes; only an entity owner
        /// is handled, and unlike removeRelation an ArgumentException is not caught here.
        /// </summary>
        protected void RemoveImage(string xpathRemove, bool deleteEntity, bool addHistoryLog)
        {
            try
            {
                object[] solved = SolveDestinationBean(xpathRemove, false);
                var dest = solved[0];
                string sName = (string)solved[1];
                BaseEntity entDest = dest as BaseEntity;
                if (entDest != null)
                {
                    if (sName.IndexOf('[') > -1)
                    {
                        sName = sName.Substring(0, sName.IndexOf('['));
                    }

                    RemoveRelationItemsImage(entDest, sName, deleteEntity, addHistoryLog);
                }
            }
            catch (BABeanUtilsException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (MissingFieldException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (MemberAccessException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }

        #endregion

        #region Fact support

        #region attachments

        public LetterUploadRecord getLetterUploadRecord(int idAttrib)
        {
            // Returns the first upload record for the attribute, or null when there is none.
            var arrFiles = getUploads(idAttrib, null);
            if (arrFiles != null && arrFiles.Count > 0)
            {
                return (LetterUploadRecord)arrFiles[0];
            }
            return null;
        }

        public int getLetterUploadIdTemplate(int idAttrib)
        {
            // The data-access object is requested with no content type.
            var da = FileUploadDAFactory.getFileUploadDA(null);
            return da.getLetterUploadIdTemplate(this, idAttrib);
        }

        /// <summary>
        /// Records come from the upload data access; when the persistence manager is a
        /// PersistenceManagerLog each record is replaced by a copy with the scope's changes
        /// applied, which requires every record to be a BaseEntity.
        /// </summary>
        public ArrayList getUploads(int idAttrib, Guid? idContentType)
        {
            ArrayList result = new ArrayList();
            var fileUploadDA = FileUploadDAFactory.getFileUploadDA(idContentType);
            result = fileUploadDA.recoverUploadRecord(this, idAttrib);
            

            // If there are loaded from database restore the entity session
            if (result != null && getPersistenceManager() is PersistenceManagerLog)
            {
                ArrayList toreturn = new ArrayList(result.Count);
                foreach (object item in result)
                {
                    IBaseEntity bean = (BaseEntity)item;
                    bean = getPersistenceManager().applyHistoryLog(bean);
                    toreturn.Add(bean);
                }
                result = toreturn;
            }

            return result;
        }
        #endregion

        #endregion

        #region reload CanUseLongOperation

        public bool isPersisting()
        {
            return _persisting;
        }

        #endregion

        #region reload IClonable CanUseLongOperation

        /// <summary>
        /// Writes nothing; deserialize reads a layout produced elsewhere.
        /// </summary>
        public void serialize(BAObjectOutputStream oos, Hashtable serializeContext)
        {
        }

        public void deserialize(BAObjectInputStream ois, Hashtable serializeContext)
        {
            try
            {
                //Remove object info
                ois.readObject();
                // The first four objects are header data and are discarded.
                ois.readObject();
                ois.readObject();
                ois.readObject();
                String sValue = (String)ois.readObject();

                // Each value is framed as a string `<VALUE NAME="name">`, the value object and an
                // end marker; the 13-character prefix and 2 trailing characters are cut, so
                // `<VALUE NAME="id">` yields "id". The loop stops at a null or any string without
                // that prefix.
                while (sValue != null && sValue.StartsWith("<VALUE NAME=\""))
                {
                    //Remove <VALUE NAME=" and " from the property
                    sValue = sValue.Substring(13, sValue.Length - 2 - 13);

                    object objValue = ois.readObject();

                    if (objValue != null)
                    {
                        // Marker strings are replaced by nested entities, upload records or
                        // collections read by BASerializationUtil; after a replacement the later
                        // Equals checks compare the new object and do not match.
                        if (objValue.Equals("<BASEENTITY>"))
                        {
                            objValue = BASerializationUtil.deserializeBaseEntity(ois, serializeContext);
                        }
                        if (objValue.Equals("<UPLOADRECORD>"))
                        {
                            objValue = BASerializationUtil.deserializeUploadRecord(ois, serializeContext);
                        }
                        if (objValue.Equals("<COLLECTION>"))
                        {
                            objValue = BASerializationUtil.deserializeCollection(ois, serializeContext);
                        }

                        // Type.GetField(string) only finds public fields, so names of private
                        // fields are read and skipped.
                        FieldInfo field = this.GetType().GetField(sValue);

                        try
                        {
                            if (field != null)
                            {
                                // Bool and int values are assigned as read. A DateTime field first
                                // tries the value as ticks, then as a DateTime, then parses its
                                // string form; any failure while setting a field is ignored and
                                // the field keeps its old value.
                                if (field.FieldType == typeof(bool) || field.FieldType == typeof(int))
                                {
                                    field.SetValue(this, objValue);
                                }
                                else
                                {
                                    if (field.FieldType == typeof(DateTime))
                                    {
                                        try
                                        {
                                            DateTime date = new DateTime((long)objValue);
                                            field.SetValue(this, date);
                                        }
                                        catch (Exception)
                                        {
                                            if (objValue is DateTime)
                                            {
                                                field.SetValue(this, objValue);
                                            }
                                            else
                                            {
                                                DateTime date = DateTime.Parse(objValue.ToString());
                                                field.SetValue(this, date);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        field.SetValue(this, objValue);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    //Remove end object
                    ois.readObject();
                    sValue = (String)ois.readObject();
                }
                //Remove end object
                ois.readObject();
            }
            catch (Exception e)
            {
                // Any failure, including a wrong stream layout, surfaces as an IOException that
                // keeps the original as inner exception.
                throw new System.IO.IOException(e.Message, e);
            }
        }
        #endregion

        #region reload Complex Fact

        #region Clone

        public BaseEntity clone()
        {
            // A fresh reentrance table starts a separate clone graph.
            Hashtable reentrance = new Hashtable();
            return clone(reentrance);
        }

        public BaseEntity clone(Hashtable reentrance)
        {
            try
            {
                // The key is the class name plus a space plus the id, or the guid for
                // GenericBaseEntity, for example "PrireNor.EntityManager.Entities.Order 5"; a key
                // already in the table returns the earlier clone.
                string sId = (this is GenericBaseEntity) ? GetGuid().ToString() : getId().ToString();
                string key = getClassName() + ' ' + sId;
                if (reentrance[key] != null)
                {
                    return (BaseEntity)reentrance[key];
                }

                BaseEntity cloned = null;

                if (this is GenericBaseEntity)
                {
                    cloned = (BaseEntity)BAPropertyUtils.createEntityInstance(getGuidEnt(), GetGuid(), false);
                }
                else
                {
                    cloned = (BaseEntity)BAPropertyUtils.createEntityInstance(getEntityNameForInstance(), getId());
                }

                // The clone is registered before its fields are copied, so a cycle that leads back
                // to this entity resolves to the same clone.
                reentrance[key] = cloned;

                IBaseEntity original = this;
                cloneValues(cloned, reentrance);

                if (!(original is ILetterUploadRecord) && !(original is IFileUploadRecord))
                {
                    // Copy stakeholder user
                    var entityBean = (IBaseEntity)this;
                    // Upload records skip the associated-user copy; other entities go through
                    // CloneStakeholder, which acts only on Parameter entities.
                    this.CloneStakeholder(cloned, entityBean);
                }

                return cloned;
            }
            catch (BABeanUtilsException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }

        private string getEntityNameForInstance()
        {
            // With the DisableNonGeneratedEntities feature on, the runtime type name is used
            // instead of getEntityName.
            if (CSettingsFactory.GetBoolean("Feature.DisableNonGeneratedEntities",false))
            {
                return this.GetType().Name;
            }
            return getEntityName();

        }

        /// <summary>
        /// Produces the copy of a related entity that is placed in a cloned field: ordinary
        /// entities are rebuilt from name and id without copying their fields, while upload records
        /// copy data, file name, attribute id, template id and, recursively, their parent. A null
        /// input returns null, and every failure becomes PrireNorRuntimeException.
        /// </summary>
        protected BaseEntity cloneRelation(BaseEntity ent)
        {
            try
            {
                if (ent == null)
                {
                    return null;
                }

                string className = ent.getEntityName();

                BaseEntity ret;
                if (!(ent is FileUploadRecord))
                {
                    ret = (BaseEntity)BAPropertyUtils.createEntityInstance(className, ent.getId());

                }
                else
                {
                    ret = (BaseEntity)Activator.CreateInstance(ent.GetType());
                    ret.setId(ent.getId());
                    ret.SetGuid(ent.GetGuid());
                    var upretTyped = (FileUploadRecord)ret;
                    var portTyped = (FileUploadRecord)ent;
                    upretTyped.setData(portTyped.getData());
                    upretTyped.setFileName(portTyped.getFileName());
                    upretTyped.setIdAttrib(portTyped.getIdAttrib());
                    if (ent is LetterUploadRecord)
                    {
                        ((LetterUploadRecord)ret).setIdTemplate(((LetterUploadRecord)(object)ent).getIdTemplate());
                    }
                    upretTyped.setLoaded(ent.isLoaded());
                    upretTyped.setModified(ent.isModified());
                    upretTyped.setNew(ent.isNew());
                    if (portTyped.getParentEntity() != null)
                    {
                        // The parent is copied through the same method, so its fields are not
                        // cloned either.
                        upretTyped.setParentEntity(cloneRelation((BaseEntity)portTyped.getParentEntity()));
                    }
                }

                ret.SetIdFinalEnitity(ent.GetIdFinalEntity());
                // Copies each system attribute; a time stamp that was never set arrives as null
                // and is stored as 0 by SetPropertyValue.
                this.m_systemAttribs.Iter(at => ret.SetPropertyValue(at, ent.GetPropertyValue(at)));

                ret.setLoaded(ent.isLoaded());
                ret.setRetrieved(false); /*se cambio el valor booleano de true a false.*/

                // These calls override the values copied for upload records, so every result is
                // marked not new and not modified.
                ret.setNew(false);
                ret.setModified(false);
                ret.setPersistenceManager(ent.getPersistenceManager());

                return ret;
            }
            catch (Exception ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }

        /// <summary>
        /// If the field type is BaseEntity or Collection it puts null,
        /// else it assign the same value
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="reentrance">The reentrance.</param>
        protected virtual void cloneValues(object target,
                                           Hashtable reentrance)
        {
            // Fields are listed from the target but read from this object, so the target must be
            // the same type, as clone creates it.
            try
            {
                // Get includes generated Entities
                foreach (FieldInfo field in PropertyUtils.GetAllFields(target))
                {
                    // Entity fields are copied through cloneRelation, ArrayList fields become null
                    // so collections are not carried over, and other values are copied by
                    // reference.
                    object objValue = field.GetValue(this);

                    BaseEntity childBaseEntity = objValue as BaseEntity;

                    if (childBaseEntity != null)
                    {
                        objValue = cloneRelation(childBaseEntity);
                    }

                    if (objValue is ArrayList)
                    {
                        objValue = null;
                    }

                    field.SetValue(target, objValue);
                }
            }
            catch (ArgumentException ex)
            {
                throw new RuntimeException(ex.Message, ex);
            }
            catch (SecurityException ex)
            {
                throw new RuntimeException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Copies bookkeeping fields directly; the persistence manager, history log and associated
        /// user are shared by reference, not duplicated.
        /// </summary>
        public void cloneBaseValues(BaseEntity target)
        {
            target._loaded = _loaded;
            target._deleted = _deleted;
            target._retrieved = _retrieved;
            target._created = _created;
            target._modified = _modified;
            target._persisting = _persisting;
            target.id = id;
            target._guid = _guid;
            target._persistenceManager = _persistenceManager;
            target._historyLog = _historyLog;
            target._disabled = _disabled;
            target._associatedUser = _associatedUser;
            target._idFinalEntity = _idFinalEntity;

            this.m_systemAttribs.Iter(at => target.SetPropertyValue(at, GetPropertyValue(at)));

        }
        #endregion

        #region Utilities

        /// <summary>
        /// Returns true if the current Entity has a related entity in a fact with the id
        /// Now this only works with collections
        /// </summary>
        /// <param name="factName">Fact Name</param>
        /// <param name="idToSearch">Id to search</param>
        /// <returns>True if is in the fact with the current id</returns>
        public bool isInFact(string factName, int idToSearch)
        {
            try
            {
                // A fact value that is not an ArrayList gives null here, and the
                // NullReferenceException that follows is wrapped in BABeanUtilsException.
                ArrayList list = (this.GetPropertyValue(factName)) as ArrayList;

                for (int i = 0; i < list.Count; i++)
                {
                    BaseEntity entity = list[i] as BaseEntity;
                    // Linear scan by id; non-entity elements are skipped.
                    if (entity != null && entity.id == idToSearch)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                throw new BABeanUtilsException(ex);
            }
        }

        #endregion

        #endregion

        public override bool Equals(object obj)
        {
            var bBean = obj as BaseEntity;
            // Entities are equal when entity name and id match, so two unsaved entities of the
            // same type with id 0 compare equal.
            return bBean != null && bBean.getEntityName().Equals(getEntityName()) && bBean.getId() == getId();
        }


        public virtual object getResourceValue(string attribName, string defaultValue,CultureInfo culture)
        {
            // With a culture the catalog is asked for that culture; with none the culture-free
            // overload is used.
            if (culture != null)
            {
                return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>
                .Service.GetStringMetadata(GetGuid(), attribName, culture, defaultValue); 
            }
            else
            {
                return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>
                .Service.GetStringMetadata(GetGuid(), attribName, defaultValue);
            }
        }
        
        public virtual object getResourceMetadataValue(eMetadataType mdType, string fieldName, string defaultValue)
        {
            // Looks up "DisplayName" for this entity's guid; mdType and fieldName do not affect
            // the result.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>
            .Service.GetStringMetadata(GetGuid(),"DisplayName" , defaultValue); 
        }

        #region IMethodCollectionItems Implementation
        public IBaseEntity newCollectionItem(string path)
        {
            // Creates and logs a new item through addRelation.
            return this.addRelation(path);
        }

        public void attachCollectionItem(string path, IBaseEntity item)
        {
            // A null item is ignored.
            if (item == null)
            {
                return;
            }

            object[] solved = SolveDestinationBean(path, true);

            // skipping lists
            if (solved[0] is ArrayList)
            {
                throw new BABeanUtilsException(
                   "The attachCollectionItem over inner facts is not supported");
            }

            BaseEntity factOwner = (BaseEntity)solved[0];
            var factName = (string)solved[1];

            // Metadata is looked up by the owner's entity id to read the fact's relation type.
            CEntity entity = CEntityManager.GetEntity(factOwner.getIdEnt());

            // if there is an inverse scope action for this fact relation and entity
            // looks for the attribute directed to the same entity then sets the value to null
            if (entity.Facts[factName].RelationType == FactRelationType.Multiple_Multiple)
            {
                // Many-to-many facts have no parent attribute, so the item is added through the
                // subclass's addRelation(fact, id) and the parent checks are skipped.
                factOwner.addRelation(factName, item.getId());
                return;
            }

            // Reads the item's current parent through the owner's "<owner>_<fact>" attribute to
            // decide whether the attach is allowed.
            var itemInfo = GetFactInfo(factOwner, factName, item);

            var itemStatus = DoesItemBelongsToAnotherParent(factOwner, factName, item, itemInfo);
            if (itemStatus == EFactItemStatus.FoundInAnotherFact)
            {
                throw new BABeanUtilsException("item belongs to another fact");
            }

            // NotFound and Detached items are attached; an item already in this owner's fact is
            // left alone.
            if (itemStatus != EFactItemStatus.FoundInSameFact)
            {
                this.AttachCollectionItem(factName, factOwner, item, itemInfo.ParentAttribute, itemInfo.CurrentParent);
            }
        }

        public void attachCollectionItems(string path, object itemsToAttach)
        {
            // Accepts a single entity or an ArrayList; a null input does nothing.
            if (!UtilCommons.IsNull(itemsToAttach))
            {
                object[] solved = SolveDestinationBean(path, true);

                // skipping lists
                if (solved[0] is ArrayList)
                {
                    throw new BABeanUtilsException(
                       "The attachCollectionItems over inner facts is not supported");
                }

                BaseEntity factOwner = (BaseEntity)solved[0];
                var factName = (string)solved[1];
                ArrayList elementCollection = ValidateAndBuildItemList(itemsToAttach);
                // Metadata is looked up once, and each element then follows the same rules as
                // attachCollectionItem; a failure on one element leaves earlier ones attached.
                var entity = CEntityManager.GetEntity(factOwner.getIdEnt());

                foreach (IBaseEntity attachElement in elementCollection)
                {
                    if (entity.Facts[factName].RelationType == FactRelationType.Multiple_Multiple)
                    {
                        factOwner.addRelation(factName, attachElement.getId());
                        continue;
                    }

                    var itemInfo = GetFactInfo(factOwner, factName, attachElement);

                    var itemStatus = DoesItemBelongsToAnotherParent(factOwner, factName, attachElement, itemInfo);
                    if (itemStatus == EFactItemStatus.FoundInAnotherFact)
                    {
                        throw new BABeanUtilsException("item belongs to another fact");
                    }

                    if (itemStatus != EFactItemStatus.FoundInSameFact)
                    {
                        this.AttachCollectionItem(factName, factOwner, attachElement, itemInfo.ParentAttribute, itemInfo.CurrentParent);
                    }
                }
            }
        }


        public void detachCollectionItem(string path, IBaseEntity item)
        {
            var reference = item;

            // A null item is ignored.
            if (reference == null)
            {
                return;
            }

            object[] solved = this.SolveDestinationBean(path, true);

            // skipping lists
            if (solved[0] is ArrayList)
            {
                throw new BABeanUtilsException(
                   "The dettachCollectionItem over inner facts is not supported");
            }

            BaseEntity factOwner = (BaseEntity)solved[0];
            var factName = (string)solved[1];

            var collectionItems = new ArrayList(new[] { reference });

            // Detaching keeps the entity itself (deleteEntity false) and logs the removal.
            this.RemoveRelationItems(factOwner, factName, collectionItems, false, true);
        }

        public void detachCollectionItems(string path, object itemsToRemove)
        {
            if (!UtilCommons.IsNull(itemsToRemove))
            {
                object[] solved = this.SolveDestinationBean(path, true);

                // skipping lists
                if (solved[0] is ArrayList)
                {
                    throw new BABeanUtilsException(
                       "The dettachCollectionItems over inner facts is not supported");
                }

                BaseEntity factOwner = (BaseEntity)solved[0];
                var factName = (string)solved[1];

                ArrayList collectionItems = ValidateAndBuildItemList(itemsToRemove);

                this.RemoveRelationItems(factOwner, factName, collectionItems, false, true);
            }
        }

        public void detachAllCollectionItems(string path)
        {
            // Removes every item matched by the path, keeping the entities.
            this.removeRelation(path, false);
        }

        public void deleteCollectionItem(string path, IBaseEntity item)
        {
            // A null item is ignored.
            if (item == null)
            {
                return;
            }

            var  reference = item;

            var collectionItems = new ArrayList(new[] { reference });

            // The path is used as a fact name of this entity without resolving it, so it must name
            // a direct fact; the items are removed and deleted with logging.
            this.RemoveRelationItems(this, path, collectionItems, true, true);
        }

        public void deleteCollectionItems(string path, object itemsToDelete)
        {
            if (!UtilCommons.IsNull(itemsToDelete))
            {
                object[] solved = SolveDestinationBean(path, true);

                // skipping lists
                if (solved[0] is ArrayList)
                {
                    throw new BABeanUtilsException(
                       "The deleteCollectionItems over inner facts is not supported");
                }

                var factOwner = (BaseEntity)solved[0];
                var factName = (string)solved[1];

                ArrayList collectionItems = ValidateAndBuildItemList(itemsToDelete);

                RemoveRelationItems(factOwner, factName, collectionItems, true, true);
            }
        }

        public void deleteAllCollectionItems(string path)
        {
            // Removes every item matched by the path and deletes the entities.
            this.removeRelation(path, true);
        }

        public virtual object getCollectionItemsFromFilter(string path, string filter)
        {

            // The fact is taken from this entity's metadata by name, and its right-hand entity is
            // queried with the filter.
            var fact = CEntityManager.GetEntity(this.getEntityName()).Facts[path];

            var entitiesFiltered = this.getPersistenceManager().getEntities(fact.RightEntity.Name, filter);

            // The stored history log supplies the scope id, so it must be set; the scope's pending
            // changes are then applied to the filtered records before they are returned.
            IScopeable scope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>
                .Service.getScope(this._historyLog.getIdScope());

            var factUtils = new InMemoryFactUtils(this.getPersistenceManager(), this, scope, fact, entitiesFiltered);
            factUtils.applyChangesByScopeForFactToRecords(path, filter);

            return entitiesFiltered;

        }

        #endregion

        public virtual void SetSystemAttributes()
        {
            // Uses the stored history log rather than getHistoryLog's current one.
            SetSystemAttributes(getClassName(), getId(), this, _historyLog);
        }

        #region attibutes Entity
        public void SetSystemAttributes(string className, long id, IBaseEntity entity, IHistoryLog historyLog)
        {
            // Skips entities that already have a time stamp, excluded entity types, case scopes
            // and calls without a log.
            if (!ShouldSetSystemAttributes(entity, historyLog))
            {
                return;
            }

            // An existing action for the same class and id is reused, so every call within one
            // scope gives the same time: a first call that logs 1000 ms makes later calls for that
            // entity also use 1000.
            var baCreatedTimeActionEntity = FindBaCreatedTimeAttributeEntityAction(className, id, historyLog);

            if (baCreatedTimeActionEntity == null)
            {
                // The new action carries the current time in milliseconds and is added to the log
                // before the value is set on the entity.
                baCreatedTimeActionEntity = ScopeActionFactory.getSetXPathEntityAction(className, id, TIME_STAMP_ATTRIBUTE, BAPropertyUtils.CurrentTimeMillis(), 0);
                historyLog.add(baCreatedTimeActionEntity);
            }

            entity.SetPropertyValue(TIME_STAMP_ATTRIBUTE, ((SetXPathEntityAction)baCreatedTimeActionEntity).getNewValue());
        }

        protected bool ShouldSetSystemAttributes(IBaseEntity e, IHistoryLog h)
        {
            // All four conditions must hold; a null log returns false before any other check runs.
            return h != null && IsEntityToApplySystemAttrib(e) && !HasTimeStampAttribute(e) && !IsCaseScope(h.getIdScope());
        }

        private static bool HasTimeStampAttribute(IBaseEntity entity)
        {
            // Any non-null value counts, including 0.
            return entity.GetPropertyValue(TIME_STAMP_ATTRIBUTE) != null;
        }

        protected static IScopeAction FindBaCreatedTimeAttributeEntityAction(string className, long id, IHistoryLog historyLog)
        {
            // Matches only SetXPathEntityAction entries for the same class name, id and time stamp
            // attribute; returns null when none exists.
            IScopeAction result = historyLog.getEntityActions(className, id).Find(act =>
            {
                var setAttribAction = act as SetXPathEntityAction;
                return setAttribAction != null 
                    && className.Equals(setAttribAction.getEntityClassName()) 
                    && setAttribAction.getEntityPrimaryKey() == id 
                    && setAttribAction.getAttributeName().Equals(TIME_STAMP_ATTRIBUTE);
            });

            return result;
        }

        protected virtual bool IsEntityToApplySystemAttrib(IBaseEntity entity)
        {
            // Upload records and generic entities never get a creation time stamp.
            if (entity is FileUploadRecord || entity is ECMFileUploadRecord || entity is GenericBaseEntity)
            {
                return false;
            }

            return true;
        }

        protected static bool IsCaseScope(long scopeId)
        {
            // Compares the full type name of the registered scope; an unknown scope id gives an
            // empty name and therefore false.
            var scopeType = GetScopeType(scopeId);
            return scopeType == "PrireNor.ContextManager.CaseScope";
        }

        private static string GetScopeType(long scopeId)
        {
            string scopeType = string.Empty;

            if (ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.existScope(scopeId))
            {
                scopeType = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.getScope(scopeId).GetType().FullName;
            }

            return scopeType;
        }

        /// <summary>
        /// Outcome of checking an item's current parent before attaching it.
        /// </summary>
        private enum EFactItemStatus
        {
            NotFound,
            Detached,
            FoundInSameFact,
            FoundInAnotherFact
        }

        private static EFactItemStatus DoesItemBelongsToAnotherParent(
            IBaseEntity factOwner,
            string factName,
            IBaseEntity item,
            FactItemInfo factInfo)
        {
            var currentParent = factInfo.CurrentParent;

            // An item with no parent value has never been attached through this fact.
            if (currentParent == null)
            {
                return EFactItemStatus.NotFound;
            }

            // Looks for the item's id in the current parent's fact list; only ids are compared,
            // not entity types.
            if (ValidateAndBuildItemList(currentParent.getXPath(factName)).Cast<IBaseEntity>().Any(itemC => itemC.getId() == item.getId()))
            {
                // The same item found under a different owner id blocks the attach.
                if (factOwner.getId() != currentParent.getId())
                {
                    return EFactItemStatus.FoundInAnotherFact;
                }                
                
                return EFactItemStatus.FoundInSameFact;
            }

            // The parent attribute is set but the parent's fact list does not contain the item.
            return EFactItemStatus.Detached;
        }

        private class FactItemInfo
        {
            /// <summary>
            /// Parent read from the item, or null when unset.
            /// </summary>
            public IBaseEntity CurrentParent;

            /// <summary>
            /// Name of the item attribute that points back to the owner.
            /// </summary>
            public string ParentAttribute;
        }

        private static FactItemInfo GetFactInfo(
            IBaseEntity factOwner,
            string factName,
            IBaseEntity item)
        {
            // the attribute has the factOwner class name as prefix
            var parentAttributePrefix = factOwner.GetFactOwnerEntityName(factName) + "_" + factName;
            // The prefix "<fact owner name>_<fact>", for example "Order_Lines", is mapped by the
            // subclass to the attribute on the item that refers back to the owner.
            var parentAttribute = factOwner.GetFactOwnerAttribute(parentAttributePrefix);

            var currentParent = item.getXPath(parentAttribute) as IBaseEntity;

            return new FactItemInfo { CurrentParent = currentParent, ParentAttribute = parentAttribute };
        }

        private static string GetParentFactAttribute(IBaseEntity item, IBaseEntity factOwner, string factName)
        {
            // the attribute has the factOwner class name as prefix
            var parentAttributePrefix = factOwner.getEntityName() + "_" + factName;
            // Unlike GetFactInfo, the prefix uses getEntityName instead of GetFactOwnerEntityName.
            var parentAttribute = factOwner.GetFactOwnerAttribute(parentAttributePrefix);
            return parentAttribute;
        }

        private static bool FactHasParentAttribute(IBaseEntity item, IBaseEntity factOwner, string factName)
        {
            // Decides whether a relation gets back-reference actions; false means only the
            // relation action is logged.
            var parentAttributePrefix = factOwner.getEntityName() + "_" + factName;
            return factOwner.ExistsFactOwnerAttribute(parentAttributePrefix);
        }

        private static ArrayList ValidateAndBuildItemList(object itemsToRemove)
        {
            // Null gives an empty list, an ArrayList is returned as the same instance, a single
            // entity is wrapped in a new list, and any other value throws ArgumentException.
            if (UtilCommons.IsNull(itemsToRemove))
            {
                return new ArrayList();
            }

            var elementCollection = itemsToRemove as ArrayList;

            if (elementCollection == null)
            {
                var baseEntityElement = itemsToRemove as IBaseEntity;

                if (baseEntityElement != null)
                {
                    elementCollection = new ArrayList(new[] { baseEntityElement });
                }
                else
                {
                    throw new ArgumentException("the ItemList is neither a collection nor an Entity");
                }
            }

            return elementCollection;
        }
        protected IBaseEntity ApplyScopeChangesToEntity(IBaseEntity entity)
        {
            // Scope changes are applied only when the persistence manager is a
            // PersistenceManagerLog; otherwise the entity is returned unchanged.
            var persistenceManagerLog = getPersistenceManager() as PersistenceManagerLog;

            if (entity != null && persistenceManagerLog != null)
            {
                return persistenceManagerLog.applyHistoryLog(entity);
            }

            return entity;
        }
        /// <summary>
        /// Parse the xpath expression as a collection of tokens, evaluate the bean as an object
        /// if is needed.
        /// The method may return an ArrayList object or a BaseEntity
        /// </summary>
        /// <param name="xpathRelation">The xpath expression</param>
        /// <param name="createPath">If <b>true</b> creates the path as BaseEntity should it not exist.</param>
        /// <returns>An array with the object which contains the attribute as path[0] and the final attribute on the path[1]</returns>
        /// <exception cref="ArgumentException">Si el path llega a ser null</exception>
        private object[] SolveDestinationBean(string xpathRelation, bool createPath)
        {
            // Every token except the last is evaluated on the current object to move along the
            // path; the last token is returned unevaluated as the attribute name, so a one-token
            // path gives this entity and that name.
            object dest = this;

            PropertyTokenizer pt = new PropertyTokenizer(xpathRelation);
            string sName = xpathRelation;
            while (pt.hasMoreTokens())
            {
                sName = pt.nextToken();
                if (pt.hasMoreTokens())
                {
                    object oVal = BAPropertyUtils.getPropertyXPath(dest, sName);

                    if (oVal == null)
                    {
                        BaseEntity baseDest = dest as BaseEntity;
                        if (createPath && baseDest != null)
                        {
                            // A missing intermediate entity is created only when createPath is
                            // true and the current object is an entity, and it inherits that
                            // entity's history log and persistence manager; otherwise
                            // ArgumentException is thrown.
                            oVal = BAPropertyUtils.setDefaultBaseEntity(dest, sName, false, null);

                            ((BaseEntity)(oVal as BaseEntity)).setHistoryLog(baseDest.getHistoryLog());
                            ((BaseEntity)(oVal as BaseEntity)).setPersistenceManager(baseDest.getPersistenceManager());
                        }
                        else
                        {
                            throw new ArgumentException("The path leads to a null value");
                        }
                    }

                    dest = oVal;
                }
            }
            // Element 0 is an entity or an ArrayList, element 1 the final attribute name.
            return new[]{dest,sName};
        }
        
        /// <summary>
        /// Generates an AddRelationAction and adds the related entity
        /// </summary>
        /// <param name="path">The path</param>
        /// <param name="item">The item to be added</param>
        /// <param name="parentAttribute">Name of the parent attribute</param>
        private void AddRelationItemForCollections(string path, BaseEntity dest, IBaseEntity item, string parentAttribute)
        {
            ScopeAction action3;

            // Entity type 0 logs only a plain AddRelationAction on this entity and returns without
            // a back-reference; getEntityType must not be null here.
            if (getEntityType().Value == 0)
            {
                ScopeAction action2 = ScopeActionFactory.getAddRelationAction(item.getId(), path);
                getHistoryLog().add(this, action2);
                return;
            }
            else
            {            
                // Add a inner Action for the entity who is going to be modified
                action3 = ScopeActionFactory.getAddRelationEntityAction(dest.getClassName(), dest.getId(), item.getId(), path);
                // Other types log the relation against the owner's class and id, so replay targets
                // the owner rather than this entity.
                getHistoryLog().add(this, action3);
            }

            // add setXpath to parent in the relation
            action3 = ScopeActionFactory.getSetXPathEntityAction(item.getClassName(), item.getId(), parentAttribute, dest, null);
            // The back-reference is logged with no old value, then also set in memory.
            getHistoryLog().add(this, action3);

            item.SetPropertyValue(parentAttribute, dest);
        }

        private void AddRelationItem(string path, BaseEntity dest, IBaseEntity item)
        {
            ScopeAction action2 = null;

            // Entity type 0 uses the plain action, any other type the owner-addressed action;
            // exactly one action is logged.
            if (getEntityType().Value == 0)
            {
                action2 = ScopeActionFactory.getAddRelationAction(item.getId(), path);
            }
            else
            {
                action2 = ScopeActionFactory.getAddRelationEntityAction(dest.getClassName(), dest.getId(), item.getId(), path);
            }

            getHistoryLog().add(this, action2);
        }

        private void AttachCollectionItem(
            string factName, 
            IBaseEntity newParent, 
            IBaseEntity item, 
            string parentAttribute, 
            IBaseEntity oldParent)
        {
            ScopeAction action2;

            // Type 0 logs only the attach action and returns, so the item's parent attribute is
            // left unchanged.
            if (getEntityType().Value == 0)
            {
                action2 = ScopeActionFactory.getAttachCollectionItemAction(item.getId(), factName);
                getHistoryLog().add(this, action2);
                return;
            }
            else
            {
                // Add a inner Action for the entity who is going to be modified
                action2 = ScopeActionFactory.getAttachCollectionItemEntityAction(newParent.getClassName(), newParent.getId(), item.getId(), factName);
                getHistoryLog().add(this, action2);
            }

            // add setXpath to parent in the relation
            action2 = ScopeActionFactory.getSetXPathEntityAction(item.getClassName(), item.getId(), parentAttribute, newParent, oldParent);
            // The old parent is logged with the new one, so the back-reference change records both
            // values before it is applied in memory.
            getHistoryLog().add(this, action2);

            item.SetPropertyValue(parentAttribute, newParent);
        }

        /// <summary>
        /// Generates an DeleteRelationAction and removes the related entity of the fact list
        /// </summary>
        /// <param name="bean">Source entity</param>
        /// <param name="relationName">Relation name</param>
        /// <param name="elementsToRemove">ArrayList of items to remove</param>
        /// <param name="deleteEntity">True indicates to remove the entity to delete</param>
        /// <param name="addHistoryLog">If <b>True</b> adds the entity to the current log.</param>
        private void RemoveRelationItems(
            BaseEntity bean, 
            string relationName, 
            ArrayList elementsToRemove, 
            bool deleteEntity, 
            bool addHistoryLog)
        {
            // In-memory logs take the fast path, which clears the fact reference; every other log
            // rebuilds the list without the removed items.
            if (getHistoryLog() is InMemoryHistoryLog)
            {
                RemoveRelationItemsFast(bean, relationName, elementsToRemove, deleteEntity, addHistoryLog);
            }
            else
            {
                RemoveRelationItemsOriginal(bean, relationName, elementsToRemove, deleteEntity, addHistoryLog);
            }
           
        }

        private void RemoveRelationItemsOriginal(
            BaseEntity bean, 
            string relationName, 
            ArrayList elementsToRemove, 
            bool deleteEntity, 
            bool addHistoryLog)
        {
            var historyLog = getHistoryLog();
            // Works on a copy of the fact list, which is written back only after all removals.
            var collection = new ArrayList((ArrayList)bean.getXPath(relationName));

            foreach (BaseEntity entityToRemove in elementsToRemove)
            {
                // The index is the position of the first element with the same id; an item not in
                // the fact gives an index equal to the count, and RemoveAt then throws
                // ArgumentOutOfRangeException, which removeRelation ignores because it is an
                // ArgumentException.
                int index = collection.Cast<BaseEntity>().TakeWhile(element => !(entityToRemove.getId() == element.getId())).Count();

                // History actions need both a stored log and addHistoryLog, but the in-memory
                // removal below happens either way.
                if (_historyLog != null && addHistoryLog)
                {
                    ScopeAction action;
                    var uploadRecord = entityToRemove as FileUploadRecord;
                    if (uploadRecord != null)
                    {
                        // Adds the DeleteFileUploadAction, no need to finish all the actions here.
                        action = ScopeActionFactory.getDeleteFileUploadAction(bean.getClassName(), bean.getId(), uploadRecord.getId(),
                                                                         relationName, uploadRecord.getFileName(),
                                                                         uploadRecord.getIdAttrib());
                        // Upload records get only the file-upload delete action, with no
                        // back-reference change or entity deletion.
                        historyLog.add(this, action);
                    }
                    else
                    {
                        // Normal DeleteRelationEntityAction processing

                        // The DeleteRelationEntityAction parent entity is equal 
                        // to the First Modified attribute which can be added in the scope
                        // This implies that it is necessary to change the history log logic
                        // in the DeleteRelationEntityAction class
                        action = ScopeActionFactory.getDeleteRelationEntityAction(bean.getClassName(),
                                                                                  bean.getId(),
                                                                                  entityToRemove.getId(),
                                                                                  relationName, deleteEntity);
                        historyLog.add(this, action);

                        // Unsets the parent value and deletes the entity from the scope
                        if (FactHasParentAttribute(entityToRemove, bean, relationName))
                        {
                            // The back-reference is logged as changing from the owner to null and
                            // cleared in memory; the entity delete action is logged only for facts
                            // that have such an attribute.
                            string parentAttribute = GetParentFactAttribute(entityToRemove, bean, relationName);
                            action = ScopeActionFactory.getSetXPathEntityAction(entityToRemove.getClassName(),
                                                            entityToRemove.getId(), parentAttribute, null, bean);
                            historyLog.add(this, action);
                            entityToRemove.SetPropertyValue(parentAttribute, null);

                            if (deleteEntity)
                            {
                                action = ScopeActionFactory.getDeleteEntityAction(entityToRemove.getClassName(),
                                                                    entityToRemove.getId(), null);

                                historyLog.add(this, action);
                            }
                        }
                    }
                }

                collection.RemoveAt(index);
            }

            // The reduced copy replaces the fact value on the owner.
            PropertyUtils.setPropertyReference(bean, relationName, collection);
        }                

        private void RemoveRelationItemsFast(
            BaseEntity bean,
            string relationName,
            ArrayList elementsToRemove,
            bool deleteEntity,
            bool addHistoryLog)
        {
            var historyLog = getHistoryLog();
            // Logs the same actions as the list-based path but never touches the list itself.
            foreach (BaseEntity entityToRemove in elementsToRemove)
            {
                if (_historyLog != null && addHistoryLog)
                {
                    ScopeAction action;
                    var uploadRecord = entityToRemove as FileUploadRecord;
                    if (uploadRecord != null)
                    {
                        // Adds the DeleteFileUploadAction, no need to finish all the actions here.
                        action = ScopeActionFactory.getDeleteFileUploadAction(bean.getClassName(), bean.getId(), uploadRecord.getId(),
                                                                         relationName, uploadRecord.getFileName(),
                                                                         uploadRecord.getIdAttrib());
                        historyLog.add(this, action);
                    }
                    else
                    {
                        // Normal DeleteRelationEntityAction processing

                        // The DeleteRelationEntityAction parent entity is equal 
                        // to the First Modified attribute which can be added in the scope
                        // This implies that it is necessary to change the history log logic
                        // in the DeleteRelationEntityAction class
                        action = ScopeActionFactory.getDeleteRelationEntityAction(bean.getClassName(),
                                                                                  bean.getId(),
                                                                                  entityToRemove.getId(),
                                                                                  relationName, deleteEntity);
                        historyLog.add(this, action);

                        // Unsets the parent value and deletes the entity from the scope
                        if (FactHasParentAttribute(entityToRemove, bean, relationName))
                        {
                            string parentAttribute = GetParentFactAttribute(entityToRemove, bean, relationName);
                            action = ScopeActionFactory.getSetXPathEntityAction(entityToRemove.getClassName(),
                                                            entityToRemove.getId(), parentAttribute, null, bean);
                            historyLog.add(this, action);
                            entityToRemove.SetPropertyValue(parentAttribute, null);

                            if (deleteEntity)
                            {
                                action = ScopeActionFactory.getDeleteEntityAction(entityToRemove.getClassName(),
                                                                    entityToRemove.getId(), null);

                                historyLog.add(this, action);
                            }
                        }
                    }
                }
            }

            // The fact reference is set to null instead of to a reduced list.
            PropertyUtils.setPropertyReference(bean, relationName, null);
        }

        /// <summary>
        /// Generates an DeleteRelationAction and removes the related entity of the fact list
        /// </summary>
        /// <param name="bean">Source entity</param>
        /// <param name="relationName">Relation name</param>
        /// <param name="deleteEntity">True indicates to remove the entity to delete</param>
        /// <param name="addHistoryLog">If <b>True</b> adds the entity to the current log.</param>
        private void RemoveRelationItemsImage(BaseEntity bean, string relationName, bool deleteEntity, bool addHistoryLog)
        {
            var historyLog = getHistoryLog();
            // The image attribute holds a single entity, which is cast directly.
            var element = (BaseEntity)bean.getXPath(relationName);

            if (_historyLog != null && addHistoryLog)
            {
                var uploadRecord = element as FileUploadRecord;
                if (uploadRecord != null)
                {
                    var action = ScopeActionFactory.GetDeleteImageAction(bean.getClassName(), bean.getId(), uploadRecord.getId(), relationName, uploadRecord.getFileName(), uploadRecord.getIdAttrib());
                    // The stored file is deleted immediately, before the action is added to the
                    // log.
                    this.DeleteFileUpload(action.GetIdAttrib(), action.getEntityPrimaryKey(), action.GetFileName(), action.getEntityPkDeleted());
                    // This action is added without passing the entity, unlike the relation
                    // actions.
                    historyLog.add(action);
                }
            }

            // The attribute is cleared whether or not an action was logged.
            PropertyUtils.setPropertyReference(bean, relationName, null);
        }

        private CEntitiesList GetFactChildEntities(CEntity entity, CFact fact)
        {
            CEntitiesList entities = null;

            if (entity.Type == EntityType.Entity)
            {
                // Entities of type Entity use cache region "EFCE" with key "<entity id>-<surrogate
                // key>-<fact>", for example "14-5-Lines"; other types read the fact's children
                // directly on every call.
                var kf = entity.Id + "-" + entity.SurrogateKeyValue + "-" + fact.Name;
                entities = GetFactChildEntitiesFromCache("EFCE", kf);
                if (entities == null) 
                {
                    // Locking on the fact object and checking the cache again means one thread
                    // loads and caches a given fact while others wait and then reuse the cached
                    // list.
                    Monitor.Enter(fact);
                    try 
                    {
                        entities = GetFactChildEntitiesFromCache("EFCE", kf);
                        if (entities == null)
                        {
                            entities = fact.LoadedChildEntities;
                            IEnumerator iterEntities = entities.GetEnumerator();
                            CCacheManager.GlobalCache.Add("EFCE", kf, entities);
                        }
                    }
                    finally 
                    {
                        Monitor.Exit(fact);
                    }
                }
            }
            else
            {
                entities = fact.LoadedChildEntities;
            }

            return entities;
        }

        private CEntitiesList GetFactChildEntitiesFromCache(string cacheKeyPrefix, string cacheKey)
        {
            // Returns null when the entry is missing or is not a CEntitiesList.
            return CCacheManager.GlobalCache.GetData(cacheKeyPrefix, cacheKey) as CEntitiesList;
        }


        #endregion
        #region History Log
        #endregion
        #region CanUseLongOperation
        #region Load Collections

        /// <summary>
        /// Indica si el nombre de la propiedad corresponde con una palabre reservada del sistema
        /// </summary>
        /// <param name="propertyName">Nombre  de la propiedad</param>
        /// <returns>true si es una palabra reservada, false en caso contrario</returns>
        private static bool IsReservedWord(string propertyName)
        {
            // Reserved words are resolved by the context manager instead of by attribute lookup.
            return BAContextManager.ReservedWords.Contains(propertyName);
        }

        /// <summary>
        /// Copy the values of the stakeholder users and Email Aliases from one work entity to another
        /// </summary>
        /// <param name="ret">Target entity which receives the clone values.</param>
        /// <param name="entityBean">Base entity.</param>
        private void CloneStakeholder(BaseEntity ret, IBaseEntity entityBean)
        {
            var entityType = this.getEntityType();
            int parameterEntityType = PrireNor.PAL.Util.ConvertUtil.parseInt(EntityType.Parameter);

            // Only Parameter entities copy an associated user.
            if (entityType == parameterEntityType)
            {
                // Copies the referenced user and alternative emails.
                if (_associatedUser != null)
                {
                    // The user is passed by id, so setAssociatedUser on the clone loads it again
                    // through the clone's persistence manager.
                    long? idUser = this.getAssociatedUser().getId();
                    ret.setAssociatedUser(idUser);
                }
                else
                {
                    // Without a stored user the stakeholder manager is asked; both ids passed are
                    // this entity's, because entityBean is this.
                    IBaseEntity oStakeHolderUser = ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHoldeManager>
                        .Service.GetUserForStakeholder(this.id, entityBean.getId());
                    if (oStakeHolderUser != null)
                    {
                        ret.setAssociatedUser(oStakeHolderUser);
                    }
                }
            }
        }

        #endregion
        #endregion

        #region private methods
        private string getFullPath(string sUploadPath)
        {
            var sFullPath = string.Empty;

            // Appends the platform directory separator when it is missing, so "uploads" becomes
            // "uploads/" on Unix; an empty path is returned unchanged.
            if (sUploadPath.Length > 0)
            {
                if (sUploadPath.Substring(sUploadPath.Length - 1) != System.IO.Path.DirectorySeparatorChar.ToString())
                    sUploadPath = sUploadPath + System.IO.Path.DirectorySeparatorChar.ToString();
            }
            return sUploadPath;
        }

        private void DeleteFileUpload(int idAttrib, long entityPrimaryKey, string fileName, long idFileUpload)
        {
            // The upload path comes from settings and is normalized before the helper deletes the
            // file.
            var sUploadPath = CSettingsFactory.Settings["UploadPath"];
            sUploadPath = getFullPath(sUploadPath);
            UploadHelperFactory.GetUploadInstance()
            .DeleteUpload(idAttrib, sUploadPath, entityPrimaryKey, fileName, idFileUpload);
        }
        #endregion
        #region Logging To Object Viewer

        private void registerEventLog(Exception ex)
        {
            // Logging is suppressed while the "DOCISP" operation-cache entry converts to true.
            var objDocValidation = CCacheManager.OperationCache.GetData("DOCISP", "DOCISP");
            //Temporal eventLOg
            if ((objDocValidation != null) && (Convert.ToBoolean(objDocValidation)))
            {
                return;
            }

            //Begin Write Message Exception To EventLog
            var message = UtilServer.ExtractException(ex);
            var eventLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service;
            // The extracted message is written as a warning, not as an error entry.
            eventLogService.WriteErrorInEventLog(message, EventLogEntryType.Warning);
            //End Write Message Exception To EventLog
        }

        #endregion

        #region reload IBaseEntity

        /// <summary>
        /// Maps keys of the form "&lt;owner&gt;_&lt;fact&gt;" to the item attribute that refers
        /// back to the owner.
        /// </summary>
        public abstract string GetFactOwnerAttribute(string factKey);

        /// <summary>
        /// Tells whether such a key exists; FactHasParentAttribute relies on it.
        /// </summary>
        public abstract bool ExistsFactOwnerAttribute(string factKey);


        /// <summary>
        /// The base class owns no facts, so GetFactInfo, and with it attaching, works only for
        /// subclasses that override this.
        /// </summary>
        public virtual string GetFactOwnerEntityName(string factName)
        {
            throw new Exception("Fact not found " + factName);
        }

        public abstract string getSurrogateKey();

        public virtual string GetPropertyTypeString(string propertyName)
        {
            throw new NotSupportedException();
        }

        public virtual object CreateImage(string attributeName)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region reload IXmlSerializable

        public abstract string toXML();

        #endregion

        /// <summary>
        /// No-op default for entities without cached fact values.
        /// </summary>
        public virtual void ClearFactValues()
        {
            //NOOP
        }

    }
}
