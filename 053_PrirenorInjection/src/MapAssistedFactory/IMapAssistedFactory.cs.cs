using Prirenor.Injection.Factories;
using Prirenor.Injection.MapFactory;
using System;
using System.Collections.Generic;

namespace Prirenor.Injection.MapAssistedFactory
{
    /// <summary>
    /// Non generic base of every map of assisted factories
    /// </summary>
    public interface IMapAssistedFactory
    {
    }

    /// <summary>
    /// Interface to define how to get a key value to build the Object
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TAssistedFactory"></typeparam>
    /// <typeparam name="TObject"></typeparam>
    public interface IMapAssistedFactory<TKey, TObject, TAssistedFactory> : IMapAssistedFactory
        where TObject : class
        where TAssistedFactory : IAssistedInjectionFactory<TObject>
    {
        /// <summary>
        /// Key-Type mapping definition
        /// </summary>
        IKeyTypeMappingDefinition<TKey, TObject> KeyTypeMapping { get; }
    }

    /// <summary>
    /// Interface to define how to get a key value to build the Object
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TObject"></typeparam>
    /// <typeparam name="TAssistedFactory"></typeparam>
    public interface MapAssistedFactory<TKey, TObject, TAssistedFactory> : IMapAssistedFactory<TKey, TObject, TAssistedFactory>
        where TObject : class
        where TAssistedFactory : IAssistedInjectionFactory<TObject>
    {
        /// <summary>
        /// Gets the mapped <see cref="TAssistedFactory"/> associated to the key <see cref="TKey"/>
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        TAssistedFactory GetFactory(TKey key);

        /// <summary>
        /// Try to gets an instance of mapped <see cref="TAssistedFactory"/> associated to the key <see cref="TKey"/>
        /// </summary>
        /// <param name="key"></param>
        /// <param name="assistedFactory"></param>
        /// <returns></returns>
        bool TryGetFactory(TKey key, out TAssistedFactory assistedFactory);

        /// <summary>
        /// Get all the mapped <see cref="TAssistedFactory"/>
        /// </summary>
        /// <returns></returns>
        Dictionary<TKey, TAssistedFactory> GetAllFactories();

        /// <summary>
        /// Get all the mapped <see cref="TAssistedFactory"/> without duplicated objects
        /// </summary>
        /// <returns></returns>
        List<TAssistedFactory> GetAllFactoriesWithoutDuplicates();
    }
}
