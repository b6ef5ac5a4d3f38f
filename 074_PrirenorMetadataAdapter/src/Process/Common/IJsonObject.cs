using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Common
{
    /// <summary>
    /// Provides the service to convert the Prirenor Proceslets in a Json representation
    /// </summary>
    internal interface IJsonObject : IDisposable
    {
        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        T GetPropertyValue<T>(string propertyName);

        /// <summary>
        /// Gets the object property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        IJsonObject GetObjectProperty(string propertyName);

        /// <summary>
        /// Gets the array object property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        List<IJsonObject> GetArrayObjectProperty(string propertyName);
    }
}
