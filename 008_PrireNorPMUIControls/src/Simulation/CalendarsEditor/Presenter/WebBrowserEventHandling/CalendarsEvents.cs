using System;
using System.Runtime.InteropServices;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.WebBrowserEventHandling
{
    /// <summary>
    /// Calendars events handler.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    [ComVisible(true)]
    public class CalendarsEvents : ICalendarsEvents
    {
        /// <summary>
        /// Occurs when a new calendar is requested.
        /// </summary>
        public event EventHandler AddNewCalendarEvent;

        /// <summary>
        /// Adds a new calendar
        /// </summary>
        public void AddNewCalendar()
        {
            OnAddNewCalendar(this, new EventArgs());
        }

        /// <summary>
        /// Raises the AddNewCalendarEvent event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        protected void OnAddNewCalendar(object sender, EventArgs args)
        {
            // Copying to a local keeps the null check and the call on the same delegate if a
            // handler unsubscribes in between.
            EventHandler handler = AddNewCalendarEvent;
            if (handler != null) handler(sender, args);
        }
    }
}
