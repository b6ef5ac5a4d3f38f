/*
 * Plain data object for a named number sequence: seed, increment and current value. JsonProperty
 * attributes pin its JSON names to camel case whatever the C# property names are.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace Prirenor.MD.BusinessEntities.CaseNumbering
{
    public class Sequence
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("seed")]
        public int Seed { get; set; }
        [JsonProperty("increment")]
        public int Increment { get; set; }
        [JsonProperty("currentValue")]
        public int CurrentValue { get; set; }
    }
}
