using System;
using System.Xml.Serialization;

using Prirenor.Injection;


using Prirenor.DA;
using Prirenor.DataServices;

namespace PrireNor.Defs.WFES
{
    /// <summary>
    /// This class is responsible for storing data of work Items.
    /// </summary>
    [XmlRootAttribute("workitem")]
    public class CWorkItemVO : IDisposable
    {
        #region [Variables]

        /// <summary>
        /// The backing fields are protected so subclasses can reach them without the virtual
        /// properties.
        /// </summary>
        protected long iId;
        protected EWorkItemState workItemState;
        protected DateTime dtEntryDate;
        protected int iDuration;
        /// <summary>
        /// Created eagerly, so SubProcesses is non-null unless a caller assigns null.
        /// </summary>
        protected CSubprocessVO subProcesses = new CSubprocessVO();
        protected DateTime dtEstimatedSolutionDate;
        protected DateTime dtSolutionDate;
        /// <summary>
        /// Stays null unless a constructor or setter that takes a task supplies it.
        /// </summary>
        protected CTaskVO taskVO;
        /// <summary>
        /// Stays null unless a constructor or setter that takes a process supplies it.
        /// </summary>
        protected CProcessVO processVO;
        protected bool disposed;
		/// <summary>
		/// Only set by the parameterized constructors. There is no setter.
		/// </summary>
		protected Guid workItemGuid;
		#endregion

		#region [Properties]

		/// <summary>
		/// Gets or sets a WorkItem identifier  
		/// </summary>
		[XmlElement("workItemId")]
		public virtual long Id
		{
			get {return iId;}
			set {iId = value;}
		}

		/// <summary>
		/// Gets or sets a WorkItem EWorkItemState
		/// </summary>
		[XmlElement("workItemState")]
		public virtual EWorkItemState WorkItemState
		{
            get { return workItemState; }
            // When unset this holds the enum's zero value.
            set { workItemState = value; }
		}

		/// <summary>
		/// Gets or set the EntryDate
		/// </summary>
		[XmlElement("workItemEntryDate")]
		public virtual DateTime EntryDate
		{
			get { return dtEntryDate; }
			set { dtEntryDate = value;}
		}

		/// <summary>
		/// Gets or sets a Duration in minutes
		/// </summary>
		[XmlElement("workItemDuration")]
		public virtual int Duration
		{
			get {return iDuration;}
			// Stored as given in minutes. Nothing rejects zero or negative values.
			set {iDuration = value;}
		}

		/// <summary>
		/// Gets or sets a Subprocesses identifier 
		/// </summary>
		[XmlElement("workItemSubprocesses")]
		public virtual CSubprocessVO SubProcesses
		{
			get {return subProcesses;}
			set {subProcesses = value;}
		}

		/// <summary>
		/// Gets or set the EstimatedSolutionDate
		/// </summary>
		[XmlElement("workItemEstimatedSolutionDate")]
		public virtual DateTime EstimatedSolutionDate
		{
			get { return dtEstimatedSolutionDate; }
			// DateTime.MinValue when not supplied.
			set { dtEstimatedSolutionDate = value;}
		}

		/// <summary>
		/// Gets or set the SolutionDate
		/// </summary>
		[XmlElement("workItemSolutionDate")]
		public virtual DateTime SolutionDate
		{
			get { return dtSolutionDate; }
			// Only the full constructor or the setter assigns it. Otherwise it stays
			// DateTime.MinValue.
			set { dtSolutionDate = value;}
		}

		/// <summary>
		/// Get and set a Task object
		/// </summary>
		[XmlElement("task")]
		public virtual CTaskVO TaskVO
		{
			get {return taskVO;}
			set {taskVO = value;}
		}

		/// <summary>
		/// Get and set a Process object
		/// </summary>
		[XmlElement("process")]
		public virtual CProcessVO ProcessVO
		{
			get {return processVO;}
			set {processVO = value;}
		}

		/// <summary>
		/// Gets a workitem guid
		/// </summary>

		public virtual Guid Guid
		{
			// Get-only and without an XmlElement attribute, so XML serialization skips it. An
			// object read from XML or built with the parameterless constructor has Guid.Empty.
			get { return this.workItemGuid; }
		}
	
		#endregion

        #region [Constructors]

        /// <summary>
        /// Parameterless Constructor
        /// </summary>
        public CWorkItemVO()
        {
        }

