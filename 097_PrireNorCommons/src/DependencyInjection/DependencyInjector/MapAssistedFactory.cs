/*
 * Declares keyed access to assisted-injection factories. The typed interface exposes the
 * key-to-type mapping. MapAssistedFactory adds lookup of a factory by key, a Try variant, a
 * dictionary of all factories and a list form.
 */
namespace PrireNor.Commons.DependencyInjection.DependencyInjector
{
    using System.Collections.Generic;

    public interface IMapAssistedFactory<TKey, TObject, TAssistedFactory> : IMapAssistedFactory
        where TObject : class
        where TAssistedFactory : IAssistedInjectionFactory<TObject>
    {
        #region Interface properties

        IKeyTypeMappingDefinition<TKey, TObject> KeyTypeMapping { get; }

        #endregion
    }

    public interface MapAssistedFactory<TKey, TObject, TAssistedFactory> :
        IMapAssistedFactory<TKey, TObject, TAssistedFactory>,
        IMapAssistedFactory
        where TObject : class
        where TAssistedFactory : IAssistedInjectionFactory<TObject>
	{
        #region Interface methods

        TAssistedFactory GetFactory(TKey key);

        /// <summary>
        /// Pairs the factory with a bool, following the Try pattern, so a caller can test for a
        /// missing key.
        /// </summary>
        bool TryGetFactory(TKey key, out TAssistedFactory assistedFactory);

        Dictionary<TKey, TAssistedFactory> GetAllFactories();

        List<TAssistedFactory> GetAllFactoriesWithoutDuplicates();

        #endregion
    }
}
