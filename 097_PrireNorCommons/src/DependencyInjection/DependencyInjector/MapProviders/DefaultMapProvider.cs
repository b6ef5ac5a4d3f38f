/*
 * Serves objects registered by key in a KeyTypeMap in three forms: resolved instances,
 * ObjectProvider wrappers and LazyObject wrappers. Each form offers a lookup that throws on a
 * missing key, a Try lookup, a dictionary over all keys, and a list built from the mapping's type
 * list instead of from the keys. Every key maps to an implementation type, and each result comes
 * from resolving a type through the injector at call time, so nothing is cached in this class.
 */
using System;
using System.Collections.Generic;

using Prirenor.UtilCommon;

using Prirenor.Injection.MapFactory;
using Prirenor.Injection.Factories;

using PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders
{
    public class DefaultMapProvider<TKey, TObject>
        : MapObjectProvider<TKey, TObject>,
        MapProvider<TKey, TObject>,
        MapLazyObjectProvider<TKey, TObject>,
        IDefaultMapProvider
        where TObject : class
    {
        private UnityDependencyInjector _dependencyInjector;

        private KeyTypeMap<TKey, TObject> _map;
        private DefaultKeyTypeMapping<TKey, TObject> _keyTypeMapping;

        internal DefaultMapProvider(IDependencyInjector dependencyInjector, KeyTypeMap<TKey, TObject> map)
        {
            // The cast throws InvalidCastException if the injector is any other
            // IDependencyInjector implementation.
            _dependencyInjector = (UnityDependencyInjector)dependencyInjector;
            _map = map;
            // The mapping wrapper is built once over the same map and backs both the
            // KeyTypeMapping property and every without-duplicates list.
            _keyTypeMapping = new DefaultKeyTypeMapping<TKey, TObject>(map);
        }

        #region IMapProvider<TKey,TObject> Members

        public IKeyTypeMappingDefinition<TKey, TObject> KeyTypeMapping
        {
            get { return _keyTypeMapping; }
        }
        #endregion IMapProvider<TKey,TObject> Members

        #region Methods of MapObjectProvider<TKey, TObject>

        public TObject GetInstance(TKey key)
        {
            TObject instance;
            if (!TryGetInstance(key, out instance))
            {
                // Each throwing lookup delegates to its Try form and turns a missing key into
                // KeyNotFoundException, so callers that expect absent keys should call the Try
                // form.
                throw new KeyNotFoundException(string.Format("Cannot return concrete implementation for Key {0}, this Key is expected to be registered in map provider factory IMapProvider<{1}, {2}>", key, typeof(TKey), typeof(TObject)));
            }            

            return instance;
        }

        public bool TryGetInstance(TKey key, out TObject instance)
        {
            Type type;
            bool result = _map.Mappings.TryGetValue(key, out type);
            // On a missing key nothing is resolved and the out value is null, since TObject is a
            // class.
            instance = result ? GetInstanceInternal(type) : default(TObject);
            return result;
        }

        public Dictionary<TKey, TObject> GetAllInstances()
        {
            // Resolves once per key, so two keys mapped to the same type cause two separate
            // Resolve calls.
            return _map.Mappings.EnumerableToDictionary(keyPair => keyPair.Key, keyPair => GetInstanceInternal(keyPair.Value));
        }

        public List<TObject> GetAllInstancesWithoutDuplicates()
        {
            // Built from the mapping's type list rather than from the keys, so the result has one
            // element per type that list yields, not one per key.
            return _keyTypeMapping.GetAllTypesWithoutDuplicates().ConvertAll<TObject>(type => GetInstanceInternal(type));
        }

        private TObject GetInstanceInternal(Type type)
        {
            // Resolves by the runtime Type; the cast throws InvalidCastException if the resolved
            // object is not a TObject.
            return (TObject)_dependencyInjector.Resolve(type);
        }

        #endregion Methods of MapObjectProvider<TKey, TObject> 

        #region Methods of MapProvider<TKey, TObject>

        public ObjectProvider<TObject> GetProvider(TKey key)
        {
            ObjectProvider<TObject> provider;
            if (!TryGetProvider(key, out provider))
            {
                throw new KeyNotFoundException(String.Format(
                    "Cannot return concrete implementation for Key {0}, this Key {0} is expected to be registered in map provider factory IMapProvider<{1}, {2}>",
                    key,
                    typeof(TKey),
                    typeof(TObject)));
            }
            return provider;
        }

        public bool TryGetProvider(TKey key, out ObjectProvider<TObject> provider)
        {
            Type type;
            bool result = _map.Mappings.TryGetValue(key, out type);
            // A missing key leaves the provider null and resolves nothing.
            provider = result ? GetProviderInternal(type) : null;
            return result;
        }

        public Dictionary<TKey, ObjectProvider<TObject>> GetAllProviders()
        {
            return _map.Mappings.EnumerableToDictionary(keyPair => keyPair.Key, keyPair => GetProviderInternal(keyPair.Value));
        }

        public List<ObjectProvider<TObject>> GetAllProvidersWithoutDuplicates()
        {
            return _keyTypeMapping.GetAllTypesWithoutDuplicates().ConvertAll<ObjectProvider<TObject>>(type => GetProviderInternal(type));
        }

        private ObjectProvider<TObject> GetProviderInternal(Type type)
        {
            // Closes ObjectProvider<> over the implementation type, e.g. a key mapped to Foo
            // resolves ObjectProvider<Foo>; the cast then needs that object to also be assignable
            // to ObjectProvider<TObject>.
            Type typeProvider = typeof(ObjectProvider<>).MakeGenericType(type);
            return (ObjectProvider<TObject>)_dependencyInjector.Resolve(typeProvider);
        }

        #endregion Methods of MapProvider<TKey, TObject>

        #region Methods of MapLazyObjectProvider<TKey, TObject>

        public LazyObject<TObject> GetLazyObject(TKey key)
        {
            LazyObject<TObject> lazyObject;
            if (!TryGetLazyObject(key, out lazyObject))
            {
                throw new KeyNotFoundException(String.Format(
                    "Cannot return concrete implementation for Key {0}, this Key {0} is expected to be registered in map provider factory IMapProvider<{1}, {2}>",
                    key,
                    typeof(TKey),
                    typeof(TObject)));
            }
            return lazyObject;
        }

        public bool TryGetLazyObject(TKey key, out LazyObject<TObject> lazyObject)
        {
            Type type;
            bool result = _map.Mappings.TryGetValue(key, out type);
            // A missing key leaves the lazy object null and resolves nothing.
            lazyObject = result ? GetLazyObjectInternal(type) : null;
            return result;
        }

        public Dictionary<TKey, LazyObject<TObject>> GetAllLazyObjects()
        {
            return _map.Mappings.EnumerableToDictionary(keyPair => keyPair.Key, keyPair => GetLazyObjectInternal(keyPair.Value));
        }

        public List<LazyObject<TObject>> GetAllLazyObjectsWithoutDuplicates()
        {
            return _keyTypeMapping.GetAllTypesWithoutDuplicates().ConvertAll<LazyObject<TObject>>(type => GetLazyObjectInternal(type));
        }

        private LazyObject<TObject> GetLazyObjectInternal(Type type)
        {
            // Same scheme as for providers: a key mapped to Foo resolves LazyObject<Foo>, which
            // must also be assignable to LazyObject<TObject> for the cast to succeed.
            Type lazyObjectType = typeof(LazyObject<>).MakeGenericType(type);
            return (LazyObject<TObject>)_dependencyInjector.Resolve(lazyObjectType);
        }
        #endregion
    }
}
