using System.Collections;
using System.Xml.Serialization;

namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// Application Collection Class : Used by the IWorkflowEngineSOAP interface
	/// </summary>
	[XmlRoot("applications")]
	public class CApplicationCollection
	{
		/// <summary> Method used to get return the Application Elements </summary> 
		[XmlElement("application")]
		public CApplicationVO[] Items
		{
			// Returns a new array on every call, so changes to the returned array do not reach the
			// collection. An empty collection gives a zero-length array, not null.
			get 
			{
				CApplicationVO[] arrApplicationVO = new CApplicationVO[voElements.Count];
				voElements.CopyTo(arrApplicationVO);
				return arrApplicationVO;
			}
			set
			{
				// A null assignment leaves the current items untouched instead of clearing them.
				// XML deserialization can rely on this.
				if(value == null) 
					return;
				// Replaces the whole content. Null entries inside the array are kept as they are.
				CApplicationVO[] arrApplicationVO = (CApplicationVO[])value;
				voElements.Clear();
				foreach(CApplicationVO voApplication in arrApplicationVO) 
					voElements.Add(voApplication);
			}
		}
		/// <summary> Method used to Add a new element to the collection </summary> 
		public void add(CApplicationVO application)
		{
			voElements.Add(application);
		}

		/// <summary>
		/// Untyped ArrayList: add has no null or duplicate check, and CopyTo throws if an element
		/// of another type ever gets in.
		/// </summary>
		private ArrayList voElements = new ArrayList();
	}
}
