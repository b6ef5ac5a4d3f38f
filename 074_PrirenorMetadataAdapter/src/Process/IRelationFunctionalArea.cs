using System;

namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Provides the service to relate functional areas with their identifiers
    /// </summary>
    internal interface IRelationFunctionalArea
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns></returns>
        int GetId(Guid guid);

        /// <summary>
        /// Resets this instance.
        /// </summary>
        void Reset();
    }
}
