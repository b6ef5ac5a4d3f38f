// Stand-in for ITransientErrorDetectionStrategy of Enterprise Library 6's Transient Fault Handling
// block (not served by NuGet).
using System;

namespace Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling
{
    /// <summary>
    /// Decides whether an exception is transient, so that the operation that raised it may be retried.
    /// </summary>
    public interface ITransientErrorDetectionStrategy
    {
        bool IsTransient(Exception ex);
    }
}
