using System;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    /// <summary>
    /// Interface to handle element events
    /// </summary>
    public interface IElementEvents
    {
        /// <summary>
        /// Event to fire when the properties of an element change
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ChangingElementProperties;
    }
}
