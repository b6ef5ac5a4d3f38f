using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;
using System;
using System.Linq;
using System.Text;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    /// <summary>
    /// VCalendar mapper
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class VCalendarMapper : IVCalendarMapper
    {
        /// <summary>
        /// Calendars the recurrence mapper factory.
        /// </summary>
        private ICalendarsRecurrenceMapperFactory _calendarsRecurrenceMapperFactory = null;

        /// <summary>
        /// Recurrences the range mapper.
        /// </summary>
        private IRecurrenceRangeMapper _recurrenceRangeMapper = null;

        /// <summary>
        /// Works out DTEND from DTSTART and the model's Duration text.
        /// </summary>
        private IDurationMapper _durationMapper = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="VCalendarMapper"/> class.
        /// </summary>
        /// <param name="calendarsRecurrenceMapperFactory">The calendars recurrence mapper factory.</param>
        public VCalendarMapper (ICalendarsRecurrenceMapperFactory calendarsRecurrenceMapperFactory, IRecurrenceRangeMapper recurrenceRangeMapper, IDurationMapper durationMapper)
        {
            _calendarsRecurrenceMapperFactory = calendarsRecurrenceMapperFactory;
            _recurrenceRangeMapper = recurrenceRangeMapper;
            _durationMapper = durationMapper;
        }

        /// <summary>
        /// Builds the VCalendar content.
        /// </summary>
        /// <param name="singleCalendarModel">The single calendar model.</param>
        /// <returns></returns>
        public string BuildVCalendarContent (SingleCalendarModel singleCalendarModel)
        {
            // The event properties are written between BEGIN:VEVENT and END:VEVENT, and PRODID and
            // VERSION are appended after the event, all inside the VCALENDAR block.
            VCalendarModel vCalendar = getVCalendar(singleCalendarModel);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("BEGIN:VCALENDAR");
            sb.AppendLine("BEGIN:VEVENT");
            sb.Append(serializeVCalendarModel(vCalendar));
            sb.AppendLine("END:VEVENT");
            sb.Append("PRODID:");
            sb.Append("Prirenor Process Modeler");
            sb.AppendLine();
            sb.AppendLine("VERSION:2.0");
            sb.AppendLine("END:VCALENDAR");

            return sb.ToString();
        }

        /// <summary>
        /// Gets the recurrence rule string.
        /// </summary>
        /// <param name="singleCalendarModel">The single calendar model.</param>
        /// <param name="recurrenceType">Type of the recurrence.</param>
        /// <returns></returns>
        private string GetRecurrenceRuleString (SingleCalendarModel singleCalendarModel, RecurrenceType recurrenceType)
        {
            // Build the rrule value.
            string rruleValue = string.Empty;
            // A recurrence type other than the four listed leaves the rule empty, so only the
            // range part is written.
            switch (recurrenceType)
            {
                case RecurrenceType.Daily:
                    rruleValue = _calendarsRecurrenceMapperFactory.GetInstance(recurrenceType).ToBusinessModel(singleCalendarModel.DailyRecurrence);
                    break;
                case RecurrenceType.Weekly:
                    rruleValue = _calendarsRecurrenceMapperFactory.GetInstance(recurrenceType).ToBusinessModel(singleCalendarModel.WeeklyRecurrence);
                    break;
                case RecurrenceType.Monthly:
                    rruleValue = _calendarsRecurrenceMapperFactory.GetInstance(recurrenceType).ToBusinessModel(singleCalendarModel.MonthlyRecurrence);
                    break;
                case RecurrenceType.Yearly:
                    rruleValue = _calendarsRecurrenceMapperFactory.GetInstance(recurrenceType).ToBusinessModel(singleCalendarModel.YearlyRecurrence);
                    break;
            }
            // The range text is simply appended to the frequency rule, so any separator between
            // them has to come from the mappers' own output.
            rruleValue = string.Format("{0}{1}", rruleValue, _recurrenceRangeMapper.ToBusinessModel(singleCalendarModel.RecurrenceRange));
            
            return rruleValue;
        }

        /// <summary>
        /// Gets the v calendar.
        /// </summary>
        /// <param name="iCalendarContent">Content of the i calendar.</param>
        /// <returns></returns>
        public VCalendarModel GetVCalendar (string iCalendarContent)
        {
            VCalendarModel vCalendarModel = new VCalendarModel();

            deserializeVCalendarModel(iCalendarContent, vCalendarModel);

            return vCalendarModel;
        }

        /// <summary>
        /// To the date time.
        /// </summary>
        /// <param name="calendarDateTimeModel">The calendar date time model.</param>
        /// <returns></returns>
        public DateTime ToDateTime (CalendarDateTimeModel calendarDateTimeModel)
        {
            // Each part is stored as text; Convert.ToInt32 turns null into 0, which makes the
            // DateTime constructor throw for year, month or day.
            int year = Convert.ToInt32(calendarDateTimeModel.Year);
            int month = Convert.ToInt32(calendarDateTimeModel.Month);
            int day = Convert.ToInt32(calendarDateTimeModel.Day);
            int hours = Convert.ToInt32(calendarDateTimeModel.Hours);
            int minutes = Convert.ToInt32(calendarDateTimeModel.Minutes);
            int seconds = Convert.ToInt32(calendarDateTimeModel.Seconds);

            DateTime dateTime = new DateTime(year, month, day, hours, minutes, seconds);

            return dateTime;
        }

        /// <summary>
        /// Serializes the v calendar model.
        /// </summary>
        /// <param name="iCalendarModel">The i calendar model.</param>
        /// <returns></returns>
        private string serializeVCalendarModel (VCalendarModel iCalendarModel)
        {
            StringBuilder sb = new StringBuilder();

            // Property order comes from reflection and is not guaranteed; null properties are
            // skipped, so the output has no empty lines.
            var properties = iCalendarModel.GetType().GetProperties();

            foreach (var pi in properties)
            {
                var value = pi.GetValue(iCalendarModel, null);
                if (value != null)
                {
                    // Property names are upper-cased, for example DtStart becomes DTSTART.
                    sb.Append(pi.Name.ToUpper());
                    sb.Append(":");
                    sb.Append(value.ToString());
                    sb.AppendLine();
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Deserializes the v calendar model.
        /// </summary>
        /// <param name="iCalendarContent">Content of the i calendar.</param>
        /// <param name="iCalendarModel">The i calendar model.</param>
        private void deserializeVCalendarModel (string iCalendarContent, VCalendarModel iCalendarModel)
        {
            // Cut the content string in lines [key] [value]
            var calendarLines = iCalendarContent.Split(new char[] { '\n' });

            foreach (var propertyLine in calendarLines)
            {
                // This value will be useful to retrieve the correct property from the model
                var propertyPair = propertyLine.Split(new char[] { ':' }); // this is 'KeyPair' meaning key == propertyName ex: WeekEnd  value == value ex: false

                var properties = iCalendarModel.GetType().GetProperties();

                // Find the property with the same name of the first element in the propertyPair array
                var propertyInfo = Array.Find(properties, pi => pi.Name.ToLower().Trim().Equals(propertyPair[0].ToLower().Trim()));

                // Whether we found something, then set the value
                if ((propertyInfo != null) && (propertyInfo.CanWrite))
                {
                    // Lines such as BEGIN:VEVENT only set something if the model has a writable
                    // property with that name; a matching line with no colon throws
                    // IndexOutOfRangeException on propertyPair[1].
                    propertyInfo.SetValue(iCalendarModel, propertyPair[1], null);
                }
            }
        }

        /// <summary>
        /// Gets the v calendar.
        /// </summary>
        /// <param name="singleCalendarModel">The single calendar model.</param>
        /// <returns></returns>
        private VCalendarModel getVCalendar (SingleCalendarModel singleCalendarModel)
        {
            VCalendarModel vCalendar = new VCalendarModel();

            vCalendar.DtStamp = singleCalendarModel.DtStamp;
            vCalendar.Uid = singleCalendarModel.Uid;
            vCalendar.DtStart = toISO8601(singleCalendarModel.StartDateTime);
            vCalendar.DtEnd = _durationMapper.GetEndDate(vCalendar.DtStart, singleCalendarModel.Duration);

            // Enum.Parse is case-sensitive here and throws on an unknown or null recurrence type
            // name.
            RecurrenceType recurrenceType = (RecurrenceType)Enum.Parse(typeof(RecurrenceType),
                                                                                singleCalendarModel.RecurrenceType
                                                                               );

            string recurrenceRuleString = GetRecurrenceRuleString(singleCalendarModel, recurrenceType);
            vCalendar.Rrule = recurrenceRuleString;

            return vCalendar;
        }

        /// <summary>
        /// To the iso8601.
        /// </summary>
        /// <param name="calendarDateTimeModel">The calendar date time model.</param>
        /// <returns></returns>
        private string toISO8601 (CalendarDateTimeModel calendarDateTimeModel)
        {
            DateTime dateTime = ToDateTime(calendarDateTimeModel);

            return toISO8601(dateTime);
        }

        /// <summary>
        /// To the iso8601.
        /// </summary>
        /// <param name="sourceDate">The source date.</param>
        /// <returns></returns>
        private string toISO8601 (DateTime sourceDate)
        {
            // Basic ISO 8601 form with no separators and no zone suffix, for example 2024-03-05
            // 08:30:00 gives 20240305T083000.
            return sourceDate.ToString("yyyyMMddTHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
