/*
 * Builds, at runtime, an object that implements a caller-supplied initializer interface, and
 * forwards each of its void methods to a matching method on a concrete type. The forwarded method
 * is marked with DependencyInjectionMethodAssistedAttribute, and the concrete type comes from a
 * bindings dictionary that must hold exactly one entry. BuildInitializer first creates one
 * InterfaceMethodInterceptor per interface method, so any method without a match fails before a
 * proxy exists. It then creates a Castle interface proxy whose InterfaceMethodSelector sends each
 * call to just one of those interceptors. On each call, the interceptor fills the concrete
 * method's parameters either from the call's arguments, matched by name, or from the injector, by
 * type, and invokes that method on the call's first argument.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using PrireNor.Commons.Collections;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.Utils;
using PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation;
using Castle.DynamicProxy;
using Prirenor.Injection;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod
{
    /// <summary>
    /// Holds the interface and bindings checked at construction, and can build any number of
    /// initializer proxies from them, one per BuildInitializer call.
    /// </summary>
    public class AssistedInitializerProvider
    {
        readonly Type _initializerInterface;
        /// <summary>
        /// Keyed by the annotated type that each interface method's first parameter must equal; the
        /// value is the concrete type searched for assisted methods. GetBindingForMethod requires
        /// exactly one entry.
        /// </summary>
        readonly Dictionary<AnnotatedTypeKey, Type> _bindings;

        internal AssistedInitializerProvider(Type initializerInterface,
                                             Dictionary<AnnotatedTypeKey, Type> bindings)
        {
            Check.IsNotNull(initializerInterface);
            Check.IsNotNull(bindings);
            Check.IsAssignableTo<IAssistedInjectionInitializer>(initializerInterface);
            Check.IsInterface(initializerInterface);

            _initializerInterface = initializerInterface;
            _bindings = bindings;
        }

        /// <summary>
        /// The proxy has no target, so every call must be handled by an interceptor. Without the
        /// selector, Castle would run all interceptors for every method; the selector narrows each
        /// call to the one built for that method.
        /// </summary>
        internal object BuildInitializer(IDependencyInjector dependencyInjector)
        {
            Check.IsNotNull(dependencyInjector);

            List<IInterceptor> interceptors = GetAssistedMethodInterceptors(dependencyInjector);

            var proxyGenerationOptions = new ProxyGenerationOptions
            {
                Selector = new InterfaceMethodSelector()
            };

            object initializer = new ProxyGenerator(new PersistentProxyBuilder())
                .CreateInterfaceProxyWithoutTarget(_initializerInterface,
                                                   proxyGenerationOptions,
                                                   interceptors.ToArray());
            Check.IsInstanceOf(_initializerInterface, initializer);
            return initializer;
        }

        /// <summary>
        /// Builds one interceptor per method that GetMethods reports on the interface, in that
        /// order. A method that fails any check throws here, which aborts the whole build.
        /// </summary>
        List<IInterceptor> GetAssistedMethodInterceptors(IDependencyInjector dependencyInjector)
        {
            List<IInterceptor> interceptors = new CList<IInterceptor>();

            foreach (MethodInfo initializerInterfaceMethod in _initializerInterface.GetMethods())
            {
                InterfaceMethodInterceptor interfaceMethodInterceptor = GetAssistedMehodInterceptor(
                    initializerInterfaceMethod, _bindings, dependencyInjector);
                interceptors.Add(interfaceMethodInterceptor);
            }

            return interceptors;
        }

        /// <summary>
        /// Finds the single binding key, validates the method against it, then looks up the
        /// concrete type bound to that key and the assisted method on it that matches.
        /// </summary>
        static InterfaceMethodInterceptor GetAssistedMehodInterceptor(
            MethodInfo initializerInterfaceMethod,
            Dictionary<AnnotatedTypeKey, Type> bindings,
            IDependencyInjector dependencyInjector
        )
        {
            AnnotatedTypeKey key = GetBindingForMethod(initializerInterfaceMethod, bindings);
            MethodInfo injectionMethod = GetInjectionMethodForBinding(initializerInterfaceMethod,
                                                                      bindings[key]);

            var interfaceMethodInterceptor = new InterfaceMethodInterceptor(initializerInterfaceMethod,
                                                                            injectionMethod,
                                                                            dependencyInjector);
            return interfaceMethodInterceptor;
        }

        /// <summary>
        /// Preconditions: exactly one binding, a void return type and at least one parameter. The
        /// first parameter carries the instance to initialize, and its type must equal the key's
        /// AnnotatedType exactly; a subtype or supertype is rejected. Example: with a key for
        /// IWidget, void Init(IWidget w, string name) passes, but void Init(object w, string name)
        /// throws.
        /// </summary>
        static AnnotatedTypeKey GetBindingForMethod(MethodInfo initializerInterfaceMethod,
                                                    Dictionary<AnnotatedTypeKey, Type> bindings)
        {
            Check.IsTrue(bindings.Count == 1);
            Check.IsTrue(initializerInterfaceMethod.ReturnType == typeof (void));

            List<AnnotatedTypeKey> keys = new List<AnnotatedTypeKey>(bindings.Keys);

            AnnotatedTypeKey key = keys[0];

            ParameterInfo[] methodParameters = initializerInterfaceMethod.GetParameters();
            Check.IsTrue(methodParameters.Length > 0);

            ParameterInfo instanceParameter = methodParameters[0];
            if (instanceParameter.ParameterType != key.AnnotatedType)
            {
                throw new Exception(string.Format(
                    "In initializer interface method {0} in {1}, the return type does not match registered interface {2}",
                    initializerInterfaceMethod, initializerInterfaceMethod.DeclaringType, key.AnnotatedType));
            }

            return key;
        }

        /// <summary>
        /// Searches public and non-public instance methods that carry the assisted attribute. Find
        /// returns the first match in list order, so if several methods match, only the first is
        /// used. If none match, it throws.
        /// </summary>
        static MethodInfo GetInjectionMethodForBinding(MethodInfo initializerInterfaceMethod,
                                                       Type concreteType)
        {
            List<MethodInfo> annotatedMethods = UtilCommons.GetMethodsWithAttribute<DependencyInjectionMethodAssistedAttribute>(
                concreteType,
                BindingFlags.Public |
                BindingFlags.NonPublic |
                BindingFlags.Instance);

            MethodInfo method = annotatedMethods.Find(
                method_ => MatchInitializerInterfaceMethodWithConcreteMethod(
                    initializerInterfaceMethod,
                    method_));

            if (method == null)
            {
                throw new Exception(string.Format(
                    "Cannot found an assisted concrete initializer method that match with initializer interface method {0} in {1}",
                    initializerInterfaceMethod, initializerInterfaceMethod.DeclaringType));
            }

            return method;
        }

        /// <summary>
        /// Matching rule: the concrete method's [Assisted] parameters, in declaration order, must
        /// line up with the interface parameters after the first, with equal types and equal names.
        /// Non-assisted parameters are ignored here and later come from the injector. Example:
        /// Init(IWidget w, string name, int size) matches Setup([Assisted] string name, ILogger
        /// log, [Assisted] int size), because the assisted list [name, size] has count 2 = 3 - 1
        /// and each pair agrees.
        /// </summary>
        static bool MatchInitializerInterfaceMethodWithConcreteMethod(
            MethodInfo interfaceInitializer,
            MethodInfo concreteInitializer)
        {
            DependencyInjectionMethodAssistedAttribute methodAssistedAttribute =
                UtilCommons.GetCustomAttribute<DependencyInjectionMethodAssistedAttribute>(concreteInitializer);
            if (methodAssistedAttribute == null)
            {
                return false;
            }

            List<ParameterInfo> concreteParameters =
                new List<ParameterInfo>(concreteInitializer.GetParameters());
            List<ParameterInfo> concreteAssistedParameters =
                concreteParameters.FindAll(parameter =>
                    UtilCommons.GetCustomAttribute<AssistedAttribute>(parameter) != null);

            ParameterInfo[] interfaceParameters = interfaceInitializer.GetParameters();
            if (interfaceParameters.Length - 1 != concreteAssistedParameters.Count) // -1 for instance param
            {
                return false;
            }

            for (int i = 0; i < concreteAssistedParameters.Count; i++)
            {
                ParameterInfo interfaceParameter = interfaceParameters[i + 1]; // +1 for instance param
                ParameterInfo concreteParameter = concreteAssistedParameters[i];
                if (interfaceParameter.ParameterType != concreteParameter.ParameterType)
                {
                    return false;
                }
                if (interfaceParameter.Name != concreteParameter.Name)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Bound to one interface method and its concrete counterpart. It builds its per-parameter
        /// resolvers once, in the constructor, and reuses them for every call.
        /// </summary>
        internal class InterfaceMethodInterceptor : IInterceptor
        {
            readonly MethodInfo _interfaceMethodInitializer;
            readonly MethodInfo _concreteMethodInitializer;
            readonly IDependencyInjector _dependencyInjector;

            /// <summary>
            /// One resolver per concrete parameter, in the concrete method's parameter order, so
            /// the values array lines up with what Invoke expects.
            /// </summary>
            List<IParameterValueResolver> _argumentsResolvers;

            public MethodInfo InterfaceMethodInitializer
            {
                get { return _interfaceMethodInitializer; }
            }

            public MethodInfo ConcreteMethodInitializer
            {
                get { return _concreteMethodInitializer; }
            }

            public InterfaceMethodInterceptor(MethodInfo interfaceMethodInitializer,
                                              MethodInfo concreteMethodInitializer,
                                              IDependencyInjector dependencyInjector)
            {
                _interfaceMethodInitializer = interfaceMethodInitializer;
                _concreteMethodInitializer = concreteMethodInitializer;
                _dependencyInjector = dependencyInjector;

                _argumentsResolvers = GetArgumentsResolvers();
            }

            [DebuggerStepThrough]
            public void Intercept(IInvocation invocation)
            {
                // invocation.Arguments[0] is the instance passed as the interface method's first
                // parameter, and the concrete method runs on it. Its return value is dropped,
                // since the interface method is void. Exceptions thrown inside the method surface
                // wrapped in TargetInvocationException, as MethodInfo.Invoke always does.
                object[] arguments = GetArgumentsValues(invocation.Arguments);
                _concreteMethodInitializer.Invoke(invocation.Arguments[0], arguments);
            }

            object[] GetArgumentsValues(object[] arguments)
            {
                // The array length equals the concrete method's parameter count, not the
                // interface's, because resolvers were built per concrete parameter.
                object[] values = new object[_argumentsResolvers.Count];
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = _argumentsResolvers[i].GetValue(arguments);
                }

                return values;
            }

            /// <summary>
            /// For each concrete parameter, a resolver is chosen by looking up an interface
            /// parameter with the same name, across the full interface list including the instance
            /// parameter at index 0. If found, the value comes from that argument position;
            /// otherwise it is resolved from the injector by type. Example: for Setup(name, log,
            /// size) against Init(w, name, size), the resolvers are [argument 1, injector ILogger,
            /// argument 2]. A non-assisted parameter that happens to share an interface parameter's
            /// name also takes that argument.
            /// </summary>
            List<IParameterValueResolver> GetArgumentsResolvers()
            {
                List<ParameterInfo> interfaceMethodParameters =
                    new List<ParameterInfo>(_interfaceMethodInitializer.GetParameters());

                List<IParameterValueResolver> argumentValueResolvers =
                    new List<IParameterValueResolver>();

                ParameterInfo[] concreteMethodParameters = _concreteMethodInitializer.GetParameters();
                foreach (ParameterInfo initializerParameter in concreteMethodParameters)
                {
                    int argumentIndex = interfaceMethodParameters.FindIndex(
                        parameter => string.Equals(parameter.Name, initializerParameter.Name));

                    IParameterValueResolver valueProvider;
                    if (argumentIndex != -1)
                    {
                        // The index refers to the interface method's argument array, which is the
                        // array Intercept passes in.
                        valueProvider = new ParameterValueResolverFromArguments(argumentIndex);
                    }
                    else
                    {
                        // Resolution happens on every call to GetValue, not once, so each
                        // invocation asks the injector anew.
                        valueProvider = new ParameterValueResolverFromInjector(
                            _dependencyInjector, initializerParameter.ParameterType);
                    }

                    argumentValueResolvers.Add(valueProvider);
                }
                return argumentValueResolvers;
            }

            interface IParameterValueResolver
            {
                object GetValue(object[] arguments);
            }

            class ParameterValueResolverFromArguments : IParameterValueResolver
            {
                readonly int _argumentIndex;

                public ParameterValueResolverFromArguments(int argumentIndex)
                {
                    _argumentIndex = argumentIndex;
                }

                public object GetValue(object[] arguments)
                {
                    return arguments[_argumentIndex];
                }
            }

            class ParameterValueResolverFromInjector : IParameterValueResolver
            {
                readonly UnityDependencyInjector _dependencyInjector;
                readonly Type _type;

                public ParameterValueResolverFromInjector(IDependencyInjector dependencyInjector,
                                                          Type type)
                {
                    // The cast runs when the interceptor is built, so an injector that is not a
                    // UnityDependencyInjector makes BuildInitializer fail with
                    // InvalidCastException.
                    _dependencyInjector = (UnityDependencyInjector) dependencyInjector;
                    _type = type;
                }

                public object GetValue(object[] arguments)
                {
                    return _dependencyInjector.Resolve(_type);
                }
            }
        }

        /// <summary>
        /// Installed through ProxyGenerationOptions so that each proxied call reaches a single
        /// interceptor rather than the whole array.
        /// </summary>
        internal class InterfaceMethodSelector : IInterceptorSelector
        {
            [DebuggerStepThrough]
            public IInterceptor[] SelectInterceptors(Type type,
                                                     MethodInfo method,
                                                     IInterceptor[] interceptors)
            {
                // Returns only the interceptor whose interface method has the same name, return type
                // and parameter types in order. Parameter names are ignored.
                foreach (IInterceptor interceptor in interceptors)
                {
                    InterfaceMethodInterceptor interfaceMethodInterceptor =
                        interceptor as InterfaceMethodInterceptor;
                    if (interfaceMethodInterceptor != null &&
                        IsEquivalent(interfaceMethodInterceptor.InterfaceMethodInitializer, method))
                    {
                        // Returns the first equivalent interceptor. If two interface methods are
                        // equivalent under IsEquivalent, the earlier one in GetMethods order
                        // handles calls to both.
                        return new IInterceptor[] {interceptor};
                    }
                }

                // Reached when no interceptor was built for the called method.
                throw new ArgumentException();
            }

            /// <summary>
            /// Return type and name are compared before parameter types, so overloads that share a
            /// name are told apart by their parameter type lists.
            /// </summary>
            static bool IsEquivalent(MethodInfo interfaceMethod, MethodInfo callingMethod)
            {
                if (callingMethod.ReturnType != interfaceMethod.ReturnType)
                {
                    return false;
                }

                if (callingMethod.Name != interfaceMethod.Name)
                {
                    return false;
                }

                ParameterInfo[] callingMethodParameters = callingMethod.GetParameters();
                ParameterInfo[] interfaceMethodParameters = interfaceMethod.GetParameters();
                if (callingMethodParameters.Length != interfaceMethodParameters.Length)
                {
                    return false;
                }

                for (int i = 0; i < callingMethodParameters.Length; i++)
                {
                    if (callingMethodParameters[i].ParameterType !=
                        interfaceMethodParameters[i].ParameterType)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
