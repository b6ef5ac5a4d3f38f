/*
 * Declares an add-calendar event and a parameterless add-calendar method.
 */
using System;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.WebBrowserEventHandling
{
    interface ICalendarsEvents
    {
        event EventHandler AddNewCalendarEvent;
        void AddNewCalendar();
    }
}
