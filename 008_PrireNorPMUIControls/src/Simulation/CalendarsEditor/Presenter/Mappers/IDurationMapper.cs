using System;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    /// <summary>
    /// Defines the duration's mapper.
    /// </summary>
    public interface IDurationMapper
    {
        /// <summary>
        /// Parses an ISO 8601 date-time string into a DateTime.
        /// </summary>
        DateTime GetDateTime(string iso8601DateTime);

        /// <summary>
        /// Gets the duration.
        /// </summary>
        /// <param name="iso8601StartDate">The iso8601 start date.</param>
        /// <param name="iso8601EndDate">The iso8601 end date.</param>
        /// <returns>A duration in ISO8601 format</returns>
        string GetDuration(string iso8601StartDate, string iso8601EndDate);

        /// <summary>
        /// Gets the end date.
        /// </summary>
        /// <param name="iso8601StartDate">The start date.</param>
        /// <param name="duration">The iso8601 time (duration).</param>
        /// <returns></returns>
        string GetEndDate(string iso8601StartDate, string duration);

        /// <summary>
        /// Builds an ISO 8601 duration from a single ISO 8601 time value, unlike the two-date
        /// overload.
        /// </summary>
        string GetDuration(string iso8601Time);
    }
}
