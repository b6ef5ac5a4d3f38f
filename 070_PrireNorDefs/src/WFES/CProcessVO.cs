using System;
using System.Xml.Serialization;

namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// Process item class : Used by the IWorkflowEngineSOAP interface
	/// </summary>
	[XmlRoot("process")]
	public class CProcessVO:IDisposable
	{
		/// <summary> Code identifying the process within the server. </summary>
		protected int iId;
		/// <summary> Display identifier. </summary>
		protected string sRadNumber;			
		/// <summary> Date when the case started. </summary>
		protected DateTime dtCreationDate;
		/// <summary> Date when the case was solved and closed. </summary>
		protected DateTime dtSolutionDate;
		/// <summary>Workflow class for the process</summary>
		protected CWorkflowClassVO workflowClass;
		/// <summary> Object Error </summary>
		protected CErrorVO error;
		/// <summary> Flag that indicates if this object has been disposed. </summary>
		protected bool disposed = false;
		/// <summary> Indicates if the process has been saved on process start </summary>
		protected string sSavedMessage;
		/// <summary> Indicates the identify of the process in guid</summary>
		protected string guid;

		/// <summary> The process identifier within the server. </summary>
		[XmlElement("processId")]
		public virtual int Id
		{
			// The id setters, like every property here, are virtual. Derived types such as
			// CProcessStateVO can override them.
			get{return iId;}
			set{iId = value;}
		}

		/// <summary> The process identifier within the server. </summary>
		[XmlElement("caseGuid")]
		public virtual string GUID
		{
			get{return guid;}
			set{guid = value;}
		}

		/// <summary> The Rad Number. </summary>
		[XmlElement("processRadNumber")]
		public virtual string RadNumber
		{
			get{return sRadNumber;}
			set{sRadNumber = value;}
		}

		/// <summary> Indicates if the process has been saved on process start </summary>
		[XmlElement("savedMessage")]
		public virtual string SavedMessage
		{
			get{return sSavedMessage;}
			set{sSavedMessage = value;}
		}

		/// <summary> The date of creation. </summary>
		[XmlElement("processCreationDate")]
		public virtual DateTime CreationDate
		{
			get{return dtCreationDate;}
			set {dtCreationDate = value;}
		}

		/// <summary> The date of solution. </summary>
		[XmlElement("processSolutionDate")]
		public virtual DateTime SolutionDate
		{
			get{return dtSolutionDate;}
			set{dtSolutionDate = value;}
		}

		/// <summary> Workflow class for the instance type. </summary>
		[XmlElement("processWorkflowClass")]
		public virtual CWorkflowClassVO WorkflowClass
		{
			get{return workflowClass;}
			set{workflowClass = value;}
		}

		/// <summary> Errors executing methods GetList and GetAdHocProcess for Process </summary>
		[XmlElement("processError")]
		public virtual CErrorVO Error
		{
			get { return error; }
			set { error = value; }
		}

		/// <summary>
		/// Class contructor
		/// </summary>
		public CProcessVO()
		{
			// Error is never null after construction, so clients always get an error element,
			// empty when there is no error.
			error = new CErrorVO();
		}

		/// <summary>
		/// The class constructor with parameters.
		/// </summary>
		/// <param name="iId"> The process identifier within  the server. </param>
		/// <param name="sRadNumber"> Display identifier. </param>
		/// <param name="dtCreationDate"> Date when the case started. </param>
		/// <param name="dtSolutionDate"> Date when the case was solved and closed. </param>
		/// <param name="workflowClass"> Workflow class for the process </param>
		public CProcessVO(int iId, string sRadNumber, DateTime dtCreationDate, DateTime dtSolutionDate, CWorkflowClassVO workflowClass,string GUID)
		{
			this.iId = iId;
			this.sRadNumber = sRadNumber;
			this.dtCreationDate = dtCreationDate;
			this.dtSolutionDate = dtSolutionDate;
			this.workflowClass = workflowClass;
			this.error = new CErrorVO();
			// Assigns through the virtual GUID property, not the field, so an override in a
			// derived class runs during construction.
			this.GUID = GUID;
		}

		/// <summary>
		/// Disposes this object.
		/// </summary>
		public virtual void Dispose()
		{
			// Sets the flag and suppresses finalization only. Idempotent.
			if(!disposed)
			{
				// turn of the flag
				this.disposed = true;
				System.GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Finalizer delegates to Dispose.
		/// </summary>
		~CProcessVO()
		{
			Dispose();
		}
	}
}
