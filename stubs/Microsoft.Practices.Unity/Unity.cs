// Stand-in for Unity 2's container (Microsoft.Practices.Unity): type and instance registrations
// with lifetime managers, child containers, extensions adding strategies and policies, and
// constructor/method injection, Unity 1.2's InjectedMembers/InjectionConstructor. Only what PrireNor.Commons and
// PrireNor.PM.Persistence call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.Unity.ObjectBuilder;

namespace Microsoft.Practices.Unity
{
    public enum UnityBuildStage { Setup, TypeMapping, Lifetime, PreCreation, Creation, Initialization, PostInitialization }

    public abstract class LifetimeManager : IBuilderPolicy
    {
        public abstract object GetValue();
        public abstract void SetValue(object newValue);
        public abstract void RemoveValue();
    }

    public class TransientLifetimeManager : LifetimeManager
    {
        public override object GetValue() { return null; }
        public override void SetValue(object newValue) { }
        public override void RemoveValue() { }
    }

    /// <summary>
    /// Takes no lock: the library's version derives from a synchronized lifetime manager that holds
    /// a lock from a GetValue returning null until the SetValue that follows, so concurrent first
    /// resolutions share one instance there, while this stub does not coordinate them.
    /// </summary>
    public class ContainerControlledLifetimeManager : LifetimeManager, IDisposable
    {
        private object _value;
        public override object GetValue() { return _value; }
        public override void SetValue(object newValue) { _value = newValue; }
        public override void RemoveValue() { Dispose(); }
        public void Dispose()
        {
            var disposable = _value as IDisposable;
            _value = null;
            if (disposable != null) disposable.Dispose();
        }
    }

    public class ExternallyControlledLifetimeManager : LifetimeManager
    {
        private WeakReference _value = new WeakReference(null);
        public override object GetValue() { return _value.Target; }
        public override void SetValue(object newValue) { _value = new WeakReference(newValue); }
        public override void RemoveValue() { }
    }

    public abstract class DependencyResolutionAttribute : Attribute
    {
        public abstract IDependencyResolverPolicy CreateResolver(Type typeToResolve);
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class DependencyAttribute : DependencyResolutionAttribute
    {
        public DependencyAttribute() { }
        public DependencyAttribute(string name) { Name = name; }
        public string Name { get; private set; }
        public override IDependencyResolverPolicy CreateResolver(Type typeToResolve) { return new NamedTypeDependencyResolverPolicy(typeToResolve, Name); }
    }

    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class InjectionConstructorAttribute : Attribute { }

    public class ResolutionFailedException : Exception
    {
        public ResolutionFailedException(Type typeRequested, string nameRequested, string message, Exception innerException)
            : base(string.Format("Resolution of the dependency failed, type = \"{0}\", name = \"{1}\". {2}", typeRequested, nameRequested ?? "(none)", message), innerException)
        {
            TypeRequested = typeRequested == null ? null : typeRequested.FullName;
            NameRequested = nameRequested;
        }
        public string TypeRequested { get; private set; }
        public string NameRequested { get; private set; }
    }

    public interface IUnityContainer : IDisposable
    {
        IUnityContainer Parent { get; }
        IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager);
        IUnityContainer RegisterInstance(Type t, string name, object instance, LifetimeManager lifetime);
        object Resolve(Type t, string name = null); // Unity 1.2 has Resolve(Type) on the interface itself
        IEnumerable<object> ResolveAll(Type t);
        object BuildUp(Type t, object existing, string name);
        void Teardown(object o);
        IUnityContainer AddExtension(UnityContainerExtension extension);
        IUnityContainer CreateChildContainer();
    }

