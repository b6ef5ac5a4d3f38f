/*
 * Two nested classes give a JSON object reference the shape {"baref":{"ref":guid}}, in which the
 * guid alone identifies the target.
 */
using Prirenor.BusinessEntities.Processes;
using Newtonsoft.Json;
using System;

namespace PrireNor.WFES.Interfaces.Model
{
    //used to serialize obj ref like transition
    public class JsonObjectRef
    {
        [JsonProperty("baref")]
        public PrirenorJsonObjectRef Baref { get; set; }
    }

    public class PrirenorJsonObjectRef
    {
        [JsonProperty("ref")]
        public Guid Id { get; set; }
    }
}
