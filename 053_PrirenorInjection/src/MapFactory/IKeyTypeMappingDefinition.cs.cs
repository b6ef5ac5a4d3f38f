using Prirenor.Injection.Factories;
using System;
using System.Collections.Generic;

namespace Prirenor.Injection.MapFactory
{
    /// <summary>
    /// Interface to define the object who provides a map of instances
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    public interface IKeyTypeMappingDefinition<TKey, TObject>
        where TObject : class
    {
        /// <summary>
        /// Evaluate if type for key exists
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        bool HasKey(TKey key);

        /// <summary>
        /// Get all keys types
        /// </summary>
        /// <returns></returns>
        ICollection<TKey> GetAllKeys();

        /// <summary>
        /// Get all the raw internal mapped types
        /// </summary>
        /// <returns></returns>
        Dictionary<TKey, Type> GetAllTypes();

        /// <summary>
        /// Get all the raw internal mapped types but with unique elements
        /// </summary>
        /// <returns></returns>
        List<Type> GetAllTypesWithoutDuplicates();
    }
}
