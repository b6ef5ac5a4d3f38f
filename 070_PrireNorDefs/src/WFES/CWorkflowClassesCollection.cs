using System;
using System.Collections;
using System.Xml.Serialization;
namespace PrireNor.Defs.WFES
{
	/// <summary>
	/// This class holds a list of CWorkflowClassVO objects. 
	/// It is used to recover workflow types checked by a user.
	/// </summary>
	[XmlRootAttribute("workflowClasses")]
	public class CWorkflowClassesCollection
	{
		#region [Xml Serialization XmlElements]
		/// <summary>
		/// Used in PrireNor .NET Framework
		/// </summary>
		[XmlElement("workflowClass")]
		public CWorkflowClassVO[] Items
		{
			get
			{
				// Returns a fresh array copy each time, so changing the returned array never
				// changes the list. Serialization reads this getter when writing the elements.
				CWorkflowClassVO[] array = new CWorkflowClassVO[this.voElements.Count];
				this.voElements.CopyTo(array);
				return array;
			}
			set
			{
				// A null assignment is ignored and the current items are kept. Any other array
				// replaces every item, in array order.
				if (value == null) return;
				CWorkflowClassVO[] array = (CWorkflowClassVO[])value;
				this.voElements.Clear();
				foreach (CWorkflowClassVO item in array)
					this.voElements.Add(item);
			}
		}
		#endregion
		
		/// <summary>
		/// Stored untyped, so add and the Items setter are the only places that decide what goes
		/// in. Items casts the contents back to CWorkflowClassVO.
		/// </summary>
		private ArrayList voElements = new ArrayList();
		
		/// <summary>
		/// Public Constructor
		/// </summary>
		public CWorkflowClassesCollection(){}

		/// <summary>
		/// Adds a WorkflowClass object to list
		/// </summary>
		/// <param name="workflowClass">workflowClass a WorkflowClass</param>
		public void add(CWorkflowClassVO workflowClass)
		{
			// Duplicates and null are appended as given. Nothing here checks them.
			this.voElements.Add(workflowClass);
		}

	}
}
