/*
 * Holds a task id and display name along with the id of a work item. All three are plain get/set
 * values with no checks.
 */
namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    public class TaskInfo
    {
        private int _idTask;
        private string _displayName;
        private long _idWorkitem;

        public int IdTask
        {
            get
            {
                return _idTask;
            }
            set
            {
                _idTask = value;
            }
        }
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }
        /// <summary>
        /// The work item id is a long while the task id is an int, so work item ids beyond the int
        /// range fit here.
        /// </summary>
        public long IdWorkitem
        {
            get
            {
                return _idWorkitem;
            }
            set
            {
                _idWorkitem = value;
            }
        }
    }
}
