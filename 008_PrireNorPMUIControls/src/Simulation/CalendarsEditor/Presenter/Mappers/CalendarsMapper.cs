/*
 * Reading goes one calendar at a time: the vCalendar mapper splits the stored text into its
 * fields, the duration mapper turns DTSTART and DTEND into a date and a length, and the one RRULE
 * text is handed to every recurrence mapper the factory gives and to the range mapper. Writing
 * back copies id and name as they are and leaves the whole vCalendar text to the vCalendar mapper.
 * The instance keeps only its four injected mappers and no state between calls, so the singleton
 * lifetime declared on the class can be shared.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;
using Prirenor.Injection.Attributes;
using Calendar = Prirenor.PM.BusinessEntities.Simulation.BPSim.Calendar;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    /// <summary>
    /// Maps the scenario's BPSim calendars (an id, a name and a vCalendar text) to the calendars the
    /// editor shows (start, duration, recurrence and its range) and back.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CalendarsMapper : ICalendarsMapper
    {
        /// <summary>
        /// Prefix of the rule part that names the frequency; its length is cut off to get the
        /// value, e.g. "FREQ=WEEKLY" leaves "WEEKLY".
        /// </summary>
        private const string FrequencyString = "FREQ=";

        private readonly IVCalendarMapper _vCalendarMapper;
        private readonly IDurationMapper _durationMapper;
        private readonly ICalendarsRecurrenceMapperFactory _calendarsRecurrenceMapperFactory;
        private readonly IRecurrenceRangeMapper _recurrenceRangeMapper;

        public CalendarsMapper(IVCalendarMapper vCalendarMapper, IDurationMapper durationMapper,
            ICalendarsRecurrenceMapperFactory calendarsRecurrenceMapperFactory, IRecurrenceRangeMapper recurrenceRangeMapper)
        {
            _vCalendarMapper = vCalendarMapper;
            _durationMapper = durationMapper;
            _calendarsRecurrenceMapperFactory = calendarsRecurrenceMapperFactory;
            _recurrenceRangeMapper = recurrenceRangeMapper;
        }

        /// <summary>
        /// A null list gives a model with an empty, not null, Calendars list; calendars keep their
        /// order, and SelectedCalendarId is left unset.
        /// </summary>
        public CalendarsModel GetCalendarsPresentationModel(List<Calendar> calendars)
        {
            var calendarsModel = new CalendarsModel { Calendars = new List<SingleCalendarModel>() };
            if (calendars != null)
            {
                calendars.ForEach(calendar => calendarsModel.Calendars.Add(ToPresentationModel(calendar)));
            }
            return calendarsModel;
        }

        /// <summary>
        /// A null model or a null Calendars list gives an empty list, never null.
        /// </summary>
        public List<Calendar> ToBusinessModel(CalendarsModel calendarsValues)
        {
            var calendars = new List<Calendar>();
            if (calendarsValues != null && calendarsValues.Calendars != null)
            {
                foreach (SingleCalendarModel calendar in calendarsValues.Calendars)
                {
                    calendars.Add(new Calendar
                    {
                        Id = calendar.CalendarId,
                        Name = calendar.DisplayName,
                        Value = _vCalendarMapper.BuildVCalendarContent(calendar)
                    });
                }
            }
            return calendars;
        }

        /// <summary>
        /// A calendar that recurs until a final date is valid only when that date is later than its start.
        /// </summary>
        public bool IsValidCalendarDuration(SingleCalendarModel singleCalendarModel)
        {
            CalendarRecurrenceRange range = singleCalendarModel.RecurrenceRange;
            // Only the Until range is checked, by comparing the enum member's name as text; a
            // missing range or any other range type counts as valid.
            if (range == null || range.RangeTypeSelected != RecurrenceRangeType.Until.ToString())
            {
                return true;
            }
            // The comparison is strict, so an until date equal to the start is rejected.
            return _vCalendarMapper.ToDateTime(range.UntilDateTime) > _vCalendarMapper.ToDateTime(singleCalendarModel.StartDateTime);
        }

        /// <summary>
        /// One calendar: its event's start, its length (DTEND less DTSTART, in the editor's steps) and
        /// its rule read by each recurrence mapper (the kinds the rule is not keep their defaults).
        /// </summary>
        private SingleCalendarModel ToPresentationModel(Calendar calendar)
        {
            // A calendar with no stored text is read as an empty vCalendar.
            VCalendarModel vCalendar = _vCalendarMapper.GetVCalendar(calendar.Value ?? string.Empty);
            string start = Trim(vCalendar.DtStart);
            // With no DTEND the start is passed as the end too, so the length is measured from the
            // start to itself.
            string end = Trim(vCalendar.DtEnd) ?? start;
            // A missing RRULE becomes an empty rule, so the split below and the recurrence mappers
            // get text rather than null; an empty rule has no FREQ part and is read as daily.
            string rule = Trim(vCalendar.Rrule) ?? string.Empty;
            DateTime startDate = _durationMapper.GetDateTime(start);

            // The date parts are formatted with the invariant culture: a four-digit year and
            // two-digit month and day, so March gives "03". The time parts use 24-hour, two-digit
            // fields. All four recurrence mappers read the same rule, so each kind the rule is not
            // still gets a filled model.
            return new SingleCalendarModel
            {
                CalendarId = calendar.Id,
                DisplayName = calendar.Name,
                DtStamp = Trim(vCalendar.DtStamp),
                Uid = Trim(vCalendar.Uid),
                StartDateTime = new CalendarDateTimeModel
                {
                    Year = startDate.ToString("yyyy", System.Globalization.CultureInfo.InvariantCulture),
                    Month = startDate.ToString("MM", System.Globalization.CultureInfo.InvariantCulture),
                    Day = startDate.ToString("dd", System.Globalization.CultureInfo.InvariantCulture),
                    Hours = startDate.ToString("HH"),
                    Minutes = startDate.ToString("mm"),
                    Seconds = startDate.ToString("ss")
                },
                Duration = _durationMapper.GetDuration(start, end),
                RecurrenceType = GetRecurrenceType(rule).ToString(),
                DailyRecurrence = _calendarsRecurrenceMapperFactory.GetInstance(RecurrenceType.Daily).ToPresentationModel(rule) as DailyRecurrence,
                WeeklyRecurrence = _calendarsRecurrenceMapperFactory.GetInstance(RecurrenceType.Weekly).ToPresentationModel(rule) as WeeklyRecurrence,
                MonthlyRecurrence = _calendarsRecurrenceMapperFactory.GetInstance(RecurrenceType.Monthly).ToPresentationModel(rule) as MonthlyRecurrence,
                YearlyRecurrence = _calendarsRecurrenceMapperFactory.GetInstance(RecurrenceType.Yearly).ToPresentationModel(rule) as YearlyRecurrence,
                RecurrenceRange = _recurrenceRangeMapper.ToPresentationModel(rule)
            };
        }

        /// <summary>
        /// The rule's FREQ part (DAILY, WEEKLY, MONTHLY, YEARLY); a rule without one recurs daily.
        /// </summary>
        private static RecurrenceType GetRecurrenceType(string rule)
        {
            RecurrenceType recurrenceType = RecurrenceType.Daily;
            // A rule such as "FREQ=MONTHLY;COUNT=3" splits into "FREQ=MONTHLY" and "COUNT=3". The
            // prefix and the value are matched without regard to case, and the first value that
            // parses as a RecurrenceType ends the search.
            foreach (string part in rule.Split(';'))
            {
                if (part.StartsWith(FrequencyString, StringComparison.OrdinalIgnoreCase)
                    && Enum.TryParse(part.Substring(FrequencyString.Length), true, out recurrenceType))
                {
                    break;
                }
            }
            return recurrenceType;
        }

        /// <summary>
        /// A vCalendar's lines end in CRLF; the line's value is taken without its line end.
        /// </summary>
        private static string Trim(string value)
        {
            // Null stays null so that callers can put their own fallbacks after it with ??.
            // Whitespace is removed at both ends, not only the line end.
            return value == null ? null : value.Trim();
        }
    }
}
