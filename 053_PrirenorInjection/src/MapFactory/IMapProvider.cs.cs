using Prirenor.Injection.Factories;
using Prirenor.Injection.MapKeys;
using System.Collections.Generic;

namespace Prirenor.Injection.MapFactory
{
    /// <summary>
    /// Non generic base of every map provider
    /// </summary>
    public interface IMapProvider
    {
    }

    /// <summary>
    /// Interface to define how to get an object instance
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TObject"></typeparam>
    public interface IMapProvider<TKey, TObject> : IMapProvider
        where TObject : class
    {
        /// <summary>
        /// Key-Type mapping definition
        /// </summary>
        IKeyTypeMappingDefinition<TKey, TObject> KeyTypeMapping { get; }
    }

    /// <summary>
    /// Interface to encapsulate logic how to get a map <see cref="TObject"/> with the <paramref name="key"/>
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TObject"></typeparam>
    public interface MapObjectProvider<TKey, TObject> : IMapProvider<TKey, TObject>
        where TObject : class
    {
        /// <summary>
        /// Gets an instance of the object <typeparamref name="TObject"/>
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        TObject GetInstance(TKey key);

        /// <summary>
        /// Try to gets an instance of mapped object <typeparamref name="TObject"/> associated to the key <see cref="TKey"/>
        /// </summary>
        /// <param name="key"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        bool TryGetInstance(TKey key, out TObject instance);

        /// <summary>
        /// Gets all the instances associated to each key
        /// If <see cref="TKey"/> is reference object, could benefit of CyclerReferenceId, it depends of the implementation itself
        /// </summary>
        Dictionary<TKey, TObject> GetAllInstances();

        /// <summary>
        /// Gets all instances without duplicates a specific key
        /// </summary>
        /// <returns></returns>
        List<TObject> GetAllInstancesWithoutDuplicates();
    }

    /// <summary>
    /// Interface to encapsulate logic how to get a map <see cref="ObjectProvider{TObject}"/> with the <paramref name="key"/>
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TObject"></typeparam>
    public interface MapProvider<TKey, TObject> : IMapProvider<TKey, TObject>
        where TObject : class
    {
        /// <summary>
        /// Gets an instance of the object <see cref="ObjectProvider{TObject}"/>
        /// </summary>
        ObjectProvider<TObject> GetProvider(TKey key);

        /// <summary>
        /// Try to gets an instance of mapped object <typeparamref name="TObject"/> associated to the key <see cref="TKey"/>
        /// </summary>
        /// <param name="key"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        bool TryGetProvider(TKey key, out ObjectProvider<TObject> provider);

        /// <summary>
        /// Gets all the instances associated to each key
        /// If <see cref="TKey"/> is reference object, could benefit of CyclerReferenceId, it depends of the implementation itself
        /// </summary>
        Dictionary<TKey, ObjectProvider<TObject>> GetAllProviders();

        /// <summary>
        /// Gets all instances without duplicates a specific key
        /// </summary>
        /// <returns></returns>
        List<ObjectProvider<TObject>> GetAllProvidersWithoutDuplicates();
    }

    /// <summary>
    /// Interface to encapsulate logic how to get a map <see cref="LazyObject{TObject}"/> with the <paramref name="key"/>
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TObject"></typeparam>
    public interface MapLazyObjectProvider<TKey, TObject> : IMapProvider<TKey, TObject>
    where TObject : class
    {

        /// <summary>
        /// Gets an instance of the object <typeparamref name="TObject"/>
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        LazyObject<TObject> GetLazyObject(TKey key);

        /// <summary>
        /// Try to gets an instance of mapped object <typeparamref name="TObject"/> associated to the key <see cref="TKey"/>
        /// </summary>
        /// <param name="key"></param>
        /// <param name="lazyObject"></param>
        /// <returns></returns>
        bool TryGetLazyObject(TKey key, out LazyObject<TObject> lazyObject);

        /// <summary>
        /// Gets all the instances associated to each key
        /// If <see cref="TKey"/> is reference object, could benefit of CyclerReferenceId, it depends of the implementation itself
        /// </summary>
        Dictionary<TKey, LazyObject<TObject>> GetAllLazyObjects();

        /// <summary>
        /// Gets all instances without duplicates a specific key
        /// </summary>
        /// <returns></returns>
        List<LazyObject<TObject>> GetAllLazyObjectsWithoutDuplicates();
    }
}
