using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Simulation.Results;

namespace PrireNor.PM.UI.Simulation.RTD.PresentationModel
{
    /// <summary>
    /// Simulation elements stats
    /// </summary>
    public class ElementResultsValues
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ElementResultsValues()
        {
            // Both dictionaries start empty so callers can add entries without a null check;
            // Values has a private setter and can only be filled, never replaced.
            Values = new Dictionary<string, string>();
            // PercentageValues keeps a public setter, so a caller may swap the whole map or set it
            // to null after construction.
            PercentageValues = new Dictionary<string, double>();
        }

        /// <summary>
        /// Element id
        /// </summary>
        public Guid ElementId { get; set; }

        /// <summary>
        /// Element display name
        /// </summary>
        public string ElementDisplayName { get; set; }

        /// <summary>
        /// Element Type
        /// </summary>
        public ElementStatisticsType ElementType { get; set; }

        /// <summary>
        /// Element type display name
        /// </summary>
        public string ElementTypeDisplayName { get; set; }

        /// <summary>
        /// Non percentage values
        /// </summary>
        public Dictionary<string, string> Values { get; private set; }

        /// <summary>
        /// Percentage values
        /// </summary>
        public Dictionary<string, double> PercentageValues { get; set; }
    }
}
