/*
 * Converts a ScopeContext into the matching IScopeContextData by looking up a builder for its
 * exact runtime type in a static dictionary. Each nested builder implements both its typed
 * interface and the ScopeContext form. The ScopeContext form casts and forwards to the typed
 * method, which lets one dictionary hold all four builders. Each builder copies identifiers from
 * the context into a new data object.
 */
using System;
using System.Collections.Generic;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.View;

namespace PrireNor.Render.JQuery
{
    /// <summary>
    /// Builds <see cref="IScopeContextData" /> instances.
    /// </summary>
    class ScopeContextDataBuilder
    {
        /// <summary>
        /// Keys are exact runtime types, so a subclass of a listed context has no entry and makes
        /// Build throw. The dictionary is filled once during static initialization and is only read
        /// afterwards.
        /// </summary>
        private static readonly Dictionary<Type, IScopeContextDataBuilder<ScopeContext>> _builders =
            new Dictionary<Type, IScopeContextDataBuilder<ScopeContext>>
            {
                {typeof (CaseScopeContext), new CaseScopeContextDataBuilder ()},
                {typeof (EntityScopeContext), new EntityScopeContextDataBuilder ()},
                {typeof (MetadataScopeContext), new MetadataScopeContextDataBuilder ()},
                {typeof (StartScopeContext), new StartScopeContextDataBuilder ()},
            };

        /// <summary>
        /// Builds the specified scope context.
        /// </summary>
        /// <param name="scopeContext">The scope context.</param>
        /// <returns></returns>
        internal IScopeContextData Build(ScopeContext scopeContext)
        {
            IScopeContextDataBuilder<ScopeContext> builder;
            // GetType() needs a non-null argument, so a null scopeContext throws
            // NullReferenceException here.
            if (_builders.TryGetValue(scopeContext.GetType(), out builder))
            {
                return builder.BuildFrom(scopeContext);
            }

            // Reached for any context type with no entry in _builders.
            throw new Exception ("Unknown ScopeContext");
        }

        /// <summary>
        /// A generic interface does not convert from
        /// IScopeContextDataBuilder&lt;CaseScopeContext&gt; to
        /// IScopeContextDataBuilder&lt;ScopeContext&gt;, so each builder also implements the
        /// ScopeContext form to fit in the dictionary.
        /// </summary>
        private interface IScopeContextDataBuilder<T>
            where T : ScopeContext
        {
            IScopeContextData BuildFrom(T scopeContext);
        }

        private class CaseScopeContextDataBuilder : IScopeContextDataBuilder<CaseScopeContext>, IScopeContextDataBuilder<ScopeContext>
        {
            public IScopeContextData BuildFrom(CaseScopeContext scopeContext)
            {
                return new CaseScopeContextData
                {
                    IdCase = scopeContext.IdCase,
                    IdWorkItem = scopeContext.IdWorkItem
                };
            }

            IScopeContextData IScopeContextDataBuilder<ScopeContext>.BuildFrom(ScopeContext scopeContext)
            {
                // The cast holds when this is reached through Build, because the dictionary key
                // equals the argument's exact type. Another ScopeContext passed here directly
                // would throw InvalidCastException.
                return BuildFrom((CaseScopeContext) scopeContext);
            }
        }

        private class EntityScopeContextDataBuilder : IScopeContextDataBuilder<EntityScopeContext>, IScopeContextDataBuilder<ScopeContext>
        {
            public IScopeContextData BuildFrom(EntityScopeContext scopeContext)
            {
                // The data's IdEntity takes the context's GuidEntity, while IdScope and
                // SurrogateKey are copied unchanged.
                return new EntityScopeContextData
                {
                    IdScope = scopeContext.IdScope,
                    IdEntity = scopeContext.GuidEntity,
                    SurrogateKey = scopeContext.SurrogateKey
                };
            }

            IScopeContextData IScopeContextDataBuilder<ScopeContext>.BuildFrom(ScopeContext scopeContext)
            {
                return BuildFrom((EntityScopeContext) scopeContext);
            }
        }

        private class MetadataScopeContextDataBuilder : IScopeContextDataBuilder<MetadataScopeContext>, IScopeContextDataBuilder<ScopeContext>
        {
            public IScopeContextData BuildFrom(MetadataScopeContext scopeContext)
            {
                // Only the entity guid is carried over, stored as IdEntity.
                return new MetadataScopeContextData
                {
                    IdEntity = scopeContext.GuidEntity
                };
            }

            IScopeContextData IScopeContextDataBuilder<ScopeContext>.BuildFrom(ScopeContext scopeContext)
            {
                return BuildFrom((MetadataScopeContext) scopeContext);
            }
        }

        private class StartScopeContextDataBuilder : IScopeContextDataBuilder<StartScopeContext>, IScopeContextDataBuilder<ScopeContext>
        {
            public IScopeContextData BuildFrom(StartScopeContext scopeContext)
            {
                // IdWfClass comes from IdProcess, and IdScope is read through CurrentScope, so a
                // context whose CurrentScope is null throws here.
                return new StartScopeContextData
                {
                    IdWfClass = scopeContext.IdProcess,
                    IdEntity = scopeContext.GuidEntity,
                    IdScope = scopeContext.CurrentScope.Id,
                    IdParentScope = scopeContext.IdParentScope
                };
            }

            IScopeContextData IScopeContextDataBuilder<ScopeContext>.BuildFrom(ScopeContext scopeContext)
            {
                return BuildFrom((StartScopeContext) scopeContext);
            }
        }
    }
}
