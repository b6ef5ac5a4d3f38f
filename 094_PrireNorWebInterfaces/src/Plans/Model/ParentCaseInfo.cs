/*
 * Plain carrier for a parent case's ids, names and work item closed state.
 */
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace PrireNor.Web.Interfaces.Plans.Model
{
    public class ParentCaseInfo
    {
        public int IdCase { get; set; }
        public int? IdWorkflow { get; set; }
        public long IdWorkitem { get; set; }
        public int? IdTask { get; set; }
        public string RadNumber { get; set; }
        public string DisplayName { get; set; }
        public bool IsWorkitemClosed { get; set; }
        public string PlanName { get; set; }
        /// <summary>
        /// The activity guid is kept as a string, not a Guid, so nothing checks its format on
        /// assignment.
        /// </summary>
        public string GuidActivity { get; set; }
    }
}
