using System.Xml.Serialization;

namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// Process state Class : Used by the IWorkflowEngineSOAP interface
	/// </summary>
	[XmlRoot("process")]
	public class CProcessStateVO:CProcessVO
	{
		/// <summary> Gets or sets the process' work items </summary>
		[XmlElement("CurrentWorkItems")]
		public virtual CWorkItemCollection CurrentWorkItems
		{
			get{return currentWorkItems;}
			set { currentWorkItems = value; }
		}
		/// <summary>
		/// Starts as an empty collection rather than null. A setter can still assign null.
		/// </summary>
		private CWorkItemCollection currentWorkItems = new CWorkItemCollection();

		/// <summary>
		/// Class Constructor
		/// </summary>
		public CProcessStateVO(){}

		/// <summary>
		/// Class constructor with arguments
		/// </summary>
		/// <param name="procVO"></param>
		public CProcessStateVO (CProcessVO procVO):base(procVO.Id, procVO.RadNumber, procVO.CreationDate,procVO.SolutionDate, procVO.WorkflowClass, procVO.GUID)
		{}
	}
}
