using System;

namespace PrireNor.BusinessEntities.Mapping
{
	//Type of link where
	//Right: the element is beging dragged over the right side
	//Left: The element is being dragged over the left side
	//None: no link, the element will be inserted inside its parent container
	public enum LinkType
	{
		/// <summary>
		/// None is 0, so an unset link inserts the element into its parent container.
		/// </summary>
		None = 0,
		Right = 1,
		Left = 2 
	}
}