    public static class UnityContainerExtensions
    {
        public static object Resolve(this IUnityContainer container, Type t) { return container.Resolve(t, null); }
        public static T Resolve<T>(this IUnityContainer container) { return (T)container.Resolve(typeof(T), null); }
        public static object BuildUp(this IUnityContainer container, Type t, object existing) { return container.BuildUp(t, existing, null); }
        public static IUnityContainer RegisterType(this IUnityContainer container, Type from, Type to) { return container.RegisterType(from, to, null, null); }
        public static IUnityContainer RegisterType<T>(this IUnityContainer container, LifetimeManager lifetimeManager) { return container.RegisterType(null, typeof(T), null, lifetimeManager); }

        // Unity 1.2: the extension's configuration interface, adding the extension when the container lacks it.
        public static TConfigurator Configure<TConfigurator>(this IUnityContainer container) where TConfigurator : UnityContainerExtension, new()
        {
            // The library's Configure only searches extensions already added and gives null when
            // none matches; this stub creates and adds a new TConfigurator instead, and the cast
            // means only a UnityContainer is accepted.
            var found = ((UnityContainer)container).FindExtension<TConfigurator>();
            if (found != null) return found;
            var extension = new TConfigurator();
            container.AddExtension(extension);
            return extension;
        }
    }

    // Unity 1.2's constructor injection configuration: the values to hand to the constructor of a type.
    public class InjectionConstructor
    {
        /// <summary>
        /// Values are handed to the constructor as they are; in the library a Type among them names
        /// a dependency to resolve, while here it only matches a parameter whose type accepts a
        /// Type object, such as Type or object.
        /// </summary>
        public InjectionConstructor(params object[] parameterValues) { ParameterValues = parameterValues ?? new object[0]; }
        public object[] ParameterValues { get; private set; }
    }

    public class InjectedMembers : UnityContainerExtension
    {
        protected override void Initialize() { }

        public InjectedMembers ConfigureInjectionFor<TTypeToInject>(InjectionConstructor injectionConstructor)
        {
            ((UnityContainer)Container).InjectedConstructors[typeof(TTypeToInject)] = injectionConstructor;
            return this;
        }
    }

    public class ExtensionContext
    {
        internal ExtensionContext(UnityContainer container) { Container = container; }
        public IUnityContainer Container { get; private set; }
        public StagedStrategyChain<UnityBuildStage> Strategies { get { return ((UnityContainer)Container).StrategiesInternal; } }
        public IPolicyList Policies { get { return ((UnityContainer)Container).PoliciesInternal; } }
    }

    public abstract class UnityContainerExtension
    {
        public IUnityContainer Container { get; private set; }
        protected ExtensionContext Context { get; private set; }

        public void InitializeExtension(ExtensionContext context)
        {
            Context = context;
            Container = context.Container;
            Initialize();
        }

        protected abstract void Initialize();

        public virtual void Remove() { }
    }

    public class UnityContainer : IUnityContainer
    {
        private readonly UnityContainer _parent;
        private readonly Dictionary<NamedTypeBuildKey, Registration> _registrations = new Dictionary<NamedTypeBuildKey, Registration>();
        private readonly List<UnityContainerExtension> _extensions = new List<UnityContainerExtension>();
        private readonly List<LifetimeManager> _lifetimes = new List<LifetimeManager>();
        internal readonly Dictionary<Type, InjectionConstructor> InjectedConstructors = new Dictionary<Type, InjectionConstructor>();

        internal T FindExtension<T>() where T : UnityContainerExtension { return _extensions.OfType<T>().FirstOrDefault(); }

        private InjectionConstructor FindInjectedConstructor(Type type)
        {
            InjectionConstructor found;
            for (var c = this; c != null; c = c._parent)
                if (c.InjectedConstructors.TryGetValue(type, out found)) return found;
            return null;
        }
        internal readonly StagedStrategyChain<UnityBuildStage> StrategiesInternal;
        internal readonly PolicyList PoliciesInternal;

        public UnityContainer() : this(null) { }

