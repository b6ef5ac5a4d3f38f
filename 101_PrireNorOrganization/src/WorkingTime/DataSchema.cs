/*
 * Describes one weekday's working time: an id, the day number, a working-day flag, and six
 * optional from/to pairs, the unnumbered one and 1 to 5, each null when unset.
 */
using System;
using PrireNor.Organization.WorkingTime;

namespace PrireNor.Organization.WorkingTime
{
    public class DataSchema
    {
        public int Id { get; set; }
        public int WeekDay { get; set; }
        public bool IsWorkingDay { get; set; }
        /// <summary>
        /// Each FromDate field pairs with the ToDate field of the same suffix.
        /// </summary>
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public DateTime? FromDate1 { get; set; }
        public DateTime? ToDate1 { get; set; }
        public DateTime? FromDate2 { get; set; }
        public DateTime? ToDate2 { get; set; }
        public DateTime? FromDate3 { get; set; }
        public DateTime? ToDate3 { get; set; }
        public DateTime? FromDate4 { get; set; }
        public DateTime? ToDate4 { get; set; }
        public DateTime? FromDate5 { get; set; }
        public DateTime? ToDate5 { get; set; }
    }
}
