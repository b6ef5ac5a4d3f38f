/*
 * Declares read access to a key-to-type mapping for a reference type TObject: test a key, list the
 * keys, get the full key-to-Type dictionary, or get a list of types.
 */
namespace PrireNor.Commons.DependencyInjection.DependencyInjector
{
    using System.Collections.Generic;
    using PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders;

    #region Interfaces

    public interface IKeyTypeMappingDefinition<TKey, TObject>
        where TObject : class
    {
        #region Interface methods

        bool HasKey(TKey key);

        ICollection<TKey> GetAllKeys();

        Dictionary<TKey, System.Type> GetAllTypes();

        List<System.Type> GetAllTypesWithoutDuplicates();

        #endregion
    }

    #endregion
}
