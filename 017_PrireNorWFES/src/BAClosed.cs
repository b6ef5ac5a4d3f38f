using System.Collections.Generic;

namespace PrireNor.WFES
{
	//Helper class to sort closed work items 
	internal class OrderComparer : IComparer<BAClosed>
	{
		int inverseOrder;

		/// <summary>
		/// Initializes a new instance of the <see cref="OrderComparer"/> class.
		/// </summary>
		/// <param name="inverseOrder">if set to <c>true</c> [inverse order].</param>
		public OrderComparer(bool inverseOrder) : base()
		{
			// Stored as a sign multiplier, so a descending sort costs one multiplication instead
			// of a separate branch.
			this.inverseOrder = inverseOrder ? -1 : 1;
		}		
		
		//*******************************************************
		/// <summary>
		/// Implements the Icomparer interface
		/// </summary>
		//*******************************************************
		public int Compare(BAClosed wX, BAClosed wY)
		{
			// Equal orders return 0 in both directions, so reverse mode flips only unequal pairs
			// and ties keep comparing as equal.
			if (wX.order == wY.order) 
			{
				return 0 * inverseOrder;
			}
			else if(wX.order > wY.order)
			{
				// Comparing instead of subtracting orders avoids long overflow for orders far
				// apart.
				return 1 * inverseOrder;
			} 
			else 
			{
				return -1 * inverseOrder;
			}
		}
	}

	/// <summary>
	/// Both arguments must be non-null; Compare reads order without a null check.
	/// </summary>
	internal class BAClosed
	{
		public long idWorkItem;
		public long idParentWorkItem;
		public long order;

		/// <summary>
		/// Initializes a new instance of the <see cref="BAClosed"/> class.
		/// </summary>
		/// <param name="idWorkItem">The id work item.</param>
		/// <param name="idParentWorkItem">The work item.</param>
		/// <param name="order">The wkItem order.</param>
		public BAClosed(long idWorkItem, long idParentWorkItem, long order)
		{
			this.idWorkItem = idWorkItem;
			this.idParentWorkItem = idParentWorkItem;
			this.order = order;
		}
	}
}
