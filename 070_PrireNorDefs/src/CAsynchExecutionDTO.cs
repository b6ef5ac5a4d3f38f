using System;

namespace PrireNor.Defs
{
    /// <summary>
    /// Represents the data of a process to execute in asynchronous mode
    /// </summary>
    [Serializable]
    public class CAsynchExecutionDTO
    {        
        /// <summary>
        /// Private members
        /// </summary>
        private int iIdCase;
        /// <summary>
        /// The members differ in prefix style, yet each is exposed only through its same-named
        /// property.
        /// </summary>
        private string sRadicationNumber;
        private long _idWorkitem;
        private int iIdTask;
        private string sTaskDisplayName;
        private string sWfClassDisplayName;
        /// <summary>
        /// Starts at 0; nothing here increments it or sets any upper limit.
        /// </summary>
        private int iCurrentRetries;
        private int iIdWorkflowDefinition;
        /// <summary>
        /// Stored as text rather than as an Exception, which keeps the class serializable as
        /// marked.
        /// </summary>
        private string sLastException;
        /// <summary>
        /// Free text; this class places no restriction on which values are allowed.
        /// </summary>
        private string state;
        
        /// <summary>
        /// Case ID
        /// </summary>
        public int IdCase
        {
            get { return this.iIdCase; }
            set { this.iIdCase = value; }
        }

        /// <summary>
        /// Case Radication number
        /// </summary>
        public string RadicationNumber
        {
            get { return this.sRadicationNumber; }
            set { this.sRadicationNumber = value; }
        }

        /// <summary>
        /// WorkItem id
        /// </summary>
        public long IdWorkitem
        {
            get { return _idWorkitem; }
            set { _idWorkitem = value; }
        }

        /// <summary>
        /// Task ID
        /// </summary>
        public int IdTask
        {
            get { return this.iIdTask; }
            set { this.iIdTask = value; }
        }

        /// <summary>
        /// Class process ID
        /// </summary>
        public int IdWorkflowDefinition
        {
            get { return this.iIdWorkflowDefinition; }
            set { this.iIdWorkflowDefinition = value; }
        }

        /// <summary>
        /// Task display name
        /// </summary>
        public string TaskDisplayName
        {
            get { return this.sTaskDisplayName; }
            set { this.sTaskDisplayName = value; }
        }

        /// <summary>
        /// Class process display name
        /// </summary>
        public string WfClassDisplayName
        {
            get { return this.sWfClassDisplayName; }
            set { this.sWfClassDisplayName = value; }
        }

        /// <summary>
        /// Cantidad de intentos realizados
        /// </summary>
        public int CurrentRetries
        {
            get { return this.iCurrentRetries; }
            set { this.iCurrentRetries = value; }
        }

        /// <summary>
        /// Last exception
        /// </summary>
        public string LastException
        {
            get { return this.sLastException; }
            set { this.sLastException = value; }
        }

        /// <summary>
        /// Current execution state
        /// </summary>
        public string State
        {
            get { return state; }
            set { state = value; }
        }
    }
}
