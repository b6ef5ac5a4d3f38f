using System;
using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    /// <summary>
    /// Interface to manage element manager class events
    /// </summary>
    public interface IElementManagerEvents
    {
        /// <summary>
        /// Event to fire when the current connector changes
        /// </summary>
        event EventHandler<ConnectingObjectEventArgs> ConnectorChanged;

        /// <summary>
        /// Event to fire when a new diagram is added
        /// </summary>
        event EventHandler<DiagramEventArgs> DiagramAdded;

        /// <summary>
        /// Event to fire when the properties of a diagram are changed
        /// </summary>
        event EventHandler<DiagramEventArgs> DiagramPropertiesChanged;

        /// <summary>
        /// Event to fire when a diagram is removed from the project
        /// </summary>
        event EventHandler<DiagramEventArgs> DiagramRemoved;

        /// <summary>
        /// Event to fire when an element is added
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ElementAdded;

        /// <summary>
        /// Event to fire when some activities change its container
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ElementContainerChanged;

        /// <summary>
        /// Event to fire when the font of an element is changed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ElementFontChanged;

        /// <summary>
        /// Event to fire when an element's location is changed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ElementLocationChanged;

        /// <summary>
        /// Event to fire when an element's properties change
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ElementPropertiesChanged;

        /// <summary>
        /// Event to fire when an element is removed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ElementRemoved;

        /// <summary>
        /// Event to fire when the color of an element is changed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ElementColorChanged;

        /// <summary>
        /// Event to fire when the size of an element is changed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ElementSizeChanged;

        /// <summary>
        /// Event to fire when some elements are translated
        /// </summary>
        event EventHandler<TranslateElementsEventArgs> ElementsTranslated;

        /// <summary>
        /// Event to fire when the type of an element is changed
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> ElementTypeChanged;

        /// <summary>
        /// Event to fire when an event is attached to an activity
        /// </summary>
        event EventHandler<AttachedEventEventArgs> EventAttached;

        /// <summary>
        /// Event to fire when a new lane is added
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> LaneAdded;

        /// <summary>
        /// Event to fire when pasting is done
        /// </summary>
        event EventHandler<ElementCollectionEventArgs> PasteDone;
        /// <summary>
        /// Event to fire when a new pool is added
        /// </summary>
        event EventHandler<GraphicalElementEventArgs> PoolAdded;

        /// <summary>
        /// Event to fire when a new project is created
        /// </summary>
        event EventHandler<ProjectEventArgs> ProjectCreated;
    }
}
