/*
 * Returns objects registered ahead of time under a name and type, so Unity skips building them.
 * Each strategy keeps its own table keyed by name and type and links to the strategy of its parent
 * container, forming a chain. When a build starts, PreBuildUp finds the deepest strategy in the
 * build's chain, and only that one acts. It searches its own table first, then each ancestor in
 * turn. A hit sets the existing object and marks the build complete.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using PrireNor.Commons.Collections;
using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.ObjectBuilder;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.Extensions
{
    /// <summary>
    /// <para>Build strategy that Resolves requested types from a container.</para>
    /// </summary>
    internal class CustomRegisteredInstancesBuildStrategy : BuilderStrategy, IDisposable
    {
        #region Fields

        /// <summary>
        /// <para>TParent strategy.</para>
        /// </summary>
        private CustomRegisteredInstancesBuildStrategy _parentStrategy;

        /// <summary>
        /// <para>The list of a dependency injection requests.</para>
        /// </summary>
        private MultiDictionary<string, Type, RegisteredInstance> _instances;
        #endregion

        #region Properties

        /// <summary>
        /// <para>The list of a dependency injection requests.</para>
        /// </summary>
        internal MultiDictionary<string, Type, RegisteredInstance> Instances
        {
            get { return _instances; }
        }

        /// <summary>
        /// <para>TParent strategy.</para>
        /// </summary>
        private CustomRegisteredInstancesBuildStrategy ParentStrategy
        {
            get { return _parentStrategy; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// <para>Constructor default.</para>
        /// </summary>
        public CustomRegisteredInstancesBuildStrategy(CustomRegisteredInstancesBuildStrategy parentStrategy)
        {
            // Names are compared with the invariant culture comparer, which is case-sensitive, so
            // "Main" and "main" are distinct keys.
            _instances = new MultiDictionary<string, Type, RegisteredInstance>(StringComparer.InvariantCulture);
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
            NamedTypeBuildKey originalBuildKey = (NamedTypeBuildKey)context.OriginalBuildKey;
            object instance;
            // Each container in the chain adds its own instance of this strategy, so several of
            // them run for one request; the deepest one owns the search.
            CustomRegisteredInstancesBuildStrategy deepestStrategy = GetDeepestStrategy(context.Strategies);

            // Returning early keeps ancestor strategies from answering a second time, since the
            // deepest one already reaches them through its parent links.
            if (deepestStrategy != this) return;

            // The default registration has a null name, which TryGetObject rejects, so it is
            // looked up under the empty string instead.
            if (deepestStrategy.TryGetObject(originalBuildKey.Name ?? string.Empty, originalBuildKey.Type, out instance))
            {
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
        private bool TryGetObject(string name, Type keyType, out object instance)
        {
            if (name == null) throw new ArgumentNullException();

            instance = null;
            bool result;
            RegisteredInstance registeredInstance;
            // A match here wins over any ancestor entry with the same key, so a child container
            // shadows its parent.
            if (_instances.TryGetValue(name, keyType, out registeredInstance))
            {
                instance = registeredInstance.Instance;
                result = true;
            }
            else if (_parentStrategy != null)
            {
                // The recursion ends at the root, whose parent is null.
                result = _parentStrategy.TryGetObject(name, keyType, out instance);
            }
            else
            {
                result = false;
            }
            // Keeps the out value null on every miss, whichever branch produced it.
            if (!result)
            {
                instance = null;
            }
            return result;
        }
        #endregion

        #region Static

        /// <summary>
        /// <para>Gets the top build strategy.</para>
        /// </summary>
        private static CustomRegisteredInstancesBuildStrategy GetDeepestStrategy(IStrategyChain strategyChain)
        {
            List<IBuilderStrategy> strategies = Prirenor.UtilCommon.UtilCommons.ConvertAllEnumerable<IBuilderStrategy>(strategyChain);
            // Collects every instance of this strategy present in the chain.
            List<CustomRegisteredInstancesBuildStrategy> customDependencyInjectorBuildStrategies = strategies.FindAll(s => s is CustomRegisteredInstancesBuildStrategy).ConvertAll(s => (CustomRegisteredInstancesBuildStrategy)s);
            CustomRegisteredInstancesBuildStrategy currentParent = null;
            // Walks from the root (parent null) downward: each pass finds the child of the current
            // node and removes that node. With root R and child C, the first pass picks R and
            // removes nothing, the second picks C and removes R, leaving C. This relies on the
            // strategies forming a single parent chain.
            while (customDependencyInjectorBuildStrategies.Count > 1)
            {
                var tmp = customDependencyInjectorBuildStrategies.Find(s => s.ParentStrategy == currentParent);
                System.Diagnostics.Trace.Assert(tmp != null);
                if (currentParent != null) customDependencyInjectorBuildStrategies.Remove(currentParent);
                currentParent = tmp;
            }
            System.Diagnostics.Trace.Assert(customDependencyInjectorBuildStrategies.Count == 1);

            return customDependencyInjectorBuildStrategies[0];
        }
        #endregion

        #region Dispose

        /// <summary>
        /// <para>Realise instancias con memoria usada.</para>
        /// </summary>
        public void Dispose()
        {
            if (_instances != null)
            {
                _instances.Clear();
                _instances = null;
            }
            // Only the link to the parent is dropped; the parent strategy itself is not disposed
            // here.
            _parentStrategy = null;
        }
        #endregion

        #region Subclasses

        /// <summary>
        /// <para>Declara variables para logica de negocio.</para>
        /// </summary>
        internal class RegisteredInstance
        {
            /// <summary>
            /// The object handed back as the build result when this entry matches.
            /// </summary>
            public object Instance { get; set; }

            public LifetimeScopeType LifetimeScopeType { get; set; }
        }
        #endregion

        #endregion
    }
}
