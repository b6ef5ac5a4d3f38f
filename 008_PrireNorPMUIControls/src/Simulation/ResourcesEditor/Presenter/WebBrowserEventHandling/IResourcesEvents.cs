using System;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter.WebBrowserEventHandling
{
    /// <summary>
    /// Extension of the view. Implements the events of resources. This nterface
    /// Is used to isolate the view to the presenter
    /// </summary>
    internal interface IResourcesEvents
    {
        /// <summary>
        /// Open calendars editor event.
        /// Event raised when open calendars editor button is clicked
        /// </summary>
        event EventHandler OpenCalendarsEditorEvent;

        /// <summary>
        /// Update model resources event
        /// Event raised when the model resources are updated.
        /// </summary>
        event EventHandler UpdateModelResourcesEvent;

        /// <summary>
        /// Counterpart of OpenCalendarsEditorEvent; it takes no arguments.
        /// </summary>
        void OpenCalendarsEditor();

        /// <summary>
        /// Counterpart of UpdateModelResourcesEvent; it takes no arguments.
        /// </summary>
        void UpdateModelResources();
    }
}
