using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.Process.Models
{
    /// <summary>
    /// Class that returns the events in the process TimeLine
    /// </summary>
    public class TimeLineInfoGuid
    {
        #region Properties

        /// <summary>
        /// Starts empty, so AddEvent works right after construction. Setting Events to null makes
        /// later AddEvent calls throw.
        /// </summary>
        private List<TimeLineEventGuid> events = new List<TimeLineEventGuid>();
        private string message;

        /// <summary>
        /// Gets or sets the events
        /// </summary>
        /// <value>The events.</value>
        [JsonProperty(PropertyName = "events")]
        public List<TimeLineEventGuid> Events
        {
            get { return events; }
            // Replaces the list reference and does not copy the items.
            set { events = value; }
        }

        /// <summary>
        /// Gets or sets a message for user
        /// </summary>
        /// <value>The message.</value>
        [JsonProperty(PropertyName = "message")]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the event to timeline
        /// </summary>
        /// <param name="evt">The event to add</param>
        public void AddEvent(TimeLineEventGuid evt)
        {
            // Events keep insertion order, and duplicates are not filtered.
            events.Add(evt);
        }

        #endregion

    }

    /// <summary>
    /// Mirrors TimeLineEvent, except that the assignee is a Guid instead of an int user id.
    /// </summary>
    public class TimeLineEventGuid
    {
        public TimeLineEventGuid()
        {
            // This states the default explicitly. The flag is always serialized, even when false.
            ContainsMoreAssignees = false;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the workflow identifier related with timeline
        /// </summary>
        /// <value>The workflow id.</value>
        [JsonProperty(PropertyName = "idWorkflow", NullValueHandling = NullValueHandling.Ignore)]
        public int? WorkflowId { get; set; }

        /// <summary>
        /// Gets or sets the case Id.
        /// </summary>
        /// <value>The case identifier.</value>
        [JsonProperty(PropertyName = "idCase",NullValueHandling = NullValueHandling.Ignore)]
        public int? CaseId { get; set; }

        /// <summary>
        /// Gets or sets the workitem id.
        /// </summary>
        /// <value>The workitem id.</value>
        [JsonProperty(PropertyName = "idWorkitem",NullValueHandling = NullValueHandling.Ignore)]
        public long? WorkitemId { get; set; }

        /// <summary>
        /// Gets or sets The display name for this timeline
        /// </summary>
        /// <value>The name of the display.</value>
        [JsonProperty(PropertyName = "displayName", NullValueHandling = NullValueHandling.Ignore)]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the event type.
        /// </summary>
        /// <value>The type.</value>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the date of the event
        /// </summary>
        /// <value>The date.</value>
        [JsonProperty(PropertyName = "date",NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(PrireNor.Web.Interfaces.Rest.Util.DateTimeToLongConverter))]
        public DateTime? Date { get; set; }

        /// <summary>
        /// Gets or sets event status.
        /// </summary>
        /// <value>The status.</value>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets assignee.
        /// </summary>
        /// <value>The assigned to.</value>
        [JsonProperty(PropertyName = "assignee", NullValueHandling = NullValueHandling.Ignore)]
        public Guid? AssignedTo { get; set; }

        /// <summary>
        /// Has no null handling, because bool is never null.
        /// </summary>
        [JsonProperty(PropertyName = "containsMoreAssignees")]
        public bool ContainsMoreAssignees { get; set; }

        #endregion

        /// <summary>
        /// Copies every field except AssignedTo, whose type differs. Use Parse when the assignee
        /// must carry over.
        /// </summary>
        public static explicit operator TimeLineEventGuid(TimeLineEvent file)
        {
            return new TimeLineEventGuid
            {
                WorkflowId = file.WorkflowId,
                CaseId = file.CaseId,
                WorkitemId = file.WorkitemId,
                DisplayName = file.DisplayName,
                Type = file.Type,
                Date = file.Date,
                Status = file.Status,
                ContainsMoreAssignees = file.ContainsMoreAssignees
            };
        }

        /// <summary>
        /// The converter is called only when an assignee is present, so null assignees never reach
        /// it.
        /// </summary>
        public static TimeLineEventGuid Parse(TimeLineEvent file, Func<int, Guid> TransformIdToGuid)
        {
            // The cast throws NullReferenceException when file is null.
            var timelineEvent = (TimeLineEventGuid)file;
            if (file.AssignedTo.HasValue)
            {
                // Whatever the delegate returns is stored as-is, including Guid.Empty.
                timelineEvent.AssignedTo = TransformIdToGuid(file.AssignedTo.Value);
            }
            return timelineEvent;
        }
    }
}
