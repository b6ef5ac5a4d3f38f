/*
 * Holds one notification entry for JSON output. Date and Diagram are left out of the JSON. The
 * read-only FormattedDate is written under the JSON name "Date" instead, holding the text that
 * DateTimeUtil.TimeAgo returns for Date.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.User;
using PrireNor.PM.BusinessLogic.Util;
using Newtonsoft.Json;
using System;

namespace PrireNor.PM.UI.Controls.Collaboration.Notifications
{
    /// <summary>
    /// Notification model
    /// </summary>
    [Serializable]
    public class Notification
    {
        [JsonProperty("Id")]
        public Guid Id { get; set; }

        [JsonIgnore]
        public DateTime Date { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonIgnore]
        public PrireNor.PM.BusinessEntities.BPMN20.Collaboration Diagram { get; set; }

        /// <summary>
        /// The text is computed again on every read, so each serialization reflects Date at that
        /// moment rather than a stored value.
        /// </summary>
        [JsonProperty("Date")]
        public string FormattedDate { get { return DateTimeUtil.TimeAgo(Date); } }

        [JsonProperty("IsChecked")]
        public bool IsChecked { get; set; }

        [JsonProperty("TargetName")]
        public string TargetName { get; set; }

        [JsonProperty("IconPath")]
        public string IconPath { get; set; }

        [JsonProperty("User")]
        public UserInfo User { get; set; }
    }
}
