using System;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Prirenor.Cloud.Catalog.Server.Common.Cache
{
    /// <summary>
    /// TEDS for Redis related exceptions.
    /// </summary>
    /// <remarks>
    /// Retries on:
    ///   - TimeoutException
    ///   - Any exception whose <see cref="Exception.InnerException"/> chain contains a <see cref="TimeoutException"/>
    /// </remarks>
    internal class RedisCacheTransientErrorDetectionStrategy : ITransientErrorDetectionStrategy
    {
        /// <summary>
        /// Return true if error should be transient
        /// </summary>
        /// <param name="ex">Exception to analyze</param>
        /// <returns>true if it is transient</returns>
        public bool IsTransient(Exception ex)
        {
            // Walks the InnerException chain recursively, so a TimeoutException at any depth marks
            // the error transient.
            return ex != null &&
            (ex is TimeoutException
            || (ex.InnerException != null && IsTransient(ex.InnerException)));
        }
    }
}
