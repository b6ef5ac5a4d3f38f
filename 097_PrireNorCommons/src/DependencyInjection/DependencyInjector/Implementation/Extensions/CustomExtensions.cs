using System;
using Prirenor.Injection.Attributes;
using PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.Extensions.InternalConstructors;
using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.ObjectBuilder;
using LifetimeManager = Microsoft.Practices.Unity.LifetimeManager;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.Extensions
{
    /// <summary>
    /// Joins three scope-aware strategies and a constructor selector policy into one container
    /// extension. Passing a parent extension links each strategy to the matching strategy of the
    /// parent scope.
    /// </summary>
    internal class CustomExtensions : UnityContainerExtension, IDisposable
    {
        #region Fields
        /// <summary>
        /// <para>Build strategy that Resolves requested types from a container.</para>
        /// </summary>
        private ResolveOverridesBuildStrategy _resolveOverridesStrategy;

        /// <summary>
        /// <para>Contiene la lista y las acciones para injectar todos los parametros que necesite el constructor del tipo solicitado.</para>
        /// </summary>
        private CustomParentResolveBuildStrategy _parentResolveStrategy;

        /// <summary>
        /// <para>Contiene la lista y las acciones para injectar todos los parametros que necesite el constructor del tipo solicitado.</para>
        /// </summary>
        private CustomRegisteredInstancesBuildStrategy _registeredInstancesStrategy;
        #endregion

        #region Properties

        /// <summary>
        /// <para>Build strategy that Resolves requested types from a container.</para>
        /// </summary>
        internal ResolveOverridesBuildStrategy ResolveOverridesStrategy
        {
            get { return _resolveOverridesStrategy; }
        }

        /// <summary>
        /// <para>Build strategy that Resolves requested types from a container.</para>
        /// </summary>
        internal CustomParentResolveBuildStrategy ParentResolveStrategy
        {
            get { return _parentResolveStrategy; }
        }

        /// <summary>
        /// <para>Contiene la lista y las acciones para injectar todos los parametros que necesite el constructor del tipo solicitado.</para>
        /// </summary>
        internal CustomRegisteredInstancesBuildStrategy RegisteredInstancesStrategy
        {
            get { return _registeredInstancesStrategy; }
        }
        #endregion

        #region Methods
        #region Constructors

        /// <summary>
        /// <para>Initializes the <see cref = "CustomExtensions" /> class.</para>
        /// </summary>
        public CustomExtensions(IUnityContainer inyector, CustomExtensions parentExtensions)
        {
            // With no parent extension, each strategy becomes a root whose parent is null;
            // GetDeepestStrategy needs exactly one such root in a chain.
            _resolveOverridesStrategy = new ResolveOverridesBuildStrategy(parentExtensions != null ? parentExtensions.ResolveOverridesStrategy : null);
            _parentResolveStrategy = new CustomParentResolveBuildStrategy(inyector, parentExtensions != null ? parentExtensions.ParentResolveStrategy : null);
            _registeredInstancesStrategy = new CustomRegisteredInstancesBuildStrategy(parentExtensions != null ? parentExtensions.RegisteredInstancesStrategy : null);
        }
        #endregion

        #region Initialize

        /// <summary>
        /// <para>Initializes the extension.</para>
        /// </summary>
        protected override void Initialize()
        {
            // All three run at PreCreation in this order: overrides first, then parent
            // registrations, then registered instances. The first strategy that sets BuildComplete
            // decides the result.
            this.Context.Strategies.Add(_resolveOverridesStrategy, UnityBuildStage.PreCreation);
            this.Context.Strategies.Add(_parentResolveStrategy, UnityBuildStage.PreCreation);
            this.Context.Strategies.Add(_registeredInstancesStrategy, UnityBuildStage.PreCreation);
            // Replaces the default constructor selection for every type built by this container.
            Context.Policies.SetDefault<IConstructorSelectorPolicy>(new DefaultUnityInternalConstructorSelectorPolicy());
        }
        #endregion

        #region Dispose
        /// <summary>
        /// <para>Realise instancias con memoria usada.</para>
        /// </summary>
        public void Dispose()
        {
			// Each strategy is disposed and cleared, so a second Dispose call does nothing.
			if (_resolveOverridesStrategy != null)
			{
				_resolveOverridesStrategy.Dispose();
				_resolveOverridesStrategy = null;
			}
			if (_parentResolveStrategy != null)
			{
				_parentResolveStrategy.Dispose();
				_parentResolveStrategy = null;
			}
			if (_registeredInstancesStrategy != null)
			{
				_registeredInstancesStrategy.Dispose();
				_registeredInstancesStrategy = null;
			}
        }
        #endregion

        #endregion
    }
}
