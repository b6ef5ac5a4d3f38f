using	System.Collections;
using	System.Xml.Serialization;

namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// Work items related to Subprocess Collection Class 
	/// </summary>
	[XmlRoot("workItemSubprocesses")]
	public class CSubprocessVO
	{
		/// <summary> Method used to get return the Subprocess WorkItems collection</summary>
		[XmlElement("workItems")]
		public CWorkItemCollection[] Items
		{
			// Each element is a whole work item collection. Returns a new array per call.
			get 
			{
				CWorkItemCollection[] arrWorkItemCollection = new CWorkItemCollection[voElements.Count];
				voElements.CopyTo(arrWorkItemCollection);
				return arrWorkItemCollection;
			}
			set
			{
				// Null assignment leaves the items. An array replaces them.
				if(value == null) 
					return;
				CWorkItemCollection[] arrWorkItemCollection = (CWorkItemCollection[])value;
				voElements.Clear();
				foreach(CWorkItemCollection voWorkItemCollection in arrWorkItemCollection) 
					voElements.Add(voWorkItemCollection);
			}
		}
		/// <summary> Method used to Add a new element (<see cref="CWorkItemCollection"/>) to the collection <see cref="CSubprocessVO"/></summary> 
		public void add(CWorkItemCollection workItems)
		{
			voElements.Add(workItems);
		}

		/// <summary>
		/// Untyped list. CopyTo fails if a non-CWorkItemCollection is added.
		/// </summary>
		private ArrayList voElements = new ArrayList();
	}
}
