/*
 * Turns holiday calendar metadata into anonymous objects for dynamic callers, and filters date
 * lists down to the present and future; HolidayManager uses it for every read and for the dates it
 * adds.
 */
using Prirenor.Metadata.ProcessEngine.Calendar;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Organization.Holiday
{
    internal class HolidayAdapter
    {
        /// <summary>
        /// Projects each holiday, in input order, to an anonymous object holding only Id and
        /// DisplayName.
        /// </summary>
        internal dynamic HolidayObjectList(IList<Holidays> holidays)
        {
            List<dynamic> result = new List<dynamic>();

            foreach (Holidays holiday in holidays)
            {
                result.Add(HolidayObject(holiday));
            }

            return result;
        }

        internal dynamic HolidayObject(Holidays holiday)
        {
            return new { holiday.Id, holiday.DisplayName };
        }

        /// <summary>
        /// A null list yields an empty result rather than null, so a holiday with no dates still
        /// returns a list.
        /// </summary>
        internal dynamic HolidayDatesInfo(List<DateInfo> dateList)
        {
            List<dynamic> result = new List<dynamic>();

            if (dateList == null)
            {
                return result;
            }

            foreach (DateInfo dateInfo in dateList)
            {
                var dateObject = new { date = dateInfo.Date, description = dateInfo.Description };
                result.Add(dateObject);
            }

            return result;
        }

        /// <summary>
        /// Keeps the entries whose Date is at or after the current UTC instant, so an entry stamped
        /// at midnight today is dropped once that moment has passed. The input must not be null.
        /// </summary>
        internal List<DateInfo> ProcessInfoList(List<DateInfo> dateInfoModel)
        {
            return (from infoModel in dateInfoModel
                    where infoModel.Date >= DateTime.UtcNow
                    select infoModel).ToList();
        }
    }
}
