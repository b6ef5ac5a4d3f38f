/*
 * Holds the mean normal and overtime cost computed from one user's cost rows, serialized under
 * lowercase JSON names.
 */
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
    internal class AverageParameter
    {
        #region Public properties

        [JsonProperty(PropertyName = "normal")]
        public double Normal { get; set; }
        [JsonProperty(PropertyName = "overtime")]
        public double Overtime { get; set; }

        #endregion
    }
}
