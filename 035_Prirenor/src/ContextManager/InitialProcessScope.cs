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
using System.Linq;
using Prirenor.MD.Services.Metadata;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.ContextManager
{
    /// <summary>
    /// Scope initializated on a process render
    /// </summary>
    class InitialProcessScope : AbstractProcessScope
    {
        readonly IBEClassFactory _beClass;
        readonly IMetadataRelationalFacade _metadataRelational;
        /// <summary>
        /// IdWfClass in Initial Process Scope
        /// </summary>
        private int _idWfClass;
        private CEntity _rootEntity;

        private readonly Prirenor.BusinessEntities.Entities.Entity _entity;

        /// <summary>
        /// IdWfClass in Initial Process Scope
        /// </summary>
        public override int IdWfClass
        {
            get
            {
                return _idWfClass;
            }
            set
            {
                _idWfClass = value;
            }
        }

        /// <summary>
        /// idCase in Initial Process Scope. This value always have to be 0 in this class
        /// </summary>
        public override int IdCase
        {
            get
            {
                return 0;
            }
            set
            {
                throw new FieldAccessException("Can't set IdCase in Initial Process Scope");
            }
        }

        /// <summary>
        /// IdWorkflow in Initial Process Scope. This value always have to be 0 in this class
        /// </summary>
        public override int IdWorkflow
        {
            get
            {
                return 0;
            }
            set
            {
                throw new FieldAccessException("Can't set IdWorkflow in Initial Process Scope");
            }
        }

        /// <summary>
        /// ScopeType that indicate the scope type from which type of scope is created
        /// </summary>
        public override EScopeType ScopeType
        {
            get { return EScopeType.PROCESSINIT; }
        }

        /// <summary>
        ///  Constructor used for serialization
        /// </summary>
        /// <param name="idScope">The identifier scope.</param>
        private InitialProcessScope(long idScope) :
                    base(idScope)
        {
        }       

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="beClass">The be Class.</param>
        /// <param name="metadataRelational">The metadata relational.</param>
        /// <param name="idScope">The identifier scope.</param>
        /// <param name="idWfClass">The identifier wf class.</param>
        /// <param name="definition">The definition.</param>
        public InitialProcessScope(IBEClassFactory beClass, IMetadataRelationalFacade metadataRelational, long idScope, int idWfClass, ScopeDefinition definition) :
                    base(idScope)
        {
            // There is not a parent scope for this.
            ParentScope = null;
            _idWfClass = idWfClass;
            _beClass = beClass;
            _metadataRelational = metadataRelational;
            // The application entity is looked up once here, so every later getBaseEntity and
            // GetRootEntity call uses the entity mapped to this workflow class.
            _entity =  _metadataRelational.GetApplicationEntityFromWfClass(idWfClass);
            SetDefinition(definition);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="beClass">The be Class.</param>
        /// <param name="metadataRelational">The metadata relational.</param>
        /// <param name="idScope">The identifier scope.</param>
        /// <param name="idWfClass">The identifier wf class.</param>
        /// <param name="definition">The definition.</param>
        /// <param name="idCase">The identifier case.</param>
        public InitialProcessScope(IBEClassFactory beClass, IMetadataRelationalFacade metadataRelational, long idScope, int idWfClass, ScopeDefinition definition, int idCase) :
                    this(beClass, metadataRelational, idScope, idWfClass, definition)
        {
            // A non-zero case id links this scope to that case's scope as its parent, while zero
            // keeps it parentless as set by the chained constructor.
            ParentScope = idCase == 0 ? null : _scopeManager.getCaseScope(idCase);
        }

        /// <summary>
        /// Save changes done in scope
        /// </summary>
        public override void commit()
        {
        }

        /// <summary>
        /// Return the Applicaation BaseEntity from the scope. Only can be called if the scope
        /// is created from a entity event page.
        /// </summary>
        public override IBaseEntity getBaseEntity(bool throwOnError = true)
        {
            try
            {
                // The cache key joins the application name with the scope id, so each initial
                // process scope gets its own cached entity under the "TTT2" region.
                var cachedBase =
                    (IBaseEntity)
                        PrireNor.Cache.CCacheManager.OperationCache.GetData(
                            "TTT2",
                            "PrireNor.EntityManager.Entities." + this.Definition.getApplication() + this.Id);

                PersistenceManager pm = PersistenceManagerFactory.getPersistenceManager(this);
                IHistoryLog historyLog = HistoryLogManager.getCurrentLogHistory(Id, ScopeType);
                if (cachedBase == null)
                {
                    // On a cache miss a fresh, unsaved instance is created and cached as is, so later
                    // calls in the same operation return clones of it.
                    cachedBase = _beClass.CreateBaseEntityInstance(_entity.Name);
                    cachedBase.setPersistenceManager(pm);
                    cachedBase.setHistoryLog(historyLog);
                    PrireNor.Cache.CCacheManager.OperationCache.Add(
                        "TTT2",
                        "PrireNor.EntityManager.Entities." + this.Definition.getApplication() + this.Id,
                        cachedBase);
                }

                // The cached instance is never handed out directly; each caller gets a clone
                // wired to the current persistence manager and history log, so changes through
                // one copy do not touch the cached one.
                IBaseEntity processEntity = cachedBase.clone(new Hashtable());
                processEntity.setPersistenceManager(pm);
                processEntity.setHistoryLog(historyLog);
                return processEntity;
            }
            catch (MissingMethodException ex)
            {
                // A MissingMethodException from creating the entity instance is wrapped, so
                // callers only need to handle the engine's runtime exception.
                throw new PrireNorRuntimeException(ex);
            }
        }

        internal new static IScopeable Ndeserialize(BAObjectInputStream inStream, long idScope)
        {
            // The serialization constructor sets no dependencies or entity, so only members
            // restored by Deserialize are usable on the result.
            var result = new InitialProcessScope(idScope);
            result.Deserialize(inStream);
            return result;
        }

        internal CEntity GetRootEntity()
        {
            // The root entity is resolved on first use and then kept for the life of the scope.
            if (_rootEntity == null)
            {
                int idEntity = _entity.Id;
                _rootEntity = CEntityManager.GetEntity(idEntity);
            }
            return _rootEntity;
        }

        /// <summary>
        /// Field initializers run before the constructor bodies, so this manager is available when
        /// SetDefinition registers the scope.
        /// </summary>
        private readonly IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;

        /// <summary>
        /// Set the definition
        /// </summary>
        /// <param name="definition">The parent definition.</param>
        private void SetDefinition(ScopeDefinition definition)
        {
            // Set the definition like child definition
            // cause the definition come from parent.
            MergeAttriburtes(definition);
            // Registration happens after the attributes are merged, so the cached scope already
            // carries its definition.
            _scopeManager.addToOperationalCache(this);
        }
    }
}
