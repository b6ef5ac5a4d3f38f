using PrireNor.Defs;
using PrireNor.Web.Interfaces.Rest.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.Plans.Model
{
    /// <summary>
    /// Plans 
    /// </summary>
    public class ActivityGuid
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [JsonProperty("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty("name")]
        [StringLength(100)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [JsonProperty("description")]
        [StringLength(100)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [allow edition].
        /// </summary>
        /// <value><c>true</c> if [allow edition]; otherwise, <c>false</c>.</value>
        [JsonProperty("allowEdition")]
        public bool AllowEdition { get; set; }

        /// <summary>
        /// Gets or sets the plan identifier.
        /// </summary>
        /// <value>The identifier plan.</value>
        [JsonProperty("idPlan")]
        public Guid IdPlan { get; set; }

        /// <summary>
        /// Gets or sets the user assigned.
        /// </summary>
        /// <value>The user assigned.</value>
        [JsonProperty("userAssigned")]
        public Guid UserAssigned { get; set; }

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        /// <value>The duration.</value>
        [JsonProperty("duration")]
        public int? Duration { get; set; }

        /// <summary>
        /// Gets or sets the progress.
        /// </summary>
        /// <value>The progress.</value>
        [JsonProperty("progress")]
        public int? Progress { get; set; }

        /// <summary>
        /// Gets or sets the finish date.
        /// </summary>
        /// <value>The finish date.</value>
        [JsonProperty("finishDate")]
        [JsonConverter(typeof(DateTimeToLongConverter))]
        public DateTime? FinishDate { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>The start date.</value>
        [JsonProperty("startDate")]
        [JsonConverter(typeof(DateTimeToLongConverter))]
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Gets or sets the estimated finish date.
        /// </summary>
        /// <value>The estimated finish date.</value>
        [JsonProperty("estimatedFinishDate")]
        [JsonConverter(typeof(DateTimeToLongConverter))]
        public DateTime? EstimatedFinishDate { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>The items.</value>
        [JsonProperty("items")]
        public List<ActivityItem> Items { get; set; }

        /// <summary>
        /// Gets or sets the state of the work item.
        /// </summary>
        /// <value>The state of the work item.</value>
        [JsonProperty("workItemState")]
        public EWorkItemState? WorkItemState { get; set; }
        
        /// <summary>
        /// Sends a notification to the assigned user when true; it is copied in both conversions
        /// with Activity.
        /// </summary>
        [JsonProperty("sendNotification")]
        public bool SendNotification { get; set; }

        #region Operators

        /// <summary>
        /// Performs an explicit conversion from <see cref="Activity"/> to <see cref="PrireNor.Web.Interfaces.Plans.Model.ActivityGuid"/>.
        /// </summary>
        /// <param name="discusion">The discusion.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static explicit operator ActivityGuid(Activity discusion)
        {
            // The cast copies every field except UserAssigned, which is left as the empty Guid
            // because the source holds a numeric user id; use Parse to fill it. Items is the same
            // list instance, not a copy.
            return new ActivityGuid
            {
                Id = discusion.Id,
                Name = discusion.Name,
                Description = discusion.Description,
                AllowEdition = discusion.AllowEdition,
                IdPlan = discusion.IdPlan,
                Duration = discusion.Duration,
                Progress = discusion.Progress,
                FinishDate = discusion.FinishDate,
                StartDate = discusion.StartDate,
                EstimatedFinishDate = discusion.EstimatedFinishDate,
                Items = discusion.Items,
                WorkItemState = discusion.WorkItemState,
                SendNotification = discusion.SendNotification
            };
        }

        /// <summary>
        /// Converts an activity with a numeric user id into its unique-id form, mapping the
        /// assigned user through the given function. A null activity makes the cast throw.
        /// </summary>
        public static ActivityGuid Parse(Activity discussion, Func<int, Guid> TransformIdToGuid)
        {
            var d = (ActivityGuid)discussion;
            // The mapping function is always called, even for user id 0, so it must accept every
            // value it may receive.
            d.UserAssigned = TransformIdToGuid(discussion.UserAssigned);
            
            return d;
        }

        #endregion Operators
    }
}
