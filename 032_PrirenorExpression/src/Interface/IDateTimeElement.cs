/*
 * Elements that resolve to a DateTime and report whether they are dates.
 */
using System;

namespace Prirenor.Expression.Interface
{
    public interface IDateTimeElement
    {
        DateTime ResolveDate();
        bool IsDate();
    }
}
