using System;

namespace PrireNor.PM.BusinessEntities.Common
{
	/// <summary>
	/// Represents an element.
	/// </summary>
	public interface IElement
	{
		/// <summary>
		/// Gets or sets the element's id.
		/// </summary>
		Guid Id { get; set; }
	}
}
