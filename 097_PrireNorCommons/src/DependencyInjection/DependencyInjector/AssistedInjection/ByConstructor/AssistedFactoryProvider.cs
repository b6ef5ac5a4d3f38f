/*
 * Turns a factory interface and a single binding into a runtime proxy whose methods construct the
 * bound concrete type. BuildFactory creates one InterfaceMethodInterceptor per interface method.
 * Each one pairs its method with the concrete constructor whose [Assisted] parameters match that
 * method. All of them go to a Castle DynamicProxy interface proxy without a target, and
 * InterfaceMethodSelector routes each call to the interceptor built for that method. On a call,
 * the interceptor fills the constructor arguments from the call's arguments, matched by parameter
 * name, or resolves them by type from the dependency injector. It then invokes the constructor and
 * returns the new object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;
using PrireNor.Commons.Collections;
using Prirenor.UtilCommon;
using Castle.DynamicProxy;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.Utils;
using PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor
{
    public class AssistedFactoryProvider
    {
        Type _factoryInterface;
        /// <summary>
        /// Holds the builder's own dictionary, not a copy, and reads it again on every BuildFactory
        /// call.
        /// </summary>
        Dictionary<AnnotatedTypeKey, Type> _bindings;

        internal AssistedFactoryProvider(Type factoryInterface, Dictionary<AnnotatedTypeKey, Type> bindings)
        {
            Check.IsNotNull(factoryInterface);
            Check.IsNotNull(bindings);
            Check.IsAssignableTo<IAssistedInjectionFactory>(factoryInterface);
            Check.IsInterface(factoryInterface);

            _factoryInterface = factoryInterface;
            _bindings = bindings;
        }

        /// <summary>
        /// Every call produces a new proxy with fresh interceptors, so binding, constructor and
        /// name mismatches throw here rather than on the first factory call.
        /// </summary>
        internal object BuildFactory(IDependencyInjector dependencyInjector)
        {
            Check.IsNotNull(dependencyInjector);

            var assistedMethodInterceptors = GetAssistedMethodInterceptors(dependencyInjector);

            var generator = new ProxyGenerator(new PersistentProxyBuilder());
            // Intercept never calls Proceed, so without this selector the first interceptor in the
            // array would answer every method. The selector narrows each call to the one
            // interceptor built for that method.
            var proxyGenerationOptions = new ProxyGenerationOptions
                {
                    Selector = new InterfaceMethodSelector()
                };

            // There is no target, so the ReturnValue set by the chosen interceptor is the result
            // of the factory call.
            var instance = generator.CreateInterfaceProxyWithoutTarget(_factoryInterface, proxyGenerationOptions, assistedMethodInterceptors.ToArray());
            Check.IsInstanceOf(_factoryInterface, instance);

            return instance;

        }

        /// <summary>
        /// Builds one interceptor for each method in GetMethods order. A method that fails the
        /// binding or constructor lookup aborts the whole build with an exception.
        /// </summary>
        List<IInterceptor> GetAssistedMethodInterceptors(IDependencyInjector dependencyInjector)
        {
            var assistedMethodinterceptors = new CList<IInterceptor>();

            foreach (var factoryInterfaceMethod in _factoryInterface.GetMethods())
            {
                var interceptor = GetAssistedMehodInterceptor(factoryInterfaceMethod, _bindings, dependencyInjector);
                assistedMethodinterceptors.Add(interceptor);
            }

            return assistedMethodinterceptors;
        }

        static InterfaceMethodInterceptor GetAssistedMehodInterceptor(MethodInfo factoryInterfaceMethod, Dictionary<AnnotatedTypeKey, Type> bindings, IDependencyInjector dependencyInjector)
        {
            var methodBinding = GetBindingForMethod(factoryInterfaceMethod, bindings);
            // The key came from the bindings' own Keys, so this indexer lookup finds it.
            var constructorInfo = GetConstructorForBinding(factoryInterfaceMethod, bindings[methodBinding]);

            var interceptor = new InterfaceMethodInterceptor(factoryInterfaceMethod, constructorInfo, dependencyInjector);
            return interceptor;
        }

        /// <summary>
        /// The return type is compared by equality, not assignability. For example, with IWidget
        /// bound to Widget, IWidget Create(...) passes, but Widget Create(...) or object
        /// Create(...) throws.
        /// </summary>
        static AnnotatedTypeKey GetBindingForMethod(MethodInfo factoryInterfaceMethod, Dictionary<AnnotatedTypeKey, Type> bindings)
        {
            // Zero bindings or two or more bindings fail here, so one factory interface serves
            // exactly one abstract type.
            Check.IsTrue(bindings.Count == 1);
            Check.IsTrue(factoryInterfaceMethod.ReturnType != typeof(void));

            List<AnnotatedTypeKey> bindingsList = new List<AnnotatedTypeKey>(bindings.Keys);

            // geting first and unique value
            var firstBinding = bindingsList[0];

            // Checking that assisted interface return the interface specified in factory binding
            if (factoryInterfaceMethod.ReturnType != firstBinding.AnnotatedType)
            {
                throw new Exception(String.Format("In factory interface method {0} in {1}, the return type does not match registered interface {2}", factoryInterfaceMethod, factoryInterfaceMethod.DeclaringType, firstBinding.AnnotatedType));
            }

            return firstBinding;
        }

        static ConstructorInfo GetConstructorForBinding(MethodInfo factoryInterfaceMethod, Type concreteType)
        {
            // Non-public constructors are included, so the concrete type may keep its assisted
            // constructor internal or private.
            List<ConstructorInfo> constructors = new List<ConstructorInfo>(concreteType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));

            // Find takes the first match in the order reflection returns the constructors, so if
            // two constructors match, that order decides which one is used.
            ConstructorInfo constructorInfo = constructors.Find(constructor =>
                                         MatchFactoryInterfaceMethodWithConstructor(factoryInterfaceMethod, constructor));

            if (constructorInfo == null)
            {
                throw new Exception(String.Format("Cannot found an assisted constructor that match with factory interface method {0} in {1}", factoryInterfaceMethod, factoryInterfaceMethod.DeclaringType));
            }

            return constructorInfo;
        }

        /// <summary>
        /// Matches when the constructor's [Assisted] parameters, taken in declaration order, equal
        /// the factory method's parameters one for one in both type and name. Parameters without
        /// [Assisted] are ignored here. For example, Widget(ILogger log, [Assisted] string name,
        /// [Assisted] int size) matches Create(string name, int size), but not Create(int size,
        /// string name) or Create(string title, int size).
        /// </summary>
        static bool MatchFactoryInterfaceMethodWithConstructor(MethodInfo factoryInterfaceMethod, ConstructorInfo constructorInfo)
        {
            List<ParameterInfo> assistedParameters = new List<ParameterInfo>(constructorInfo.GetParameters());
            assistedParameters = assistedParameters.FindAll(parameter => UtilCommons.GetCustomAttribute<AssistedAttribute>(parameter) != null);

            ParameterInfo[] parameters = factoryInterfaceMethod.GetParameters();

            if (parameters.Length != assistedParameters.Count) return false;

            for (int i = 0; i < parameters.Length; i++)
            {
                ParameterInfo parameter = parameters[i];
                ParameterInfo assistedParameter = assistedParameters[i];
                if (parameter.ParameterType != assistedParameter.ParameterType) return false;
                if (parameter.Name != assistedParameter.Name) return false;
            }

            return true;
        }

        /// <summary>
        /// Serves the calls for one factory method. Its resolver list is built once, in the
        /// constructor, with one entry per constructor parameter in constructor order.
        /// </summary>
        internal class InterfaceMethodInterceptor : IInterceptor
        {
            private readonly MethodInfo _factoryInterfaceMethod;
            private readonly ConstructorInfo _concreteConstructor;
            private readonly IDependencyInjector _dependencyInjector;
            private List<IParameterValueResolver> _argumentsResolvers;

            public MethodInfo FactoryInterfaceMethod
            {
                get { return _factoryInterfaceMethod; }
            }

            public ConstructorInfo ConcreteConstructor
            {
                get { return _concreteConstructor; }
            }

            public InterfaceMethodInterceptor(MethodInfo factoryInterfaceMethod, ConstructorInfo concreteConstructor,
                IDependencyInjector dependencyInjector)
            {
                _factoryInterfaceMethod = factoryInterfaceMethod;
                _concreteConstructor = concreteConstructor;
                _dependencyInjector = dependencyInjector;
                _argumentsResolvers = GetArgumentsResolvers();
            }

            [DebuggerStepThrough]
            public void Intercept(IInvocation invocation)
            {
                // invocation.Arguments is in factory-method parameter order; the resolvers reorder
                // it into constructor parameter order.
                object[] ctorArguments = GetArgumentsValues(invocation.Arguments);

                // ConstructorInfo.Invoke wraps anything the constructor throws in a
                // TargetInvocationException.
                var createdInstance = _concreteConstructor.Invoke(ctorArguments);

                invocation.ReturnValue = createdInstance;
            }

            object[] GetArgumentsValues(object[] arguments)
            {
                object[] ctorArguments = new object[_argumentsResolvers.Count];

                for (int i = 0; i < ctorArguments.Length; i++)
                {
                    ctorArguments[i] = _argumentsResolvers[i].GetValue(arguments);
                }

                return ctorArguments;
            }

            /// <summary>
            /// A constructor parameter whose name equals a factory method parameter name takes that
            /// call argument by its index; any other parameter is resolved from the injector by its
            /// type. For example, with Widget(ILogger log, string name, int size) and Create(string
            /// name, int size), the resolvers are [injector ILogger, argument 0, argument 1], so
            /// Create("a", 3) invokes Widget(resolved logger, "a", 3).
            /// </summary>
            List<IParameterValueResolver> GetArgumentsResolvers()
            {
                List<ParameterInfo> factoryInterfaceMethodParameters =
                    new List<ParameterInfo>(_factoryInterfaceMethod.GetParameters());

                List<IParameterValueResolver> argumentsResolvers = new List<IParameterValueResolver>();

                foreach (var constructorParameter in _concreteConstructor.GetParameters())
                {
                    IParameterValueResolver parameterValueResolver;

                    // Only names are compared here; types were checked for the [Assisted]
                    // parameters during constructor matching.
                    var parameterInfoIndex = factoryInterfaceMethodParameters.FindIndex(parameter => string.Equals(parameter.Name, constructorParameter.Name));

                    if (parameterInfoIndex != -1)
                    {
                        parameterValueResolver = new ParameterValueResolverFromArguments(parameterInfoIndex);
                    } else
                    {
                        // this parameter must be injected by the container.
                        parameterValueResolver = new ParameterValueResolverFromInjector(_dependencyInjector,
                            constructorParameter.ParameterType);

                    }

                    argumentsResolvers.Add(parameterValueResolver);
                }

                return argumentsResolvers;
            }

            #region IParameterValueResolver

            /// <summary>
            /// Produces one constructor argument, given the proxied call's argument array.
            /// </summary>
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

                public ParameterValueResolverFromInjector(IDependencyInjector dependencyInjector, Type type)
                {
                    // The injector must be a UnityDependencyInjector; any other
                    // IDependencyInjector throws InvalidCastException while the interceptor is
                    // built, but only if some constructor parameter needs injection.
                    _dependencyInjector = (UnityDependencyInjector)dependencyInjector;
                    _type = type;
                }

                public object GetValue(object[] arguments)
                {
                    // Resolution happens on every factory call, not once when the factory is
                    // built.
                    return _dependencyInjector.Resolve(_type);
                }
            }

            #endregion
        }

        /// <summary>
        /// Picks, for each proxied method, the one interceptor whose stored interface method is
        /// equivalent to it.
        /// </summary>
        internal class InterfaceMethodSelector : IInterceptorSelector
        {
            [DebuggerStepThrough]
            public IInterceptor[] SelectInterceptors(Type type, MethodInfo method, IInterceptor[] interceptors)
            {
                foreach (IInterceptor interceptor in interceptors)
                {
                    var methodInterceptor = interceptor as InterfaceMethodInterceptor;

                    // The first equivalent interceptor wins; equivalence compares the method name
                    // too, so two interface methods with the same return and parameter types each
                    // go to their own interceptor.
                    if (methodInterceptor != null && IsEquivalent(methodInterceptor.FactoryInterfaceMethod, method))
                        return new IInterceptor[] { interceptor };
                }

                // Reached when no interceptor was built for an equivalent method, so the call has
                // nothing to run.
                throw new ArgumentException();
            }

            static bool IsEquivalent(MethodInfo interfaceMethod, MethodInfo callingMethod)
            {
                // Compares name, return type and parameter types, not the MethodInfo itself,
                // because the proxy method is a different MethodInfo from the interface method.
                if (callingMethod.Name != interfaceMethod.Name) return false;
                if (callingMethod.ReturnType != interfaceMethod.ReturnType) return false;

                ParameterInfo[] callingMethodParameters = callingMethod.GetParameters();
                ParameterInfo[] interfaceMethodParameters = interfaceMethod.GetParameters();

                // A match also needs equal parameter counts and equal types position by position;
                // parameter names play no part.
                if (callingMethodParameters.Length != interfaceMethodParameters.Length) return false;

                for (int i = 0; i < callingMethodParameters.Length; i++)
                {
                    if (callingMethodParameters[i].ParameterType != interfaceMethodParameters[i].ParameterType) return false;
                }

                return true;
            }
        }
    }
}
