using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using PrireNor.Commons.Collections;
using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.Unity;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.Extensions
{
    /// <summary>
    /// <para>Build strategy that Resolves requested types from a container.</para>
    /// </summary>
    internal class CustomParentResolveBuildStrategy : BuilderStrategy, IDisposable
    {
        #region Fields

        /// <summary>
        /// <para>TParent strategy.</para>
        /// </summary>
        private CustomParentResolveBuildStrategy _parentStrategy;

        /// <summary>
        /// <para>Instancia del contenedor a utilizar para las injecciones.</para>
        /// </summary>
        private IUnityContainer _inyector;

        /// <summary>
        /// <para>The list of a dependency injection requests.</para>
        /// </summary>
        private MultiDictionary<string, Type, LifetimeScopeType> _registeredTypes;
        #endregion

        #region Properties

        /// <summary>
        /// <para>The list of a dependency injection requests.</para>
        /// </summary>
        internal MultiDictionary<string, Type, LifetimeScopeType> RegisteredTypes
        {
            get { return _registeredTypes; }
        }

        /// <summary>
        /// <para>TParent strategy.</para>
        /// </summary>
        private CustomParentResolveBuildStrategy ParentStrategy
        {
            get { return _parentStrategy; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// <para>Constructor default.</para>
        /// </summary>
        public CustomParentResolveBuildStrategy(IUnityContainer inyector, CustomParentResolveBuildStrategy parentStrategy)
        {
            _inyector = inyector;
            _registeredTypes = new MultiDictionary<string, Type, LifetimeScopeType>(StringComparer.InvariantCulture);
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
            // The cast assumes a NamedTypeBuildKey, as in the overrides strategy.
            NamedTypeBuildKey originalBuildKey = (NamedTypeBuildKey)context.OriginalBuildKey;
            object instance;
            CustomParentResolveBuildStrategy deepestStrategy = GetDeepestStrategy(context.Strategies);

            // Only the deepest scope answers, so the lookup walks the parent line once and
            // ancestors do not repeat it.
            if (deepestStrategy != this) return;

            // Unnamed registrations are stored under the empty string, so a null name is mapped to
            // it before the lookup.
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
            // The first call passes true: a registration found in the requesting scope itself is
            // never answered here, and the container builds it normally.
            return TryGetObjectAux(name, keyType, true, out instance);
        }

        /// <summary>
        /// <para>Tries to resolve the requested dependency.</para>
        /// </summary>
        /// <remarks>
        /// <para>
        /// Note: This method looks recursively at the parent strategy of the current strategy.
        /// </para>
        /// </remarks>
        private bool TryGetObjectAux(string name, Type keyType, bool isDeepestStrategy, out object instance)
        {
            // Callers map null to the empty string before calling, so a null name here breaks that
            // rule.
            if(name == null) throw new ArgumentNullException();
            LifetimeScopeType lifetimeScopeType;
            bool result = _registeredTypes.TryGetValue(name, keyType, out lifetimeScopeType);
            if (result)
            {
                // A match in the requesting scope, or a transient registration at any level,
                // returns false and lets normal creation go on, so transient types are built fresh
                // in the requesting scope.
                if (isDeepestStrategy || lifetimeScopeType == LifetimeScopeType.Transient)
                {
                    instance = null;
                    result = false;
                }
                else
                {
                    // A non-transient registration found in an ancestor is resolved through this
                    // strategy's container, so the child receives the instance managed by that
                    // container. The registration name is passed along, with the empty string
                    // mapped back to the default registration.
                    instance = _inyector.Resolve(keyType, name.Length == 0 ? null : name);
                    result = true;
                }
            }
            else if (_parentStrategy != null)
            {
                // Levels above the first are never the deepest, so their matches may be resolved
                // from their own containers.
                result = _parentStrategy.TryGetObjectAux(name, keyType, false, out instance);
            }
            else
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
        private static CustomParentResolveBuildStrategy GetDeepestStrategy(IStrategyChain strategyChain)
        {
            List<IBuilderStrategy> strategies = Prirenor.UtilCommon.UtilCommons.ConvertAllEnumerable<IBuilderStrategy>(strategyChain);
            List<CustomParentResolveBuildStrategy> customParentResolveBuildStrategies = strategies.FindAll(s => s is CustomParentResolveBuildStrategy).ConvertAll(s => (CustomParentResolveBuildStrategy)s);
            CustomParentResolveBuildStrategy currentParent = null;
            while (customParentResolveBuildStrategies.Count > 1)
            {
                var tmp = customParentResolveBuildStrategies.Find(s => s.ParentStrategy == currentParent);
                System.Diagnostics.Trace.Assert(tmp != null);
                if (currentParent != null) customParentResolveBuildStrategies.Remove(currentParent);
                currentParent = tmp;
            }
            System.Diagnostics.Trace.Assert(customParentResolveBuildStrategies.Count == 1);

            return customParentResolveBuildStrategies[0];
        }
        #endregion

        #region Dispose

        /// <summary>
        /// <para>Realise instancias con memoria usada.</para>
        /// </summary>
        public void Dispose()
        {
            _parentStrategy = null;
            // Only the reference is dropped; the container is not disposed here.
            _inyector = null;
            if (_registeredTypes != null)
            {
                _registeredTypes.Clear();
                _registeredTypes = null;
            }
        }
        #endregion
        #endregion
    }
}
