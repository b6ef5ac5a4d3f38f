using System;
using System.Collections;
using System.Xml.Serialization;
namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// This class holds a list of CWorkItemVO objects. 
	/// It is used to recover workItems.
	/// </summary>
	[XmlRootAttribute("workItems")]
	public class CWorkItemCollection
	{
		#region [Xml Serialization XmlElements]
		/// <summary>
		/// Used in PrireNor .NET Framework
		/// </summary>
		[XmlElement("workItem")]
		public CWorkItemVO[] Items
		{
			get
			{
				// Returns a copy, so callers cannot add or remove items through the returned
				// array.
				CWorkItemVO[] array = new CWorkItemVO[this.voElements.Count];
				this.voElements.CopyTo(array);
				return array;
			}
			set
			{
				// A null assignment is ignored and the existing items are kept. Otherwise the list
				// is replaced in array order.
				if (value == null) return;
				CWorkItemVO[] array = (CWorkItemVO[])value;
				this.voElements.Clear();
				foreach (CWorkItemVO item in array)
					this.voElements.Add(item);
			}
		}
		#endregion
		
		/// <summary>
		/// Untyped list. The Items getter assumes every entry is a CWorkItemVO.
		/// </summary>
		private ArrayList voElements = new ArrayList();
		
		/// <summary>
		/// Public Constructor WorkItems
		/// </summary>
		public CWorkItemCollection(){}

		/// <summary>
		/// Adds a WorkItem object to list
		/// </summary>
		/// <param name="workItem">workItem WorkItem</param>
		public void add(CWorkItemVO workItem)
		{
			// Appends without checking for null or duplicates.
			this.voElements.Add(workItem);
		}

	}
}
