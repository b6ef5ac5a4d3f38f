/*
 * Collects key-to-type bindings and turns them into a generator for a map assisted factory
 * interface. The non-generic builder takes its three types at run time and creates the matching
 * closed generic builder by reflection. It forwards every call to that builder through
 * IMapAssistedFactoryBuilder, boxing keys to object on the way. The generic builder stores the
 * bindings in one KeyTypeMap. On Build it checks the requested interface and passes it, the three
 * type arguments and that map to a new MapAssistedFactoryGenerator. The typed AddBindings
 * overloads return the builder so calls can be chained before Build.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.MapAssistedFactory;
using Prirenor.Injection.MapFactory;
using Prirenor.UtilCommon;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.MapAssistedFactories
{

	public class MapAssistedFactoryBuilder
	{
        private readonly Type _keyType;
        private readonly Type _baseType;
        private readonly Type _concreteAssistedFactoryInterface;

        private IMapAssistedFactoryBuilder _genericMapAssistedFactoryBuilder;

        public MapAssistedFactoryBuilder(Type keyType, Type baseType, Type concreteAssistedFactoryInterface)
        {
            _keyType = keyType;
            _baseType = baseType;
            _concreteAssistedFactoryInterface = concreteAssistedFactoryInterface;
            // MakeGenericType throws ArgumentException if baseType is not a reference type or if
            // the factory interface does not implement IAssistedInjectionFactory of baseType,
            // because those are the generic builder's constraints.
            _genericMapAssistedFactoryBuilder = (IMapAssistedFactoryBuilder)
                Activator.CreateInstance(typeof(MapAssistedFactoryBuilder<,,>).
                    MakeGenericType(_keyType, _baseType, _concreteAssistedFactoryInterface));
        }

        public MapAssistedFactoryBuilder AddBindings<TKey, TObject>(KeyTypeMap<TKey, TObject> keyTypeMap)
        {
            return AddBindingsInternal(keyTypeMap.Mappings);
        }

        public MapAssistedFactoryBuilder AddBindings<TKey>(Dictionary<TKey, Type> keyTypeMap)
        {
            return AddBindingsInternal(keyTypeMap);
        }

        /// <summary>
        /// Boxes each key to object so that the untyped interface method can accept the pairs.
        /// </summary>
        private MapAssistedFactoryBuilder AddBindingsInternal<TKey>(Dictionary<TKey, Type> keyTypeMap)
        {
            _genericMapAssistedFactoryBuilder.AddBindings(
                keyTypeMap.
                    EnumerableToDictionary(
                        keyType => (object)keyType.Key,
                        keyType => keyType.Value
                    )
                );
            return this;
        }

        public MapAssistedFactoryBuilder AddBindings(Dictionary<object, Type> keyTypeMap)
        {
            _genericMapAssistedFactoryBuilder.AddBindings(keyTypeMap);
            return this;
        }

        public MapAssistedFactoryGenerator Build<TMapFactoryInterface>() 
            where TMapFactoryInterface: class, IMapAssistedFactory
        {
            // Only the IMapAssistedFactory constraint is checked at compile time here; the generic
            // builder's run-time checks still apply.
            return _genericMapAssistedFactoryBuilder.Build(typeof(TMapFactoryInterface));
        }

        public MapAssistedFactoryGenerator Build(Type mapFactoryInterface)
        {
            return _genericMapAssistedFactoryBuilder.Build(mapFactoryInterface);
        }

    }

	public class MapAssistedFactoryBuilder<TKey, TObject, TAssistedFactory> : IMapAssistedFactoryBuilder
        where TObject : class 
        where TAssistedFactory : IAssistedInjectionFactory<TObject>
	{
        private readonly KeyTypeMap<TKey, TObject> _keyTypeMapping;

        public MapAssistedFactoryBuilder()
        {
            _keyTypeMapping = new KeyTypeMap<TKey, TObject>();
        }

        public MapAssistedFactoryBuilder<TKey, TObject, TAssistedFactory> AddBindings(KeyTypeMap<TKey, TObject> keyTypeMap)
		{
            return AddBindingsInternal(keyTypeMap.Mappings);
		}

        public MapAssistedFactoryBuilder<TKey, TObject, TAssistedFactory> AddBindings(Dictionary<TKey, Type> keyTypeMap)
        {
            return AddBindingsInternal(keyTypeMap);
        }

        private MapAssistedFactoryBuilder<TKey, TObject, TAssistedFactory> AddBindingsInternal(Dictionary<TKey, Type> keyTypeMap)
        {
            // Each pair is passed to KeyTypeMap.AddBinding one at a time.
            foreach (KeyValuePair<TKey, Type> pair in keyTypeMap)
            {
                _keyTypeMapping.AddBinding(pair.Key, pair.Value);
            }
            return this;
        }

        /// <summary>
        /// Entry point used by the non-generic builder; unlike the typed overloads, it returns
        /// nothing.
        /// </summary>
        public void AddBindings(Dictionary<object, Type> keyTypeMap)
        {
            foreach (var pair in keyTypeMap)
            {
                _keyTypeMapping.AddBinding(pair.Key, pair.Value);
            }
        }

        public MapAssistedFactoryGenerator Build<TMapFactoryInterface>()
            where TMapFactoryInterface: class, IMapAssistedFactory<TKey, TObject, TAssistedFactory>
        {
            return BuildInternal(typeof (TMapFactoryInterface));
        }

        public MapAssistedFactoryGenerator Build(Type mapFactoryInterface)
        {
            return BuildInternal(mapFactoryInterface);
        }

        private MapAssistedFactoryGenerator BuildInternal(Type mapFactoryInterface)
        {
            // The Type overload has no compile-time constraint, so these checks are the only test
            // that the type is an interface assignable to IMapAssistedFactory.
            Check.IsAssignableTo<IMapAssistedFactory>(mapFactoryInterface);
            Check.IsInterface(mapFactoryInterface);

            // The generator receives this builder's own map instance together with the three type
            // arguments.
            return new MapAssistedFactoryGenerator(
                mapFactoryInterface,
                typeof(TAssistedFactory),
                typeof(TKey),
                typeof(TObject),
                _keyTypeMapping);
        }
	}
}
