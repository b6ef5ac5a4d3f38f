/*
 * Response context for entity-scoped requests. It records the entity id, an optional surrogate key
 * and a scope id. The scope object is NonSerialized, so after deserialization only its id remains.
 * The Scope getter then rebuilds the scope lazily through the scope manager from those three
 * values and caches it.
 */
using System;
using PrireNor.EntityManager;
using Prirenor.Injection;
using PrireNor.PAL;
using PrireNor.WFES;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Response.Context
{
    [Serializable]
    public class EntityResponseContext : ResponseContext
    {
        private int? _surrogateKeyValue;
        private int _idEntity;

        [NonSerialized]
        private IScopeable _scope;
        private long _idScope;

        public int? SurrogateKeyValue
        {
            get
            {
                return _surrogateKeyValue;
            }
            set
            {
                _surrogateKeyValue = value;
            }
        }

        public int IdEntity
        {
            get
            {
                return _idEntity;
            }
            set
            {
                _idEntity = value;
            }
        }

        public IScopeable Scope
        {
            get
            {
                // Recovery runs only when both the scope id and the entity id are nonzero.
                // Otherwise the getter returns the cached scope or null.
                if (_scope == null && _idScope != 0 && _idEntity != 0)
                {
                    _scope =
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service
                            .RecoverAdminScopeCommittable(_idScope, _idEntity, _surrogateKeyValue);
                }
                return _scope;
            }
            set
            {
                _scope = value;
                // Assigning null throws NullReferenceException here, because the scope's Id is
                // read to keep _idScope in step.
                _idScope = _scope.Id;
            }
        }

        public long IdScope
        {
            get
            {
                return _idScope;
            }
            set
            {
                _idScope = value;
                // Dropping the cached object makes the next Scope read recover the scope for the
                // new id.
                _scope = null;
            }
        }
    }
}
