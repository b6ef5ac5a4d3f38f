/*
 * Declares a provider that defers creation: MapProvider returns an ObjectProvider for each key.
 * The caller gets the object only by later calling GetInstance on that provider.
 */
namespace PrireNor.Commons.DependencyInjection.DependencyInjector
{
    using System.Collections.Generic;

    public interface ObjectProvider<out T>
        where T : class
    {
        #region Interface methods

        /// <summary>
        /// Covariance on T lets an ObjectProvider of a derived type stand in for one of its base
        /// type.
        /// </summary>
        T GetInstance();

        #endregion
    }

    public interface MapProvider<TKey, TObject> :
        IMapProvider<TKey, TObject>,
        IMapProvider
        where TObject : class
    {
        #region Interface methods

        ObjectProvider<TObject> GetProvider(TKey key);

        bool TryGetProvider(TKey key, out ObjectProvider<TObject> provider);

        Dictionary<TKey, ObjectProvider<TObject>> GetAllProviders();

        List<ObjectProvider<TObject>> GetAllProvidersWithoutDuplicates();

        #endregion
    }
}
