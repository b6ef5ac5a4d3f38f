/*
 * Pairs a date with a count and an accumulated duration that always starts at zero.
 */
using System;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class DateCountModel
    {
        public DateCountModel(DateTime date, int count)
        {
            Date = date;
            Count = count;
            TotalDuration = 0;
        }
        public DateTime Date { get; set; }
        public int Count { get; set; }
        public double TotalDuration { get; set; }
    }
}
