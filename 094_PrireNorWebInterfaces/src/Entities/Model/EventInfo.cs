/*
 * Identifies a task event: its task id, ad hoc task GUID, display name, work item id and case id.
 * The first four members have explicit JSON names.
 */
using Newtonsoft.Json;
using System;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class EventInfo
    {
        [JsonProperty(PropertyName = "idTask")]
        public int IdTask { get; set; }
        [JsonProperty(PropertyName = "guidAdhocTask")]
        public Guid GuidAdhocTask { get; set; }
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }
        [JsonProperty(PropertyName = "idWorkitem")]
        public Int64 IdWorkitem { get; set; }
        /// <summary>
        /// Has no JsonProperty, so Newtonsoft uses the name IdCase.
        /// </summary>
        public int IdCase { get; set; }
    }
}
