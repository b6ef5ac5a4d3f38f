/*
 * Cuts a part out of a text argument. The constructor normalizes the text and bounds, and eval
 * applies String.Substring.
 */
using System;
using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
    /// <summary>
    /// Substring XPath Expression
    /// </summary>
    public class SubstringExpression : AbstractXPathExpression
    {
        #region Fields
        string _string;
        int _start;
        int _length;

        #endregion

        #region Constructors
        /// <summary>
        /// Initialization constructor
        /// </summary>
        /// <param name="string">Initial text to use in the final string</param>
        /// <param name="start">Start index of initial text</param>
        /// <param name="length">Length of the text</param>
        public SubstringExpression(string @string, string start, string length)
        {
            _string = @string;
            // Convert.ToInt32 reads a null string as 0 and throws FormatException on non-numeric
            // text.
            _start = Convert.ToInt32(start);
            _length = Convert.ToInt32(length);

            if (_string != null)
            {
                // A quoted literal has its quotes removed before escape sequences are replaced;
                // null text becomes an empty string.
                if (_string.StartsWith("\""))
                    _string = XPathUtil.removeQuotes(_string);

                _string = XPathUtil.replaceEscapeCharacters(_string);
            }
            else
            {
                _string = "";
            }

            if (_start < 0)
                _start = 0;
            if (_length < 0)
                _length = 0;
        }
        #endregion

        #region Override methods
        public override object eval()
        {
            if (string.IsNullOrEmpty(_string))
                return _string;

            // A length of 0, including a negative length clamped to 0, means "to the end". For
            // "hello" with start 1, length 0 returns "ello" and length 3 returns "ell". A start
            // past the end, or a range beyond the text, throws ArgumentOutOfRangeException.
            if (_length == 0)
                return _string.Substring(_start);

            return _string.Substring(_start, _length);
        }
        #endregion
    }
}
