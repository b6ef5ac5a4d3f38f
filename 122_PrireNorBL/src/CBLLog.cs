/*
 * Hands user counter reads and string encryption straight to CUserCounter. Each call creates a new
 * CUserCounter, so nothing is kept between calls, and Dispose has nothing to release.
 */
using System;
using System.Collections;
using System.Data;
using PrireNor.Defs;
using PrireNor.Log;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the user counter (048's <see cref="CUserCounter"/>).
    /// </summary>
    public class CBLLog : IBLLog
    {
        public ArrayList GetUserCounterPeriods()
        {
            return new CUserCounter().GetPeriods();
        }

        public DataTable GetUserCounterPeriodUsersList(string sPeriod)
        {
            return new CUserCounter().GetPeriodUsersList(sPeriod);
        }

        public string EncryptString(string sCryptKey, string sValue)
        {
            return new CUserCounter().EncryptString(sCryptKey, sValue);
        }

        /// <summary>
        /// The date-range overload returns an ArrayList, unlike the overload above that takes a
        /// period name and returns a DataTable.
        /// </summary>
        public ArrayList GetUserCounterPeriodUsersList(DateTime dtStart, DateTime dtEnd)
        {
            return new CUserCounter().GetPeriodUsersList(dtStart, dtEnd);
        }

        public ArrayList GetUserCounterPeriodDaysList(DateTime dtStart, DateTime dtEnd)
        {
            return new CUserCounter().GetPeriodDaysList(dtStart, dtEnd);
        }

        public void Dispose()
        {
        }
    }
}
