using PrireNor.PM.BusinessEntities.EventArgs;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    /// <summary>
    /// Interface to handle diagram view events
    /// </summary>
    public interface IDiagramView
    {
        /// <summary>
        /// Event to fire when the current connector changes
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnConnectorChanged(ConnectingObjectEventArgs args);

        /// <summary>
        /// Event to fire when a new diagram is added
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnDiagramAdded(DiagramEventArgs args);

        /// <summary>
        /// Event to fire when the properties of a diagram are changed
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnDiagramPropertiesChanged(DiagramEventArgs args);

        /// <summary>
        /// Event to fire when a diagram is removed from the project
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnDiagramRemoved(DiagramEventArgs args);

        /// <summary>
        /// Event to fire when an element is added
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnElementAdded(GraphicalElementEventArgs args);

        /// <summary>
        /// Event to fire when some activities change its container
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnElementContainerChanged(GraphicalElementEventArgs args);

        /// <summary>
        /// Event to fire when the font of an element is changed
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnElementFontChanged(GraphicalElementEventArgs args);

        /// <summary>
        /// Event to fire when an element's location is changed
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnElementLocationChanged(GraphicalElementEventArgs args);

        /// <summary>
        /// Event to fire when an element's properties change
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnElementPropertiesChanged(GraphicalElementEventArgs args);

        /// <summary>
        /// Event to fire when an element is removed
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnElementRemoved(GraphicalElementEventArgs args);

        /// <summary>
        /// Event to fire when the color of an element is changed
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnElementColorChanged(GraphicalElementEventArgs args);

        /// <summary>
        /// Event to fire when the size of an element is changed
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnElementSizeChanged(GraphicalElementEventArgs args);

        /// <summary>
        /// Event to fire when some elements are translated
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnElementsTranslated(TranslateElementsEventArgs args);

        /// <summary>
        /// Event to fire when the type of an element is changed
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnElementTypeChanged(GraphicalElementEventArgs args);

        /// <summary>
        /// Event to fire when an event is attached to an activity
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnEventAttached(AttachedEventEventArgs args);

        /// <summary>
        /// Event to fire when a new lane is added
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnLaneAdded(GraphicalElementEventArgs args);

        /// <summary>
        /// Event to fire when pasting is done
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnPasteDone(ElementCollectionEventArgs args);
        /// <summary>
        /// Event to fire when a new pool is added
        /// </summary>
        /// <param name="args">Event argument</param>
        void OnPoolAdded(GraphicalElementEventArgs args);

        /// <summary>
        /// Event to fire when a new project is created
        /// </summary>
        /// <param name="args">Event argumen</param>
        void OnProjectCreated(ProjectEventArgs args);
    }
}
