using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Castle.DynamicProxy;
using Prirenor.Injection.MapFactory;

namespace Prirenor.DependencyInjector
{
    /// <summary>
    /// Serves the instances of a key-type map. Every call resolves the mapped type through the injector,
    /// so each instance has the lifestyle the container gives its type; nothing is cached here.
    /// </summary>
    class DefaultMapObjectProvider<TKey, TObject> : MapObjectProvider<TKey, TObject> where TObject : class
    {
        readonly KeyTypeMap<TKey, TObject> _map;
        readonly InjectorBase _injector;

        public DefaultMapObjectProvider(KeyTypeMap<TKey, TObject> map, InjectorBase injector)
        {
            _map = map;
            _injector = injector;
            KeyTypeMapping = new DefaultKeyTypeMapping<TKey, TObject>(map);
        }

        /// <inheritdoc />
        public IKeyTypeMappingDefinition<TKey, TObject> KeyTypeMapping { get; }

        /// <inheritdoc />
        public TObject GetInstance(TKey key) => TryGetInstance(key, out var instance)
            ? instance
            : throw new KeyNotFoundException($"Cannot return concrete implementation for Key {key}, this Key is expected to be registered in map provider factory IMapProvider<{typeof(TKey)}, {typeof(TObject)}>");

        /// <summary>
        /// A missing key gives false and a null instance; only <see cref="GetInstance"/> throws.
        /// </summary>
        public bool TryGetInstance(TKey key, out TObject instance)
        {
            var found = _map.Mappings.TryGetValue(key, out var type);
            instance = found ? (TObject)_injector.Resolve(type) : null;
            return found;
        }

        /// <inheritdoc />
        public Dictionary<TKey, TObject> GetAllInstances() => _map.Mappings.ToDictionary(pair => pair.Key, pair => (TObject)_injector.Resolve(pair.Value));

        /// <inheritdoc />
        public List<TObject> GetAllInstancesWithoutDuplicates() => KeyTypeMapping.GetAllTypesWithoutDuplicates().ConvertAll(type => (TObject)_injector.Resolve(type));
    }

    /// <summary>
    /// A map provider interface declares no members of its own (ex, IMetadataStoreFactory : MapObjectProvider&lt;K, V&gt;),
    /// so its proxy hands every call to the <see cref="DefaultMapObjectProvider{TKey,TObject}"/>.
    /// </summary>
    class MapProviderInterceptor : IInterceptor
    {
        readonly object _provider;

        public MapProviderInterceptor(object provider) => _provider = provider;

        public void Intercept(IInvocation invocation)
        {
            try
            {
                // Out arguments are written into invocation.Arguments, which the proxy hands back to the caller.
                invocation.ReturnValue = invocation.Method.Invoke(_provider, invocation.Arguments);
            }
            catch (TargetInvocationException e)
            {
                // The caller sees the provider's own exception (ex, KeyNotFoundException).
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
