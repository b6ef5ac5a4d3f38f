using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.Common
{
    /// <summary>
    /// Represents a container for IGraphicalElements.
    /// </summary>
    /// <typeparam name="T">Container that implements IGraphicalElement.</typeparam>
    public interface IGraphicalElementContainer<T> where T : IGraphicalElement
    {
        /// <summary>
        /// Gets the graphical elements list.
        /// </summary>
        List<T> GraphicalElements { get; }
        /// <summary>
        /// Gets a graphical element with the specified id.
        /// </summary>
        /// <param name="id">Element id</param>
        /// <returns>Element</returns>
        T GetGraphicalElement(string id);
        /// <summary>
        /// Gets a graphical element with the specified id.
        /// </summary>
        /// <param name="id">Element id</param>
        /// <returns>Element</returns>
        T GetGraphicalElement(Guid id);
    }    
}
