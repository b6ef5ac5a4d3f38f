using System;

namespace Prirenor.Metadata.Adapter.Process.Common
{
    /// <summary>
    /// Provides the service to map references in a Prirenor Proceslet to a relational
    /// </summary>
    internal interface IReferenceMapper
    {
        /// <summary>
        /// Gets the hyper linked reference unique identifier.
        /// </summary>
        /// <param name="jsonObject">The json object.</param>
        /// <param name="referenceName">Name of the reference.</param>
        /// <returns></returns>
        Guid? GetReferenceGuid(IJsonObject jsonObject,
            string referenceName);
    }
}
