/*
 * Mirrors WorkItemPlanInfo with the user held as a Guid instead of an int, forming the Guid side
 * of the conversion pair. The explicit cast from WorkItemPlanInfo copies all fields except IdUser,
 * which stays Guid.Empty. Parse calls the cast, then sets IdUser from the caller's int-to-Guid
 * function. Chaining WorkItemPlanInfo.Parse with this Parse keeps every field only if the two
 * mapping functions are inverses of each other.
 */
using System;
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PrireNor.Web.Interfaces.Plans.Model
{
    public class WorkItemPlanInfoGuid
    {
        public long? IdWorkItem { get; set; }
        public int? IdCase { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PrireNor.Defs.EWorkItemState? WorkItemState { get; set; }
        
        [JsonConverter(typeof(DateTimeToLongConverter))]
        public DateTime? WiEntryDate { get; set; }
        public int? WiDuration { get; set; }
        
        [JsonConverter(typeof(DateTimeToLongConverter))]
        public DateTime? WiEstimatedSolutionDate { get; set; }
        
        [JsonConverter(typeof(DateTimeToLongConverter))]
        public DateTime? WiSolutionDate { get; set; }
        public Guid? GuidWorkitem { get; set; }
        public Guid? GuidActivity { get; set; }
        public string ActivityName { get; set; }
        /// <summary>
        /// Holds Guid.Empty after the explicit cast alone; Parse is what fills it.
        /// </summary>
        public Guid IdUser { get; set; }

        #region Operators

        public static explicit operator WorkItemPlanInfoGuid(WorkItemPlanInfo workItemPlanInfo)
        {
            return new WorkItemPlanInfoGuid
            {
                IdWorkItem = workItemPlanInfo.IdWorkItem,
                IdCase = workItemPlanInfo.IdCase,
                WorkItemState = workItemPlanInfo.WorkItemState,
                WiEntryDate = workItemPlanInfo.WiEntryDate,
                WiDuration = workItemPlanInfo.WiDuration,
                WiEstimatedSolutionDate = workItemPlanInfo.WiEstimatedSolutionDate,
                WiSolutionDate = workItemPlanInfo.WiSolutionDate,
                GuidWorkitem = workItemPlanInfo.GuidWorkitem,
                GuidActivity = workItemPlanInfo.GuidActivity,
                ActivityName = workItemPlanInfo.ActivityName
            };
        }

        /// <summary>
        /// A null workItemPlanInfo fails inside the cast; the mapping function receives the int
        /// IdUser, for example 42, and its Guid result is stored unchanged.
        /// </summary>
        public static WorkItemPlanInfoGuid Parse(WorkItemPlanInfo workItemPlanInfo, Func<int,Guid> TransformIdToGuid)
        {
            var d = (WorkItemPlanInfoGuid)workItemPlanInfo;
            d.IdUser = TransformIdToGuid(workItemPlanInfo.IdUser);
            return d;
        }
        #endregion Operators
    }
}
