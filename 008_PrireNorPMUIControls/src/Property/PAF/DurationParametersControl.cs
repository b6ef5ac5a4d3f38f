/*
 * Converts between a DurationParameter holding an ISO 8601 duration string and a masked
 * "ddd,hh:mm:ss" box. Reading splits the box text into parts, joins them into a string such as
 * "P1DT2H30M0S" and keeps it only if the regular expression accepts it. Showing checks the stored
 * string with the same expression and formats XmlConvert's TimeSpan into the mask. The parameter
 * passed in is kept and overwritten on the next read.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using DevComponents.DotNetBar.Controls;
using Prirenor.PM.BusinessEntities.PAF;

namespace PrireNor.PM.UI.Controls.Property.PAF
{
    public partial class DurationParametersControl : ParameterValueUserControl
    {
        private DurationParameter _durationParameter;
        /// <summary>
        /// Matches "P" with optional Y, M and D parts and an optional "T" with H, M and S parts;
        /// the lookahead needs at least one digit, so a bare "P" fails.
        /// </summary>
        private readonly Regex _iso8601DurationRegularExpression = new Regex(@"^P(?=\w*\d)(?:\d+Y|Y)?(?:\d+M|M)?(?:\d+D|D)?(?:T(?:\d+H|H)?(?:\d+M|M)?(?:\d+(?:\.\d{1,2})?S|S)?)?$");

        public DurationParametersControl()
        {
            InitializeComponent();
        }

        private void UpdateDurationParameter()
        {
            if (_durationParameter == null)
                _durationParameter = new DurationParameter();

            _durationParameter.Value = GetISO8601FormatDuration();
        }

        private string GetISO8601FormatDuration()
        {
            string duration = mtbDuration.Text;
            // With the mask's literals kept, "001,02:30:00" splits into "001", "02", "30" and
            // "00".
            string[] durationComponent = duration.Split(new char[] { ',', ':' });
            if (durationComponent == null || durationComponent.Length == 0)
                return null;

            int value = 0;
            // Parts that parse lose their leading zeros and get a designator, so the example gives
            // "1D", "2H", "30M" and "0S"; unparsable parts become empty.
            string days = int.TryParse(durationComponent[0], out value) ? string.Format("{0}{1}", value.ToString(), "D") : string.Empty;
            string hours = int.TryParse(durationComponent[1], out value) ? string.Format("{0}{1}", value.ToString(), "H") : string.Empty;
            string minutes = int.TryParse(durationComponent[2], out value) ? string.Format("{0}{1}", value.ToString(), "M") : string.Empty;
            string seconds = int.TryParse(durationComponent[3], out value) ? string.Format("{0}{1}", value.ToString(), "S") : string.Empty;

            string iso8601Duration = string.Empty;
            string durationFormat = "P{0}T{1}{2}{3}";

            // When no time part parsed, the "T" is left out, giving for example "P5D"; if nothing
            // parsed at all, "P" fails the regex and null is returned.
            if (string.IsNullOrEmpty(hours) && string.IsNullOrEmpty(minutes) && string.IsNullOrEmpty(seconds))
                durationFormat = "P{0}{1}{2}{3}";

            iso8601Duration = string.Format(durationFormat, days, hours, minutes, seconds);

            if (_iso8601DurationRegularExpression.IsMatch(iso8601Duration))
                return iso8601Duration;

            return null;
        } 

        private void ShowDurationParameter()
        {
            // Null, empty or "0" leaves the box showing what it had.
            if (_durationParameter == null || string.IsNullOrEmpty(_durationParameter .Value) || _durationParameter.Value == "0")
                return;

            if (!_iso8601DurationRegularExpression.IsMatch(_durationParameter.Value))
                return;

            // Example: "P1DT2H30M" gives 1 day, 2 hours and 30 minutes, shown as "001,02:30:00".
            TimeSpan timeSpan = XmlConvert.ToTimeSpan(_durationParameter.Value);

            string days = timeSpan.Days.ToString();
            string hours = timeSpan.Hours.ToString();
            string minutes = timeSpan.Minutes.ToString();
            string seconds = timeSpan.Seconds.ToString(); ;

            // Days are padded to three digits to fit the mask: "5" becomes "005" and then skips
            // the second check, while "12" becomes "012".
            if (days.Length == 1)
                days = days.Insert(0, "00");
            if (days.Length == 2)
                days = days.Insert(0, "0");
            if (hours.Length == 1)
                hours = hours.Insert(0, "0");
            if (minutes.Length == 1)
                minutes = minutes.Insert(0, "0");
            if (seconds.Length == 1)
                seconds = seconds.Insert(0, "0");

            mtbDuration.Text = string.Format("{0},{1}:{2}:{3}", days, hours, minutes, seconds);
        }

        #region Public methods

        public override void Clean()
        {
            mtbDuration.Text = string.Empty;
            _durationParameter = null;
        }

        public override ParameterValue GetParameterValue()
        {
            UpdateDurationParameter();
            //Verify if the durationParameter has valid instance.
            //If not, don't continue
            if (_durationParameter.Value == null)
                return null;

            return _durationParameter;
        }

        public override void SetParameterValue(ParameterValue parameterValue)
        {
            // A direct cast, so another parameter type throws InvalidCastException; null passes
            // and leaves the box unchanged.
            _durationParameter = (DurationParameter)parameterValue;
            ShowDurationParameter();
        }
        #endregion
    }
}
