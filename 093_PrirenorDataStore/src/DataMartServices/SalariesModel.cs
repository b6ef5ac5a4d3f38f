/*
 * Holds one cost row for a user: normal and overtime cost plus the period's start and end as short
 * date strings.
 */
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
    internal class SalariesModel
    {
        #region Public properties

        [JsonProperty(PropertyName = "normal")]
        public double Normal { get; set; }
        [JsonProperty(PropertyName = "overtime")]
        public double Overtime { get; set; }
        [JsonProperty(PropertyName = "from")]
        public string From { get; set; }
        [JsonProperty(PropertyName = "to")]
        public string To { get; set; }

        #endregion
    }
}
