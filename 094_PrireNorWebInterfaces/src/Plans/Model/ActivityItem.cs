using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.Plans.Model
{
    /// <summary>
    /// One checklist entry of an activity, with its name and whether it is resolved.
    /// </summary>
    public class ActivityItem
    {
        #region Properties
        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        /// <value>
        /// The name of the item.
        /// </value>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is resolved.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is resolved; otherwise, <c>false</c>.
        /// </value>
        [JsonProperty("resolved")]
        public bool Resolved { get; set; }
        #endregion
    }
}
