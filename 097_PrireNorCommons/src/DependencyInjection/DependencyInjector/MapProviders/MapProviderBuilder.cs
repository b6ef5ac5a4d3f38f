using System;
using System.Collections.Generic;
using Prirenor.Injection.MapFactory;
using Prirenor.UtilCommon;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders
{
    /// <summary>
    /// Non generic dependency injector Map provider builder proxy.
    /// Allows to add bindings without knowing the key type explicitly.
    /// </summary>
    public class MapProviderBuilder
    {
        private readonly Type _keyType;
        private readonly Type _baseType;

        private IMapProviderBuilder _genericMapProviderBuilder;

        public MapProviderBuilder(Type keyType, Type baseType)
        {
            _keyType = keyType;
            _baseType = baseType;

            // The generic builder is created by reflection because the key and base types are
            // known only at runtime. All later calls go through the non-generic
            // IMapProviderBuilder view. A value-type baseType fails here because
            // MapProviderBuilder<,> requires a reference type for its object argument.
            _genericMapProviderBuilder = (IMapProviderBuilder)
                Activator.CreateInstance(typeof(MapProviderBuilder<,>).MakeGenericType(_keyType, _baseType));
        }

        /// <summary>
        /// Add a list of bindings of key type => concrete object.
        /// </summary>
        public MapProviderBuilder AddBindings<TKey, TObject>(KeyTypeMap<TKey, TObject> keyTypeMap) 
            where TObject : class
        {
            return AddBindingsInternal(keyTypeMap.Mappings);
        }

        /// <summary>
        /// Add a list of bindings of key type => concrete object.
        /// </summary>
        public MapProviderBuilder AddBindings<TKey>(Dictionary<TKey, Type> keyTypeMap)
        {
            return AddBindingsInternal(keyTypeMap);
        }

        private MapProviderBuilder AddBindingsInternal<TKey>(Dictionary<TKey, Type> keyTypeMap)
        {
            // Nothing ties TKey to the key type given to the constructor. The keys are boxed into
            // a new object-keyed dictionary so they can reach the dynamic AddBindings of the
            // generic builder.
            _genericMapProviderBuilder.AddBindings(keyTypeMap.EnumerableToDictionary(keyType => (object)keyType.Key, keyType => keyType.Value));

            return this;
        }

        /// <summary>
        /// Add a list of bindings of key type => concrete object.
        /// Dynamic version
        /// </summary>
        public MapProviderBuilder AddBindings(Dictionary<object, Type> keyTypeMap)
        {
            // Keys are passed through as object, so no compile-time check ties them to the key
            // type.
            _genericMapProviderBuilder.AddBindings(keyTypeMap);

            return this;
        }

        /// <summary>
        /// Build a generator based on the bindings and with the factory interface passed as a parameter
        /// </summary>
        /// <typeparam name="TFactoryInterface">The factory interface</typeparam>
        /// <returns>A generator <seealso cref="MapProviderGenerator"/></returns>
        public MapProviderGenerator Build<TFactoryInterface>() where TFactoryInterface : class, IMapProvider
        {
            // The type argument only supplies the interface type. The assignability and interface
            // checks run in the generic builder.
            return _genericMapProviderBuilder.Build(typeof(TFactoryInterface));
        }
        
        /// <summary>
        /// Build a generator based on the bindings and with the factory interface passed as a parameter
        /// </summary>
        /// <param name="factoryInterface">The factory interface type</param>
        /// <returns>A generator <seealso cref="MapProviderGenerator"/></returns>
        public MapProviderGenerator Build(Type factoryInterface)
        {
            return _genericMapProviderBuilder.Build(factoryInterface);
        }
    }
}
