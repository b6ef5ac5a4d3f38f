using System;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    /// <summary>
    /// Interface to handle events on diagrams
    /// </summary>
    public interface IDiagramEvents
    {
        /// <summary>
        /// Event to fire when adding a new element to the process
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> AddingElement;

        /// <summary>
        /// Event to fire when adding a new intermediate timer event attached to a task
        /// </summary>
        event EventHandler<AttachedEventEventArgs> AttachingEvent;

        /// <summary>
        /// Event to fire when a connector has been changed
        /// </summary>
        event EventHandler<ConnectingObjectEventArgs> ChangingConnector;

        /// <summary>
        /// Event that fires when some diagram properties have been changed
        /// </summary>
        event EventHandler<DiagramEventArgs> ChangingDiagramProperties;

        /// <summary>
        /// Event to fire when a elements font is changed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ChangingElementFont;

        /// <summary>
        /// Event to fire when an element location is changed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ChangingElementLocation;

        /// <summary>
        /// Event to fire when an element color is changed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ChangingElementColor;

        /// <summary>
        /// Event to fire when an element size is changed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ChangingElementSize;

        /// <summary>
        /// Event to fire when an element type is changed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ChangingElementType;

        /// <summary>
        /// Event to fire when an elements are cut
        /// </summary>
        event EventHandler<ElementCollectionEventArgs> DoingCut;

        /// <summary>
        /// Event to fire when pasting
        /// </summary>
        event EventHandler<PasteEventArgs> DoingPaste;

        /// <summary>
        /// Event to fire when refactoring is done into the diagram
        /// </summary>
        event EventHandler<RefactorEventArgs> DoingRefactor;

        /// <summary>
        /// Event to fire when a process is displaced
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> MovingProcess;

        /// <summary>
        /// Event to fire when an element is removed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> RemovingElement;

        /// <summary>
        /// Event to fire when a process is removed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> RemovingProcess;
    }
}
