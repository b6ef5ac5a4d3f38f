using PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// VO that represents the started business process
    /// </summary>
    public class StartedProcess
    {
        /// <summary>
        /// Defaults to false, and IdProcess to zero, until set.
        /// </summary>
        private bool _hasStartForm;
        private int _idProcess;
        /// <summary>
        /// WorkItems is held by reference; changes made through it are seen by every holder.
        /// </summary>
        private WorkItems _workItems;

        /// <summary>
        /// Property for wether this process has a start form
        /// </summary>
        public bool HasStartForm
        {
            get
            {
                return _hasStartForm;
            }
            set
            {
                _hasStartForm = value;
            }
        }

        /// <summary>
        /// Property for the process id
        /// </summary>
        public int IdProcess
        {
            get
            {
                return _idProcess;
            }
            set
            {
                _idProcess = value;
            }
        }

        /// <summary>
        /// Work Items property
        /// </summary>
        public WorkItems WorkItems
        {
            get
            {
                return _workItems;
            }
            set
            {
                _workItems = value;
            }
        }
    }
}
