using	System.Collections;
using	System.Xml.Serialization;

namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// Process Collection Class : Used by the IWorkflowEngineSOAP interface
	/// </summary>
	[XmlRoot("processes")]
	public class CProcessCollection
	{
		/// <summary> Method used to get return the Process Elements </summary>
		[XmlElement("process")]
		public CProcessVO[] Items
		{
			// Snapshot copy. An empty collection returns an empty array.
			get 
			{
				CProcessVO[] arrProcessVO = new CProcessVO[voElements.Count];
				voElements.CopyTo(arrProcessVO);
				return arrProcessVO;
			}
			set
			{
				// A null assignment keeps current items. A non-null array replaces them.
				if(value == null) 
					return;
				CProcessVO[] arrProcessVO = (CProcessVO[])value;
				voElements.Clear();
				foreach(CProcessVO voProcess in arrProcessVO) 
					voElements.Add(voProcess);
			}
		}
		/// <summary> Method used to Add a new element to the collection </summary> 
		public void add(CProcessVO process)
		{
			voElements.Add(process);
		}

		/// <summary>
		/// ArrayList accepts anything. A wrong element type only fails when Items is read.
		/// </summary>
		private ArrayList voElements = new ArrayList();
	}
}