        private UnityContainer(UnityContainer parent)
        {
            _parent = parent;
            StrategiesInternal = parent == null ? new StagedStrategyChain<UnityBuildStage>() : new StagedStrategyChain<UnityBuildStage>(parent.StrategiesInternal);
            PoliciesInternal = parent == null ? new PolicyList() : new PolicyList(parent.PoliciesInternal);
            // Only a constructor selector is installed. Unlike Unity's container, the strategy
            // chain starts empty, no method selector is set and properties are never injected. The
            // container also does not register itself under IUnityContainer, as Unity does, so
            // resolving that interface fails here.
            if (parent == null)
            {
                PoliciesInternal.SetDefault<IConstructorSelectorPolicy>(new DefaultUnityConstructorSelectorPolicy());
            }
        }

        public IUnityContainer Parent { get { return _parent; } }

        public IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager)
        {
            Register(new NamedTypeBuildKey(from ?? to, name), to ?? from, lifetimeManager ?? new TransientLifetimeManager());
            return this;
        }

        public IUnityContainer RegisterInstance(Type t, string name, object instance, LifetimeManager lifetime)
        {
            lifetime = lifetime ?? new ContainerControlledLifetimeManager();
            lifetime.SetValue(instance);
            Register(new NamedTypeBuildKey(t, name), instance == null ? t : instance.GetType(), lifetime);
            return this;
        }

        private void Register(NamedTypeBuildKey key, Type mapTo, LifetimeManager lifetime)
        {
            _registrations[key] = new Registration { MapTo = mapTo, Lifetime = lifetime };
            _lifetimes.Add(lifetime);
        }

        private Registration FindRegistration(NamedTypeBuildKey key)
        {
            Registration registration;
            for (var c = this; c != null; c = c._parent)
                if (c._registrations.TryGetValue(key, out registration)) return registration;
            if (key.Type.IsGenericType && !key.Type.IsGenericTypeDefinition)
            {
                var open = FindRegistration(new NamedTypeBuildKey(key.Type.GetGenericTypeDefinition(), key.Name));
                if (open != null && open.MapTo.IsGenericTypeDefinition)
                    return new Registration { MapTo = open.MapTo.MakeGenericType(key.Type.GetGenericArguments()), Lifetime = new TransientLifetimeManager() };
            }
            return null;
        }

        public object Resolve(Type t, string name = null) { return BuildUp(new NamedTypeBuildKey(t, name), null); }

        public IEnumerable<object> ResolveAll(Type t)
        {
            var names = new List<string>();
            for (var c = this; c != null; c = c._parent)
                foreach (var key in c._registrations.Keys)
                    if (key.Type == t && key.Name != null && !names.Contains(key.Name)) names.Add(key.Name);
            return names.Select(n => Resolve(t, n)).ToList();
        }

        public object BuildUp(Type t, object existing, string name) { return BuildUp(new NamedTypeBuildKey(t, name), existing); }

        internal object BuildUp(NamedTypeBuildKey key, object existing)
        {
            try
            {
                var registration = existing == null ? FindRegistration(key) : null;
                if (registration != null)
                {
                    object value = registration.Lifetime.GetValue();
                    if (value != null) return value;
                }
                var context = new BuilderContext(this, key, existing) { BuildKey = new NamedTypeBuildKey(registration != null ? registration.MapTo : key.Type, key.Name) };
                foreach (IBuilderStrategy strategy in context.Strategies)
                {
                    strategy.PreBuildUp(context);
                    if (context.BuildComplete) break;
                }
                if (!context.BuildComplete)
                {
                    if (context.Existing == null) context.Existing = Create(context);
                    var methodSelector = PoliciesInternal.Get<IMethodSelectorPolicy>();
                    if (methodSelector != null)
                        foreach (SelectedMethod method in methodSelector.SelectMethods(context))
                            method.Method.Invoke(context.Existing, method.GetParameterResolvers().Select(r => r.Resolve(context)).ToArray());
                }
                if (registration != null && context.Existing != null) registration.Lifetime.SetValue(context.Existing);
                return context.Existing;
            }
            catch (ResolutionFailedException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new ResolutionFailedException(key.Type, key.Name, e.Message, e);
            }
        }

