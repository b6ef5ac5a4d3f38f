// Stand-in for Unity 2's ObjectBuilder2 pipeline (Microsoft.Practices.ObjectBuilder2): build keys,
// strategies run in stage order, policies, constructor and method selection. Only what PrireNor.Commons calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.ObjectBuilder2
{
    public class NamedTypeBuildKey
    {
        public NamedTypeBuildKey(Type type, string name) { Type = type; Name = string.IsNullOrEmpty(name) ? null : name; }
        public NamedTypeBuildKey(Type type) : this(type, null) { }
        public Type Type { get; private set; }
        public string Name { get; private set; }
        public override bool Equals(object obj) { var k = obj as NamedTypeBuildKey; return k != null && k.Type == Type && k.Name == Name; }
        public override int GetHashCode() { return (Type == null ? 0 : Type.GetHashCode()) ^ (Name ?? string.Empty).GetHashCode(); }
        public override string ToString() { return Type + (Name == null ? string.Empty : ":" + Name); }
    }

    public interface IBuilderPolicy { }

    /// <summary>
    /// Only default policies, one per policy type, are kept; the library's policy list also stores
    /// and looks up policies per build key, which this stub has no way to do.
    /// </summary>
    public interface IPolicyList
    {
        void SetDefault<TPolicy>(TPolicy policy) where TPolicy : IBuilderPolicy;
        TPolicy Get<TPolicy>() where TPolicy : class, IBuilderPolicy;
    }

    public class PolicyList : IPolicyList
    {
        private readonly PolicyList _inner;
        private readonly Dictionary<Type, IBuilderPolicy> _defaults = new Dictionary<Type, IBuilderPolicy>();
        public PolicyList() { }
        public PolicyList(PolicyList inner) { _inner = inner; }
        public void SetDefault<TPolicy>(TPolicy policy) where TPolicy : IBuilderPolicy { _defaults[typeof(TPolicy)] = policy; }
        public TPolicy Get<TPolicy>() where TPolicy : class, IBuilderPolicy
        {
            IBuilderPolicy p;
            if (_defaults.TryGetValue(typeof(TPolicy), out p)) return (TPolicy)p;
            return _inner == null ? null : _inner.Get<TPolicy>();
        }
    }

    public interface IBuilderStrategy
    {
        void PreBuildUp(IBuilderContext context);
        void PostBuildUp(IBuilderContext context);
        void PreTearDown(IBuilderContext context);
        void PostTearDown(IBuilderContext context);
    }

    public abstract class BuilderStrategy : IBuilderStrategy
    {
        public virtual void PreBuildUp(IBuilderContext context) { }
        public virtual void PostBuildUp(IBuilderContext context) { }
        public virtual void PreTearDown(IBuilderContext context) { }
        public virtual void PostTearDown(IBuilderContext context) { }
    }

    /// <summary>
    /// Only enumerable here: the library's strategy chain also offers Reverse, ExecuteBuildUp and
    /// ExecuteTearDown, so in this stub the caller walks the strategies itself, as
    /// UnityContainer.BuildUp and Teardown do.
    /// </summary>
    public interface IStrategyChain : IEnumerable<IBuilderStrategy> { }

    public class StrategyChain : IStrategyChain
    {
        private readonly List<IBuilderStrategy> _strategies;
        public StrategyChain(IEnumerable<IBuilderStrategy> strategies) { _strategies = new List<IBuilderStrategy>(strategies); }
        public IEnumerator<IBuilderStrategy> GetEnumerator() { return _strategies.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Strategies grouped by stage; a child chain runs its parent's strategies of a stage before its own.</summary>
    public class StagedStrategyChain<TStageEnum>
    {
        private readonly StagedStrategyChain<TStageEnum> _inner;
        private readonly SortedDictionary<int, List<IBuilderStrategy>> _stages = new SortedDictionary<int, List<IBuilderStrategy>>();
        public StagedStrategyChain() { }
        public StagedStrategyChain(StagedStrategyChain<TStageEnum> inner) { _inner = inner; }

        public void Add(IBuilderStrategy strategy, TStageEnum stage)
        {
            int key = Convert.ToInt32(stage);
            List<IBuilderStrategy> list;
            if (!_stages.TryGetValue(key, out list)) _stages[key] = list = new List<IBuilderStrategy>();
            list.Add(strategy);
        }

        private List<IBuilderStrategy> Stage(int key)
        {
            var result = _inner == null ? new List<IBuilderStrategy>() : _inner.Stage(key);
            List<IBuilderStrategy> list;
            if (_stages.TryGetValue(key, out list)) result.AddRange(list);
            return result;
        }

        public IStrategyChain MakeStrategyChain()
        {
            var keys = new SortedSet<int>(Enum.GetValues(typeof(TStageEnum)).Cast<object>().Select(Convert.ToInt32));
            return new StrategyChain(keys.SelectMany(Stage));
        }
    }

    public interface IBuilderContext
    {
        IStrategyChain Strategies { get; }
        IPolicyList Policies { get; }
        object OriginalBuildKey { get; }
        NamedTypeBuildKey BuildKey { get; set; }
        object Existing { get; set; }
        bool BuildComplete { get; set; }
        object NewBuildUp(NamedTypeBuildKey newBuildKey);
    }

    public interface IDependencyResolverPolicy : IBuilderPolicy
    {
        object Resolve(IBuilderContext context);
    }

    public class NamedTypeDependencyResolverPolicy : IDependencyResolverPolicy
    {
        public NamedTypeDependencyResolverPolicy(Type type, string name) { Type = type; Name = name; }
        public Type Type { get; private set; }
        public string Name { get; private set; }
        public object Resolve(IBuilderContext context) { return context.NewBuildUp(new NamedTypeBuildKey(Type, Name)); }
    }

    public class SelectedMemberWithParameters
    {
        private readonly List<IDependencyResolverPolicy> _resolvers = new List<IDependencyResolverPolicy>();
        public void AddParameterResolver(IDependencyResolverPolicy resolver) { _resolvers.Add(resolver); }
        public IDependencyResolverPolicy[] GetParameterResolvers() { return _resolvers.ToArray(); }
    }

    public class SelectedConstructor : SelectedMemberWithParameters
    {
        public SelectedConstructor(ConstructorInfo constructor) { Constructor = constructor; }
        public ConstructorInfo Constructor { get; private set; }
    }

    public class SelectedMethod : SelectedMemberWithParameters
    {
        public SelectedMethod(MethodInfo method) { Method = method; }
        public MethodInfo Method { get; private set; }
    }

    public interface IConstructorSelectorPolicy : IBuilderPolicy
    {
        SelectedConstructor SelectConstructor(IBuilderContext context);
    }

    public interface IMethodSelectorPolicy : IBuilderPolicy
    {
        IEnumerable<SelectedMethod> SelectMethods(IBuilderContext context);
    }

    /// <summary>Picks the constructor marked with the attribute, else the one with most parameters.</summary>
    public abstract class ConstructorSelectorPolicyBase<TInjectionConstructorMarkerAttribute> : IConstructorSelectorPolicy
        where TInjectionConstructorMarkerAttribute : Attribute
    {
        public SelectedConstructor SelectConstructor(IBuilderContext context)
        {
            Type type = context.BuildKey.Type;
            ConstructorInfo[] ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The marker attribute is looked for on non-public constructors too, and the first
            // marked one is taken; the library searches public constructors only and throws when
            // more than one is marked.
            ConstructorInfo ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(TInjectionConstructorMarkerAttribute), true));
            if (ctor == null)
            {
                var publics = ctors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).ToList();
                if (publics.Count > 1 && publics[0].GetParameters().Length == publics[1].GetParameters().Length)
                    throw new InvalidOperationException(string.Format("The type {0} has multiple constructors of length {1}. Unable to disambiguate.", type, publics[0].GetParameters().Length));
                ctor = publics.FirstOrDefault()
                    ?? ctors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            }
            if (ctor == null) return null;
            var result = new SelectedConstructor(ctor);
            foreach (ParameterInfo p in ctor.GetParameters()) result.AddParameterResolver(CreateResolver(p));
            return result;
        }

        protected abstract IDependencyResolverPolicy CreateResolver(ParameterInfo parameter);
    }

    /// <summary>Selects the instance methods marked with the attribute.</summary>
    public abstract class MethodSelectorPolicyBase<TMarkerAttribute> : IMethodSelectorPolicy
        where TMarkerAttribute : Attribute
    {
        public IEnumerable<SelectedMethod> SelectMethods(IBuilderContext context)
        {
            foreach (MethodInfo m in context.BuildKey.Type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!m.IsDefined(typeof(TMarkerAttribute), true)) continue;
                var selected = new SelectedMethod(m);
                foreach (ParameterInfo p in m.GetParameters()) selected.AddParameterResolver(CreateResolver(p));
                yield return selected;
            }
        }

        protected abstract IDependencyResolverPolicy CreateResolver(ParameterInfo parameter);
    }

    public static class Sequence
    {
        public static IEnumerable<TResult> OfType<TResult>(IEnumerable source) { return source.OfType<TResult>(); }
    }
}
