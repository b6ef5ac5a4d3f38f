using System;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Controls.Collaboration.Notifications
{
    /// <summary>
    /// Event arguments for <see cref="EventHandler{NotificationEventArgs}"/>.
    /// </summary>
    public class NotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor, so the diagram reference cannot be swapped after the event
        /// is raised.
        /// </summary>
        private PrireNor.PM.BusinessEntities.BPMN20.Collaboration _diagram;

        /// <summary>
        /// Gets the diagram.
        /// </summary>
        public PrireNor.PM.BusinessEntities.BPMN20.Collaboration Diagram
        {
            get { return _diagram; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationEventArgs"/> class.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        public NotificationEventArgs(PrireNor.PM.BusinessEntities.BPMN20.Collaboration diagram)
        {
            // A null diagram is stored as given, so handlers must allow for a null Diagram.
            _diagram = diagram;
        }
    }
}
