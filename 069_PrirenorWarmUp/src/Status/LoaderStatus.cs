/*
 * Status snapshot serialized to JSON as isLoading and progress; Clone is a memberwise copy, which
 * fully copies both value-type properties.
 */
using System;
using Newtonsoft.Json;

namespace Prirenor.WarmUp.Status
{
    public class LoaderStatus : ICloneable
    {
        [JsonProperty("isLoading")]
        public bool IsLoading { get; set; }

        [JsonProperty("progress")]
        public double Progress { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
