/*
 * Declares an element that resolves to a DateTime, with IsDate as its test.
 */
using System;

namespace Vision.Expression.Interface
{
    public interface IDateTimeElement
	{
		DateTime ResolveDate();
		bool IsDate();
	}
}
