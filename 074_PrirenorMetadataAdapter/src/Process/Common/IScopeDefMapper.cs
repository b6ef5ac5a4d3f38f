using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.Common
{
    /// <summary>
    /// Provides the service to map ScopeDef properties in a task relational table
    /// </summary>
    internal interface IScopeDefMapper
    {
        /// <summary>
        /// Gets the scope definition properties.
        /// </summary>
        void GetScopeDefProperties(TaskRelational taskRelational);
    }
}
