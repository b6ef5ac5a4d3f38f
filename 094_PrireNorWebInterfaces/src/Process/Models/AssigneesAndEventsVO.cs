using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.Process.Models
{
	using PrireNor.Web.Interfaces.Entities.Model;
	using PrireNor.Web.Interfaces.User.Model;

	/// <summary>
    /// Defines AssigneesAndEvents TypeVO
    /// </summary>
    public class AssigneesAndEventsVO
    {
        /// <summary>
        /// Id Case
        /// </summary>
        [JsonProperty("idCase", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public int IdCase { get; set; }

        /// <summary>
        /// Assignees
        /// </summary>
        [JsonProperty("assignees")]
        public List<AssigneesVO> Assignees { get; set; }

        /// <summary>
        /// Event List
        /// </summary>
        [JsonProperty("events", NullValueHandling = NullValueHandling.Ignore)]
        public List<EventInfo> Events { get; set; }

		/// <summary>
		/// creator of the case
		/// </summary>
		[JsonProperty("createdBy")]
		public AssigneesVO CreatedBy { get; set; }

		/// <summary>
        /// Default constructor
        /// </summary>
        public AssigneesAndEventsVO()
        {
            // Both lists start empty, so a default instance serializes "assignees" and "events" as
            // empty arrays.
            Assignees = new List<AssigneesVO>();
            Events = new List<EventInfo>();
        }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="assignees">A list of assignees.</param>
		public AssigneesAndEventsVO(List<AssigneesVO> assignees)
		{
			// Events stays null here and is left out of the JSON by NullValueHandling.Ignore. With
			// IgnoreAndPopulate, an IdCase of 0 is also left out.
			this.Assignees = assignees;
		}
	}
}
