/*
 * Presents the simulation calendars in an editor view and maps between business Calendar objects
 * and SingleCalendarModel entries. Initialize must run first, because it creates the internal
 * model and the calendar list that the other methods use. Refresh rebuilds the calendar models
 * from PublicModel.Calendars, loads the template texts, selects the first calendar and hands the
 * model to the view. UpdateModel pulls the view's edits, maps them back into PublicModel.Calendars
 * and records as DeletedCalendars any original calendar that no longer appears. AddNewCalendar
 * appends a default daily calendar stamped with the current local time and selects it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Calendar = Prirenor.PM.BusinessEntities.Simulation.BPSim.Calendar;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.View;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers;
using PrireNor.PM.BusinessLogic.Util.BPSim;
using PrireNor.PM.Resources.Simulation;
using System.Globalization;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter
{
	internal class CalendarsPresenter : AbstractPresenter<ICalendarsViewInternal, CalendarsPresentationModel, CalendarsPresentationModelInternal, ICalendarsPresenter, CalendarsPresenter>, ICalendarsPresenter
	{
		private ICalendarsMapper _calendarsMapper;
		private ICalendarsTemplateTextsGenerator _templateTextsGenerator;
		private ICalendarsRecurrenceMapperFactory _calendarsRecurrenceMapperFactory;
		private IRecurrenceRangeMapper _recurrenceRangeMapper;
		private ISimulationUtilFacade _simulationUtilFacade;

		public CalendarsPresenter(
			[AssistedAttribute] ICalendarsViewInternal view,
			ICalendarsMapper calendarsMapper,
			ICalendarsTemplateTextsGenerator templateTextsGenerator,
			ICalendarsRecurrenceMapperFactory calendarsRecurrenceMapperFactory,
			IRecurrenceRangeMapper recurrenceRangeMapper,
			ISimulationUtilFacade simulationUtilFacade)
			: base (view)
		{
			this._calendarsMapper = calendarsMapper;
			this._templateTextsGenerator = templateTextsGenerator;
			this._calendarsRecurrenceMapperFactory = calendarsRecurrenceMapperFactory;
			this._recurrenceRangeMapper = recurrenceRangeMapper;
			this._simulationUtilFacade = simulationUtilFacade;
		}

		/// <summary>
		/// Builds a calendar that starts now, lasts "30m" and recurs daily. Each of the four
		/// recurrence models and the range is filled by mapping an empty string through its mapper,
		/// so the new calendar holds whatever defaults those mappers give for empty input.
		/// </summary>
		internal void AddNewCalendar()
		{
			DateTime now = DateTime.Now;
			// The same timestamp serves as DtStamp and, with a fixed suffix, as Uid. Because it
			// has a resolution of one second, two calendars added within the same second get the
			// same Uid.
			string isoFormat = this.toISO8601(now);
			SingleCalendarModel newCalendar = new SingleCalendarModel
			{
				CalendarId = this._simulationUtilFacade.GenerateCalendarId(),
				DisplayName = GetNextCalendarName(),
				DtStamp = isoFormat,
				Uid = isoFormat + "@calendar.example",
				StartDateTime = new CalendarDateTimeModel
				{
					Day = now.Day.ToString(),
					Hours = now.Hour.ToString(),
					Minutes = now.Minute.ToString(),
					Month = now.Month.ToString(),
					Seconds = now.Second.ToString(),
					Year = now.Year.ToString()
				},
				Duration = "30m",
				RecurrenceType = RecurrenceType.Daily.ToString(),
				DailyRecurrence =_calendarsRecurrenceMapperFactory.GetInstance(RecurrenceType.Daily).ToPresentationModel(string.Empty) as DailyRecurrence,
				WeeklyRecurrence = _calendarsRecurrenceMapperFactory.GetInstance(RecurrenceType.Weekly).ToPresentationModel(string.Empty) as WeeklyRecurrence,
				MonthlyRecurrence = _calendarsRecurrenceMapperFactory.GetInstance(RecurrenceType.Monthly).ToPresentationModel(string.Empty) as MonthlyRecurrence,
				YearlyRecurrence = _calendarsRecurrenceMapperFactory.GetInstance(RecurrenceType.Yearly).ToPresentationModel(string.Empty) as YearlyRecurrence,
				RecurrenceRange = this._recurrenceRangeMapper.ToPresentationModel(string.Empty)
			};
			
			// GetNextCalendarName has already read the list before this add, so the new calendar
			// never counts towards its own name.
			this._presentationModel.CalendarsModel.Calendars.Add(newCalendar);
			this._presentationModel.CalendarsModel.SelectedCalendarId = newCalendar.CalendarId;
			this._view.RefreshView();
		}

		public override void Initialize()
		{
			this._presentationModel = new CalendarsPresentationModelInternal();
			this._presentationModel.CalendarsModel = new CalendarsModel();
			this._presentationModel.CalendarsModel.Calendars = new List<SingleCalendarModel>();
			this._presentationModel.PublicModel = new CalendarsPresentationModel();
		}

		public override void Refresh()
		{
			// The old list is emptied before the mapper's result replaces the reference, so
			// anything still holding the old list sees it empty.
			this._presentationModel.CalendarsModel.Calendars.Clear();
			this._presentationModel.CalendarsModel = this._calendarsMapper.GetCalendarsPresentationModel(this._presentationModel.PublicModel.Calendars);
			this._presentationModel.TemplateTexts = this._templateTextsGenerator.GetCalendarsTemplateTexts();

			// Selects the first calendar, or an empty id when there are no calendars.
			if (this._presentationModel.CalendarsModel.Calendars.Count != 0)
			{
				this._presentationModel.CalendarsModel.SelectedCalendarId = this._presentationModel.CalendarsModel.Calendars[0].CalendarId;
			}
			else
			{
				this._presentationModel.CalendarsModel.SelectedCalendarId = string.Empty;
			}

			// The view is given the rebuilt model before RefreshView, because the mapper call
			// above replaced the CalendarsModel that the view saw before.
			this._view.PresentationModelInternal = this._presentationModel;
			this._view.RefreshView();
		}

		public void UpdateModel()
		{
			// The view is asked for its current edits before CalendarsModel is mapped back below.
			this._view.GetUpdatedModel();
			// Keeps the previous list before it is overwritten, because GetDeletedCalendars
			// compares that list with the new one.
			List<Calendar> originalCalendars = this._presentationModel.PublicModel.Calendars;

			this._presentationModel.PublicModel.Calendars = this._calendarsMapper.ToBusinessModel(this._presentationModel.CalendarsModel);
			this._presentationModel.PublicModel.DeletedCalendars = this.GetDeletedCalendars(originalCalendars);
		}

		public void RemoveCalendarsReferences(List<string> calendarIds, Scenario scenario)
		{
			this._simulationUtilFacade.RemoveCalendarsReferences(calendarIds, scenario);
		}

		/// <summary>
		/// Throws an ApplicationException naming the first calendar whose duration the mapper
		/// rejects. Otherwise it returns true, so it never returns false.
		/// </summary>
		public bool ValidateCalendarsFinalDate()
		{
			CalendarsModel calendarsModel = this._presentationModel.CalendarsModel;

			foreach (SingleCalendarModel calendar in calendarsModel.Calendars)
			{
				if (!this._calendarsMapper.IsValidCalendarDuration(calendar))
				{
					throw new ApplicationException(string.Format(Messages.CalendarsPresenter_InvalidFinalDate, calendar.DisplayName));
				}
			}

			return true;
		}

		/// <summary>
		/// Returns each original calendar whose Id has no match in the new PublicModel.Calendars. A
		/// null original list gives an empty result.
		/// </summary>
		private List<Calendar> GetDeletedCalendars(List<Calendar> originalCalendars)
		{
			var deletedCalendars = new List<Calendar>();

			if (originalCalendars != null)
			{
				foreach (var originalCalendar in originalCalendars)
				{
					if (this._presentationModel.PublicModel.Calendars.Find(c => c.Id == originalCalendar.Id) == null)
					{
						deletedCalendars.Add(originalCalendar);
					}
				}
			}

			return deletedCalendars;
		}

		/// <summary>
		/// Takes the last calendar whose DisplayName contains "NewCalendar_", parses the text after
		/// that 12-character marker and adds one. "NewCalendar_4" gives "NewCalendar_5". If there
		/// is no match, the result is "NewCalendar_1".
		/// </summary>
		private string GetNextCalendarName()
		{
			SingleCalendarModel lastCalendar = this._presentationModel.CalendarsModel.Calendars.FindLast(c => c.DisplayName.Contains("NewCalendar_"));

			if (lastCalendar == null)
			{
				return "NewCalendar_" + "1";
			}
			else 
			{
				string addedText = lastCalendar.DisplayName.Substring((lastCalendar.DisplayName.IndexOf("NewCalendar_") + 12));
				int parsedNumber = 0;
				// If parsing fails, parsedNumber stays 0. So "NewCalendar_copy" gives
				// "NewCalendar_1".
				int.TryParse(addedText, out parsedNumber);
				int newNumber = parsedNumber + 1;
				addedText = newNumber.ToString();
				return "NewCalendar_" + addedText;
			}
		}

		/// <summary>
		/// Formats the date in the pattern yyyyMMddTHHmmss with the invariant culture. The T is
		/// copied as a literal, and no time zone offset is written.
		/// </summary>
		private String toISO8601(DateTime sourceDate)
		{
			return sourceDate.ToString("yyyyMMddTHHmmss", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
