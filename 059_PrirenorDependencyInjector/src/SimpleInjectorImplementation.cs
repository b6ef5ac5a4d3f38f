using Prirenor.Injection.Registration;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.Reflection;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Injection.MapKeys;
using Castle.DynamicProxy;

namespace Prirenor.DependencyInjector
{
    /// <summary>
    /// Dependency Injection in Prirenor v11 is implemented by wrapping the Simple Injector library (https://simpleinjector.org).
    /// A mapping type (ex, SimpleInjectorImplementation) must be implemented with the main goal of
    /// encapsulate all logic related with the engine and expose all Prirenor logic necessary to register types,
    /// register instances, resolve registered instances, etc.
    /// </summary>
    public class SimpleInjectorImplementation : InjectorBase, IDependencyInjector, IBinder, IDisposable
    {
        /// <summary>
        /// The instance of Simple Injector.
        /// </summary>
        Container _injector;

        // Every scope other than Transient becomes Singleton (RegisterType below), so singletons that hold
        // transients are the design here: the container must not refuse them as lifestyle mismatches.
        // Default implementations may have internal constructors (OnlyConstructorBehavior). Modules bind the same
        // interfaces on purpose (001's module and the catalog modules, for one): the last registration wins.
        public SimpleInjectorImplementation() : this(new Container { Options = { SuppressLifestyleMismatchVerification = true, AllowOverridingRegistrations = true, ConstructorResolutionBehavior = new OnlyConstructorBehavior() } })
        {
        }

        /// <summary>
        /// The container is owned by this object and disposed with it.
        /// </summary>
        SimpleInjectorImplementation(Container container)
        {
            this._injector = container;
            // The key-type factories built on FactoryBase take the injector itself, as 097's Unity
            // container gives it.
            this._injector.RegisterSingleton<IDependencyInjector>(this);
        }

        /// <inheritdoc />
        public void RegisterDefaultInterfaceImplementations(Assembly assembly, params string[] nameSpaces)
        {
            // Types are gathered first, so a namespace given twice or nested in another yields
            // duplicates; the later registration replaces the earlier one.
            var types = new List<Type>();
            foreach (var nameSpace in nameSpaces)
            {
                types.AddRange(ReflectionUtil.GetTypesInNamespace(assembly, nameSpace));
            }

            foreach (var type in types)
            {
                RegisterDefaultInterfaceImplementation(type);
                RegisterDefaultScope(type);
                RegisterDefaultMapProvider(type);
            }
        }

        /// <summary>
        /// Proxy types are generated once per map provider interface and shared by every container.
        /// </summary>
        static readonly ProxyGenerator MapProviderProxyGenerator = new ProxyGenerator();

        /// <summary>
        /// If <paramref name="type"/> is decorated by means of the <see cref="DefaultMapProviderKeyTypeMappingDefinitionAttribute"/>,
        /// its key-type mapping is read once and <see cref="DefaultMapProviderKeyTypeMappingDefinitionAttribute.MapProviderType"/>
        /// is registered as a singleton (as factories are) that resolves the mapped types from this injector.
        /// </summary>
        void RegisterDefaultMapProvider(Type type)
        {
            var attr = ReflectionUtil.GetCustomAttribute<DefaultMapProviderKeyTypeMappingDefinitionAttribute>(type);

            if (attr == null)
            {
                return;
            }

            // The mapping class needs a parameterless constructor; its map is typed by the attribute's KeyType and BaseType.
            var keyTypeMapping = typeof(IKeyTypeMapping<,>).MakeGenericType(attr.KeyType, attr.BaseType);
            var map = keyTypeMapping.GetMethod("GetKeyTypeMapping").Invoke(Activator.CreateInstance(type), null);
            var provider = Activator.CreateInstance(typeof(DefaultMapObjectProvider<,>).MakeGenericType(attr.KeyType, attr.BaseType), map, this);
            _injector.RegisterSingleton(attr.MapProviderType, MapProviderProxyGenerator.CreateInterfaceProxyWithoutTarget(attr.MapProviderType, new MapProviderInterceptor(provider)));
        }

