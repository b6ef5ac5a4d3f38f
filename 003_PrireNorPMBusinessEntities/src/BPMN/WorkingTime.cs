namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Working time of BPMN 1.x models: the marker of a duration that repeats without end.
    /// </summary>
    public class WorkingTime
    {
        /// <summary>
        /// ISO 8601 repetition marker with no count ("R/PT90M": repeated, 90 minutes each).
        /// </summary>
        public const string CHB_INFINITE_DURATION = "R";
    }

    /// <summary>
    /// Working time of a day in BPMN 1.x models: the duration units (as shown in the time
    /// unit boxes) and the day counts months and years are scaled by.
    /// </summary>
    public class DayWorkingTime
    {
        public const string CHB_SS = "SS";
        public const string CHB_MI = "MI";
        public const string CHB_HH = "HH";
        public const string CHB_DD = "DD";
        public const string CHB_MO = "MO";
        public const string CHB_YY = "YY";

        public const int DAYS_IN_A_MONTH = 30;
        public const int DAYS_IN_A_YEAR = 365;
    }
}
