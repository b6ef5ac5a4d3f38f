using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using PrireNor.PAL.Util;
using PrireNor.Util;
using Prirenor.Injection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prirenor.Settings;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.ContextManager
{
    /// <summary>
    /// Scope initializated on a form render
    /// </summary>
    class CaseScope : AbstractProcessScope
    {
        private int _idCase;
        /// <summary>
        /// IdWfClass in Case Scope. This value always have to be 0 in this class
        /// </summary>
        public override int IdWfClass
        {
            get
            {
                return 0;
            }
            set
            {
                throw new FieldAccessException("Can't set IWfClass in Initial Process Scope");
            }
        }

        /// <summary>
        /// idCase  was initialized to -1, now to 0 to do verifications easy and well in prirenor api
        /// </summary>
        public override int IdCase
        {
            get
            {
                return _idCase;
            }
            set
            {
                _idCase = value;
            }
        }

        /// <summary>
        /// Gets or sets the identifier work flow.
        /// </summary>
        /// <value>
        /// The identifier work flow.
        /// </value>
        public override int IdWorkflow { get; set; }

        /// <summary>
        /// ScopeType that indicate the scope type from which type of scope is created
        /// </summary>
        public override EScopeType ScopeType
        {
            get { return EScopeType.CASE; }
        }

        /// <summary>
        /// Indicates if the PV was created in this scope
        /// </summary>
        private bool _pvCreated = true;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="idScope">The identifier scope.</param>
        protected CaseScope(long idScope) : base(idScope)
        {

        }

        private readonly IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

        /// <summary>
        /// Constructor used in case of NotExistent or Temporal scope
        /// </summary>
        /// <param name="idScope">The identifier scope.</param>
        /// <param name="definition">The definition.</param>
        protected CaseScope(long idScope, ScopeDefinition definition) : base(idScope)
        {
            SetDefinition(definition);
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="idScope">The identifier scope.</param>
        /// <param name="idCase">The identifier case.</param>
        /// <param name="definition">The definition.</param>
        public CaseScope(long idScope, int idCase, ScopeDefinition definition)
                    : base(idScope)
        {
            _idCase = idCase;
            SetDefinition(definition);
        }

        /// <summary>
        /// Save changes done in scope
        /// </summary>
        public override void commit()
        {
            base.commit();
            bool containsTemporals = false;
            try
            {
                Hashtable temporalValues = new Hashtable();
                // Only temporal attributes that have changed and have a non-null, non-DBNull value
                // are saved, so they can be set again after the caches are cleared.
                foreach (string name in GetValues().Keys)
                {
                    if (getItemDefinition(name).isTemporalValue())
                    {
                        var attrib = GetScopeAttribute(name);
                        var xpathObj = getXPath(name);
                        if (xpathObj != null && xpathObj != DBNull.Value && attrib.getStatus() != EAttributeStatus.NOTCHANGED)
                        {
                            temporalValues[name] = xpathObj;
                        }
                        // A changed temporal attribute forces the history-log and entity caches to
                        // reset even if its value is null.
                        containsTemporals = containsTemporals || (attrib.getStatus() != EAttributeStatus.NOTCHANGED);
                    }
                }

                if (containsTemporals)
                {
                    #region PALPerformanceCacheTuneup
                    if (!CSettingsFactory.GetBoolean("PERF_DISABLE_CASESCOPE_OPTIMIZATION", false))
                    {
                        // Subclasses still clear the log through the manager; a plain CaseScope
                        // only drops its own entry from the shared log cache.
                        if (this.GetType() != typeof(CaseScope))
                        {
                            HistoryLogManager.clearHistoryLog(Id, ScopeType);
                        }
                        else
                        {
                            var internalCache = (Hashtable)PrireNor.Cache.CCacheManager.OperationCache.GetData(
                                                        "HISTLOG",
                                                        "HISTORYLOGS");
                            if (internalCache != null)
                            {
                                internalCache.Remove(Id);
                            }
                        }
                    }
                    else
                    {
                        HistoryLogManager.clearHistoryLog(Id, ScopeType);
                    }
                    #endregion
                    
                    // The cached case entity is evicted before temporal values are set again, so
                    // setXPath works on a freshly loaded entity.
                    PrireNor.Cache.CCacheManager.OperationCache.Remove(
                        "TTT",
                        "PrireNor.EntityManager.Entities." + this.Definition.getApplication() + IdCase);
                    foreach (string attname in temporalValues.Keys)
                    {
                        var value = temporalValues[attname];
                        setXPath(attname, value);
                    }
                }
                else
                {
                    PrireNor.Cache.CCacheManager.OperationCache.Remove(
                    "TTT",
                    "PrireNor.EntityManager.Entities." + this.Definition.getApplication() + IdCase);
                    var historyLogsCache = (Hashtable)PrireNor.Cache.CCacheManager.OperationCache.GetData("HISTLOG", "HISTORYLOGS");
                    if (historyLogsCache != null)
                    {
                        historyLogsCache.Remove(Id);
                    }
                }
                // The created-objects cache is cleared on every commit that reaches this point.
                PrireNor.Cache.CCacheManager.OperationCache.Remove("CREATEDOBJECTS", "CREATEDOBJECTS");
            }
            catch (AttributeNotFoundException)
            {

            }
            catch (PrireNor.EntityManager.Entities.AttributeException)
            {

            }
        }

        /// <summary>
        /// Execute the logic passed in the action without creating the PV and executing the rules
        /// </summary>
        /// <param name="action">The delegate</param>
        public override void ExecuteWithoutPV(Action action)
        {
            // The flag is reset when the action ends, whether it completes or throws.
            _pvCreated = false;
            try
            {
                action();
            }
            finally
            {
                _pvCreated = true;
            }
        }

        /// <summary>
        /// Return the Applicaation BaseEntity from the scope. Only can be called if the scope
        /// is created from a entity event page.
        /// </summary>
        public override IBaseEntity getBaseEntity(bool throwOnError = true)
        {
            try
            {
                // While the flag is off, no process entity is loaded; getBaseEntity either throws
                // or returns null, as the caller chose.
                if (!_pvCreated)
                {
                    if (throwOnError)
                        throw new EntityNotFoundException();
                    else
                        return null;
                }

                string appName = "PrireNor.EntityManager.Entities." + this.Definition.getApplication();
                var cachedBase =
                    (BaseEntity)
                        PrireNor.Cache.CCacheManager.OperationCache.GetData(
                                "TTT",
                                appName + IdCase);

                PersistenceManager pm = PersistenceManagerFactory.getPersistenceManager(this);
                IHistoryLog historyLog = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
                if (cachedBase != null)
                {
                    // System attributes are refreshed on the cached copy before cloning, so the
                    // clone picks up the current history log.
                    cachedBase.SetSystemAttributes(cachedBase.getClassName(), cachedBase.getId(), cachedBase, historyLog);
                    BaseEntity process = cachedBase.clone(new Hashtable());
                    process.setPersistenceManager(pm);
                    process.setHistoryLog(historyLog);
                    return process;
                }
                else
                {
                    // On a miss the entity is loaded by case id, tagged with IdCase, and the
                    // loaded instance itself is returned; only later hits return clones.
                    cachedBase = (BaseEntity)pm.find(appName, IdCase);
                    cachedBase.SetPropertyValue("IdCase", IdCase);
                    cachedBase.setHistoryLog(historyLog);
                    PrireNor.Cache.CCacheManager.OperationCache.Add(
                        "TTT",
                        appName + IdCase, cachedBase);
                }

                return cachedBase;
            }
            catch (MissingMethodException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }

        /// <summary>
        /// Creates a in memory history log so that it could be used for queries purposes
        /// </summary>
        public override void useInMemoryHistoryLog()
        {
            PersistenceManager pm = PersistenceManagerFactory.getPersistenceManager(this);

            HistoryLogManager.useInMemoryHistoryLog(Id, ScopeType, pm);
        }

        /// <summary>
        /// Deserializes a serialized Scope 
        /// </summary>
        /// <param name="inStream">Inputstrem for serialized Scope</param>
        protected internal override void Deserialize(BAObjectInputStream inStream)
        {
            try
            {
                base.Deserialize(inStream);
                // The read order must match the write order; skipped objects are read only to
                // advance the stream past fields that are not restored.
                inStream.readObject();
                inStream.readObject();
                Definition = ScopeDefinition.ndeserialize(inStream);
                inStream.readObject();
                inStream.readObject();
                // IdCase is restored here, after the definition, so later entity lookups use the
                // serialized case.
                IdCase = inStream.readInt();
                inStream.readObject();
                inStream.readObject();
            }
            catch (IOException ex)
            {
                throw new BASerializationException(ex);
            }
            catch (TypeLoadException ex)
            {
                throw new BASerializationException(ex);
            }
        }


        /// <summary>
        /// Ndeserializes the specified in stream.
        /// </summary>
        /// <param name="inStream">The in stream.</param>
        /// <param name="idScope">The scope identifier.</param>
        /// <returns></returns>
        internal new static IScopeable Ndeserialize(BAObjectInputStream inStream, long idScope)
        {
            var result = new CaseScope(idScope);
            result.Deserialize(inStream);
            return result;
        }

        /// <summary>
        /// Clones the attributes in the scope and reset the scope status
        /// </summary>
        /// <returns></returns>
        internal Hashtable CloneAttributes()
        {
            try
            {
                Hashtable attributes = GetValues();
                Hashtable newAttGroup = new Hashtable();
                Hashtable map = new Hashtable();
                foreach (object name in attributes.Keys)
                {
                    // One shared map is passed to every clone call, so objects referenced by
                    // several attributes are copied only once.
                    ScopeAttribute newAttrib = (ScopeAttribute)((ScopeAttribute)attributes[name]).clone(map);
                    // Clones start as NOTCHANGED, so a commit of the copy does not treat them as
                    // modified.
                    newAttrib.setStatus(EAttributeStatus.NOTCHANGED);
                    newAttGroup[name] = newAttrib;
                }
                return newAttGroup;
            }
            catch (Exception ex)
            {
                throw new PrireNor.Defs.RuntimeException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Set the definition
        /// </summary>
        /// <param name="definition">The parent definition.</param>
        private void SetDefinition(ScopeDefinition definition)
        {
            // Set the definition like child definition
            // cause the definition come from parent.
            MergeAttriburtes(definition);
            // The workflow id comes from the definition, so the definition must be set before the
            // scope is registered.
            IdWorkflow = definition.getIdWorkflow();
            _scopeManager.addToOperationalCache(this);
        }
    }
}
