using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod;
using PrireNor.Commons.DependencyInjection.DependencyInjector.Attributes;
using PrireNor.Commons.DependencyInjection.DependencyInjector.MapAssistedFactories;
using PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;
using PrireNor.Commons.DependencyInjection.Modules;
using Prirenor.UtilCommon;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation
{
    /// <summary>
    /// Binder interface to be used to bind types
    /// </summary>
    internal class InjectionBinder : IBinder
    {
        /// <summary>
        /// Dependency injector associated.
        /// </summary>
        private readonly UnityDependencyInjector _dependencyInjector;

        /// <summary>
        /// Modules registered.
        /// </summary>
        private Dictionary<Type, object> _registeredModules;

        /// <summary>
        /// Initializes a new instance of the <see cref="InjectionBinder"/> class.
        /// </summary>
        /// <param name="dependencyInjector">Prirenor dependency injector used in this binder.</param>
        public InjectionBinder(UnityDependencyInjector dependencyInjector)
        {
            // The registered-module dictionary starts empty and lives as long as the binder, so
            // duplicate detection covers every module registered through this binder.
            _dependencyInjector = dependencyInjector;
            
            // List of registered modules
            _registeredModules = new Dictionary<Type, object>();
        }

        #region IBinder Implementation

        /// <summary>
        /// Register a type in Prirenor dependency injector.
        /// </summary>
        /// <typeparam name="T">Type to register.</typeparam>
        /// <returns>Binder(this method applies the Fluet API spirit)</returns>
        public IBinder RegisterType<T>()
        {
            // Like every public registration method here, this returns the binder itself so calls
            // can be chained.
            _dependencyInjector.RegisterType<T>();
            return this;
        }

        /// <summary>
        /// Register a type in Prirenor dependency injector.
        /// </summary>
        /// <typeparam name="T">Type to register.</typeparam>
        /// <param name="lifetimeScopeType">
        /// Lifetime of the registration (transient, singleton or perResolve).</param>
        /// <returns>Binder(this method applies the Fluet API spirit)</returns>
        public IBinder RegisterType<T>(LifetimeScopeType lifetimeScopeType)
        {
            _dependencyInjector.RegisterType<T>(lifetimeScopeType);
            return this;
        }

        /// <summary>
        /// Register a mapping between 2 types in Prirenor dependency injector.
        /// </summary>
        /// <typeparam name="TFrom">Entry type to register.</typeparam>
        /// <typeparam name="TTo">Target type to register.</typeparam>
        /// <returns>Binder(this method applies the Fluet API spirit)</returns>
        public IBinder RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            _dependencyInjector.RegisterType<TFrom, TTo>();
            return this;
        }

        /// <summary>
        /// Register a mapping between 2 types in Prirenor dependency injector.
        /// </summary>
        /// <typeparam name="TFrom">Entry type to register.</typeparam>
        /// <typeparam name="TTo">Target type to register.</typeparam>
        /// <param name="lifetimeScopeType">
        /// Lifetime of the registration (transient, singleton or perResolve).</param>
        /// <returns>Binder(this method applies the Fluet API spirit)</returns>
        public IBinder RegisterType<TFrom, TTo>(LifetimeScopeType lifetimeScopeType) where TTo : TFrom
        {
            _dependencyInjector.RegisterType<TFrom, TTo>(lifetimeScopeType);
            return this;
        }

        /// <summary>
        /// Register a type in Prirenor dependency injector.
        /// </summary>
        /// <param name="t">Type to register.</param>
        /// <returns>Binder(this method applies the Fluet API spirit)</returns>
        public IBinder RegisterType(Type t)
        {
            _dependencyInjector.RegisterType(t);
            return this;
        }

        /// <summary>
        /// Register a type in Prirenor dependency injector.
        /// </summary>
        /// <param name="t">Type to register.</param>
        /// <param name="lifetimeScopeType">
        /// Lifetime of the registration (transient, singleton or perResolve).</param>
        /// <returns>Binder(this method applies the Fluet API spirit)</returns>
        public IBinder RegisterType(Type t, LifetimeScopeType lifetimeScopeType)
        {
            _dependencyInjector.RegisterType(t, lifetimeScopeType);
            return this;
        }

        /// <summary>
        /// Register a mapping between 2 types in Prirenor dependency injector.
        /// </summary>
        /// <param name="from">Entry type to register.</param>
        /// <param name="to">Target type to register.</param>
        /// <returns>Binder(this method applies the Fluet API spirit)</returns>
        public IBinder RegisterType(Type from, Type to)
        {           
            _dependencyInjector.RegisterType(from, to);
            return this;
        }

        /// <summary>
        /// Register a mapping between 2 types in Prirenor dependency injector.
        /// </summary>
        /// <param name="from">Entry type to register.</param>
        /// <param name="to">Target type to register.</param>
        /// <param name="lifetimeScopeType">
        /// Lifetime of the registration (transient, singleton or perResolve).</param>
        /// <returns>Binder(this method applies the Fluet API spirit)</returns>
        public IBinder RegisterType(Type from, Type to, LifetimeScopeType lifetimeScopeType)
        {
            _dependencyInjector.RegisterType(from, to, lifetimeScopeType);
            return this;
        }

        /// <summary>
        /// Register an instance in Prirenor dependency injector.
        /// </summary>
        /// <typeparam name="TInterface">Type to register.</typeparam>
        /// <param name="instance">Instance to register.</param>
        /// <returns>Binder(this method applies the Fluet API spirit)</returns>
        public IBinder RegisterInstance<TInterface>(TInterface instance)
        {
            _dependencyInjector.RegisterInstance(instance);
            return this;
        }

        /// <summary>
        /// Register an instance in Prirenor dependency injector.
        /// </summary>
        /// <typeparam name="TInterface">Type to register.</typeparam>
        /// <param name="instance">Instance to register.</param>
        /// <param name="lifetimeScopeType">
        /// Lifetime of the registration (transient, singleton or perResolve).</param>
        /// <returns>Binder(this method applies the Fluet API spirit)</returns>
        public IBinder RegisterInstance<TInterface>(TInterface instance, LifetimeScopeType lifetimeScopeType)
        {
            _dependencyInjector.RegisterInstance(instance, lifetimeScopeType);
            return this;
        }

        /// <summary>
        /// Register an instance in Prirenor dependency injector.
        /// </summary>
        /// <param name="t">Type to register.</param>
        /// <param name="instance">Instance to register.</param>
        /// <returns>Binder(this method applies the Fluet API spirit)</returns>
        public IBinder RegisterInstance(Type t, object instance)
        {
            _dependencyInjector.RegisterInstance(t, instance);
            return this;
        }

        /// <summary>
        /// Register an instance in Prirenor dependency injector.
        /// </summary>
        /// <param name="t">Type to register.</param>
        /// <param name="instance">Instance to register.</param>
        /// <param name="lifetimeScopeType">
        /// Lifetime of the registration (transient, singleton or perResolve).</param>
        /// <returns>Binder(this method applies the Fluet API spirit)</returns>
        public IBinder RegisterInstance(Type t, object instance, LifetimeScopeType lifetimeScopeType)
        {
            _dependencyInjector.RegisterInstance(t, instance, lifetimeScopeType);
            return this;
        }

        /// <summary>
        /// Register <paramref name="factoryProvider"/> in dependency injector.
        /// IMPORTANT: this method will deprecate soon. An annotated factory will be requested.
        /// </summary>
        /// <typeparam name="TFactory">Factory type.</typeparam>
        /// <param name="factoryProvider">Factory provider.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAssistedInjectionFactory<TFactory>(AssistedFactoryProvider factoryProvider)
            where TFactory : class, IAssistedInjectionFactory
        {
            _dependencyInjector.RegisterAssistedInjectionFactory<TFactory>(factoryProvider);
            return this;
        }

        /// <summary>
        /// Register <paramref name="factoryProvider"/> in dependency injector.
        /// IMPORTANT: this method will deprecate soon. An annotated factory will be requested.
        /// </summary>
        /// <param name="factoryType">Factory type.</param>
        /// <param name="factoryProvider">Factory provider.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAssistedInjectionFactory(Type factoryType, AssistedFactoryProvider factoryProvider)
        {
            _dependencyInjector.RegisterAssistedInjectionFactory(factoryType, factoryProvider);
            return this;
        }

        /// <summary>
        /// Register <paramref name="initializerProvider"/> in dependency injector.
        /// IMPORTANT: this method will deprecate soon. An annotated initializer will be requested.
        /// </summary>
        /// <typeparam name="TInitializer">Factory type.</typeparam>
        /// <param name="initializerProvider">Initializer provider.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAssistedInjectionInitializer<TInitializer>(AssistedInitializerProvider initializerProvider)
            where TInitializer : class, IAssistedInjectionInitializer
        {
            _dependencyInjector.RegisterAssistedInjectionInitializer<TInitializer>(initializerProvider);
            return this;
        }

        /// <summary>
        /// Register <paramref name="initializerProvider"/> in dependency injector.
        /// IMPORTANT: this method will deprecate soon. An annotated initializer will be requested.
        /// </summary>
        /// <param name="initializerType">Initializer type.</param>
        /// <param name="initializerProvider">Initializer provider.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAssistedInjectionInitializer(Type initializerType, AssistedInitializerProvider initializerProvider)
        {
            _dependencyInjector.RegisterAssistedInjectionInitializer(initializerType, initializerProvider);
            return this;
        }

        /// <summary>
        /// Register a map provider.
        /// IMPORTANT: this method will deprecate soon. An annotated map provider will be requested.
        /// </summary>
        /// <typeparam name="TProvider">Map provider type.</typeparam>
        /// <param name="mapProviderGenerator">Map provider generator.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterMapProvider<TProvider>(MapProviderGenerator mapProviderGenerator)
            where TProvider : class, IMapProvider
        {
            _dependencyInjector.RegisterMapProvider<TProvider>(mapProviderGenerator);
            return this;
        }

        /// <summary>
        /// Register a map provider.
        /// IMPORTANT: this method will deprecate soon. An annotated map provider will be requested.
        /// </summary>
        /// <param name="providerType">Map provider type.</param>
        /// <param name="mapProviderGenerator">Map provider generator.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterMapProvider(Type providerType, MapProviderGenerator mapProviderGenerator)
        {
            _dependencyInjector.RegisterMapProvider(providerType, mapProviderGenerator);
            return this;
        }

        /// <summary>
        /// Register a map assisted factory.
        /// IMPORTANT: this method will deprecate soon. An annotated map assisted factory will be requested.
        /// </summary>
        /// <typeparam name="TAssistedFactory">Map assisted factory type.</typeparam>
        /// <param name="mapAssistedFactoryGenerator">Map assisted factory generator.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterMapAssistedFactory<TAssistedFactory>(MapAssistedFactoryGenerator mapAssistedFactoryGenerator)
            where TAssistedFactory : class, IMapAssistedFactory
        {
            _dependencyInjector.RegisterMapAssistedFactory<TAssistedFactory>(mapAssistedFactoryGenerator);
            return this;
        }

        /// <summary>
        /// Register a map assisted factory.
        /// IMPORTANT: this method will deprecate soon. An annotated map assisted factory will be requested.
        /// </summary>
        /// <param name="mapAssistedFactoryType">Map assisted factory type.</param>
        /// <param name="mapAssistedFactoryGenerator">Map assisted factory generator.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterMapAssistedFactory(Type mapAssistedFactoryType, MapAssistedFactoryGenerator mapAssistedFactoryGenerator)
        {
            _dependencyInjector.RegisterMapAssistedFactory(mapAssistedFactoryType, mapAssistedFactoryGenerator);
            return this;
        }

        /// <summary>
        /// Register default implementations declared via <see cref="DefaultInterfaceImplementationAttribute"/>.
        /// </summary>
        /// <param name="assembly">Assembly containing the implementations.</param>
        /// <param name="nameSpaces">Namespaces inside <paramref name="assembly"/> that contain implementations.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterDefaultInterfaceImplementations(Assembly assembly, params string[] nameSpaces)
        {
            // Types from every namespace are gathered into one list before anything is registered.
            // Nothing removes duplicates, so a type collected twice is registered twice. With no
            // namespaces given, nothing is registered.
            var allTypes = new List<Type>();
            foreach (string nameSpace in nameSpaces)
            {
                allTypes.AddRange(UtilCommons.GetTypesInNamespace(assembly, nameSpace));
            }

            // Scan order: interface implementations, then lifetimes, assisted factories,
            // initializers, map providers with their key mappings, and map assisted factories with
            // their key mappings. An exception from any step stops the later steps, and
            // registrations already made stay in place.
            RegisterDefaultInterfaceImplementations(allTypes);
            // A type carrying both DefaultInterfaceImplementation and DefaultLifetimeScope makes
            // the first of these two steps throw.
            RegisterDefaultLifetimes(allTypes);

            RegisterDefaultAssistedFactoryImplementations(allTypes);
            RegisterDefaultAssistedInitializerImplementations(allTypes);

            RegisterDefaultMapProviderImplementations(allTypes);
            RegisterDefaultMapProviderKeyTypeMappingDefinitionImplementations(allTypes);

            RegisterDefaultMapAssistedFactoryImplementations(allTypes);
            RegisterDefaultMapAssistedFactoryKeyTypeMappingDefinitionImplementations(allTypes);

            return this;
        }

        private static void RegisterDefaultImplementations<TAttribute>(List<Type> allTypes, Predicate<Type> typeFilter, Action<Type> registerTypeAction) where TAttribute : Attribute
        {
            // IsDefined is called with inherit false, so during the scan only attributes declared
            // directly on a type count; a class is not picked up through an attribute on its base
            // class.
            var annotatedTypes = allTypes.FindAll(type => typeFilter(type) && type.IsDefined(typeof(TAttribute), false));
            foreach (Type type in annotatedTypes)
            {
                registerTypeAction(type);
            }
        }

        private void RegisterDefaultInterfaceImplementations(List<Type> allTypes)
        {
            RegisterDefaultImplementations<DefaultInterfaceImplementationAttribute>(allTypes, 
                t => !t.IsInterface && !t.IsAbstract && !t.IsEnum && !t.IsValueType, 
                RegisterDefaultInterfaceImplementation);
        }

        private void RegisterDefaultInterfaceImplementation(Type type)
        {
            var attr = UtilCommons.GetCustomAttribute<DefaultInterfaceImplementationAttribute>(type);
            Check.IsNotNull(attr);

            // Both attributes register the same type, so allowing both would register it twice
            // with possibly different lifetimes. They are rejected together here and in
            // RegisterDefaultLifetime.
            if (UtilCommons.GetCustomAttribute<DefaultLifetimeScopeAttribute>(type) != null)
            {
                throw new Exception(string.Format("Cannot define attributes {0} and {1} simultaneously.",
                                                    typeof(DefaultInterfaceImplementationAttribute),
                                                    typeof(DefaultLifetimeScopeAttribute)));
            }

            Type fromType = attr.Type;
            
            if (fromType == null)
            {
                /* 
                 * If the type is not specified in the attribute, attempt to obtain it from the interfaces implemented.
                 * Obviously the implemented type is the parent interface.
                 * In case of more than one interface implemented, throw an exception: it wouldn't be possible to specify a correct mapping automatically.
                 * The explicit mapping would have to be used.
                 */

                var possibleFromTypes = UtilCommons.GetInterfaces(type, false, false);
                // Zero interfaces gives nothing to map from, and two or more make the target
                // ambiguous. In either case the attribute must name the interface in its Type
                // property.
                if (possibleFromTypes.Count != 1)
                {
                    throw new ArgumentException(String.Format("Exactly one implemented interface is expected for type {0}.", type));
                }

                fromType = possibleFromTypes[0];
            }

            // Generic types require special handling - they must be registered as an open generic type.
            // A non-generic type keeps the closed interface it implements.
            var from = type.IsGenericType && fromType.IsGenericType ? fromType.GetGenericTypeDefinition() : fromType;
            var to = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
            // The lifetime comes from the attribute, so each annotated class can choose its own
            // scope.
            _dependencyInjector.RegisterType(from, to, attr.LifetimeScope);
        }

        /// <summary>
        /// Register an interface implementation registered via <see cref="DefaultInterfaceImplementationAttribute"/> attribute.
        /// </summary>
        /// <typeparam name="TInterfaceImplementation">Type of the interface implementation.</typeparam>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedInterfaceImplementation<TInterfaceImplementation>()
        {
            return RegisterAnnotatedInterfaceImplementation(typeof(TInterfaceImplementation));
        }

        /// <summary>
        /// Register an interface implementation registered via <see cref="DefaultInterfaceImplementationAttribute"/> attribute.
        /// </summary>
        /// <param name="interfaceImplementationType">Type of the interface implementation.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedInterfaceImplementation(Type interfaceImplementationType)
        {
            // This mirrors the filter used by the namespace scan, so explicit and scanned
            // registrations accept the same kinds of type.
            Check.IsTrue(!interfaceImplementationType.IsInterface &&
                !interfaceImplementationType.IsAbstract &&
                !interfaceImplementationType.IsEnum &&
                !interfaceImplementationType.IsValueType);

            RegisterDefaultInterfaceImplementation(interfaceImplementationType);

            return this;
        }

        private void RegisterDefaultLifetimes(List<Type> allTypes)
        {
            RegisterDefaultImplementations<DefaultLifetimeScopeAttribute>(allTypes,
                t => !t.IsInterface && !t.IsAbstract && !t.IsEnum && !t.IsValueType,
                RegisterDefaultLifetime);
        }

        private void RegisterDefaultLifetime(Type type)
        {
            var attr = UtilCommons.GetCustomAttribute<DefaultLifetimeScopeAttribute>(type);
            Check.IsNotNull(attr);

            if (UtilCommons.GetCustomAttribute<DefaultInterfaceImplementationAttribute>(type) != null)
            {
                throw new Exception(string.Format("Cannot define attributes {0} and {1} simultaneously.",
                                                    typeof(DefaultInterfaceImplementationAttribute),
                                                    typeof(DefaultLifetimeScopeAttribute)));
            }

            // This registers the concrete type under itself; no interface mapping is made.
            _dependencyInjector.RegisterType(type, attr.LifetimeScope);
        }

        /// <summary>
        /// Register a lifetime defined via <see cref="DefaultLifetimeScopeAttribute"/> attribute.
        /// </summary>
        /// <typeparam name="TTypeWithLifetime">Type to register.</typeparam>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedLifetime<TTypeWithLifetime>()
        {
            return RegisterAnnotatedLifetime(typeof(TTypeWithLifetime));
        }

        /// <summary>
        /// Register a lifetime defined via <see cref="DefaultLifetimeScopeAttribute"/> attribute.
        /// </summary>
        /// <param name="typeWithLifetime">Type to register.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedLifetime(Type typeWithLifetime)
        {
            // This is the same concrete-class filter the lifetime scan applies.
            Check.IsTrue(!typeWithLifetime.IsInterface &&
                !typeWithLifetime.IsAbstract &&
                !typeWithLifetime.IsEnum &&
                !typeWithLifetime.IsValueType);

            RegisterDefaultLifetime(typeWithLifetime);

            return this;
        }

        private void RegisterDefaultAssistedFactoryImplementations(List<Type> allTypes)
        {
            RegisterDefaultImplementations<DefaultAssistedFactoryImplementationAttribute>(allTypes,
                t => t.IsInterface, 
                RegisterDefaultAssistedFactoryImplementation);
        }

        private void RegisterDefaultAssistedFactoryImplementation(Type assistedFactoryType)
        {
            var attrs = UtilCommons.GetCustomAttributes<DefaultAssistedFactoryImplementationAttribute>(assistedFactoryType);

            var helpers = new List<DefaultAssistedFactoryImplementationHelper>();
            foreach (var attr in attrs)
            {
                var helper = new DefaultAssistedFactoryImplementationHelper(attr);
                helpers.Add(helper);
            }

            // The helpers are built before this check, so with zero attributes the loop has
            // nothing to do and the check is what fails.
            Check.IsTrue(attrs.Count > 0);

            var factoryBuilder = new AssistedFactoryBuilder();
            foreach (var helper in helpers)
            {
                // Every attribute adds one key-to-implementation entry to the same builder, so a
                // factory interface can carry several attributes.
                factoryBuilder.ImplementInternal(helper.BaseTypeKey, helper.ImplementationType);
            }

            var factoryProvider = factoryBuilder.Build(assistedFactoryType);
            // The scanned interface is registered as the factory type, matching the type passed to
            // Build.
            _dependencyInjector.RegisterAssistedInjectionFactory(assistedFactoryType, factoryProvider);
        }

        /// <summary>
        /// Register an assisted factory defined via <see cref="DefaultAssistedFactoryImplementationAttribute"/> attribute.
        /// </summary>
        /// <typeparam name="TAssistedFactory">Type of the assisted factory to implement.</typeparam>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedAssistedFactory<TAssistedFactory>()
            where TAssistedFactory : IAssistedInjectionFactory
        {
            return RegisterAnnotatedAssistedFactory(typeof(TAssistedFactory));
        }

        /// <summary>
        /// Register an assisted factory defined via <see cref="DefaultAssistedFactoryImplementationAttribute"/> attribute.
        /// </summary>
        /// <param name="assistedFactoryType">Type of the assisted factory to implement.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedAssistedFactory(Type assistedFactoryType)
        {
            // Only interfaces implementing IAssistedInjectionFactory are accepted, matching the
            // scan filter for this attribute.
            Check.IsAssignableTo<IAssistedInjectionFactory>(assistedFactoryType);
            Check.IsTrue(assistedFactoryType.IsInterface);

            RegisterDefaultAssistedFactoryImplementation(assistedFactoryType);

            return this;
        }

        private void RegisterDefaultAssistedInitializerImplementations(List<Type> allTypes)
        {
            RegisterDefaultImplementations<DefaultAssistedInitializerImplementationAttribute>(allTypes,
                t => t.IsInterface,
                RegisterDefaultAssistedInitializerImplementation);
        }

        private void RegisterDefaultAssistedInitializerImplementation(Type assistedInitializerType)
        {
            var attrs = UtilCommons.GetCustomAttributes<DefaultAssistedInitializerImplementationAttribute>(assistedInitializerType);

            var helpers = new List<DefaultAssistedInitializerImplementationAttributeHelper>();
            foreach (var attr in attrs)
            {
                var helper = new DefaultAssistedInitializerImplementationAttributeHelper(attr);
                helpers.Add(helper);
            }

            // With no attributes the helper loop has nothing to do, and this check rejects the
            // interface.
            Check.IsTrue(attrs.Count > 0);

            var initializerBuilder = new AssistedInitializerBuilder();
            foreach (var helper in helpers)
            {
                // Each attribute contributes one source-key-to-target entry to the same
                // initializer.
                initializerBuilder.ImplementInternal(helper.SourceTypeKey, helper.TargetType);
            }

            var initializerProvider = initializerBuilder.Build(assistedInitializerType);
            _dependencyInjector.RegisterAssistedInjectionInitializer(assistedInitializerType, initializerProvider); 
        }

        /// <summary>
        /// Register an assisted initializer defined via <see cref="DefaultAssistedInitializerImplementationAttribute"/> attribute.
        /// </summary>
        /// <typeparam name="TAssistedInitializer">Type of the assisted initializer to implement.</typeparam>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedAssistedInitializer<TAssistedInitializer>()
            where TAssistedInitializer : IAssistedInjectionInitializer
        {
            return RegisterAnnotatedAssistedInitializer(typeof(TAssistedInitializer));
        }

        /// <summary>
        /// Register an assisted initializer defined via <see cref="DefaultAssistedInitializerImplementationAttribute"/> attribute.
        /// </summary>
        /// <param name="assistedInitializerType">Type of the assisted initializer to implement.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedAssistedInitializer(Type assistedInitializerType)
        {
            // Only interfaces implementing IAssistedInjectionInitializer are accepted, matching
            // the scan filter.
            Check.IsAssignableTo<IAssistedInjectionInitializer>(assistedInitializerType);
            Check.IsTrue(assistedInitializerType.IsInterface);

            RegisterDefaultAssistedInitializerImplementation(assistedInitializerType);

            return this;
        }

        private void RegisterDefaultMapProviderImplementations(List<Type> allTypes)
        {
            RegisterDefaultImplementations<DefaultMapProviderDefinitionAttribute>(allTypes,
                t => t.IsInterface,
                RegisterDefaultMapProviderImplementation);
        }

        // ReSharper disable once FunctionComplexityOverflow
        private void RegisterDefaultMapProviderImplementation(Type type)
        {
            var attrs = UtilCommons.GetCustomAttributes<DefaultMapProviderDefinitionAttribute>(type);
            // Exactly one definition attribute is allowed. Zero or several fail the check, because
            // a single key type, base type and mapping pair is required.
            Check.IsTrue(attrs.Count == 1);
            var attr = attrs[0];

            // required validations
            InjectionAttributesHelper.ValidateTypes(attr, type);

            // Activator.CreateInstance needs a public parameterless constructor on the
            // KeyTypeMapping class. The cast throws when the created object is not an
            // IKeyTypeMapping.
            IKeyTypeMapping keyTypeMappingInstance = (IKeyTypeMapping)Activator.CreateInstance(attr.KeyTypeMapping);

            // This expression is only used to name GetKeyTypeMapping in a form MakeGenericDelegate
            // can take. It is written against the <object, object> closing with a null argument
            // and is not invoked as written; the delegate built on the next statement is the one
            // that runs.
            Expression<Action> getKeyTypeMappingExpression = 
                Expression.Lambda<Action>(
                    Expression.Call(
                        null,
                        typeof(InjectionBinder).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Single(m => m.Name == "GetKeyTypeMapping" && m.IsGenericMethodDefinition && m.IsStatic && m.GetGenericArguments().Length == 2 && m.GetParameters().Length == 1 && m.ReturnType == typeof(Dictionary<object, Type>) && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(IKeyTypeMapping) }))
                            .MakeGenericMethod(typeof(object), typeof(object)),
                        Expression.Constant(null, typeof(IKeyTypeMapping))));
                        
            // The type arguments are passed as KeyType then BaseType, which match TKey and TObject
            // of GetKeyTypeMapping in that order. Swapping them makes the cast inside
            // GetKeyTypeMapping fail at registration time.
            var getKeyTypeMappingMethod = UtilCommons.MakeGenericDelegate<GetKeyTypeMappingDelegate>(getKeyTypeMappingExpression, new[] { attr.KeyType, attr.BaseType }, null);
            // The mapping instance is passed in as the untyped IKeyTypeMapping; GetKeyTypeMapping
            // casts it back to the closed generic interface.
            Dictionary<object, Type> bindings = getKeyTypeMappingMethod(keyTypeMappingInstance);

            var generator =
                new MapProviderBuilder(attr.KeyType, attr.BaseType)
                    .AddBindings(bindings)
                    .Build(type);
                         
            // The scanned interface is both the type that is built and the key it is registered
            // under.
            _dependencyInjector.RegisterMapProvider(type, generator);
        }

        /// <summary>
        /// Register a map provider defined via <see cref="DefaultMapProviderDefinitionAttribute"/> attribute.
        /// </summary>
        /// <typeparam name="TMapProvider">Type of the map provider to implement.</typeparam>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedMapProvider<TMapProvider>()
           where TMapProvider : IMapProvider
        {
            return RegisterAnnotatedMapProvider(typeof(TMapProvider));
        }

        /// <summary>
        /// Register a map provider defined via <see cref="DefaultMapProviderDefinitionAttribute"/> attribute.
        /// </summary>
        /// <param name="mapProviderType">Type of the map provider to implement.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedMapProvider(Type mapProviderType)
        {
            // Only interfaces implementing IMapProvider are accepted, matching the scan filter.
            Check.IsAssignableTo<IMapProvider>(mapProviderType);
            Check.IsTrue(mapProviderType.IsInterface);

            RegisterDefaultMapProviderImplementation(mapProviderType);

            return this;
        }

        private void RegisterDefaultMapProviderKeyTypeMappingDefinitionImplementations(List<Type> allTypes)
        {
            RegisterDefaultImplementations<DefaultMapProviderKeyTypeMappingDefinitionAttribute>(allTypes,
                t => t.IsClass && !t.IsAbstract,
                RegisterDefaultMapProviderKeyTypeMappingImplementation);
        }

        private void RegisterDefaultMapProviderKeyTypeMappingImplementation(Type type)
        {
            var attrs = UtilCommons.GetCustomAttributes<DefaultMapProviderKeyTypeMappingDefinitionAttribute>(type);
            // Exactly one definition attribute is required on the mapping class.
            Check.IsTrue(attrs.Count == 1);
            var attr = attrs[0];

            // required validations
            InjectionAttributesHelper.ValidateTypes(attr, type);

            // Here the scanned class itself is the mapping, so it is instantiated directly. It
            // therefore needs a parameterless constructor, in addition to the class and
            // non-abstract filter used by the scan.
            IKeyTypeMapping keyTypeMappingInstance = (IKeyTypeMapping)Activator.CreateInstance(type);

            // This builds the same reflection template as the interface-level map provider path.
            // Any change to the GetKeyTypeMapping lookup has to be repeated in all four places.
            Expression<Action> getKeyTypeMappingExpression =
                Expression.Lambda<Action>(
                    Expression.Call(
                        null,
                        typeof(InjectionBinder).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Single(m => m.Name == "GetKeyTypeMapping" && m.IsGenericMethodDefinition && m.IsStatic && m.GetGenericArguments().Length == 2 && m.GetParameters().Length == 1 && m.ReturnType == typeof(Dictionary<object, Type>) && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(IKeyTypeMapping) }))
                            .MakeGenericMethod(typeof(object), typeof(object)),
                        Expression.Constant(null, typeof(IKeyTypeMapping))));

            var getKeyTypeMappingMethod = UtilCommons.MakeGenericDelegate<GetKeyTypeMappingDelegate>(getKeyTypeMappingExpression, new[] { attr.KeyType, attr.BaseType }, null);
            Dictionary<object, Type> bindings = getKeyTypeMappingMethod(keyTypeMappingInstance);

            var generator =
                new MapProviderBuilder(attr.KeyType, attr.BaseType)
                    .AddBindings(bindings)
                    .Build(attr.MapProviderType);

            // The registration key is the map provider type named in the attribute, not the
            // scanned class. The interface-level path registers providers under the scanned
            // interface, so both paths can target the same provider type.
            _dependencyInjector.RegisterMapProvider(attr.MapProviderType, generator);
        }

        /// <summary>
        /// Register a map provider key type mapping definition defined via <see cref="DefaultMapProviderKeyTypeMappingDefinitionAttribute"/> attribute.
        /// </summary>
        /// <typeparam name="TMapProviderKeyTypeMapping">Type of the map provider key type mapping definition.</typeparam>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedMapProviderKeyTypeMapping<TMapProviderKeyTypeMapping>()
            where TMapProviderKeyTypeMapping : IKeyTypeMapping
        {
            return RegisterAnnotatedMapProviderKeyTypeMapping(typeof(TMapProviderKeyTypeMapping));
        }

        /// <summary>
        /// Register a map provider key type mapping defined via <see cref="DefaultMapProviderKeyTypeMappingDefinitionAttribute"/> attribute.
        /// </summary>
        /// <param name="mapProviderKeyTypeMappingType">Type of the map provider key type mapping definition.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedMapProviderKeyTypeMapping(Type mapProviderKeyTypeMappingType)
        {
            // This must be a concrete IKeyTypeMapping class, because it is instantiated during
            // registration.
            Check.IsAssignableTo<IKeyTypeMapping>(mapProviderKeyTypeMappingType);
            Check.IsTrue(mapProviderKeyTypeMappingType.IsClass && !mapProviderKeyTypeMappingType.IsAbstract);

            RegisterDefaultMapProviderKeyTypeMappingImplementation(mapProviderKeyTypeMappingType);

            return this;
        }

        private delegate Dictionary<object, Type> GetKeyTypeMappingDelegate(IKeyTypeMapping keyTypeMapping);

        /// <summary>
        /// This is found by reflection through its name, arity, parameter list and return type.
        /// Renaming it, changing its signature, or adding a second static generic overload with the
        /// same shape makes the Single call in the map registration methods throw at runtime rather
        /// than fail to compile.
        /// </summary>
        private static Dictionary<object, Type> GetKeyTypeMapping<TKey, TObject>(IKeyTypeMapping keyTypeMapping)
        {
            // This throws InvalidCastException when the mapping class does not implement
            // IKeyTypeMapping for exactly the key and base types declared on the attribute. For
            // example, a class implementing IKeyTypeMapping<string, IShape> fails if the attribute
            // declares KeyType int.
            var typedKeyTypeMapping = (IKeyTypeMapping<TKey, TObject>)keyTypeMapping;
            // The untyped dictionary is returned so one delegate type, GetKeyTypeMappingDelegate,
            // can serve every key and base type pair.
            return typedKeyTypeMapping.GetKeyTypeMapping().MappingsInternal;
        }

        private void RegisterDefaultMapAssistedFactoryImplementations(List<Type> allTypes)
        {
            RegisterDefaultImplementations<DefaultMapAssistedFactoryDefinitionAttribute>(allTypes,
                t => t.IsInterface,
                RegisterDefaultMapAssistedFactoryImplementation);
        }

        private void RegisterDefaultMapAssistedFactoryImplementation(Type type)
        {
            var attrs = UtilCommons.GetCustomAttributes<DefaultMapAssistedFactoryDefinitionAttribute>(type);
            // Exactly one definition attribute is required on the interface.
            Check.IsTrue(attrs.Count == 1);
            var attr = attrs[0];

            // required validations
            InjectionAttributesHelper.ValidateTypes(attr, type);

            IKeyTypeMapping keyTypeMappingInstance = (IKeyTypeMapping)Activator.CreateInstance(attr.KeyTypeMapping);

            // Single throws when no method or more than one method matches the filter, so the
            // lookup and GetKeyTypeMapping must be kept in step.
            Expression<Action> getKeyTypeMappingExpression =
                Expression.Lambda<Action>(
                    Expression.Call(
                        null,
                        typeof(InjectionBinder).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Single(m => m.Name == "GetKeyTypeMapping" && m.IsGenericMethodDefinition && m.IsStatic && m.GetGenericArguments().Length == 2 && m.GetParameters().Length == 1 && m.ReturnType == typeof(Dictionary<object, Type>) && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(IKeyTypeMapping) }))
                            .MakeGenericMethod(typeof(object), typeof(object)),
                        Expression.Constant(null, typeof(IKeyTypeMapping))));

            var getKeyTypeMappingMethod = UtilCommons.MakeGenericDelegate<GetKeyTypeMappingDelegate>(getKeyTypeMappingExpression, new[] { attr.KeyType, attr.BaseType }, null);
            Dictionary<object, Type> bindings = getKeyTypeMappingMethod(keyTypeMappingInstance);
            
            // Unlike the map provider builder, this one also needs the concrete assisted factory
            // type declared on the attribute.
            var generator =
                new MapAssistedFactoryBuilder(attr.KeyType, attr.BaseType, attr.ConcreteAssistedFactoryType)
                    .AddBindings(bindings)
                    .Build(type);

            // The scanned interface is both the type that is built and the key it is registered
            // under.
            _dependencyInjector.RegisterMapAssistedFactory(type, generator);
        }

        /// <summary>
        /// Register a map assisted factory defined via <see cref="DefaultMapAssistedFactoryDefinitionAttribute"/> attribute.
        /// </summary>
        /// <typeparam name="TMapAssistedFactory">Type of the map assisted factory to implement.</typeparam>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedMapAssistedFactory<TMapAssistedFactory>()
            where TMapAssistedFactory : IMapAssistedFactory
        {
            return RegisterAnnotatedMapAssistedFactory(typeof(TMapAssistedFactory));
        }

        /// <summary>
        /// Register a map assisted factory defined via <see cref="DefaultMapAssistedFactoryDefinitionAttribute"/> attribute.
        /// </summary>
        /// <param name="mapAssistedFactoryType">Type of the map assisted factory to implement.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedMapAssistedFactory(Type mapAssistedFactoryType)
        {
            // Only interfaces implementing IMapAssistedFactory are accepted.
            Check.IsAssignableTo<IMapAssistedFactory>(mapAssistedFactoryType);
            Check.IsTrue(mapAssistedFactoryType.IsInterface);

            RegisterDefaultMapAssistedFactoryImplementation(mapAssistedFactoryType);

            return this;
        }

        private void RegisterDefaultMapAssistedFactoryKeyTypeMappingDefinitionImplementations(List<Type> allTypes)
        {
            RegisterDefaultImplementations<DefaultMapAssistedFactoryKeyTypeMappingDefinitionAttribute>(allTypes,
                t => t.IsClass && !t.IsAbstract,
                RegisterDefaultMapAssistedFactoryKeyTypeMappingImplementation);
        }

        private void RegisterDefaultMapAssistedFactoryKeyTypeMappingImplementation(Type type)
        {
            var attrs = UtilCommons.GetCustomAttributes<DefaultMapAssistedFactoryKeyTypeMappingDefinitionAttribute>(type);
            // Exactly one definition attribute is required on the mapping class.
            Check.IsTrue(attrs.Count == 1);
            var attr = attrs[0];

            // required validations
            InjectionAttributesHelper.ValidateTypes(attr, type);

            // The scanned class is both the attribute carrier and the key type mapping, so it must
            // have a parameterless constructor.
            IKeyTypeMapping keyTypeMappingInstance = (IKeyTypeMapping)Activator.CreateInstance(type);

            // This is the same template as the other three map registration paths; the lookup
            // criteria must stay identical.
            Expression<Action> getKeyTypeMappingExpression =
                Expression.Lambda<Action>(
                    Expression.Call(
                        null,
                        typeof(InjectionBinder).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Single(m => m.Name == "GetKeyTypeMapping" && m.IsGenericMethodDefinition && m.IsStatic && m.GetGenericArguments().Length == 2 && m.GetParameters().Length == 1 && m.ReturnType == typeof(Dictionary<object, Type>) && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(IKeyTypeMapping) }))
                            .MakeGenericMethod(typeof(object), typeof(object)),
                        Expression.Constant(null, typeof(IKeyTypeMapping))));

            var getKeyTypeMappingMethod = UtilCommons.MakeGenericDelegate<GetKeyTypeMappingDelegate>(getKeyTypeMappingExpression, new[] { attr.KeyType, attr.BaseType }, null);
            Dictionary<object, Type> bindings = getKeyTypeMappingMethod(keyTypeMappingInstance);

            var generator =
                new MapAssistedFactoryBuilder(attr.KeyType, attr.BaseType, attr.ConcreteAssistedFactoryType)
                    .AddBindings(bindings)
                    .Build(attr.MapAssistedFactoryType);

            // The registration key is the factory type named in the attribute, not the mapping
            // class that carries it.
            _dependencyInjector.RegisterMapAssistedFactory(attr.MapAssistedFactoryType, generator);
        }

        /// <summary>
        /// Register a map assisted factory key type mapping definition defined via <see cref="DefaultMapAssistedFactoryKeyTypeMappingDefinitionAttribute"/> attribute.
        /// </summary>
        /// <typeparam name="TMapAssistedFactoryKeyTypeMapping">Type of the map assisted factory key type mapping definition.</typeparam>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedMapAssistedFactoryKeyTypeMapping<TMapAssistedFactoryKeyTypeMapping>()
            where TMapAssistedFactoryKeyTypeMapping : IKeyTypeMapping
        {
            return RegisterAnnotatedMapAssistedFactoryKeyTypeMapping(typeof(TMapAssistedFactoryKeyTypeMapping));
        }

        /// <summary>
        /// Register a map assisted factory key type mapping defined via <see cref="DefaultMapAssistedFactoryKeyTypeMappingDefinitionAttribute"/> attribute.
        /// </summary>
        /// <param name="mapAssistedFactoryKeyTypeMappingType">Type of the map assisted factory key type mapping definition.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterAnnotatedMapAssistedFactoryKeyTypeMapping(Type mapAssistedFactoryKeyTypeMappingType)
        {
            // This must be a concrete IKeyTypeMapping class, because it is instantiated during
            // registration.
            Check.IsAssignableTo<IKeyTypeMapping>(mapAssistedFactoryKeyTypeMappingType);
            Check.IsTrue(mapAssistedFactoryKeyTypeMappingType.IsClass && !mapAssistedFactoryKeyTypeMappingType.IsAbstract);

            RegisterDefaultMapAssistedFactoryKeyTypeMappingImplementation(mapAssistedFactoryKeyTypeMappingType);

            return this;
        }

        /// <summary>
        /// Register submodules for this module. Run the bindings problem.
        /// </summary>
        /// <param name="subModules">Submodules to register.</param>
        /// <returns>Binder (this method applies the Fluet API spirit).</returns>
        public IBinder RegisterSubModule(params ISubModule[] subModules)
        {
            foreach (var submodule in subModules)
            {
                // Dictionary.Add throws on a duplicate key, so each submodule type can be
                // registered at most once across modules and submodules. The entry is added before
                // Configure, so a submodule that registers its own type again inside Configure
                // fails.
                _registeredModules.Add(submodule.GetType(), null);
                // Configure receives this binder, so registrations made by submodules land in the
                // same injector as those of the parent module.
                submodule.Configure(this);
            }

            return this;
        }

        /// <summary>
        /// Register module and run the bindings problem.
        /// </summary>
        internal void RegisterModule(params IModule[] modules)
        {
            foreach (var module in modules)
            {
                // Modules and submodules share one dictionary, so a type registered both ways
                // throws ArgumentException on the second Add. Only the keys are stored; the values
                // are null.
                _registeredModules.Add(module.GetType(), null);
                // The type is recorded before Configure runs, so a module that throws during
                // Configure stays recorded and cannot be registered again.
                module.Configure(this);
            }
        }
        #endregion
    }
}
