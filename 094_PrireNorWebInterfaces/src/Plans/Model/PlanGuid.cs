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
    public class PlanGuid : ICloneable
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
        public Guid IdUserCreator { get; set; }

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
        public List<ActivityGuid> Activities { get; set; }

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
        /// Shallow copy: Activities and Transitions lists are shared with the clone, so changing a
        /// list through either object changes both.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #region Operator

        /// <summary>
        /// Performs an explicit conversion from <see cref="Plan"/> to <see cref="PlanGuid"/>.
        /// </summary>
        /// <param name="discusion">The discusion.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static explicit operator PlanGuid(Plan discusion)
        {
            // The cast leaves IdUserCreator as the empty Guid and Activities null, because both
            // need the id mapping; Parse sets them. Transitions is the same list instance.
            return new PlanGuid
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
        /// Builds the unique-id form of a plan, mapping the creator and every activity's assigned
        /// user through the given function.
        /// </summary>
        public static PlanGuid Parse(Plan plan, Func<int, Guid> TransformIdToGuid)
        {
            var p = (PlanGuid)plan;
            p.IdUserCreator = TransformIdToGuid(plan.IdUserCreator);

            // A null activity list stays null rather than becoming empty; an empty list gives an
            // empty list. Each activity keeps its position.
            p.Activities = plan.Activities?.Select(activity => ActivityGuid.Parse(activity, TransformIdToGuid)).ToList();

            return p;
        }

        #endregion Operator
    }
}
