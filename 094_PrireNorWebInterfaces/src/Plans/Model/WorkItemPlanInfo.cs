/*
 * Describes a work item inside a plan, with the user identified by the int IdUser, and converts
 * from WorkItemPlanInfoGuid, whose user is a Guid. The explicit cast copies every field except the
 * user and leaves IdUser at 0. Parse performs that cast and then fills IdUser by passing the Guid
 * through the caller's mapping function. Dates are written through DateTimeToLongConverter, and
 * the state is written as its enum name by StringEnumConverter.
 */
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace PrireNor.Web.Interfaces.Plans.Model
{
    public class WorkItemPlanInfo
    {
        public long? IdWorkItem { get; set; }
        public int? IdCase { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public EWorkItemState? WorkItemState { get; set; }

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
        public int IdUser { get; set; }

        #region Operators

        public static explicit operator WorkItemPlanInfo(WorkItemPlanInfoGuid workItemPlanInfo)
        {
            return new WorkItemPlanInfo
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
        /// The parameter is named TransformIdToGuid but maps a Guid to an int here; any exception
        /// it throws propagates, and a null workItemPlanInfo fails inside the cast with a
        /// NullReferenceException.
        /// </summary>
        public static WorkItemPlanInfo Parse(WorkItemPlanInfoGuid workItemPlanInfo, Func<Guid, int> TransformIdToGuid)
        {
            var d = (WorkItemPlanInfo)workItemPlanInfo;
            // Must come after the cast, which leaves IdUser at its default 0.
            d.IdUser = TransformIdToGuid(workItemPlanInfo.IdUser);
            return d;
        }
        #endregion Operators
    }
}
