using System;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
namespace Prirenor.MD.Services.Policies
{
    /// <summary>
    /// Provides a interface for ovveride logic
    /// </summary>
    /// <typeparam name="T">The class type</typeparam>
    public interface IOverrideServices<T> where T : IMetadataObject
    {
        /// <summary>
        /// Verifies if a given object is override
        /// </summary>
        /// <param name="obj">An object</param>
        /// <returns>true when the object is overriden, false otherwise</returns>
        bool HasOverride(T obj);

        /// <summary>
        /// Disables override to an object
        /// </summary>
        /// <param name="id">the id of the object to disable override</param>
        bool ResetOverride(Guid id);
    }
}
