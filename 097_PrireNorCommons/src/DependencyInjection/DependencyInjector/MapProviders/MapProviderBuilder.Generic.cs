using System;
using System.Collections.Generic;
using Prirenor.Injection.MapFactory;
using Prirenor.UtilCommon;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders
{
    /// <summary>
    /// Generic dependency injector Map provider builder proxy
    /// </summary>
    /// <typeparam name="TKey">The map key type</typeparam>
    /// <typeparam name="TObject">The base value object type</typeparam>
    public class MapProviderBuilder<TKey, TObject> : IMapProviderBuilder where TObject: class
    {
        /// <summary>
        /// There is one map per builder. Every AddBindings call adds to it, and Build hands this
        /// same instance, not a copy, to each generator.
        /// </summary>
        private readonly KeyTypeMap<TKey, TObject> _keyTypeMapping; 

        public MapProviderBuilder()
        {
            _keyTypeMapping = new KeyTypeMap<TKey, TObject>();
        }

        /// <summary>
        /// Add a list of bindings of key type => concrete object
        /// </summary>
        public MapProviderBuilder<TKey, TObject> AddBindings(KeyTypeMap<TKey, TObject> keyTypeMap)
        {
            return AddBindingsInternal(keyTypeMap.Mappings);
        }

        /// <summary>
        /// Add a list of bindings of key type => concrete object
        /// </summary>
        public MapProviderBuilder<TKey, TObject> AddBindings(Dictionary<TKey, Type> keyTypeMap)
        {
            return AddBindingsInternal(keyTypeMap);
        }

        private MapProviderBuilder<TKey, TObject> AddBindingsInternal(Dictionary<TKey, Type> keyTypeMap)
        {
            // Bindings are added in the dictionary's enumeration order. What happens with a key
            // that is already bound is left to KeyTypeMap.AddBinding.
            foreach (var mapping in keyTypeMap)
            {
                _keyTypeMapping.AddBinding(mapping.Key, mapping.Value);
            }

            return this;
        }

        /// <summary>
        /// Add a list of bindings of key type => concrete object.
        /// Dynamic version
        /// </summary>
        public void AddBindings(Dictionary<object, Type> keyTypeMap)
        {
            // This is the object-keyed path the non-generic builder uses. The keys are not checked
            // against TKey here.
            foreach (var mapping in keyTypeMap)
            {
                _keyTypeMapping.AddBinding(mapping.Key, mapping.Value);
            }
        }

        /// <summary>
        /// Build a generator based on the bindings and with the factory interface passed as a parameter
        /// </summary>
        /// <typeparam name="TFactoryInterface">The factory interface</typeparam>
        /// <returns>A generator <seealso cref="MapProviderGenerator"/></returns>
        public MapProviderGenerator Build<TFactoryInterface>() 
            where TFactoryInterface : class, IMapProvider<TKey, TObject>
        {
            return BuildInternal(typeof (TFactoryInterface));
        }

        /// <summary>
        /// Build a generator based on the bindings and with the factory interface passed as a parameter
        /// </summary>
        /// <param name="factoryInterface">The factory interface type</param>
        /// <returns>A generator <seealso cref="MapProviderGenerator"/></returns>
        public MapProviderGenerator Build(Type factoryInterface)
        {
            return BuildInternal(factoryInterface);
        }

        private MapProviderGenerator BuildInternal(Type factoryInterface)
        {
            // Both checks run only at Build time, not when bindings are added. The non-generic
            // Build(Type) path has no compile-time constraint, so these are the only checks there.
            Check.IsAssignableTo<IMapProvider>(factoryInterface);
            Check.IsInterface(factoryInterface);

            // The key and base types come from this builder's own type arguments, so they always
            // match the mapping passed alongside.
            return new MapProviderGenerator(factoryInterface, typeof(TKey), typeof(TObject), _keyTypeMapping);
        }
    }
}
