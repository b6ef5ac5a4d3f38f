/*
 * Declares reading all holidays or one by Guid, and updating one by Guid.
 */
using System;
using Prirenor.Util.Rest;

namespace PrireNor.Organization.Holiday
{
    public interface IHolidayManager
    {
        object GetAllHolidays();

        object GetHoliday(Guid id);
        bool UpdateHoliday(Guid id, object holiday);
    }
}
