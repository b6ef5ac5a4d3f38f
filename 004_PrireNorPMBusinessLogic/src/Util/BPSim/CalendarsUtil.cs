using System;
using System.Collections.Generic;

using Prirenor.PM.BusinessEntities.Simulation.BPSim;

using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
    /// <summary>
    /// Provides specific utility methods for managing BPSim calendars.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CalendarsUtil : ICalendarsUtil
    {
        #region Fields

        private INullElementParametersVerifier _nullElementParametersVerifier;
        private ICalendarReferencesVerifier _calendarReferencesVerifier;
        private INullResourcesParametersVerifier _nullResourcesParametersVerifier;

        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CalendarsUtil" /> class.
        /// </summary>
        /// <param name="nullElementParametersVerifier">The null element parameters verifier.</param>
        /// <param name="nullResourcesParametersVerifier">The null resources parameters verifier.</param>
        /// <param name="calendarReferencesVerifier">The calendar references verifier.</param>
        public CalendarsUtil(
            INullElementParametersVerifier nullElementParametersVerifier, 
            INullResourcesParametersVerifier nullResourcesParametersVerifier, 
            ICalendarReferencesVerifier calendarReferencesVerifier)
        {
            this._nullElementParametersVerifier = nullElementParametersVerifier;
            this._nullResourcesParametersVerifier = nullResourcesParametersVerifier;
            this._calendarReferencesVerifier = calendarReferencesVerifier;
        }
        #endregion

        /// <summary>
        /// Removes all references to the specified calendars.
        /// </summary>
        /// <param name="calendarIds">The calendar identifiers.</param>
        /// <param name="scenario">BPSim scenario which contains the calendars.</param>
        public void RemoveCalendarsReferences(List<string> calendarIds, Scenario scenario)
        {
            // Every calendar id goes through every element parameter, so the work grows with ids
            // times elements.
            foreach (string calendarId in calendarIds)
            {
                foreach (ElementParameters elementParameter in scenario.ElementParameters)
                {
                    // Only resource quantities are searched for calendar references; other
                    // parameter groups are left as they are.
                    if (elementParameter.ResourceParameters != null && elementParameter.ResourceParameters.Quantity != null)
                    {
                        Parameter newQuantity = this._calendarReferencesVerifier.RemoveCalendarReferences(calendarId, elementParameter.ResourceParameters.Quantity);
                        elementParameter.ResourceParameters.Quantity = newQuantity;
                    }

                    // The null-parameter cleanup runs once per calendar id, even for elements
                    // whose quantity was just cleared on an earlier pass.
                    elementParameter.ResourceParameters = this._nullResourcesParametersVerifier.RemoveNullParameters(elementParameter.ResourceParameters);
                }
            }

            // Element parameter entries are removed only after all ids are done, so the collection
            // being looped over is not changed during the loop.
            scenario.ElementParameters = this._nullElementParametersVerifier.RemoveNullElementParameters(scenario.ElementParameters);
        }
        /// <summary>
        /// Generates the calendar id.
        /// </summary>
        /// <returns>A new calendar identifier.</returns>
        public string GenerateCalendarId()
        {
            // The dashes are removed so the id is a single run of letters, digits and underscores
            // after the "Calendar_" prefix.
            return string.Format("Calendar_{0}", Guid.NewGuid().ToString().Replace("-", string.Empty));
        }
    }
}
