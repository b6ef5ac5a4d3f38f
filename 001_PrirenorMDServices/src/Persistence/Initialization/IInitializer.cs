using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.MD.Persistence;
namespace Prirenor.MD.Services.Persistence.Initialization
{
    /// <summary>
    /// An interface for the initializer class. The initializer class must
    /// be capable of return a metadataSource (Advanced Repository).
    /// </summary>
    public interface IInitializer
    {
        /// <summary>
        /// Return a Advanced Repository that handle with a specific kind of metadata object 
        /// type.
        /// </summary>
        /// <param name="type">The object type for the requested metadata source.</param>
        IMetadataSource GetDataInitializer(Objects type);

        /// <summary>
        /// Return a list with all registered object types.
        /// </summary>
        /// <returns>List of all registered object types.</returns>
        List<Guid> GetAllRegisteredObjectGuids();
    }
}
