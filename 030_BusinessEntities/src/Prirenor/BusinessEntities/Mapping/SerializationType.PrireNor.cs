using System;

namespace PrireNor.BusinessEntities.Mapping
{
	//Serialization type for the nodes
	public enum SerializationType
	{
		/// <summary>
		/// None is 0, so an unset node has no serialization type. ArrayElement is the container
		/// element and Array is each item in it, despite the names.
		/// </summary>
		None = 0,

		/// <summary>
		/// Serialize as attriute
		/// </summary>
		Attribute = 1,

		/// <summary>
		/// Serialize as Element
		/// </summary>
		Element = 2,

		/// <summary>
		/// Serialize as an array element
		/// </summary>
		Array = 3,

		/// <summary>
		/// Serialize as an array
		/// This is for the element that contains the array
		/// </summary>
		ArrayElement = 4,

		/// <summary>
		/// Serialize as the text of an element
		/// </summary>
		Text = 5
	}
}
