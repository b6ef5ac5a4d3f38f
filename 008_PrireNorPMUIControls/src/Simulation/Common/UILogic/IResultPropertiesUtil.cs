using System;
using System.Collections.Generic;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.UI.Controls.Simulation.Common.UILogic
{
    /// <summary>
    /// Texts and names used to show simulation result properties.
    /// </summary>
    public interface IResultPropertiesUtil
    {
        /// <summary>
        /// Gets the time unit abbreviations.
        /// </summary>
        /// <param name="timeUnit">The time unit.</param>
        /// <returns></returns>
        string GetTimeUnitAbbreviations(TimeUnit timeUnit);

        /// <summary>
        /// Gets the time unit texts.
        /// </summary>
        /// <param name="timeUnit">The time unit.</param>
        /// <returns></returns>
        string GetTimeUnitTexts(TimeUnit timeUnit);

        /// <summary>
        /// Gets the property text.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        string GetPropertyText(string propertyName);

        /// <summary>
        /// Determines whether [is time element result property] [the specified property name].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// 	<c>true</c> if [is time element result property] [the specified property name]; otherwise, <c>false</c>.
        /// </returns>
        bool IsTimeElementResultProperty(string propertyName);

        /// <summary>
        /// Gets the result property texts.
        /// </summary>
        /// <param name="simulationLevel">The simulation level.</param>
        /// <returns></returns>
        List<string> GetResultPropertyNames(SimulationLevel simulationLevel);

        /// <summary>
        /// Gets the span string.
        /// </summary>
        /// <param name="span">The span.</param>
        /// <returns></returns>
        string GetTimeSpanString(TimeSpan span);
    }
}
