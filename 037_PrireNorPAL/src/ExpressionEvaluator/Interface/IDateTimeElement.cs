using System;

namespace PrireNor.PAL.ExpressionEvaluator.Interface
{
	/// <summary>
	/// Check isDate before calling resolveDate. The shown code does not say how resolveDate behaves
	/// on a non-date.
	/// </summary>
	public interface IDateTimeElement
	{
		/// <summary>
		/// Resolves a DateTime
		/// </summary>
		DateTime resolveDate();

		/// <summary>
		/// Verifies if an object is a date
		/// </summary>
		/// <returns>True / False</returns>
		bool isDate();
	} 

}