        /// <summary>
        /// Constructor without Process and Task
        /// </summary>
        /// <param name="iId">WorkItem Identifier</param>
        /// <param name="workItemState">EWorkItemState</param> 
        /// <param name="dtEntryDate">EntryDate</param>
        /// <param name="iDuration">Duration</param>
        /// <param name="dtEstimatedSolutionDate">EstimatedSolutionDate</param>
        public CWorkItemVO(long iId, EWorkItemState workItemState, DateTime dtEntryDate,
            int iDuration, DateTime dtEstimatedSolutionDate, Guid workItemGuid)
        {
            // This overload leaves the task, the process and the solution date unset.
            this.iId = iId;
            this.workItemState = workItemState;
            this.dtEntryDate = dtEntryDate;
            this.iDuration = iDuration;
            this.dtEstimatedSolutionDate = dtEstimatedSolutionDate;
            this.workItemGuid = workItemGuid;
        }

        /// <summary>
        /// Constructor without Process
        /// </summary>
        /// <param name="iId">WorkItem Identifier</param>
        /// <param name="workItemState">EWorkItemState</param> 
        /// <param name="dtEntryDate">EntryDate</param>
        /// <param name="iDuration">Duration</param>
        /// <param name="dtEstimatedSolutionDate">EstimatedSolutionDate</param>
        /// <param name="taskVO">Task object</param>
        public CWorkItemVO(long iId, EWorkItemState workItemState, DateTime dtEntryDate,
            int iDuration, DateTime dtEstimatedSolutionDate, CTaskVO taskVO, Guid workItemGuid)
        {
            // This overload leaves the process and the solution date unset.
            this.iId = iId;
            this.workItemState = workItemState;
            this.dtEntryDate = dtEntryDate;
            this.iDuration = iDuration;
            this.dtEstimatedSolutionDate = dtEstimatedSolutionDate;
            this.taskVO = taskVO;
            this.workItemGuid = workItemGuid;
        }

        /// <summary>
        /// Constructor without Solution date
        /// </summary>
        /// <param name="iId">WorkItem Identifier</param>
        /// <param name="workItemState">EWorkItemState</param> 
        /// <param name="dtEntryDate">EntryDate</param>
        /// <param name="iDuration">Duration</param>
        /// <param name="dtEstimatedSolutionDate">EstimatedSolutionDate</param>
        /// <param name="taskVO">Task object</param>
        /// <param name="processVO">Process Object</param>
        public CWorkItemVO(long iId, EWorkItemState workItemState, DateTime dtEntryDate,
            int iDuration, DateTime dtEstimatedSolutionDate, CTaskVO taskVO, CProcessVO processVO, Guid workitemGuid)
        {
            // This overload leaves only the solution date at DateTime.MinValue.
            this.iId = iId;
            this.workItemState = workItemState;
            this.dtEntryDate = dtEntryDate;
            this.iDuration = iDuration;
            this.dtEstimatedSolutionDate = dtEstimatedSolutionDate;
            this.taskVO = taskVO;
            this.processVO = processVO;
            this.workItemGuid = workitemGuid;
        }

        /// <summary>
        /// Constructor for CWorkItemVO.
        /// </summary>
        /// <param name="iId">WorkItem Identifier</param>
        /// <param name="workItemState">EWorkItemState</param> 
        /// <param name="dtEntryDate">EntryDate</param>
        /// <param name="iDuration">Duration</param>
        /// <param name="dtEstimatedSolutionDate">EstimatedSolutionDate</param>
        /// <param name="taskVO">Task object</param>
        /// <param name="processVO">Process Object</param>
        /// <param name="dtSolutionDate">SolutionDate</param>
        public CWorkItemVO(long iId, EWorkItemState workItemState, DateTime dtEntryDate,
            int iDuration, DateTime dtEstimatedSolutionDate, DateTime dtSolutionDate,
            CTaskVO taskVO, CProcessVO processVO, Guid workItemGuid)
        {
            // Sets every field except SubProcesses, which keeps its fresh default instance.
            this.iId = iId;
            this.workItemState = workItemState;
            this.dtEntryDate = dtEntryDate;
            this.iDuration = iDuration;
            this.dtEstimatedSolutionDate = dtEstimatedSolutionDate;
            // The solution date comes right after the estimated date in this parameter list,
            // before the task. Mixing up the two dates compiles silently.
            this.dtSolutionDate = dtSolutionDate;
            this.taskVO = taskVO;
            this.processVO = processVO;
            this.workItemGuid = workItemGuid;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose implementation
        /// </summary>
        public virtual void Dispose()
        {
            // Repeated calls do nothing. The object owns no resources, so this only sets the flag
            // and suppresses finalization.
            if (!disposed)
            {
                disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~CWorkItemVO()
        {
            // Runs only if Dispose was never called.
            Dispose();
        }

        #endregion
    }
}
