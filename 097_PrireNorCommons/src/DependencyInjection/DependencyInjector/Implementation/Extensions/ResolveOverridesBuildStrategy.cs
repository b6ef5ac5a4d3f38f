using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using PrireNor.Commons.Collections;
using PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.Mappers;
using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.ObjectBuilder;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.Extensions
{
    /// <summary>
    /// <para>Build strategy that Resolves requested types from a container.</para>
    /// </summary>
    internal class ResolveOverridesBuildStrategy : BuilderStrategy, IDisposable
    {
        #region Fields

        /// <summary>
        /// <para>The list of a dependency injection requests.</para>
        /// </summary>
        private Stack<IResolverOverride[]> _overrides;

        /// <summary>
        /// <para>TParent strategy.</para>
        /// </summary>
        private ResolveOverridesBuildStrategy _parentStrategy;

        #endregion

        #region Properties

        /// <summary>
        /// <para>The list of a dependency injection requests.</para>
        /// </summary>
        internal Stack<IResolverOverride[]> Overrides
        {
            get { return _overrides; }
        }

        /// <summary>
        /// <para>TParent strategy.</para>
        /// </summary>
        private ResolveOverridesBuildStrategy ParentStrategy
        {
            get { return _parentStrategy; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// <para>Constructor default.</para>
        /// </summary>
        public ResolveOverridesBuildStrategy(ResolveOverridesBuildStrategy parentStrategy)
        {
            _overrides = new Stack<IResolverOverride[]>();
            _parentStrategy = parentStrategy;
        }

        #endregion

        #region Methods

        #region Override

        /// <summary>
        /// <para>Invoked before building up the current object graph.</para>
        /// </summary>
        public override void PreBuildUp(IBuilderContext context)
        {
            // The cast assumes every build key in this container is a NamedTypeBuildKey; any other
            // key type throws InvalidCastException here.
            NamedTypeBuildKey originalBuildKey = (NamedTypeBuildKey)context.OriginalBuildKey;
            object instance;
            // Every nested scope adds its own instance of this strategy to the chain, so all of
            // them see the same request; only the deepest one answers, and it walks up to its
            // parents itself.
            ResolveOverridesBuildStrategy deepestStrategy = GetDeepestStrategy(context.Strategies);
            // Without this guard each ancestor would search again and could overwrite the result
            // found by the deepest scope.
            if (deepestStrategy != this) return;

            if (deepestStrategy.TryGetObject(originalBuildKey.Type, out instance))
            {
                // Setting Existing and BuildComplete stops the later stages, so an override always
                // wins over the normal construction.
                context.Existing = instance;
                context.BuildComplete = true;
            }
        }

        /// <summary>
        /// <para>Tries to resolve the requested dependency.</para>
        /// </summary>
        /// <remarks>
        /// <para>
        /// Note: This method looks recursively at the parent strategy of the current strategy.
        /// </para>
        /// </remarks>
        private bool TryGetObject(Type keyType, out object instance)
        {
            // The own scope is searched first, so an override in a child scope hides one of the
            // same type in a parent.
            if (this.TryGetObjectAux(keyType, out instance)) return true;
            if (_parentStrategy != null) return _parentStrategy.TryGetObject(keyType, out instance);
            instance = null;
            return false;
        }

        /// <summary>
        /// <para>Tries to resolve the requested dependency.</para>
        /// </summary>
        /// <remarks>
        /// <para>
        /// Note: This method is auxiliary to enter the methodo .</para>
        /// </remarks>
        private bool TryGetObjectAux(Type keyType, out object instance)
        {
            bool hasObject = false;
            instance = null;
            // A Stack enumerates from the last pushed array to the first, so the most recently
            // pushed override set takes precedence.
            foreach (var resolverOverrides in _overrides)
            {
                if (!TryGetObjectAux(resolverOverrides, keyType, out instance)) continue;
                hasObject = true;
                break;
            }

            if (!hasObject)
            {
                // Reset because an override that reported false may still have written to the out
                // value.
                instance = null;
            }
            return hasObject;
        }
        #endregion

        #region Static

        /// <summary>
        /// <para>Tries to resolve the requested dependency in the scope.</para>
        /// </summary>
        private static bool TryGetObjectAux(IResolverOverride[] overrides, Type keyType, out object instance)
        {
            bool hasObject = false;
            instance = null;
            // Inside one set, the first override that reports a match wins; later ones are not
            // consulted.
            foreach (var resolverOverride in overrides)
            {
                if (!resolverOverride.TryGetObject(keyType, out instance)) continue;
                hasObject = true;
                break;
            }

            if (!hasObject)
            {
                instance = null;
            }
            return hasObject;
        }

        /// <summary>
        /// <para>Gets the top build strategy.</para>
        /// </summary>
        private static ResolveOverridesBuildStrategy GetDeepestStrategy(IStrategyChain strategyChain)
        {
            // The chain can hold one strategy of this type per scope level, from the current
            // container and its ancestors.
            List<IBuilderStrategy> strategies = Prirenor.UtilCommon.UtilCommons.ConvertAllEnumerable<IBuilderStrategy>(strategyChain);
            List<ResolveOverridesBuildStrategy> overridesBuildStrategies = strategies.FindAll(s => s is ResolveOverridesBuildStrategy).ConvertAll(s => (ResolveOverridesBuildStrategy)s);
            ResolveOverridesBuildStrategy currentParent = null;
            // Walks down from the root (the strategy whose parent is null), dropping each parent
            // once its child is found, until only the leaf is left. For root, child and
            // grandchild: pass one picks root, pass two picks child and drops root, pass three
            // picks grandchild and drops child.
            while (overridesBuildStrategies.Count > 1)
            {
                var tmp = overridesBuildStrategies.Find(s => s.ParentStrategy == currentParent);
                // A missing link means the strategies in the chain do not form one parent line;
                // Trace.Assert reports it but execution goes on.
                System.Diagnostics.Trace.Assert(tmp != null);
                if (currentParent != null) overridesBuildStrategies.Remove(currentParent);
                currentParent = tmp;
            }
            System.Diagnostics.Trace.Assert(overridesBuildStrategies.Count == 1);

            return overridesBuildStrategies[0];
        }
        #endregion

        #region Dispose

        /// <summary>
        /// <para>Realise instancias con memoria usada.</para>
        /// </summary>
        public void Dispose()
        {
            // Dispose can run more than once; the null check makes later calls do nothing.
            if (_overrides != null)
            {
                _overrides.Clear();
                _overrides = null;
            }
            _parentStrategy = null;
        }
        #endregion
        #endregion
    }
}
