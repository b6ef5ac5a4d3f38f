using System;

namespace PrireNor.PM.BusinessEntities.Common
{
	/// <summary>
	/// Defines the copy operations for copiable types.
	/// </summary>
	public interface ICopiable : ICloneable
	{
		/// <summary>
		/// Copies the source object to the current copiable object.
		/// </summary>
		/// <param name="obj">Source object.</param>
		void CopyFrom(object obj);
	}
}
