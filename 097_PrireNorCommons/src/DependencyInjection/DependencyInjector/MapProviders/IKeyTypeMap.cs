/*
 * Declares a key-to-type store with object keys: MappingsInternal exposes the dictionary and
 * AddBinding adds a pair. IKeyTypeMapping<TKey, TObject> returns a typed KeyTypeMap.
 */
using System;
namespace PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders
{
    using System.Collections.Generic;

    #region Interfaces
    public interface IKeyTypeMap
    {
        #region Interface Properties

        Dictionary<object, Type> MappingsInternal { get; }
        #endregion

        #region Interface Methods

        void AddBinding(object key, Type type);

        #endregion
    }

    public interface IKeyTypeMapping<TKey, TObject>:IKeyTypeMapping
    {
        #region Interface Methods

        KeyTypeMap<TKey, TObject> GetKeyTypeMapping();

        #endregion
    }

    #endregion
}
