/*
 * Carries the query parameters for listing case states: paging, sort field, sort order and type,
 * workflow and case ids, filter flags, and the case-state type. The constructor also turns a
 * colour name into a TaskState label through a fixed lookup table. GuidObject and SourceEntity are
 * not set by the constructor and must be assigned afterwards.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    public class CaseStateParamsVO
    {
        public PaginationInf PagInf { get; set; }
        public string OrderField { get; set; }
        public string Order { get; set; }
        public string OrderType { get; set; }
        public Guid GuidObject { get; set; }
        public string SourceEntity { get; set; }
        public bool IsProcessTemplate { get; set; }
        public int IdWorkFlow { get; set; }
        public int IdCase { get; set; }
        public bool AvoidLiveProcesses { get; set; }
        public bool AvoidPlans { get; set; }
        public EnumCaseStateType CaseStateType { get; set; }
        /// <summary>
        /// Derived only from CaseStateType. The empty setter throws away any value assigned to it,
        /// for example by a deserializer.
        /// </summary>
        public bool IsFavorites { get { return CaseStateType == EnumCaseStateType.MyActivities; } set { } }
        public string TaskState { get; private set; }
        /// <summary>
        /// The color argument must be one of the table keys below. The avoid flags default to
        /// false.
        /// </summary>
        public CaseStateParamsVO(PaginationInf pagInf, string orderField, string order, string orderType, bool isProcessTemplate,
            int idWorkFlow, int idCase, EnumCaseStateType caseStateType, string color, bool avoidLiveProcesses = false, bool avoidPlans=false)
        {
            PagInf = pagInf;
            OrderField = orderField;
            Order = order;
            OrderType = orderType;
            IsProcessTemplate = isProcessTemplate;
            IdWorkFlow = idWorkFlow;
            IdCase = idCase;
            CaseStateType = caseStateType;
            AvoidLiveProcesses = avoidLiveProcesses;
            AvoidPlans = avoidPlans;

            // Keys are case-sensitive under the default comparer. "all" maps to an empty string,
            // meaning no task-state restriction.
            var TaskStateColorDic = new Dictionary<string, string>()
            {
                {"Black", "ExtendedExpired"},
                {"Red", "Expired"},
                {"Yellow", "ExpiresToday"},
                {"Green", "ExpiresInTheFuture"},
                {"all", string.Empty}
            };
            // For example, "Red" gives "Expired". An unknown key such as "red" or "Blue" throws
            // KeyNotFoundException, and null throws ArgumentNullException.
            TaskState = TaskStateColorDic[color];
        }
    }
}
