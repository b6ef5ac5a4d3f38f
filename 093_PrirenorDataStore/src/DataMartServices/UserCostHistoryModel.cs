/*
 * Result shape for a user's cost history: how many cost rows were found, their averaged costs, the
 * requested window, and the rows themselves, under fixed JSON names.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
    internal class UserCostHistoryModel : ISimulationParameterModel
    {
        #region Public properties

        /// <summary>
        /// Equals the number of rows the query returned.
        /// </summary>
        [JsonProperty(PropertyName = "user-cost-changes")]
        public int CostChanges { get; set; }
        [JsonProperty(PropertyName = "average")]
        public AverageParameter Average { get; set; }
        [JsonProperty(PropertyName = "time")]
        public TimeParameters TimeLapse { get; set; }
        /// <summary>
        /// One entry per returned row, in row order.
        /// </summary>
        [JsonProperty(PropertyName = "costs")]
        public List<SalariesModel> Salaries { get; set; }



        #endregion
    }
}
