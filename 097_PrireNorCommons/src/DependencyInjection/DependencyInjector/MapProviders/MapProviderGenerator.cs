using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using PrireNor.Commons.Collections;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;
using Castle.DynamicProxy;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders
{
    /// <summary>
    /// Generator of <see cref="IMapProvider"/> implementations.
    /// </summary>
    public class MapProviderGenerator
    {
        /// <summary>
        /// This signature must match CreateDefaultMapProviderGenericAux so that a delegate can be
        /// bound to its closed form.
        /// </summary>
        private delegate IDefaultMapProvider CreateDefaultMapProviderDelegate(IDependencyInjector dependencyInjector, Prirenor.Injection.MapFactory.IKeyTypeMap mappings);

        private Type _mapProviderInterface;
        private Type _keyType;
        private Type _baseType;
        private Prirenor.Injection.MapFactory.IKeyTypeMap _keyTypeMapping;

        internal MapProviderGenerator(Type mapProviderInterface,
            Type keyType,
            Type baseType,
            Prirenor.Injection.MapFactory.IKeyTypeMap keyTypeMapping)
        {
            _mapProviderInterface = mapProviderInterface;
            _keyType = keyType;
            _baseType = baseType;
            _keyTypeMapping = keyTypeMapping;
        }

        /// <summary>
        /// Builds an implemetation of a given <see cref="IMapProvider"/> using the internally stored key type mapping.
        /// </summary>
        /// <returns>A concrete instance of the given <see cref="IMapProvider"/> capable of returning objects for a given key using a given <see cref="IDependencyInjector"/>.</returns>
        /// <exception cref="ArgumentNullException">If <see cref="dependencyInjector"/> is <see langword="null"/>.</exception>
        internal object BuildProvider(IDependencyInjector dependencyInjector)
        {
            Check.IsNotNull(dependencyInjector);

            var interceptors = GetAssistedMethodInterceptors(dependencyInjector);

            // Each call uses a fresh generator, so generated proxy types are not shared between
            // calls.
            var generator = new ProxyGenerator(new PersistentProxyBuilder());
            // The selector sends each call only to the interceptor built for that method. Without
            // it, every call would reach the whole list, and the first interceptor, which never
            // proceeds, would answer every method.
            var options = new ProxyGenerationOptions
            {
                Selector = new InterfaceMethodSelector()
            };

            // There is no target object behind the proxy, so every interface method must be
            // answered by an interceptor.
            object result = generator.CreateInterfaceProxyWithoutTarget(_mapProviderInterface, options, interceptors.ToArray());

            Check.IsInstanceOf(_mapProviderInterface, result);

            return result;
        }

        /// <summary>
        /// Creates the method interceptors for each method of the <see cref="_mapProviderInterface"/> using the <see cref="dependencyInjector"/>
        /// </summary>
        /// <param name="dependencyInjector">The dependency injector used to create the <see cref="IMapProvider"/></param>
        /// <returns>A list of method interceptors, one for each method of the <see cref="_mapProviderInterface"/></returns>
        private List<IInterceptor> GetAssistedMethodInterceptors(IDependencyInjector dependencyInjector)
        {

            // One default provider is created per proxy and shared by all of its interceptors.
            IDefaultMapProvider defaultMapProvider = CreateDefaultMapProvider(dependencyInjector);

            var result = new CList<IInterceptor>();            

            // Methods inherited from base interfaces are included, so they are intercepted as
            // well.
            var interfaceMethods = _mapProviderInterface.GetAllInterfaceInheritedMethods();

            foreach (MethodInfo factoryMethod in interfaceMethods)
            {
                // This throws if a method has no matching public method on the default provider,
                // so a mismatch fails when the proxy is built rather than when it is called.
                var intereceptor = GetMehodInterceptor(factoryMethod, defaultMapProvider);
                result.Add(intereceptor);
            }

            return result;
        }

        private IDefaultMapProvider CreateDefaultMapProvider(IDependencyInjector dependencyInjector) 
        {
            // Single throws if zero or several methods match, so renaming or overloading
            // CreateDefaultMapProviderGenericAux breaks this lookup. Closing over object, object
            // only serves to build the expression. The runtime type arguments are supplied below.
            Expression<Action> expression = Expression.Lambda<Action>(
                            Expression.Call(
                                null,
                                typeof(MapProviderGenerator).GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                .Single(m =>
                                    m.Name == "CreateDefaultMapProviderGenericAux" &&
                                    m.IsGenericMethodDefinition &&
                                    m.IsStatic &&
                                    m.GetGenericArguments().Length == 2 &&
                                    m.GetParameters().Length == 2 &&
                                    m.ReturnType == typeof(IDefaultMapProvider) &&
                                    m.GetParameters().Select(p1 => p1.ParameterType).SequenceEqual(new[] { typeof(IDependencyInjector), typeof(Prirenor.Injection.MapFactory.IKeyTypeMap) }))
                                   .MakeGenericMethod(typeof(object), typeof(object)),
                                    Expression.Constant(null, typeof(IDependencyInjector)),
                                    Expression.Constant(null, typeof(Prirenor.Injection.MapFactory.IKeyTypeMap))));

            // _keyType and _baseType are given for the two generic arguments of the method found
            // above.
            var createMapProvider = expression.MakeGenericDelegate<CreateDefaultMapProviderDelegate>(new[] {_keyType, _baseType});

            IDefaultMapProvider defaultMapProvider = createMapProvider(dependencyInjector, _keyTypeMapping);
            return defaultMapProvider;
        }

        private static IDefaultMapProvider CreateDefaultMapProviderGenericAux<TKey, TObject>(IDependencyInjector dependencyInjector, Prirenor.Injection.MapFactory.IKeyTypeMap mappings) where TObject:class
        {
            // The cast throws InvalidCastException unless the mapping is a KeyTypeMap with exactly
            // these type arguments. The builder creates both from the same TKey and TObject.
            var keyTypeMapping = (Prirenor.Injection.MapFactory.KeyTypeMap<TKey, TObject>)mappings;
            var defaultMapProvider = new DefaultMapProvider<TKey, TObject>(dependencyInjector, keyTypeMapping);
            return defaultMapProvider;
        }

        private static InterfaceMethodInterceptor GetMehodInterceptor(MethodInfo mapProviderInterfaceMethod, IDefaultMapProvider defaultMapProvider)
        {
            // Matching is done against the provider's runtime type, not against
            // IDefaultMapProvider.
            MethodInfo concreteMethod = GetConcreteMethod(mapProviderInterfaceMethod, defaultMapProvider.GetType());

            var factoryMethodInterceptor = new InterfaceMethodInterceptor(mapProviderInterfaceMethod, concreteMethod, defaultMapProvider);
            return factoryMethodInterceptor;
        }

        private static MethodInfo GetConcreteMethod(MethodInfo mapProviderInterfaceMethod, Type concreteType)
        {
            // Only public instance methods are searched, so an explicit interface implementation
            // never matches.
            var methods = new List<MethodInfo>(concreteType.GetMethods(BindingFlags.Public | BindingFlags.Instance));

            MethodInfo concreteMethod = methods.Find(
                method => MatchMapProviderInterfaceMethod(mapProviderInterfaceMethod, method));

            if (concreteMethod == null)
            {
                throw new Exception(
                    string.Format("Cannot found a method that match with MapProvider interface method {0} in {1} to {2}",
                                  mapProviderInterfaceMethod,
                                  mapProviderInterfaceMethod.DeclaringType,
                                  concreteType));
            }

            return concreteMethod;
        }

        /// <summary>
        /// A match needs the same return type and, in order, the same parameter types and names.
        /// Renaming a parameter on either side breaks the lookup.
        /// </summary>
        private static bool MatchMapProviderInterfaceMethod(MethodInfo interfaceMethod, MethodInfo concreteMethod)
        {
            if (interfaceMethod.ReturnType != concreteMethod.ReturnType)
            {
                return false;
            }

            ParameterInfo[] arguments2 = concreteMethod.GetParameters();
            ParameterInfo[] arguments1 = interfaceMethod.GetParameters();

            if (arguments1.Length != arguments2.Length)
            {
                return false;
            }

            for (int i = 0; i < arguments1.Length; i ++)
            {
                ParameterInfo argument1 = arguments1[i];
                ParameterInfo argument2 = arguments2[i];

                if (argument1.ParameterType != argument2.ParameterType)
                {
                    return false;
                }

                if (argument1.Name != argument2.Name)
                {
                    return false;
                }
            }

            return true;
        }

        ///<summary>
        /// MapProvider interface method interceptor.</summary>
        internal class InterfaceMethodInterceptor : IInterceptor
        {
            private readonly MethodInfo _interfaceMethod;
            private readonly MethodInfo _concreteMethod;
            private readonly IDefaultMapProvider _mapProvider;

            /// <summary>
            /// Gets the <see cref="MapProviderGenerator"/>'s  <see cref="_interfaceMethod"/>. 
            /// </summary>
            public MethodInfo FactoryInterfaceMethod { get { return _interfaceMethod; } }

            /// <summary>
            /// Gets the <see cref="ConcreteMethod"/>'s method that is invoked to create instances of the interface <see cref="_interfaceMethod"/>. 
            /// </summary>
            public MethodInfo ConcreteMethod { get { return _concreteMethod; } }

            /// <summary>
            /// Gets the <see cref="IDefaultMapProvider"/> that is used to create instances of the interface.
            /// </summary>
            public IDefaultMapProvider MapProvider { get { return _mapProvider; } }

            ///<summary>
            ///Initializes a new instance of the <see cref="InterfaceMethodInterceptor"/> class.</summary>
            ///<param name="interfaceMethod">Defines <see cref="FactoryInterfaceMethod"/>.</param>
            ///<param name="concreteMethod">Defines <see cref="ConcreteMethod"/>.</param>
            ///<param name="mapProvider">Defines <see cref="MapProvider"/>.</param>
            public InterfaceMethodInterceptor(MethodInfo interfaceMethod, MethodInfo concreteMethod, IDefaultMapProvider mapProvider)
            {
                _interfaceMethod = interfaceMethod;
                _concreteMethod = concreteMethod;
                _mapProvider = mapProvider;
            }

            /// <summary>
            /// Intercepts the method call and invokes <see cref="_concreteMethod"/> on <see cref="_mapProvider"/> to create 
            /// an instance of the adequate concrete implementation.
            /// </summary>
            /// <param name="invocation">The invocation of the interface method.o</param>
            [DebuggerStepThrough]
            public void Intercept(IInvocation invocation)
            {
                object result;
                try
                {
                    // Invoke wraps exceptions thrown by the provider in TargetInvocationException.
                    // The inner exception is rethrown so callers see the provider's own exception
                    // type.
                    result = _concreteMethod.Invoke(_mapProvider, invocation.Arguments);
                }

                catch (Exception e)
                {
                    throw e.InnerException;
                }

                // For void methods the invocation's ReturnValue is left untouched.
                if (_concreteMethod.ReturnType != typeof(void))
                {
                    invocation.ReturnValue = result;
                }
            }
        }

        ///<summary>
        /// <see cref="IInterceptorSelector"/> wich selects <see cref="InterfaceMethodInterceptor"/>'s according to 
        /// the methods passed in <see cref="SelectInterceptors"/> and their definition in <see cref="_mapProviderInterface"/>.</summary>
        internal class InterfaceMethodSelector : IInterceptorSelector
        {
            /// <summary>
            /// Selects from the given array of <see cref="interceptors"/> those that are of type <see cref="InterfaceMethodInterceptor"/> and 
            /// whose <see cref="InterfaceMethodInterceptor.FactoryInterfaceMethod"/> match the method definition of the given <see cref="method"/>
            /// </summary>
            /// <returns>An array of <see cref="IInterceptor"/>'s each one corresponding to one method of <see cref="_mapProviderInterface"/></returns>
            /// <exception cref="ArgumentException">If a method on <see cref="_mapProviderInterface"/> doesn't have a corresponding <see cref="InterfaceMethodInterceptor"/>
            /// in <see cref="interceptors"/>.</exception>
            [DebuggerStepThrough]
            public IInterceptor[] SelectInterceptors(Type type, MethodInfo method, IInterceptor[] interceptors)
            {
                // The first matching interceptor wins. The list is in the order of the interface's
                // methods.
                foreach (var interceptor in interceptors)
                {
                    var interfaceMapProviderInterceptor = interceptor as InterfaceMethodInterceptor;
                    if (interfaceMapProviderInterceptor != null &&
                        IsEquivalent(interfaceMapProviderInterceptor.FactoryInterfaceMethod, method))
                    {
                        return new[] {interceptor};
                    }
                }

                // This is raised for a method that no interceptor matches.
                throw new ArgumentException();
            }

            ///<summary>
            ///Determines if the <see cref="interfaceMethod"/> definition is equivalent to the one
            ///of the <see cref="callingMethod"/>.</summary>
            ///<returns>True if <see cref="interfaceMethod"/> definition is equivalent to the one
            ///of the <see cref="callingMethod"/></returns>
            ///<exception cref="ArgumentNullException">If <see cref="interfaceMethod"/> or <see cref="callingMethod"/> are null.</exception>
            private static bool IsEquivalent(MethodInfo interfaceMethod, MethodInfo callingMethod)
            {
                // Name, return and parameter types are compared, not the declaring type, so two
                // interface methods with the same signature each map to their own interceptor.
                if (callingMethod.Name != interfaceMethod.Name)
                {
                    return false;
                }

                if (callingMethod.ReturnType != interfaceMethod.ReturnType)
                {
                    return false;
                }

                var invocationArguments = callingMethod.GetParameters();
                var factoryArguments = interfaceMethod.GetParameters();

                if (invocationArguments.Length != factoryArguments.Length)
                {
                    return false;
                }

                for (int i = 0; i < invocationArguments.Length; i++)
                {
                    if (invocationArguments[i].ParameterType != factoryArguments[i].ParameterType)
                    {
                        return false;
                    }
                }

                return true;
            }
        };
    }
}
