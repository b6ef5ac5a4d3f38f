/*
 * Edits a duration through a masked box with the mask "000,00:00:00" for days, hours, minutes and
 * seconds. It converts between that text and an ISO 8601 duration string held in a
 * DurationParameter. SetParameterValue stores a parameter and fills the box from its value, and
 * GetParameterValue rebuilds the value from the box. One regular expression checks the string in
 * both directions, and Clean drops both the text and the parameter.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.UI.Controls.Simulation
{
    public partial class DurationParametersControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The pattern needs a leading P and at least one digit somewhere, then optional Y, M and D
        /// parts, then an optional T section with H, M and S. The seconds may carry up to two
        /// decimals.
        /// </summary>
        private readonly Regex _iso8601DurationRegularExpression = new Regex("^P(?=\\w*\\d)(?:\\d+Y|Y)?(?:\\d+M|M)?(?:\\d+D|D)?(?:T(?:\\d+H|H)?(?:\\d+M|M)?(?:\\d+(?:\\.\\d{1,2})?S|S)?)?$");

        private DurationParameter _durationParameter;

        public DurationParametersControl ()
        {
            InitializeComponent ();
        }

        private void UpdateDurationParameter ()
        {
            if (_durationParameter == null)
            {
                // A parameter is created on demand, so GetParameterValue works after Clean or
                // before any SetParameterValue.
                _durationParameter = new DurationParameter ();
            }
            _durationParameter.Value = GetISO8601FormatDuration ();
        }

        private string GetISO8601FormatDuration ()
        {
            var strDuration = mtbDuration.Text;
            var arrDurationParts = strDuration.Split (new[] { ',', ':' });
            if (arrDurationParts == null || arrDurationParts.Length == 0)
            {
                return null;
            }

            var days = 0;
            // For example, "002,05:30:00" splits into 002, 05, 30 and 00, giving "2D", "5H", "30M"
            // and "0S". A part that does not parse as an integer contributes nothing.
            var strDays = int.TryParse (arrDurationParts [0], out days) ? string.Format ("{0}{1}", days.ToString (), "D") : string.Empty;
            var strHours = int.TryParse (arrDurationParts [1], out days) ? string.Format ("{0}{1}", days.ToString (), "H") : string.Empty;
            var strMinutes = int.TryParse (arrDurationParts [2], out days) ? string.Format ("{0}{1}", days.ToString (), "M") : string.Empty;
            var strSeconds = int.TryParse (arrDurationParts [3], out days) ? string.Format ("{0}{1}", days.ToString (), "S") : string.Empty;

            var strIso8601Duration = string.Empty;
            var strIso8601DurationFormat = "P{0}T{1}{2}{3}";
            // When hours, minutes and seconds are all missing, the T is left out: "002" alone
            // gives "P2D".
            if (string.IsNullOrEmpty(strHours) && string.IsNullOrEmpty (strMinutes) && string.IsNullOrEmpty (strSeconds))
            {
                strIso8601DurationFormat = "P{0}{1}{2}{3}";
            }
            strIso8601Duration = string.Format (strIso8601DurationFormat, strDays, strHours, strMinutes, strSeconds);

            // If no part parsed, the result is just "P", which fails the digit lookahead and
            // yields null.
            if (_iso8601DurationRegularExpression.IsMatch (strIso8601Duration))
            {
                return strIso8601Duration;
            }
            return null;
        }

        private void ShowDurationParameter ()
        {
            // When the value is null, empty, "0" or does not match, the method returns early and
            // the box keeps its previous text.
            if (_durationParameter == null || string.IsNullOrEmpty(_durationParameter.Value) || _durationParameter.Value == "0")
            {
                return;
            }

            if (!_iso8601DurationRegularExpression.IsMatch (_durationParameter.Value))
            {
                return;
            }

            // "P2DT5H30M0S" becomes 2 days, 5 hours, 30 minutes and 0 seconds.
            var timeSpan = XmlConvert.ToTimeSpan (_durationParameter.Value);

            string strDays, strHours, strMinutes, strSeconds;

            strDays = timeSpan.Days.ToString ();
            strHours = timeSpan.Hours.ToString ();
            strMinutes = timeSpan.Minutes.ToString ();
            strSeconds = timeSpan.Seconds.ToString ();

            // Days are padded to three digits and hours, minutes and seconds to two, so the
            // example shows as "002,05:30:00".
            if (strDays.Length == 1)
            {
                strDays = strDays.Insert (0, "00");
            }
            if (strDays.Length == 2)
            {
                strDays = strDays.Insert (0, "0");   
            }

            if (strHours.Length == 1)
            {
                strHours = strHours.Insert (0, "0");
            }

            if (strMinutes.Length == 1)
            {
                strMinutes = strMinutes.Insert (0, "0");
            }

            if (strSeconds.Length == 1)
            {
                strSeconds = strSeconds.Insert (0, "0");
            }

            mtbDuration.Text = string.Format ("{0},{1}:{2}:{3}", strDays, strHours, strMinutes, strSeconds);
        }

        public void Clean()
        {
            mtbDuration.Text = string.Empty;
            _durationParameter = null;
        }

        public ParameterValue GetParameterValue ()
        {
            UpdateDurationParameter ();

            // A null value means the box text did not form a valid duration; the emptied parameter
            // stays stored.
            if (_durationParameter.Value == null)
            {
                return null;
            }

            return _durationParameter;
        }

        public void SetParameterValue (ParameterValue parameterValue)
        {
            // The cast throws for any ParameterValue that is not a DurationParameter; a null
            // argument leaves the box text unchanged.
            _durationParameter = (DurationParameter)parameterValue;
            ShowDurationParameter ();
        }
    }
}
