using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.BoundaryEvent
{
    /// <summary>
    /// Provides the service to map a Element type to transition retional type 
    /// </summary>
    internal interface IElementTypeToTransitionTypeMapper
    {
        /// <summary>
        /// Gets the type of the transition.
        /// </summary>
        /// <param name="elementType">Type of the element.</param>
        /// <returns></returns>
        TransitionType GetTransitionType(string elementType);
    }
}