        private object Create(BuilderContext context)
        {
            Type type = context.BuildKey.Type;
            if (type.IsInterface || type.IsAbstract || type.IsGenericTypeDefinition)
                throw new InvalidOperationException(string.Format("The type {0} cannot be constructed. You must configure the container to supply this value.", type));
            InjectionConstructor injected = FindInjectedConstructor(type);
            if (injected != null)
            {
                object[] values = injected.ParameterValues;
                ConstructorInfo match = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == values.Length &&
                    c.GetParameters().Select((p, i) => values[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(values[i])).All(ok => ok));
                if (match == null) throw new InvalidOperationException(string.Format("The type {0} has no constructor taking the configured values.", type));
                return match.Invoke(values);
            }
            SelectedConstructor ctor = PoliciesInternal.Get<IConstructorSelectorPolicy>().SelectConstructor(context);
            if (ctor == null) throw new InvalidOperationException(string.Format("The type {0} has no constructor that can be used.", type));
            object[] args = ctor.GetParameterResolvers().Select(r => r.Resolve(context)).ToArray();
            try
            {
                return ctor.Constructor.Invoke(args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public void Teardown(object o)
        {
            var context = new BuilderContext(this, new NamedTypeBuildKey(o.GetType()), o);
            var strategies = context.Strategies.Reverse().ToList();
            strategies.ForEach(s => s.PreTearDown(context));
            strategies.ForEach(s => s.PostTearDown(context));
        }

        public IUnityContainer AddExtension(UnityContainerExtension extension)
        {
            _extensions.Add(extension);
            extension.InitializeExtension(new ExtensionContext(this));
            return this;
        }

        public IUnityContainer CreateChildContainer() { return new UnityContainer(this); }

        public void Dispose()
        {
            foreach (var extension in _extensions.OfType<IDisposable>()) extension.Dispose();
            _extensions.Clear();
            foreach (var lifetime in _lifetimes.OfType<IDisposable>()) lifetime.Dispose();
            _lifetimes.Clear();
            _registrations.Clear();
        }

        private class Registration
        {
            public Type MapTo;
            public LifetimeManager Lifetime;
        }

        private class BuilderContext : IBuilderContext
        {
            private readonly UnityContainer _container;
            public BuilderContext(UnityContainer container, NamedTypeBuildKey key, object existing)
            {
                _container = container;
                OriginalBuildKey = key;
                BuildKey = key;
                Existing = existing;
                Strategies = container.StrategiesInternal.MakeStrategyChain();
            }
            public IStrategyChain Strategies { get; private set; }
            public IPolicyList Policies { get { return _container.PoliciesInternal; } }
            public object OriginalBuildKey { get; private set; }
            public NamedTypeBuildKey BuildKey { get; set; }
            public object Existing { get; set; }
            public bool BuildComplete { get; set; }
            public object NewBuildUp(NamedTypeBuildKey newBuildKey) { return _container.BuildUp(newBuildKey, null); }
        }
    }
}

namespace Microsoft.Practices.Unity.ObjectBuilder
{
    /// <summary>Unity's default: the constructor marked [InjectionConstructor], else the longest public one.</summary>
    public class DefaultUnityConstructorSelectorPolicy : ConstructorSelectorPolicyBase<InjectionConstructorAttribute>
    {
        protected override IDependencyResolverPolicy CreateResolver(ParameterInfo parameter)
        {
            var attribute = parameter.GetCustomAttributes(false).OfType<DependencyResolutionAttribute>().FirstOrDefault();
            return attribute != null ? attribute.CreateResolver(parameter.ParameterType) : new NamedTypeDependencyResolverPolicy(parameter.ParameterType, null);
        }
    }
}
