/*
 * Adds the earliest and latest dates of a DateTime dimension column to the dimension description.
 */
using System;

namespace PrireNor.UI.Analysis.DataAnalyzer.VO
{
    public class DateDimensionInfo: DimensionInfo
    {
        private DateTime _minDate;
        private DateTime _maxDate;

        public DateTime MinDate
        {
            get { return _minDate; }
            set { _minDate = value; }
        }

        public DateTime MaxDate
        {
            get { return _maxDate; }
            set { _maxDate = value; }
        }        
    }
}
