using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace PrireNor.Web.Interfaces.Plans.Model
{
    /// <summary>
    /// Plans 
    /// </summary>
    public class Plan : ICloneable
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
        [StringLength(1000)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the state of the current.
        /// </summary>
        /// <value>The state of the current.</value>
        [JsonProperty("currentState")]
        [JsonConverter(typeof(StringEnumConverter))]
        public PlanState CurrentState { get; set; }

        /// <summary>
        /// Gets or sets the parent work item.
        /// </summary>
        /// <value>The parent work item.</value>
        [JsonProperty("parentWorkItem")]
        public Guid? ParentWorkItem { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        /// <value>The creation date.</value>
        [JsonProperty("creationDate")]
        [JsonConverter(typeof(DateTimeToLongConverter))]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>The start date.</value>
        [JsonProperty("startDate")]
        [JsonConverter(typeof(DateTimeToLongConverter))]
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Gets or sets the due date.
        /// </summary>
        /// <value>The due date.</value>
        [JsonProperty("dueDate")]
        [JsonConverter(typeof(DateTimeToLongConverter))]
        public DateTime? DueDate { get; set; }

        /// <summary>
        /// Gets or sets the identifier user creator.
        /// </summary>
        /// <value>The identifier user creator.</value>
        [JsonProperty("idUserCreator")]
        public int IdUserCreator { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [wait for completion].
        /// </summary>
        /// <value><c>true</c> if [wait for completion]; otherwise, <c>false</c>.</value>
        [JsonProperty("waitForCompletion")]
        public bool WaitForCompletion { get; set; }

        /// <summary>
        /// Gets or sets the activities.
        /// </summary>
        /// <value>The activities.</value>
        [JsonProperty("activities")]
        public List<Activity> Activities { get; set; }

        /// <summary>
        /// Gets or sets the transitions.
        /// </summary>
        /// <value>The transitions.</value>
        [JsonProperty("transitions")]
        public List<Transition> Transitions { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [contextualized].
        /// </summary>
        /// <value><c>true</c> if [contextualized]; otherwise, <c>false</c>.</value>
        [JsonProperty("contextualized")]
        public bool Contextualized { get; set; }

        /// <summary>
        /// Shallow copy: Activities and Transitions lists are shared with the clone, so edits to
        /// them show in both objects.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #region Operator

        /// <summary>
        /// Performs an explicit conversion from <see cref="PlanGuid"/> to <see cref="Plan"/>.
        /// </summary>
        /// <param name="discusion">The discusion.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static explicit operator Plan(PlanGuid discusion)
        {
            // The cast leaves IdUserCreator at 0 and Activities null, because both need the id
            // mapping done in Parse.
            return new Plan
            {
                Id = discusion.Id,
                Name = discusion.Name,
                Description = discusion.Description,
                CurrentState = discusion.CurrentState,
                ParentWorkItem = discusion.ParentWorkItem,
                CreationDate = discusion.CreationDate,
                StartDate = discusion.StartDate,
                DueDate = discusion.DueDate,
                WaitForCompletion = discusion.WaitForCompletion,
                Transitions = discusion.Transitions,
                Contextualized = discusion.Contextualized
            };
        }

        /// <summary>
        /// Builds the numeric-id form of a plan; the function maps each unique user id to its
        /// numeric id.
        /// </summary>
        public static Plan Parse(PlanGuid planGuid, Func<Guid, int> TransformIdToGuid)
        {
            var p = (Plan)planGuid;
            p.IdUserCreator = TransformIdToGuid(planGuid.IdUserCreator);

            // A null activity list stays null; otherwise every activity is converted in order.
            p.Activities = planGuid.Activities?.Select(activity => Activity.Parse(activity, TransformIdToGuid)).ToList();

            return p;
        }

        #endregion Operator
    }
}
