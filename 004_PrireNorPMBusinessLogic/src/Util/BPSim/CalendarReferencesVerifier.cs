using Prirenor.PM.BusinessEntities.Simulation.BPSim;

using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;

namespace  PrireNor.PM.BusinessLogic.Util.BPSim
{
    /// <summary>
    /// Verifies if a calendar reference is defined to be part
    /// of a parameter, this kind of verifications is useful to remove
    /// null parameters or node parameters
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CalendarReferencesVerifier : ICalendarReferencesVerifier
    {
        /// <summary>
        /// Removes Parameters with a null calendar id reference
        /// </summary>
        /// <param name="calendarId">Calendar id to check</param>
        /// <param name="parameter">Parameter to check</param>
        /// <returns>Returns a null parameter if there is no null parameter items on it
        /// else this returns the modified parameter</returns>
        public Parameter RemoveCalendarReferences(
            string calendarId, 
            Parameter parameter)
        {
            // Only items valid for the given calendar are removed; items without a ValidFor
            // reference always stay.
            parameter.Items.RemoveAll(i => i.ValidFor != null && i.ValidFor == calendarId);

            // if there is no item in the parameter then make it null for further cleanups
            if (parameter.Items.Count == 0)
            {
                // An empty parameter becomes null so later cleanup can remove the node; a
                // parameter that had no items before the call also becomes null.
                parameter = null;
            }

            // When items remain, the same instance is returned, already changed in place.
            return parameter;
        }
    }
}
