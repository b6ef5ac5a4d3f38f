/*
 * Summarizes one user-sync run with counters of created, updated and failed users, a list of error
 * objects, and two DataTables of the created and updated users. The two tables are kept out of the
 * JSON form. HasError is computed from the error list, which the constructor creates so it is
 * never null.
 */
using System.Collections.Generic;
using System.Data;
using PrireNor.Organization.SCIM.Schema;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.Organization.UserSync
{
    public class UserSyncResponse
    {
        private List<UserSyncErrorResponse> _errors;

        [JsonProperty("errors")]
        public List<UserSyncErrorResponse> Errors => _errors;

        /// <summary>
        /// Derived, not stored: true as soon as any error object is added to Errors.
        /// </summary>
        [JsonProperty("hasError")]
        public bool HasError => _errors.Count > 0;

        [JsonProperty("numberOfUsersUpdated")]
        public int NumberOfUsersUpdated { get; set; }

        [JsonProperty("numberOfUsersCreated")]
        public int NumberOfUsersCreated { get; set; }

        [JsonProperty("numberOfUsersWithError")]
        public int NumberOfUsersWithError { get; set; }

        [JsonProperty("totalUsersProcessed")]
        public int TotalUsersProcessed { get; set; }

        /// <summary>
        /// Excluded from ToJson, so the table is only reachable by code holding this object.
        /// </summary>
        [JsonIgnore]
        public DataTable CreatedUsers { get; set; }

        [JsonIgnore]
        public DataTable UpdatedUsers { get; set; }

        public UserSyncResponse()
        {
            _errors = new List<UserSyncErrorResponse>();
        }

        public JObject ToJson()
        {
            return JObject.Parse(JsonConvert.SerializeObject(this));
        }
    }
}
