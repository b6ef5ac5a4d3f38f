using	System.Collections;
using System.Xml.Serialization;

namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// Categories Collection Class : Used by the IWorkflowEngineSOAP interface
	/// </summary>
	[XmlRoot("categories")]
	public class CCategoryCollection
	{
		/// <summary> Method used to get return the Categories Elements </summary>
		[XmlElement("category")]
		public CCategoryVO[] Items
		{
			// Returns a fresh snapshot array each call, so editing it does not change the
			// collection.
			get 
			{
				CCategoryVO[] arrCategoryVO = new CCategoryVO[voElements.Count];
				voElements.CopyTo(arrCategoryVO);
				return arrCategoryVO;
			}
			set
			{
				// Null leaves the existing items. Any other array replaces them entirely.
				if(value == null) 
					return;
				CCategoryVO[] arrCategoryVO = (CCategoryVO[])value;
				voElements.Clear();
				foreach(CCategoryVO voCategory in arrCategoryVO) 
					voElements.Add(voCategory);
			}
		}
		/// <summary> Method used to Add a new element to the collection </summary> 
		public void add(CCategoryVO category)
		{
			voElements.Add(category);
		}

		/// <summary>
		/// Untyped storage. CopyTo into CCategoryVO[] throws if a non-category object is ever
		/// added.
		/// </summary>
		private ArrayList voElements = new ArrayList();
	}
}
