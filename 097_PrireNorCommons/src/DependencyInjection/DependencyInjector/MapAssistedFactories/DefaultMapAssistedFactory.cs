/*
 * Serves assisted-injection factories looked up by key, where each key maps to a concrete type of
 * TObject. At construction it wraps the map in a DefaultKeyTypeMapping and uses the given injector
 * to build one assisted factory per type listed by GetAllTypesWithoutDuplicates. A lookup then
 * goes from key to type through the map, and from type to the prebuilt factory. Keys that map to
 * the same type share one factory instance.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.Utils;
using PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation;
using Prirenor.Injection.Factories;
using Prirenor.Injection.MapAssistedFactory;
using Prirenor.Injection.MapFactory;
using Prirenor.UtilCommon;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.MapAssistedFactories
{
    public class DefaultMapAssistedFactory<TKey, TObject, TAssistedFactory>
        : MapAssistedFactory<TKey, TObject, TAssistedFactory>,
            IDefaultMapAssistedFactory
        where TObject : class
        where TAssistedFactory : class, IAssistedInjectionFactory<TObject>
    {
        private UnityDependencyInjector _dependencyInjector;
        private KeyTypeMap<TKey, TObject> _map;
        private DefaultKeyTypeMapping<TKey, TObject> _keyTypeMapping;
        /// <summary>
        /// Filled once in the constructor and only read afterwards; keyed by concrete type, not by
        /// key.
        /// </summary>
        private Dictionary<Type, TAssistedFactory> _concreteAssistedFactories;

        internal DefaultMapAssistedFactory(IDependencyInjector dependencyInjector, KeyTypeMap<TKey, TObject> map)
        {
            _dependencyInjector = (UnityDependencyInjector)dependencyInjector;
            _map = map;
            _keyTypeMapping = new DefaultKeyTypeMapping<TKey, TObject>(map);
            // Every factory is built here, so a failure to generate one surfaces at construction
            // rather than on the first lookup.
            _concreteAssistedFactories = GenerateConcreteAssistedFactories(_keyTypeMapping, _dependencyInjector);
        }

        public IKeyTypeMappingDefinition<TKey, TObject> KeyTypeMapping
        {
            get { return _keyTypeMapping; }
        }

        public TAssistedFactory GetFactory(TKey key)
        {
            TAssistedFactory assistedFactory;
            // The exception message names the key and the three generic types.
            if (!TryGetFactory(key, out assistedFactory))
                throw new KeyNotFoundException(string.
                                                   Format(
                                                       "Cannot return concrete implementation for Key {0}, " +
                                                       "this Key {0} is expected to be registered in map assisted factory IMapAssistedFactory<{1}, {2}, {3}>",
                                                       key, typeof(TKey), typeof(TObject), typeof(TAssistedFactory)));
            return assistedFactory;
        }

        public bool TryGetFactory(TKey key, out TAssistedFactory assistedFactory)
        {
            Type concreteType;
            bool result = _map.Mappings.TryGetValue(key, out concreteType);
            // An unmapped key gives false and a null factory.
            assistedFactory = result ? GetFactoryInternal(concreteType) : null;
            return result;
        }

        /// <summary>
        /// Example: keys A and B mapped to type X and key C mapped to Y give three entries, and A
        /// and B point at the same factory object.
        /// </summary>
        public Dictionary<TKey, TAssistedFactory> GetAllFactories()
        {
            return _map.Mappings.EnumerableToDictionary(keyPair => keyPair.Key,
                                                        keyPair => GetFactoryInternal(keyPair.Value));
        }

        /// <summary>
        /// For the same A, B, C example this returns two factories, one per type.
        /// </summary>
        public List<TAssistedFactory> GetAllFactoriesWithoutDuplicates()
        {
            return _keyTypeMapping.
                GetAllTypesWithoutDuplicates().
                    ConvertAll(type => GetFactoryInternal(type));
        }

        private TAssistedFactory GetFactoryInternal(Type type)
        {
            // Indexes the table built at construction, so a type that was not in the mapping then
            // throws KeyNotFoundException.
            return _concreteAssistedFactories[type];
        }

        private static Dictionary<Type, TAssistedFactory> GenerateConcreteAssistedFactories(
            IKeyTypeMappingDefinition<TKey, TObject> keyTypeMapping, IDependencyInjector dependencyInjector)
        {
            return keyTypeMapping.
                GetAllTypesWithoutDuplicates().
                    EnumerableToDictionary(
                        type => type,
                        type => GenerateConcreteAssistedFactory(type, dependencyInjector));
        }

        /// <summary>
        /// Binds TObject to concreteType on a fresh assisted factory builder, then builds a
        /// provider for the TAssistedFactory interface. It asks that provider for a factory backed
        /// by the injector and casts the result to TAssistedFactory.
        /// </summary>
        private static TAssistedFactory GenerateConcreteAssistedFactory(Type concreteType, IDependencyInjector dependencyInjector)
        {
            var builder = new AssistedFactoryBuilder();
            builder.ImplementInternal(AnnotatedTypeKey.Create(typeof(TObject)), concreteType);
            var provider = builder.Build(typeof(TAssistedFactory));

            var concreteAssistedFactory = (TAssistedFactory)provider.BuildFactory(dependencyInjector);

            return concreteAssistedFactory;
        }
    }
}
