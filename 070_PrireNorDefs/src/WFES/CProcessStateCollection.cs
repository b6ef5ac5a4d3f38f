using System.Collections;
using System.Xml.Serialization;

namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// Process state Collection Class : Used by the IWorkflowEngineSOAP interface
	/// </summary>
	[XmlRoot("processes")]
	public class CProcessStateCollection
	{
		/// <summary> Method used to get return the Process Elements </summary>
		[XmlElement("process")]
		public CProcessStateVO[] Items
		{
			// Returns a new array each call. The root and element names match CProcessCollection,
			// so the two serialize to the same XML element names.
			get 
			{
				CProcessStateVO[] arrProcessVO = new CProcessStateVO[voElements.Count];
				voElements.CopyTo(arrProcessVO);
				return arrProcessVO;
			}
			set
			{
				// Null is ignored. Otherwise the content is replaced.
				if(value == null) 
					return;
				CProcessStateVO[] arrProcessVO = (CProcessStateVO[])value;
				voElements.Clear();
				foreach(CProcessStateVO voProcess in arrProcessVO) 
					voElements.Add(voProcess);
			}
		}
		/// <summary> Method used to Add a new element to the collection </summary> 
		public void add(CProcessStateVO process)
		{
			voElements.Add(process);
		}

		/// <summary>
		/// Untyped list. CopyTo throws on any non-CProcessStateVO element.
		/// </summary>
		private ArrayList voElements = new ArrayList();
	}
}
