/*
 * Plain data holder linking a binding to a task: its own id, the task id and name, and an event
 * type id.
 */
namespace PrireNor.Defs.Templates
{
    public class TemplateTaskEventVO
    {
        #region Variables

        /// <summary>
        /// Id is the key TemplateBindingVO.getLetterTaskEvent compares; with duplicates the
        /// earliest entry in the list is returned.
        /// </summary>
        protected int id;
        protected int idTask;
        protected int idTaskEventType;
        protected string taskName;

        #endregion

        #region Properties

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public int IdTask
        {
            get { return idTask; }
            set { idTask = value; }
        }

        public int IdTaskEventType
        {
            get { return idTaskEventType; }
            set { idTaskEventType = value; }
        }

        public string TaskName
        {
            get { return taskName; }
            set { taskName = value; }
        }

        #endregion
    }
}
