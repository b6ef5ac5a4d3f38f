using System;
using System.Globalization;
using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
    /// <summary>
    /// Expression to convert a date to a string
    /// </summary>
    public class ToStringDateExpression : AbstractXPathExpression
    {
        #region Fields
        private readonly DateTime? _date;
        private readonly string _customFormat;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initiialization constructor
        /// </summary>
        /// <param name="date">Date to convert</param>
        /// <param name="customFormat">The output format of the string</param>
        public ToStringDateExpression(DateTime? date, string customFormat)
        {
            _date = date;
            _customFormat = customFormat;
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Converts date to string
        /// </summary>
        /// <returns>String</returns>
        public override object eval()
        {
            string dateString = null;
            if (_date != null)
            {
                // The invariant-culture text is the default; a custom format is applied with the
                // current culture.
                dateString = _date.Value.ToString(CultureInfo.InvariantCulture);
                if (!string.IsNullOrEmpty(_customFormat))
                {
                    dateString = _date.Value.ToString(_customFormat);
                }

                // Trimming removes surrounding spaces that some format strings leave.
                dateString = dateString.Trim();
            }

            return dateString;
        }
        #endregion
    }
}
