/*
 * Declares keyed object providers. IMapProvider<TKey, TObject> carries the key-to-type mapping
 * that MapProvider and MapLazyObjectProvider also inherit. MapObjectProvider returns TObject
 * instances directly by key.
 */
namespace PrireNor.Commons.DependencyInjection.DependencyInjector
{
    using System.Collections.Generic;

    public interface IMapProvider<TKey, TObject>:IMapProvider
        where TObject:class
    {
        #region Interface properties

        IKeyTypeMappingDefinition<TKey, TObject> KeyTypeMapping { get; }

        #endregion
    }

    public interface MapObjectProvider<TKey, TObject> :
        IMapProvider<TKey, TObject>,
        IMapProvider
        where TObject : class
    {
        #region Interface methods

        TObject GetInstance(TKey key);

        bool TryGetInstance(TKey key, out TObject instance);

        Dictionary<TKey, TObject> GetAllInstances();

        List<TObject> GetAllInstancesWithoutDuplicates();

        #endregion
    }
}
