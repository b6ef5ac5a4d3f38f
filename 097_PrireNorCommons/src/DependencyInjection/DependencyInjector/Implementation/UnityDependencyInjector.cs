/*
 * Implements the injector on a Unity container and a set of custom extensions. A type registration
 * goes to the container and is also recorded with its scope in the extensions' parent-resolve
 * table, while an instance registration lives only in the extensions' table of registered
 * instances. Calls that carry resolve overrides push them onto a stack in the extensions for the
 * duration of the call. Modules, assisted factories, initializers and map providers are built
 * against this injector and kept as single instances. Child injectors pair a child container with
 * child extensions, and Dispose releases the container first, then the extensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Unity;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Injection.MapAssistedFactory;
using Prirenor.Injection.MapFactory;
using PrireNor.Commons.DependencyInjection.Modules;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod;
using PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.CustomAttributesInjection;
using PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.Extensions;
using PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.Mappers;
using PrireNor.Commons.DependencyInjection.DependencyInjector.MapAssistedFactories;
using PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders;
using RegisteredInstance = PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation.Extensions.CustomRegisteredInstancesBuildStrategy.RegisteredInstance;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation
{
    /// <summary>
    /// The dependency injector built on a Unity container. Its extensions answer, before the
    /// container creates anything, from the resolve overrides, from the registrations of the
    /// parent injectors and from the registered instances; a child injector owns a child
    /// container and extensions linked to its parent's.
    /// </summary>
    internal class UnityDependencyInjector : IDependencyInjector, IDependencyInjectorInternal
    {
        /// <summary>
        /// Null for the root injector and set for every child made by CreateChildContainer.
        /// </summary>
        private readonly UnityDependencyInjector _parent;
        /// <summary>
        /// Cleared by Dispose, so any call made on the injector after disposal has no container to
        /// use.
        /// </summary>
        private IUnityContainer _container;
        private CustomExtensions _extensions;
        /// <summary>
        /// Used only by RegisterType; instances keep their scope inside the RegisteredInstance
        /// entry instead.
        /// </summary>
        private readonly UnityLifetimeManagerFactory _lifetimeManagerFactory = new UnityLifetimeManagerFactory();

        public UnityDependencyInjector() : this(null)
        {
        }

        /// <summary>
        /// The same constructor builds both the root and its children; parent decides which kind of
        /// container and extensions are made.
        /// </summary>
        private UnityDependencyInjector(UnityDependencyInjector parent)
        {
            _parent = parent;
            _container = parent == null ? new UnityContainer() : parent._container.CreateChildContainer();
            // Linking to the parent's extensions is what lets lookups in a child reach
            // registrations made on its ancestors.
            _extensions = new CustomExtensions(_container, parent != null ? parent._extensions : null);
            _container.AddExtension(_extensions);
            // Only the root adds these; a child container reaches the open generic registrations
            // through its Unity parent.
            if (parent == null)
            {
                _container.AddExtension(new CustomDefaultInjectionAttributesExtension());
                // Open generic mappings, so ObjectProvider<IFoo> resolves to a new
                // DefaultObjectProvider<IFoo> on every request.
                _container.RegisterType(typeof(ObjectProvider<>), typeof(DefaultObjectProvider<>), null, new TransientLifetimeManager());
                _container.RegisterType(typeof(LazyObject<>), typeof(DefaultLazyObject<>), null, new TransientLifetimeManager());
            }
            // Providers and lazy objects built by this injector resolve through it. The container
            // holds its Prirenor.Injection view itself: nothing else does, and a weakly held one
            // would be rebuilt after a collection on a new, empty injector.
            _container.RegisterInstance(typeof(IDependencyInjector), null, this, new ExternallyControlledLifetimeManager());
            // Each injector, root or child, registers this pair in its own container. The
            // container does not dispose this injector, but its lifetime manager owns the wrapper.
            _container.RegisterInstance(typeof(Prirenor.Injection.IDependencyInjector), null, new InjectionDependencyInjector(this), new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// Exposed once for the internal interface and once for the public interface, and both
        /// return the same field.
        /// </summary>
        public IDependencyInjectorInternal Parent
        {
            get { return _parent; }
        }

        IDependencyInjector IDependencyInjector.Parent
        {
            get { return _parent; }
        }

        #region Register types

        public IDependencyInjectorInternal RegisterType<T>()
        {
            return RegisterType(typeof(T), typeof(T), LifetimeScopeType.Default);
        }

        public IDependencyInjectorInternal RegisterType<T>(LifetimeScopeType lifetimeScopeType)
        {
            return RegisterType(typeof(T), typeof(T), lifetimeScopeType);
        }

        public IDependencyInjectorInternal RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            return RegisterType(typeof(TFrom), typeof(TTo), LifetimeScopeType.Default);
        }

        public IDependencyInjectorInternal RegisterType<TFrom, TTo>(LifetimeScopeType lifetimeScopeType) where TTo : TFrom
        {
            return RegisterType(typeof(TFrom), typeof(TTo), lifetimeScopeType);
        }

        public IDependencyInjectorInternal RegisterType(Type t)
        {
            return RegisterType(t, t, LifetimeScopeType.Default);
        }

        public IDependencyInjectorInternal RegisterType(Type t, LifetimeScopeType lifetimeScopeType)
        {
            return RegisterType(t, t, lifetimeScopeType);
        }

        public IDependencyInjectorInternal RegisterType(Type from, Type to)
        {
            return RegisterType(from, to, LifetimeScopeType.Default);
        }

        /// <summary>
        /// For RegisterType&lt;IFoo, Foo&gt;(scope) the container maps IFoo to Foo under the
        /// default name, with a lifetime manager chosen by scope. A later registration of the same
        /// from type replaces the mapping, as Unity keeps the last one.
        /// </summary>
        public IDependencyInjectorInternal RegisterType(Type from, Type to, LifetimeScopeType lifetimeScopeType)
        {
            _container.RegisterType(from, to, null, _lifetimeManagerFactory.GetLifetimeManager(lifetimeScopeType));
            // Keyed by the empty name and the from type, matching the null name used for the
            // container registration above.
            _extensions.ParentResolveStrategy.RegisteredTypes[string.Empty, from] = lifetimeScopeType;
            return this;
        }

        #endregion

        #region Register instances

        public IDependencyInjectorInternal RegisterInstance<TInterface>(TInterface instance)
        {
            // Overloads without a scope register the instance as SingleInstance.
            return RegisterInstance(typeof(TInterface), instance, LifetimeScopeType.SingleInstance);
        }

        public IDependencyInjectorInternal RegisterInstance<TInterface>(TInterface instance, LifetimeScopeType lifetimeScopeType)
        {
            return RegisterInstance(typeof(TInterface), instance, lifetimeScopeType);
        }

        public IDependencyInjectorInternal RegisterInstance(Type t, object instance)
        {
            return RegisterInstance(t, instance, LifetimeScopeType.SingleInstance);
        }

        /// <summary>
        /// Instances never enter the Unity container; the extensions answer for them before the
        /// container builds anything.
        /// </summary>
        public IDependencyInjectorInternal RegisterInstance(Type t, object instance, LifetimeScopeType lifetimeScopeType)
        {
            _extensions.RegisteredInstancesStrategy.Instances[string.Empty, t] = new RegisteredInstance { Instance = instance, LifetimeScopeType = lifetimeScopeType };
            return this;
        }

        #endregion

        #region Register modules, factories and providers

        /// <summary>
        /// One binder is shared by all modules, which configure it in the order given; an empty
        /// array registers nothing.
        /// </summary>
        public IDependencyInjectorInternal RegisterModule(params IModule[] modules)
        {
            var binder = new InjectionBinder(this);
            foreach (IModule module in modules) module.Configure(binder);
            return this;
        }

        public IDependencyInjectorInternal RegisterAssistedInjectionFactory<TFactory>(AssistedFactoryProvider factoryProvider) where TFactory : class, IAssistedInjectionFactory
        {
            return RegisterAssistedInjectionFactory(typeof(TFactory), factoryProvider);
        }

        /// <summary>
        /// The factory is built now, once, against this injector, so a factory registered on a
        /// child resolves its products through that child.
        /// </summary>
        public IDependencyInjectorInternal RegisterAssistedInjectionFactory(Type factoryType, AssistedFactoryProvider factoryProvider)
        {
            return RegisterInstance(factoryType, factoryProvider.BuildFactory(this), LifetimeScopeType.SingleInstance);
        }

        public IDependencyInjectorInternal RegisterAssistedInjectionInitializer<TInitializer>(AssistedInitializerProvider initializerProvider) where TInitializer : class, IAssistedInjectionInitializer
        {
            return RegisterAssistedInjectionInitializer(typeof(TInitializer), initializerProvider);
        }

        public IDependencyInjectorInternal RegisterAssistedInjectionInitializer(Type initializerType, AssistedInitializerProvider initializerProvider)
        {
            return RegisterInstance(initializerType, initializerProvider.BuildInitializer(this), LifetimeScopeType.SingleInstance);
        }

        public IDependencyInjectorInternal RegisterMapProvider<TProvider>(MapProviderGenerator mapProviderGenerator) where TProvider : class, IMapProvider
        {
            return RegisterMapProvider(typeof(TProvider), mapProviderGenerator);
        }

        public IDependencyInjectorInternal RegisterMapProvider(Type providerType, MapProviderGenerator mapProviderGenerator)
        {
            return RegisterInstance(providerType, mapProviderGenerator.BuildProvider(this), LifetimeScopeType.SingleInstance);
        }

        public IDependencyInjectorInternal RegisterMapAssistedFactory<TAssistedFactory>(MapAssistedFactoryGenerator mapAssistedFactoryGenerator) where TAssistedFactory : class, IMapAssistedFactory
        {
            return RegisterMapAssistedFactory(typeof(TAssistedFactory), mapAssistedFactoryGenerator);
        }

        public IDependencyInjectorInternal RegisterMapAssistedFactory(Type mapAssistedFactoryType, MapAssistedFactoryGenerator mapAssistedFactoryGenerator)
        {
            return RegisterInstance(mapAssistedFactoryType, mapAssistedFactoryGenerator.BuildMapAssistedFactory(this), LifetimeScopeType.SingleInstance);
        }

        #endregion

        #region Resolve

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public T Resolve<T>(params IResolverOverride[] resolverOverrides)
        {
            return (T)Resolve(typeof(T), resolverOverrides);
        }

        /// <summary>
        /// Without overrides nothing is pushed, and the null name asks for the default
        /// registration.
        /// </summary>
        public object Resolve(Type t)
        {
            return _container.Resolve(t, null);
        }

        public object Resolve(Type t, params IResolverOverride[] resolverOverrides)
        {
            return WithOverrides(resolverOverrides, () => _container.Resolve(t, null));
        }

        /// <summary>
        /// ToList yields a list built once, and a resolved object that is not a T makes Cast throw
        /// InvalidCastException while it is filled.
        /// </summary>
        public IEnumerable<T> ResolveAll<T>()
        {
            return ResolveAll(typeof(T)).Cast<T>().ToList();
        }

        public IEnumerable<T> ResolveAll<T>(params IResolverOverride[] resolverOverrides)
        {
            return ResolveAll(typeof(T), resolverOverrides).Cast<T>().ToList();
        }

        public IEnumerable<object> ResolveAll(Type t)
        {
            return _container.ResolveAll(t);
        }

        public IEnumerable<object> ResolveAll(Type t, params IResolverOverride[] resolverOverrides)
        {
            return WithOverrides(resolverOverrides, () => _container.ResolveAll(t));
        }

        /// <summary>
        /// Injects dependencies into an object that already exists instead of creating one.
        /// </summary>
        public T BuildUp<T>(T existing)
        {
            return (T)BuildUp(typeof(T), existing);
        }

        public T BuildUp<T>(T existing, params IResolverOverride[] resolverOverrides)
        {
            return (T)BuildUp(typeof(T), existing, resolverOverrides);
        }

        public object BuildUp(Type t, object existing)
        {
            return _container.BuildUp(t, existing, null);
        }

        public object BuildUp(Type t, object existing, params IResolverOverride[] resolverOverrides)
        {
            return WithOverrides(resolverOverrides, () => _container.BuildUp(t, existing, null));
        }

        /// <summary>
        /// The overrides stand while the call runs, for every dependency it builds.
        /// </summary>
        private TResult WithOverrides<TResult>(IResolverOverride[] resolverOverrides, Func<TResult> resolve)
        {
            _extensions.ResolveOverridesStrategy.Overrides.Push(resolverOverrides);
            try
            {
                return resolve();
            }
            finally
            {
                _extensions.ResolveOverridesStrategy.Overrides.Pop();
            }
        }

        public void Teardown(object o)
        {
            _container.Teardown(o);
        }

        #endregion

        #region Child containers and disposal

        /// <summary>
        /// Registrations made on the child stay in the child's container and tables, while the
        /// child still reaches this injector's registrations.
        /// </summary>
        public IDependencyInjectorInternal CreateChildContainer()
        {
            return new UnityDependencyInjector(this);
        }

        #region Explicit IDependencyInjector

        /// <summary>
        /// The explicit members forward to the public ones and return this as the public interface,
        /// so callers can chain registrations.
        /// </summary>
        IDependencyInjector IDependencyInjector.RegisterType<T>() { RegisterType<T>(); return this; }
        IDependencyInjector IDependencyInjector.RegisterType<T>(LifetimeScopeType lifetimeScopeType) { RegisterType<T>(lifetimeScopeType); return this; }
        IDependencyInjector IDependencyInjector.RegisterType<TFrom, TTo>() { RegisterType<TFrom, TTo>(); return this; }
        IDependencyInjector IDependencyInjector.RegisterType<TFrom, TTo>(LifetimeScopeType lifetimeScopeType) { RegisterType<TFrom, TTo>(lifetimeScopeType); return this; }
        IDependencyInjector IDependencyInjector.RegisterType(Type t) { RegisterType(t); return this; }
        IDependencyInjector IDependencyInjector.RegisterType(Type t, LifetimeScopeType lifetimeScopeType) { RegisterType(t, lifetimeScopeType); return this; }
        IDependencyInjector IDependencyInjector.RegisterType(Type from, Type to) { RegisterType(from, to); return this; }
        IDependencyInjector IDependencyInjector.RegisterType(Type from, Type to, LifetimeScopeType lifetimeScopeType) { RegisterType(from, to, lifetimeScopeType); return this; }
        /// <summary>
        /// TInterface is inferred from the interface call, so the instance is keyed by that type
        /// and not by its runtime type.
        /// </summary>
        IDependencyInjector IDependencyInjector.RegisterInstance<TInterface>(TInterface instance) { RegisterInstance(instance); return this; }
        IDependencyInjector IDependencyInjector.RegisterInstance<TInterface>(TInterface instance, LifetimeScopeType lifetimeScopeType) { RegisterInstance(instance, lifetimeScopeType); return this; }
        IDependencyInjector IDependencyInjector.RegisterInstance(Type t, object instance) { RegisterInstance(t, instance); return this; }
        IDependencyInjector IDependencyInjector.RegisterInstance(Type t, object instance, LifetimeScopeType lifetimeScopeType) { RegisterInstance(t, instance, lifetimeScopeType); return this; }
        IDependencyInjector IDependencyInjector.RegisterModule(params IModule[] modules) { RegisterModule(modules); return this; }
        /// <summary>
        /// Builds the child directly with this as its parent, as CreateChildContainer does.
        /// </summary>
        IDependencyInjector IDependencyInjector.CreateChildContainer() { return new UnityDependencyInjector(this); }

        #endregion

        /// <summary>
        /// The null checks make a second call do nothing. The container is disposed before the
        /// extensions it holds.
        /// </summary>
        public void Dispose()
        {
            if (_container != null)
            {
                _container.Dispose();
                _container = null;
            }
            if (_extensions != null)
            {
                _extensions.Dispose();
                _extensions = null;
            }
        }

        #endregion
    }
}
