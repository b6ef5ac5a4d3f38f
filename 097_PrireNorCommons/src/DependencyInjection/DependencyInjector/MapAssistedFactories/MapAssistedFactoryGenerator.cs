using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;

using Prirenor.UtilCommon;

using Castle.DynamicProxy;

using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapAssistedFactory;

using PrireNor.Commons.Collections;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.MapAssistedFactories
{
    /// <summary>
    /// This class centralizes all the scenarios when tryed to interception objets types.
    /// Those objects are created in with a proxy (Dynamic proxy). 
    /// </summary>
    public class MapAssistedFactoryGenerator
    {
        /// <summary>
        /// Shape of the specialized delegate built in CreateDefaultMapAssistedFactory; it must
        /// match the parameters of CreateDefaultMapAssistedFactoryGenericAux.
        /// </summary>
        private delegate IDefaultMapAssistedFactory CreateDefaultMapAssistedFactoryDelegate(IDependencyInjector dependencyInjector, IKeyTypeMap mappings);

        private Type _mapAssistedFactoryInterface;
        private Type _concreteAssistedFactoryInterface;
        private Type _keyType;
        private Type _baseType;
        private IKeyTypeMap _keyTypeMapping;

        /// <param name="keyType">Type of the Key in elements by</param>
        /// <param name="baseType">Type of the Objects in elements by</param>
        /// <param name="keyTypeMapping">Implement the IKeyTypeMapping&lt;K, O&gt; interface </param>
        internal MapAssistedFactoryGenerator(
            Type mapAssistedFactoryInterface,
            Type concreteAssistedFactoryInterface,
            Type keyType,
            Type baseType,
            IKeyTypeMap keyTypeMapping
            )
        {
            _mapAssistedFactoryInterface = mapAssistedFactoryInterface;
            _concreteAssistedFactoryInterface = concreteAssistedFactoryInterface;
            _keyType = keyType;
            _baseType = baseType;
            _keyTypeMapping = keyTypeMapping;
        }

        /// <summary>
        /// Builds a proxy of the factory interface whose every method is forwarded to a
        /// DefaultMapAssistedFactory specialized for the key, object and factory types.
        /// </summary>
        internal object BuildMapAssistedFactory(IDependencyInjector dependencyInjector)
        {
            Check.IsNotNull(dependencyInjector);

            // One interceptor per interface method; the selector below picks exactly one of them
            // for each call.
            List<IInterceptor> interceptors = GetAssistedMethodInterceptors(dependencyInjector);

            // Create the factory proxy
            var proxyGenerator = new ProxyGenerator(new PersistentProxyBuilder());
            var proxyOptions = new ProxyGenerationOptions
            {
                Selector = new InterfaceMethodSelector()
            };
            // No target is given, so any interface method without a matching interceptor makes the
            // selector throw when called.
            object factoryProxy = proxyGenerator.CreateInterfaceProxyWithoutTarget(_mapAssistedFactoryInterface, proxyOptions, interceptors.ToArray());
            Check.IsInstanceOf(_mapAssistedFactoryInterface, factoryProxy);
            return factoryProxy;
        }

        private List<IInterceptor> GetAssistedMethodInterceptors(IDependencyInjector dependencyInjector)
        {
            // Create the factory
            IDefaultMapAssistedFactory mapAssistedFactory = CreateDefaultMapAssistedFactory(dependencyInjector);

            // Create an interceptor per each method in the MapAssistedFactory interface, being InterfaceMethodInterceptor the concrete class
            List<IInterceptor> interceptors = new CList<IInterceptor>();
            // Inherited methods are included because the factory interface itself declares none.
            List<MethodInfo> interfaceIMethods = _mapAssistedFactoryInterface.GetAllInterfaceInheritedMethods();

            InterfaceMethodInterceptor interceptor;

            foreach (MethodInfo interfaceIMethod in interfaceIMethods)
            {
                interceptor = GetMehodInterceptor(interfaceIMethod, mapAssistedFactory);
                interceptors.Add(interceptor);
            }
            return interceptors;
        }

        /// <summary>
        /// Create the default map assisted factory using information given for injector (dependencyInjector), concrete assisted factory interface (_concreteAssistedFactoryInterface), key type (_keyType), base type (_baseType) and the type that map elements by key (_keyTypeMapping).
        /// </summary>
        private IDefaultMapAssistedFactory CreateDefaultMapAssistedFactory(IDependencyInjector dependencyInjector)
        {
            #region Build an expression for the parameterized call to the CreateDefaultMapAssistedFactoryGenericAux<TKey, TObject, TAssistedFactory> generic method
            // If we want to call CreateDefaultMapAssistedFactoryGenericAux, but we don't know at compile time the concrete values for the generic parameters TKey, TObject, TAssistedFactory,
            // we need a reflective way to call this generic method. But because the method has generic parameters, the call is more complicated that for a non-generic method.
            // We create beforehand a lambda expression with this parameterized call 
            // to the CreateDefaultMapAssistedFactoryGenericAux<TKey, TObject, TAssistedFactory> generic method, somehow similar to create a delegate for a method, but with parameters grouped into a closure. 
            // The concrete values of the generic parameters can be given later, when we call the delegate. (See further down for that).
            // We use the Expression class in order to build the expression for the lambda expression.

            // The expression uses constant "null values" for each parameter; they are replaced later by the typed values.

            // Note however that this way to call reflectively to a generic method can't be used for a generic method 
            // that needs a type concrete definition (ej: Can't call the method if we don't know concrete its concrete types, when my TObject extends IComparable).
            var createSpecializedMapAssistedFactoryDelegateExpression = Expression.Lambda<Action>(
                    Expression.Call(
                        null,
                        typeof(MapAssistedFactoryGenerator).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly)
                        .Single(m => m.Name == "CreateDefaultMapAssistedFactoryGenericAux" && m.IsGenericMethodDefinition && m.IsStatic == true && m.GetGenericArguments().Length == 3 && m.GetParameters().Length == 2 && m.ReturnType == typeof(IDefaultMapAssistedFactory) && m.GetParameters().Select(p1 => p1.ParameterType).SequenceEqual(new Type[] { typeof(IDependencyInjector), typeof(IKeyTypeMap) }))
                        .MakeGenericMethod(typeof(Object), typeof(Object), typeof(IAssistedInjectionFactory<Object>)),
                        Expression.Constant(null, typeof(IDependencyInjector)),
                        Expression.Constant(null, typeof(IKeyTypeMap))
                    )
                );

            // We create a typed version of this lambda expression with the concrete generic arguments
            // by reflection with the method MakeGenericDelegate. For more info about this approach see http://www.codeproject.com/Articles/33899/Creating-a-Generic-Delegate-for-a-Generic-Method-O
            CreateDefaultMapAssistedFactoryDelegate specializedMapAssistedFactory = UtilCommons.MakeGenericDelegate<CreateDefaultMapAssistedFactoryDelegate>(
                    createSpecializedMapAssistedFactoryDelegateExpression,
                    new Type[] { _keyType, _baseType, _concreteAssistedFactoryInterface },
                    null
                );

            // Call the lambda expression to construct the IDefaultMapAssistedFactory object.
            IDefaultMapAssistedFactory mapAssistedFactory = specializedMapAssistedFactory(dependencyInjector, _keyTypeMapping);

            #endregion

            // The returned object is built once per BuildMapAssistedFactory call and shared by all
            // interceptors of that proxy.
            return mapAssistedFactory;
        }

        /// <summary>
        /// This method is reached through the lambda expression built in CreateDefaultMapAssistedFactory.
        /// </summary>
        /// <returns>The newly created desired DefaultMapAssistedFactory.</returns>
        private static IDefaultMapAssistedFactory CreateDefaultMapAssistedFactoryGenericAux<TKey, TObject, TAssistedFactory>(
            IDependencyInjector dependencyInjector,
            IKeyTypeMap mappings
            )
            where TObject : class
            where TAssistedFactory : class, IAssistedInjectionFactory<TObject>
        {
            // The cast throws InvalidCastException unless the map passed in is exactly KeyTypeMap
            // with these TKey and TObject.
            var keyTypeMap = (KeyTypeMap<TKey, TObject>)mappings;
            DefaultMapAssistedFactory<TKey, TObject, TAssistedFactory> defaultMapAssistedFactory = new DefaultMapAssistedFactory<TKey, TObject, TAssistedFactory>(dependencyInjector, keyTypeMap);
            return defaultMapAssistedFactory;
        }

        /// <summary>
        /// Create the interceptor for the method of type Interface given by parameter
        /// </summary>
        /// <param name="mapAssistedFactoryInterfaceMethod">Method name in map assisted factory interface</param>
        /// <param name="defaultMapAssistedFactory">Object created with MapAssistedFactory already personalized.</param>
        private static InterfaceMethodInterceptor GetMehodInterceptor(MethodInfo mapAssistedFactoryInterfaceMethod, IDefaultMapAssistedFactory defaultMapAssistedFactory)
        {
            MethodInfo concreteMethod = GetConcreteMethod(mapAssistedFactoryInterfaceMethod, defaultMapAssistedFactory.GetType());

            InterfaceMethodInterceptor interceptor = new InterfaceMethodInterceptor(mapAssistedFactoryInterfaceMethod, concreteMethod, defaultMapAssistedFactory);
            return interceptor;
        }

        /// <summary>
        /// Searches public instance methods of the concrete factory; the first match found is used,
        /// and no match is a configuration error.
        /// </summary>
        private static MethodInfo GetConcreteMethod(MethodInfo mapAssistedFactoryInterfaceMethod, Type concreteType)
        {
            List<MethodInfo> concreteMethods = new List<MethodInfo>(concreteType.GetMethods(BindingFlags.Instance | BindingFlags.Public));
            MethodInfo concreteMethod = concreteMethods.Find(delegate(MethodInfo method) { return MatchMapAssistedFactoryInterfaceMethod(mapAssistedFactoryInterfaceMethod, method); });
            if (concreteMethod == null)
            {
                throw new Exception(String.Format("Cannot found a method that match with MapAssistedFactory interface method {0} in {1} to {2}", mapAssistedFactoryInterfaceMethod, mapAssistedFactoryInterfaceMethod.DeclaringType, concreteType));
            }
            return concreteMethod;
        }

        /// <summary>
        /// Matches on return type, parameter count, parameter types and parameter names; names are
        /// compared here but not in InterfaceMethodSelector.IsEquivalent.
        /// </summary>
        private static bool MatchMapAssistedFactoryInterfaceMethod(MethodInfo interfaceMethod, MethodInfo concreteMethod)
        {
            if (interfaceMethod.ReturnType != concreteMethod.ReturnType)
            {
                return false;
            }

            ParameterInfo[] concreteParameters = concreteMethod.GetParameters();
            ParameterInfo[] interfaceParameters = interfaceMethod.GetParameters();
            if (interfaceParameters.Length != concreteParameters.Length)
            {
                return false;
            }

            for (int i = 0; i < interfaceParameters.Length; ++i)
            {
                ParameterInfo interfaceParameter = interfaceParameters[i];
                ParameterInfo concreteParameter = concreteParameters[i];
                if (interfaceParameter.ParameterType != concreteParameter.ParameterType)
                {
                    return false;
                }
                // With names also compared, two overloads with identical types but different
                // parameter names are not confused.
                if (interfaceParameter.Name != concreteParameter.Name)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An interceptor to call to concrete methods with the same (equivalent) signature as a method in MapAssistedFactory interface.
        /// </summary>
        internal class InterfaceMethodInterceptor : IInterceptor
        {
            private readonly MethodInfo _interfaceMethod;
            private readonly MethodInfo _concreteMethod;
            private readonly IDefaultMapAssistedFactory _mapAssistedFactory;

            public MethodInfo FactoryInterfaceMethod
            {
                get { return _interfaceMethod; }
            }

            public MethodInfo ConcreteMethod
            {
                get { return _concreteMethod; }
            }

            public IDefaultMapAssistedFactory MapAssistedFactory
            {
                get { return _mapAssistedFactory; }
            }

            public InterfaceMethodInterceptor(MethodInfo interfaceMethod, MethodInfo concreteMethod, IDefaultMapAssistedFactory mapAssistedFactory)
            {
                _interfaceMethod = interfaceMethod;
                _concreteMethod = concreteMethod;
                _mapAssistedFactory = mapAssistedFactory;
            }

            #region IInterceptor Members

            [DebuggerStepThrough]
            public void Intercept(IInvocation invocation)
            {
                object returnValue;
                try
                {
                    // MethodInfo.Invoke wraps anything the target throws in
                    // TargetInvocationException.
                    returnValue = _concreteMethod.Invoke(_mapAssistedFactory, invocation.Arguments);
                }
                catch (Exception exception)
                {
                    // Rethrows the wrapped exception so callers see the factory's own error; this
                    // loses its original stack trace. An exception with no inner exception would
                    // turn this into throwing null.
                    throw exception.InnerException;
                }

                // For void methods the proxy return value is left unset.
                if (_concreteMethod.ReturnType != typeof(void))
                {
                    invocation.ReturnValue = returnValue;
                }
            }

            #endregion
        } // InterfaceMethodInterceptor

        internal class InterfaceMethodSelector : IInterceptorSelector
        {
            #region IInterceptorSelector Members

            [DebuggerStepThrough]
            public IInterceptor[] SelectInterceptors(Type type, MethodInfo method, IInterceptor[] interceptors)
            {
                // Returns the first interceptor whose interface method has the same name, return and
                // parameter types as the called method; parameter names are ignored here.
                foreach (IInterceptor interceptor in interceptors)
                {
                    var factoryImethodInterceptor = interceptor as InterfaceMethodInterceptor;
                    if (factoryImethodInterceptor != null && IsEquivalent(factoryImethodInterceptor.FactoryInterfaceMethod, method))
                    {
                        return new[] { interceptor };
                    }
                }
                // Reached when no interceptor fits the called method.
                throw new ArgumentException();
            }

            private static bool IsEquivalent(MethodInfo interfaceMethod, MethodInfo callingMethod)
            {
                if (callingMethod.Name != interfaceMethod.Name)
                {
                    return false;
                }

                if (callingMethod.ReturnType != interfaceMethod.ReturnType)
                {
                    return false;
                }

                ParameterInfo[] callingMethodParameters = callingMethod.GetParameters();
                ParameterInfo[] interfaceMethodParameters = interfaceMethod.GetParameters();
                if (callingMethodParameters.Length != interfaceMethodParameters.Length)
                {
                    return false;
                }

                for (int i = 0; i < callingMethodParameters.Length; ++i)
                {
                    if (callingMethodParameters[i].ParameterType != interfaceMethodParameters[i].ParameterType)
                    {
                        return false;
                    }
                }
                return true;
            }

            #endregion
        } // InterfaceMethodSelector
    } // MapAssistedFactoryGenerator

}
