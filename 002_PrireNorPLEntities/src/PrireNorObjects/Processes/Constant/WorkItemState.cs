/*
 * Lists the twelve work item states, from Inactive to Cancelled_By_SubprocessExc, as fixed
 * instances with ids 1 to 12. Each is mapped to the constant table WorkItemState and tied to a
 * WorkItemStateDefinition value. Constants builds a map of all twelve keyed by id on first use and
 * returns that same map on every later read. This lets a stored idWorkItemState value be turned
 * back into its shared instance.
 */
using System;
using System.Xml.Serialization;
using System.Data.Common;

using PrireNor.Commons.Collections;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant {
    [TableAttribute("WorkItemState", TableContentType.Constant)]
    public class WorkItemState {
        /// <summary>
        /// Ids follow declaration order without gaps, from 1 to 12, and each name string is spelled
        /// exactly like its field and its WorkItemStateDefinition member.
        /// </summary>
        public static readonly WorkItemState Inactive = new WorkItemState(1, "Inactive", WorkItemStateDefinition.Inactive);
        public static readonly WorkItemState Suspended = new WorkItemState(2, "Suspended", WorkItemStateDefinition.Suspended);
        public static readonly WorkItemState Active = new WorkItemState(3, "Active", WorkItemStateDefinition.Active);
        public static readonly WorkItemState Completed = new WorkItemState(4, "Completed", WorkItemStateDefinition.Completed);
        public static readonly WorkItemState Not_Assigned = new WorkItemState(5, "Not_Assigned", WorkItemStateDefinition.Not_Assigned);
        public static readonly WorkItemState Assigned = new WorkItemState(6, "Assigned", WorkItemStateDefinition.Assigned);
        public static readonly WorkItemState Aborted = new WorkItemState(7, "Aborted", WorkItemStateDefinition.Aborted);
        public static readonly WorkItemState Rollbacked = new WorkItemState(8, "Rollbacked", WorkItemStateDefinition.Rollbacked);
        public static readonly WorkItemState Compensed = new WorkItemState(9, "Compensed", WorkItemStateDefinition.Compensed);
        public static readonly WorkItemState Exception = new WorkItemState(10, "Exception", WorkItemStateDefinition.Exception);
        public static readonly WorkItemState Aborted_By_Compensation = new WorkItemState(11, "Aborted_By_Compensation", WorkItemStateDefinition.Aborted_By_Compensation);
        public static readonly WorkItemState Cancelled_By_SubprocessExc = new WorkItemState(12, "Cancelled_By_SubprocessExc", WorkItemStateDefinition.Cancelled_By_SubprocessExc);

        private static CDictionary<int, WorkItemState> _constants;

        public static CDictionary<int, WorkItemState> Constants {
            get {
                // The first read creates and fills the map; the static fields used here are
                // initialized by then, because static initializers run before the type's static
                // fields are first accessed.
                if (_constants == null) {
                    _constants = new CDictionary<int, WorkItemState>();
                    // Twelve Adds, one per field, keyed by Id; a state declared above but left out
                    // here still exists yet cannot be found through Constants.
                    _constants.Add(Inactive.Id, Inactive);
                    _constants.Add(Suspended.Id, Suspended);
                    _constants.Add(Active.Id, Active);
                    _constants.Add(Completed.Id, Completed);
                    _constants.Add(Not_Assigned.Id, Not_Assigned);
                    _constants.Add(Assigned.Id, Assigned);
                    _constants.Add(Aborted.Id, Aborted);
                    _constants.Add(Rollbacked.Id, Rollbacked);
                    _constants.Add(Compensed.Id, Compensed);
                    _constants.Add(Exception.Id, Exception);
                    _constants.Add(Aborted_By_Compensation.Id, Aborted_By_Compensation);
                    _constants.Add(Cancelled_By_SubprocessExc.Id, Cancelled_By_SubprocessExc);
                }
                return _constants;
            }
        }
        private int _id;
        private string _wiName;
        private WorkItemStateDefinition _type;

        /// <summary>
        /// Private constructor: the twelve fields are the only instances, and nothing after this
        /// writes their id, name or definition.
        /// </summary>
        private WorkItemState(int idWorkItemState, string wiName, WorkItemStateDefinition type) {
            _id = idWorkItemState;
            _wiName = wiName;
            _type = type;
        }

        #region Properties

        [ColumnAttribute("idWorkItemState", CanBeNull=false)]
        public int Id { get { return _id; } }

        [ColumnAttribute("wiName", CanBeNull=false)]
        public string WiName { get { return _wiName; } }

        /// <summary>
        /// Has no ColumnAttribute; only Id and WiName name columns.
        /// </summary>
        public WorkItemStateDefinition Type { get { return _type; } }

        #endregion

    }
}
