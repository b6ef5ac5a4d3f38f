/*
 * Groups a task state label with the list of processes in that state. Both values are stored as
 * given, and WorkFlow stays null until it is assigned.
 */
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    public class Proccesses
    {
        private string _taskState;
        private List<ProcessInfo> _workflow;
        public string TaskState
        {
            get
            {
                return _taskState;
            }
            set
            {
                _taskState = value;
            }
        }
        public List<ProcessInfo> WorkFlow
        {
            get { return _workflow; }
            set { _workflow = value; }
        }
    }
}
