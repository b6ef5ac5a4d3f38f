using System;
using System.Collections.Generic;

namespace Prirenor.Injection.MapFactory
{
    /// <summary>
    /// Interface to identify a map of type
    /// </summary>
    public interface IKeyTypeMap
    {
        /// <summary>
        /// Internal mapped internal types
        /// </summary>
        Dictionary<object, Type> MappingsInternal { get; }

        /// <summary>
        /// Add a type to a specific key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="type"></param>
        void AddBinding(object key, Type type);
    }
}
