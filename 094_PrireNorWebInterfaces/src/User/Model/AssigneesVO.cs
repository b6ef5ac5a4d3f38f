/*
 * Json.NET shape of one assignee. FullName maps to "name" and IdWorkitem maps to "workitemId".
 * IdTask, TaskDisplayName and IdWorkitem are left out of the output when they hold their defaults
 * (0, null and 0). An assignee with no task therefore serializes only its user fields.
 */
using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.User.Model
{
    /// <summary>
    /// Represents an assignee
    /// </summary>
    public class AssigneesVO
    {
        [JsonProperty("idUser")]
        public int IdUser { get; set; }

        [JsonProperty("guidUser")]
        public string GuidUser { get; set; }

        [JsonProperty("name")]
        public string FullName { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("idTask", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int IdTask { get; set; }

        [JsonProperty("taskDisplayName", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string TaskDisplayName { get; set; }
        
        [JsonProperty("workitemId", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public long IdWorkitem { get; set; }
    }
}
