namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel
{
    /// <summary>
    /// Fixed duration choices written as a number followed by m, h, d or w; 0.5d sits between 10h
    /// and 18h.
    /// </summary>
    internal sealed class DurationPeriods
    {
        /// <summary>
        /// 0m (minutes)
        /// </summary>
        public const string _0m = "0m";

        /// <summary>
        /// 5m (minutes)
        /// </summary>
        public const string _5m = "5m";

        /// <summary>
        /// 10m (minutes)
        /// </summary>
        public const string _10m = "10m";

        /// <summary>
        /// 15m (minutes)
        /// </summary>
        public const string _15m = "15m";

        /// <summary>
        /// 30m (minutes)
        /// </summary>
        public const string _30m = "30m";

        /// <summary>
        /// 1h (hours)
        /// </summary>
        public const string _1h = "1h";

        /// <summary>
        /// 2h (hours)
        /// </summary>
        public const string _2h = "2h";

        /// <summary>
        /// 3h (hours)
        /// </summary>
        public const string _3h = "3h";

        /// <summary>
        /// 4h (hours)
        /// </summary>
        public const string _4h = "4h";

        /// <summary>
        /// 5h (hours)
        /// </summary>
        public const string _5h = "5h";

        /// <summary>
        /// 6h (hours)
        /// </summary>
        public const string _6h = "6h";

        /// <summary>
        /// 7h (hours)
        /// </summary>
        public const string _7h = "7h";

        /// <summary>
        /// 8h (hours)
        /// </summary>
        public const string _8h = "8h";

        /// <summary>
        /// 9h (hours)
        /// </summary>
        public const string _9h = "9h";

        /// <summary>
        /// 10h (hours)
        /// </summary>
        public const string _10h = "10h";

        /// <summary>
        /// 0.5d (days)
        /// </summary>
        public const string _0_5d = "0.5d";

        /// <summary>
        /// 18h (hours)
        /// </summary>
        public const string _18h = "18h";

        /// <summary>
        /// 1d (day)
        /// </summary>
        public const string _1d = "1d";

        /// <summary>
        /// 2d (day)
        /// </summary>
        public const string _2d = "2d";

        /// <summary>
        /// 3d (day)
        /// </summary>
        public const string _3d = "3d";

        /// <summary>
        /// 4d (day)
        /// </summary>
        public const string _4d = "4d";

        /// <summary>
        /// 1w (week)
        /// </summary>
        public const string _1w = "1w";

        /// <summary>
        /// 2w (week)
        /// </summary>
        public const string _2w = "2w";

        /// <summary>
        /// 3w (week)
        /// </summary>
        public const string _3w = "3w";

        /// <summary>
        /// 4w (week)
        /// </summary>
        public const string _4w = "4w";
    }
}
