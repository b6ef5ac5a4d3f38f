/*
 * Builds the set of captions and option lists that the calendars editor's template shows, reading
 * every text from resource string classes at call time. The one method fills a new
 * CalendarsTemplateTexts with single captions for headings, recurrence wording, day and time
 * units, range choices and add/remove actions. It then adds four lists of IdNameItem, for
 * recurrence types, week days, ordinals and months, each pairing an enum member's name with its
 * caption. The class holds no state, so calls can come in any order and each call builds its own
 * result.
 */
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;
using PrireNor.PM.Resources.Simulation;
using PrireNor.PM.UI.Controls.Common.PresentationModel;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    /// <summary>
    /// The attribute registers this class as the default implementation of
    /// ICalendarsTemplateTextsGenerator, with LifetimeScope set to Transient. The class has no
    /// fields, so nothing is carried between calls whichever instance a caller receives.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CalendarsTemplateTextsGenerator : ICalendarsTemplateTextsGenerator
    {
        /// <summary>
        /// Each call creates a new CalendarsTemplateTexts and new lists, with no caching, so a
        /// caller can change the returned object or its lists without affecting the result of any
        /// other call. The caption values are read from the resource properties when the method
        /// runs, so a later call gets whatever those properties return at that time.
        /// </summary>
        public CalendarsTemplateTexts GetCalendarsTemplateTexts()
        {
            // A fresh instance per call is what keeps the returned lists unshared between callers.
            var calendarsTemplateTexts = new CalendarsTemplateTexts();

            // Heading and label captions for the calendar template, copied one to one from
            // CaptionStrings. Each property is set from the resource entry whose name matches it
            // after the Calendars_ prefix.
            calendarsTemplateTexts.Schedule = CaptionStrings.Calendars_Schedule;
            calendarsTemplateTexts.CalendarTitle = CaptionStrings.Calendars_CalendarTitle;
            calendarsTemplateTexts.CalendarLegend = CaptionStrings.Calendars_CalendarLegend;
            calendarsTemplateTexts.DisplayName = CaptionStrings.Calendars_DisplayName;

            // The end caption is set before the start caption. The two assignments are
            // independent, so their order has no effect on the result.
            calendarsTemplateTexts.IntervalEnd = CaptionStrings.Calendars_IntervalEnd;
            calendarsTemplateTexts.IntervalStart = CaptionStrings.Calendars_IntervalStart;

            // Recurrence wording. The property name ReccursEvery is used as it stands, and its
            // resource entry Calendars_ReccursEvery has the same spelling, so renaming either one
            // means renaming both.
            calendarsTemplateTexts.Recurrence = CaptionStrings.Calendars_Recurrence;
            calendarsTemplateTexts.Every = CaptionStrings.Calendars_Every;
            calendarsTemplateTexts.StartTime = CaptionStrings.Calendars_StartTime;
            calendarsTemplateTexts.ReccursEvery = CaptionStrings.Calendars_ReccursEvery;
            calendarsTemplateTexts.WeeksOn = CaptionStrings.Calendars_WeeksOn;


            // Single day-name captions, set in alphabetical order. The same seven resource entries
            // are used again as the Name values of the WeekDays list further down, so changing a
            // day's caption changes it in both places.
            calendarsTemplateTexts.Friday = CaptionStrings.Calendars_Friday;
            calendarsTemplateTexts.Monday = CaptionStrings.Calendars_Monday;
            calendarsTemplateTexts.Saturday = CaptionStrings.Calendars_Saturday;
            calendarsTemplateTexts.Sunday = CaptionStrings.Calendars_Sunday;
            calendarsTemplateTexts.Thursday = CaptionStrings.Calendars_Thursday;
            calendarsTemplateTexts.Tuesday = CaptionStrings.Calendars_Tuesday;
            calendarsTemplateTexts.Wednesday = CaptionStrings.Calendars_Wednesday;

            // Connective words and time units, most in singular and plural pairs such as Hour and
            // Hours, or Day and Days. The months caption goes into MonthsText because the property
            // name Months holds the list of twelve months set at the end of the method.
            calendarsTemplateTexts.OfEvery = CaptionStrings.Calendars_OfEvery;
            calendarsTemplateTexts.Minutes = CaptionStrings.Calendars_Minutes;
            calendarsTemplateTexts.Hour = CaptionStrings.Calendars_Hour;
            calendarsTemplateTexts.Hours = CaptionStrings.Calendars_Hours;
            calendarsTemplateTexts.Day = CaptionStrings.Calendars_Day;
            calendarsTemplateTexts.Days = CaptionStrings.Calendars_Days;
            calendarsTemplateTexts.Week = CaptionStrings.Calendars_Week;
            calendarsTemplateTexts.Weeks = CaptionStrings.Calendars_Weeks;
            calendarsTemplateTexts.MonthsText = CaptionStrings.Calendars_Months;
            calendarsTemplateTexts.The = CaptionStrings.Calendars_The;
            calendarsTemplateTexts.Years = CaptionStrings.Calendars_Years;
            calendarsTemplateTexts.On = CaptionStrings.Calendars_On;
            calendarsTemplateTexts.OnThe = CaptionStrings.Calendars_OnThe;
            calendarsTemplateTexts.Of = CaptionStrings.Calendars_Of;

            // Captions for how a recurrence range ends: no end date, after a number of
            // occurrences, or by a date. Occurrences is the word shown with that count.
            calendarsTemplateTexts.NoEndDate = CaptionStrings.Calendars_NoEndDate;
            calendarsTemplateTexts.EndAfter = CaptionStrings.Calendars_EndAfter;
            calendarsTemplateTexts.Occurrences = CaptionStrings.Calendars_Occurrences;
            calendarsTemplateTexts.EndBy = CaptionStrings.Calendars_EndBy;

            // Caption for the range section that groups the end options above.
            calendarsTemplateTexts.Range = CaptionStrings.Calendars_Range;

            // The property is named EmptyCalendars (plural), but its value comes from the singular
            // resource entry Calendars_EmptyCalendar.
            calendarsTemplateTexts.EmptyCalendars = CaptionStrings.Calendars_EmptyCalendar;

            // Add and Remove come from CaptionStrings like the other captions.
            // IntervalDurationText is the only caption in this method taken from
            // ElementParameterTexts rather than CaptionStrings.
            calendarsTemplateTexts.Add = CaptionStrings.Calendars_Add;
            calendarsTemplateTexts.Remove = CaptionStrings.Calendars_Remove;
            calendarsTemplateTexts.IntervalDurationText = ElementParameterTexts.Duration_Text;

            // Recurrence type options in the order Daily, Weekly, Monthly, Yearly. Each Id is the
            // enum member's name from ToString(), for example "Daily" for RecurrenceType.Daily,
            // and Name is the caption. Renaming an enum member therefore changes the Id text that
            // goes with that option.
            calendarsTemplateTexts.RecurrenceTypes = new List<IdNameItem>()
                                                         {
                                                             new IdNameItem()
                                                                 {
                                                                     Id = RecurrenceType.Daily.ToString(),
                                                                     Name = CaptionStrings.Calendars_RecurrenceType_Dayly
                                                                 },
                                                             new IdNameItem()
                                                                 {
                                                                     Id = RecurrenceType.Weekly.ToString(),
                                                                     Name = CaptionStrings.Calendars_RecurrenceType_Weekly
                                                                 },
                                                             new IdNameItem()
                                                                 {
                                                                     Id = RecurrenceType.Monthly.ToString(),
                                                                     Name = CaptionStrings.Calendars_RecurrenceType_Monthly
                                                                 },
                                                             new IdNameItem()
                                                                 {
                                                                     Id = RecurrenceType.Yearly.ToString(),
                                                                     Name = CaptionStrings.Calendars_RecurrenceType_Yearly
                                                                 }
                                                         };

            // Week day options start with Sunday, unlike the alphabetical single fields above.
            // Each Id is the WeekDays member name as written, for example "SU" for WeekDays.SU,
            // and Name reuses the matching single day caption. Adding or reordering entries
            // changes the sequence of the list, while the Id strings stay tied to the enum member
            // names.
            calendarsTemplateTexts.WeekDays = new List<IdNameItem>()
                                                  {
                                                      new IdNameItem()
                                                          {
                                                              Id = WeekDays.SU.ToString(),
                                                              Name = CaptionStrings.Calendars_Sunday
                                                          },
                                                      new IdNameItem()
                                                          {
                                                              Id = WeekDays.MO.ToString(),
                                                              Name = CaptionStrings.Calendars_Monday
                                                          },
                                                      new IdNameItem()
                                                          {
                                                              Id = WeekDays.TU.ToString(),
                                                              Name = CaptionStrings.Calendars_Tuesday
                                                          },
                                                      new IdNameItem()
                                                          {
                                                              Id = WeekDays.WE.ToString(),
                                                              Name = CaptionStrings.Calendars_Wednesday
                                                          },
                                                      new IdNameItem()
                                                          {
                                                              Id = WeekDays.TH.ToString(),
                                                              Name = CaptionStrings.Calendars_Thursday
                                                          },
                                                      new IdNameItem()
                                                          {
                                                              Id = WeekDays.FR.ToString(),
                                                              Name = CaptionStrings.Calendars_Friday
                                                          },
                                                      new IdNameItem()
                                                          {
                                                              Id = WeekDays.SA.ToString(),
                                                              Name = CaptionStrings.Calendars_Saturday
                                                          }
                                                  };

            // Five ordinal options: First, Second, Third, Fourth and then Last, with no Fifth
            // entry. The Id is the Ordinals member name, for example "Last", and Name is its
            // Calendars_Ordinals_ caption.
            calendarsTemplateTexts.Ordinals = new List<IdNameItem>()
                                                  {
                                                      new IdNameItem()
                                                          {
                                                              Id = Ordinals.First.ToString(),
                                                              Name = CaptionStrings.Calendars_Ordinals_First
                                                          },
                                                      new IdNameItem()
                                                          {
                                                              Id = Ordinals.Second.ToString(),
                                                              Name = CaptionStrings.Calendars_Ordinals_Second
                                                          },
                                                      new IdNameItem()
                                                          {
                                                              Id = Ordinals.Third.ToString(),
                                                              Name = CaptionStrings.Calendars_Ordinals_Third
                                                          },
                                                      new IdNameItem()
                                                          {
                                                              Id = Ordinals.Fourth.ToString(),
                                                              Name = CaptionStrings.Calendars_Ordinals_Fourth
                                                          },
                                                      new IdNameItem()
                                                          {
                                                              Id = Ordinals.Last.ToString(),
                                                              Name = CaptionStrings.Calendars_Ordinals_Last
                                                          }
                                                  };

            // Twelve month options from January to December, in calendar order. Each Id is the
            // Months member name, for example "March", and Name is the matching Calendars_Months_
            // caption. This list, not the single caption stored in MonthsText, is what the Months
            // property holds.
            calendarsTemplateTexts.Months = new List<IdNameItem>()
                                                {
                                                    new IdNameItem()
                                                        {
                                                            Id = Months.January.ToString(),
                                                            Name = CaptionStrings.Calendars_Months_January
                                                        },
                                                    new IdNameItem()
                                                        {
                                                            Id = Months.February.ToString(),
                                                            Name = CaptionStrings.Calendars_Months_February
                                                        },
                                                    new IdNameItem()
                                                        {
                                                            Id = Months.March.ToString(),
                                                            Name = CaptionStrings.Calendars_Months_March
                                                        },
                                                    new IdNameItem()
                                                        {
                                                            Id = Months.April.ToString(),
                                                            Name = CaptionStrings.Calendars_Months_April
                                                        },
                                                    new IdNameItem()
                                                        {
                                                            Id = Months.May.ToString(),
                                                            Name = CaptionStrings.Calendars_Months_May
                                                        },
                                                    new IdNameItem()
                                                        {
                                                            Id = Months.June.ToString(),
                                                            Name = CaptionStrings.Calendars_Months_June
                                                        },
                                                    new IdNameItem()
                                                        {
                                                            Id = Months.July.ToString(),
                                                            Name = CaptionStrings.Calendars_Months_July
                                                        },
                                                    new IdNameItem()
                                                        {
                                                            Id = Months.August.ToString(),
                                                            Name = CaptionStrings.Calendars_Months_August
                                                        },
                                                    new IdNameItem()
                                                        {
                                                            Id = Months.September.ToString(),
                                                            Name = CaptionStrings.Calendars_Months_September
                                                        },
                                                    new IdNameItem()
                                                        {
                                                            Id = Months.October.ToString(),
                                                            Name = CaptionStrings.Calendars_Months_October
                                                        },
                                                    new IdNameItem()
                                                        {
                                                            Id = Months.November.ToString(),
                                                            Name = CaptionStrings.Calendars_Months_November
                                                        },
                                                    new IdNameItem()
                                                        {
                                                            Id = Months.December.ToString(),
                                                            Name = CaptionStrings.Calendars_Months_December
                                                        }

                                                };

            // The returned object holds every caption and all four lists set above. It is newly
            // built and not kept by this class, so the caller owns it.
            return calendarsTemplateTexts;
        }
    }

}
