/*
 * Plain data holder of eight public string properties; nothing here parses, validates or defaults
 * them, so each stays null until set.
 */
namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
    class VCalendarModel
    {
        public string DtStamp { get; set; }
        public string Uid { get; set; }
        public string DtStart { get; set; }
        public string DtEnd { get; set; }
        public string Summary { get; set; }
        public string Rrule { get; set; }
        public string Organizer { get; set; }
        public string Attendee { get; set; }
    }
}
