/*
 * Plain holder pairing a work item id with a task id through backing-field properties that store
 * whatever is set, with no validation.
 */
namespace Prirenor.Interfaces.EntityLog
{
    public class WorkItemCLInfo
    {
        private int _idWorkItem;
        private int _idTask;
        

        public int IdWorkItem
        {
            get { return _idWorkItem; }
            set { _idWorkItem = value; }
        }

        /// <summary>
        /// Gets or sets the _idTask value.
        /// </summary>
        public int IdTask
        {
            get { return _idTask; }
            set { _idTask = value; }
        }

    }
}
