using System;
using PrireNor.PAL;
using PrireNor.WFES;
using PrireNor.EntityManager;
using Prirenor.Injection;

namespace PrireNor.Render.JQuery.Model.Request.Context.ScopeContext
{
    [Serializable]
    public class EntityScopeContext : ScopeContext
    {
        /// <summary>
        /// No code here reads this property.
        /// </summary>
        public string LoadFormAction { get; set; } 

        private int? _surrogateKey;
        private int _idEntity;
        private Guid _guidEntity;
        /// <summary>
        /// Not serialized; after deserialization CurrentScope rebuilds the scope from _idScope and
        /// the entity GUID.
        /// </summary>
        [NonSerialized]
        private IScopeable _scope;
        private long _idScope;
        /// <summary>
        /// Not serialized; the Entity getter loads it again on first use.
        /// </summary>
        [NonSerialized]
        private CEntity _entity;

        /// <summary>
        /// Constructor of EntityScopeContext
        /// </summary>
        public EntityScopeContext()
        {
        }

        /// <summary>
        /// Gets or sets the surrogate key.
        /// </summary>
        /// <value>The surrogate key.</value>
        public int? SurrogateKey
        {
            get { return _surrogateKey; }
            set { _surrogateKey = value; }
        }

        /// <summary>
        /// Gets or sets the id entity.
        /// </summary>
        /// <value>The id entity.</value>
        public int IdEntity
        {
            get { return _idEntity; }
            set 
            { 
                _idEntity = value;
                // Clears the cached entity so the next Entity read loads the new one.
                _entity = null;
            }
        }

        /// <summary>
        /// Gets or sets the GUID entity.
        /// </summary>
        /// <value>The GUID entity.</value>
        public Guid GuidEntity
        {
            get { return _guidEntity; }
            set 
            { 
                _guidEntity = value;
                // Clears the cached entity so the next Entity read loads the new one.
                _entity = null;
            }
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <value>The entity.</value>
        public CEntity Entity
        {
            get 
            {
                // Obtain the entity
                if (_entity == null)
                {
                    // With no surrogate key the entity is loaded by id alone; otherwise it is
                    // loaded for that record.
                    if (_surrogateKey == null )
                    {
                        _entity = CEntityManager.GetEntity(_idEntity);
                    }
                    else
                    {
                        _entity = CEntityManager.GetEntity(_idEntity, _surrogateKey.Value);
                    }
                }
                // The loaded entity is cached until IdEntity or GuidEntity changes.
                return _entity; 
            }
            set
            {
                _entity = value;
            }
        }

        /// <summary>
        /// Gets or sets the scope.
        /// </summary>
        /// <value>The scope.</value>
        public override IScopeable CurrentScope
        {
            get
            {
                // Loaded lazily and cached; a null result is retried on every read.
                if (_scope == null)
                {
                    _scope = recoverScope();
                }

                return _scope;
            }
            set
            {
                _scope = value;
                // Setting null clears only the cached scope and keeps _idScope, so a later read
                // can recover the scope again.
                if (_scope != null)
                {
                    _idScope = _scope.Id; 
                }
            }
        }

        /// <summary>
        /// Recover the scope.
        /// </summary>
        /// <returns></returns>
        private IScopeable recoverScope()
        {
            //if the guid is missing by now, try getting it from the entity id
            if (_guidEntity.Equals(Guid.Empty) && _idEntity != 0)
            {
                //try recovering new scope if guid is empty
                _guidEntity = CEntityManager.GetEntityGuidFromId(_idEntity);
            }

            // Without a scope id and an entity GUID there is nothing to recover, so the scope is
            // null.
            if (_idScope != 0)
            {
                if (!_guidEntity.Equals(Guid.Empty))
                {
                    return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.PAL.IScopeManager>.Service.RecoverAdminScopeCommittable(_idScope, _guidEntity, _surrogateKey);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets or sets the workitem.
        /// </summary>
        /// <value>The workitem.</value>
        public override CWorkItem Workitem
        {
            get
            {
                return null;
            }
            // Entity contexts never carry a workitem, so any assignment throws.
            set
            {
                throw new ExceptionManagement.IllegalArgumentException("Invalid Scope Context");
            }
        }

        /// <summary>
        /// Gets or sets the scope identifier.
        /// </summary>
        /// <value>The scope identifier.</value>
        public long IdScope
        {
            get { return _idScope; }
            set
            {
                _idScope = value;
                // Clears the cached scope so the next read recovers it for the new id.
                _scope = null;
            }
        }
    }
}