        /// <summary>
        /// If <paramref name="type"/> is decorated by means of the <see cref="DefaultInterfaceImplementationAttribute"/>,
        /// this method will register <paramref name="type"/> as the default implementation of the interface declared
        /// in <see cref="DefaultInterfaceImplementationAttribute.Type"/> or of the only interface implemented by <paramref name="type"/>.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> to verify.</param>
        void RegisterDefaultInterfaceImplementation(Type type)
        {
            var defaultInterfaceImplementation = ReflectionUtil.GetCustomAttribute<DefaultInterfaceImplementationAttribute>(type);

            if (defaultInterfaceImplementation == null)
            {
                return;
            }

            // The two attributes are mutually exclusive; the check sits in both registration paths
            // so the order of the calls below does not matter.
            if (ReflectionUtil.GetCustomAttribute<DefaultLifetimeScopeAttribute>(type) != null)
            {
                throw new Exception($"Cannot define attributes {typeof(DefaultInterfaceImplementationAttribute)} and {typeof(DefaultLifetimeScopeAttribute)} simultaneously.");
            }

            var interfaceType = defaultInterfaceImplementation.Type;

            if (interfaceType == null)
            {
                // Only interfaces declared directly on this type count, not those from the base
                // class or inherited by other interfaces; for example a class implementing IFoo,
                // where IFoo extends IBar, yields just IFoo.
                var implementedInterfaces = ReflectionUtil.GetInterfaces(type, false, false);
                
                if (implementedInterfaces.Count != 1)
                {
                    throw new ArgumentException($"Exactly one implemented interface is expected for type {type}.");
                }

                interfaceType = implementedInterfaces[0];
            }

            // Open generic definitions are used so that one registration covers every closed form,
            // such as IRepo<> mapped to Repo<>.
            var @interface = type.IsGenericType && interfaceType.IsGenericType ? interfaceType.GetGenericTypeDefinition() : interfaceType;
            var implementation = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
            
            //Is type implementing some IFactory?
            if (type.BaseType.IsGenericType)
            {
                // Factories are built eagerly with this injector as their constructor argument and
                // shared as a singleton, ignoring the attribute's lifetime scope.
                if (type.BaseType.GetGenericTypeDefinition() == typeof(FactoryBase<,>))
                {
                    var factoryInstance = Activator.CreateInstance(type, this);
                    _injector.RegisterSingleton(@interface, factoryInstance);
                    return;
                }
                RegisterType(@interface, implementation, defaultInterfaceImplementation.LifetimeScope);
            }
            else
            {
                RegisterType(@interface, implementation, defaultInterfaceImplementation.LifetimeScope);
            }
        }

        /// <summary>
        /// If <paramref name="type"/> is decorated by means of the <see cref="DefaultLifetimeScopeAttribute"/>,
        /// this method will register <paramref name="type"/> with the lifestyle specified at <see cref="DefaultLifetimeScopeAttribute"/>
        /// </summary>
        void RegisterDefaultScope(Type type)
        {
            var registerDefaultScope =
                ReflectionUtil.GetCustomAttribute<DefaultLifetimeScopeAttribute>(type);

            if (registerDefaultScope == null)
            {
                return;
            }

            if (ReflectionUtil.GetCustomAttribute<DefaultInterfaceImplementationAttribute>(type) != null)
            {
                throw new Exception($"Cannot define attributes {typeof(DefaultInterfaceImplementationAttribute)} and {typeof(DefaultLifetimeScopeAttribute)} simultaneously.");
            }

            RegisterType(type, type, registerDefaultScope.LifetimeScope);
        }

        #region IBinder

        public override void RegisterType(Type t) => _injector.Register(t);

        public override void RegisterType(Type from, Type to) => _injector.Register(from, to, Lifestyle.Transient);
        
        public override void RegisterType(Type from, Type to, LifetimeScopeType lifetimeScopeType)
        {
            // Every scope other than Transient is mapped to Singleton.
            var scope = Lifestyle.Singleton;
            if (lifetimeScopeType == LifetimeScopeType.Transient)
            {
                scope = Lifestyle.Transient;
            }

            _injector.Register(from, to, scope);
        }

        public override void RegisterInstance(Type t, object instance) => _injector.RegisterSingleton(t, instance);
        #endregion

        #region Factories
        public void RegisterFactory<TFrom, TTo>() where TTo : TFrom
        {
            // The factory type needs a constructor taking this injector; it is created once at
            // registration.
            var instance = (TFrom)Activator.CreateInstance(typeof(TTo), this);
            _injector.RegisterSingleton(typeof(TFrom), instance);
        }

        #endregion

        public void Verify() => _injector.Verify();

        #region IServiceLocator
        /// <inheritdoc />
        public override object Resolve(Type t) => _injector.GetInstance(t);

        /// <inheritdoc />
        public override object Resolve(Type t, params Func<object, object>[] assistedFields)
        {
            var instance = _injector.GetInstance(t);

            foreach (Func<object, object> field in assistedFields)
            {
                // The property name is taken from the lambda's parameter name, so for x => value
                // the property "x" is set, and the result of invoking it with null becomes the
                // value.
                var assistedProperty = field.Method.GetParameters()[0].Name;
                var assistedObject = field.Invoke(null);
                // A misnamed parameter makes GetProperty return null and fails with a
                // NullReferenceException.
                t.GetProperty(assistedProperty).SetValue(instance, assistedObject);
            }

            return instance;
        }
        #endregion

        public void Dispose()
        {
            _injector.Dispose();
            // After disposal any further call fails with a NullReferenceException instead of
            // reaching a disposed container.
            _injector = null;
        }
    }
}
