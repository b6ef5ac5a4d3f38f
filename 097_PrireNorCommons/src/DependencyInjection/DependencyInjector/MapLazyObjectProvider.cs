/*
 * Declares a keyed provider that returns LazyObject wrappers rather than instances: by key,
 * through a Try variant, as a dictionary or as a list. KeyTypeMapping comes from IMapProvider.
 */
namespace PrireNor.Commons.DependencyInjection.DependencyInjector
{
    using System.Collections.Generic;
    
    public interface MapLazyObjectProvider<TKey, TObject> :
        IMapProvider<TKey, TObject>,
        IMapProvider
        where TObject : class
    {
        #region Interface methods

        LazyObject<TObject> GetLazyObject(TKey key);

        bool TryGetLazyObject(TKey key, out LazyObject<TObject> lazyObject);

        Dictionary<TKey, LazyObject<TObject>> GetAllLazyObjects();

        List<LazyObject<TObject>> GetAllLazyObjectsWithoutDuplicates();

        #endregion
    }
}
