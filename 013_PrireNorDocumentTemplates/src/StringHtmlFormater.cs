using System;
using System.Globalization;
using System.Linq;
using System.Web;
using Prirenor.MD.BusinessLogic.DocumentTemplates;

namespace PrireNor.DocumentTemplates
{
    /// <summary>
    /// Change &lt;br/> for \v -> To mantain new lines, carriage return
    /// </summary>
    internal class StringHtmlFormater : IValueFormater
    {
        /// <summary>
        /// HTML_BRs this instance.
        /// </summary>
        private const string HTML_BR1 = "<br/>";
        /// <summary>
        /// HTML_BRs this instance.
        /// </summary>
        private const string HTML_BR2 = "<BR/>";
        /// <summary>
        /// HTML_BRs this instance.
        /// </summary>
        private const string HTML_BR3 = "<br>";
        /// <summary>
        /// HTML_BRs this instance.
        /// </summary>
        private const string HTML_BR4 = "<BR>";
        /// <summary>
        /// Defines the BR replace to use
        /// </summary>
        private const string BR_REPLACE = "\v";
        /// <summary>
        /// Defines the new line characters
        /// </summary>
        private const string NEWLINE = @"\n";

        #region IValueFormater Members

        /// <summary>
        /// Gets or sets the culture.
        /// </summary>
        /// <value>The culture.</value>
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// Formats the specified original value.
        /// </summary>
        /// <param name="originalValue">The original value.</param>
        /// <returns></returns>
        public object Format(object originalValue)
        {
            // Textual new lines are turned into \v first, and then the result goes through the
            // HTML break replacement and URL decoding. The value must not be null because ToString
            // is called on it.
            string value = ChangeTextualNewLineTag(originalValue.ToString());
            return ChangeBrHtmlTag(value);
        }

        #endregion

        /// <summary>
        /// Changes BR html Tag.
        /// </summary>
        /// <param name="value">Original text.</param>
        /// <returns></returns>
        private string ChangeBrHtmlTag(string value)
        {
            // Only change the non uppercase or lower case html tags
            // reason: replace case sensitive
            string tmpValue = value.ToUpper();

            // Replace <br/> ,<br>,<BR/> and <BR> with \v
            string newValue = value; 
            // The check runs on an upper-cased copy, but each Replace below is case-sensitive and
            // works on the original text.
            if (tmpValue.Contains(StringHtmlFormater.HTML_BR1) 
                || tmpValue.Contains(StringHtmlFormater.HTML_BR2) 
                || tmpValue.Contains(StringHtmlFormater.HTML_BR3)
                || tmpValue.Contains(StringHtmlFormater.HTML_BR4))
            {
                newValue = newValue.Replace(StringHtmlFormater.HTML_BR1, StringHtmlFormater.BR_REPLACE);
                newValue = newValue.Replace(StringHtmlFormater.HTML_BR2, StringHtmlFormater.BR_REPLACE);
                newValue = newValue.Replace(StringHtmlFormater.HTML_BR3, StringHtmlFormater.BR_REPLACE);
                newValue = newValue.Replace(StringHtmlFormater.HTML_BR4, StringHtmlFormater.BR_REPLACE);
            }

            // Protect + from being decoded as space
            bool isPlus = false;
            // HttpUtility.UrlDecode turns '+' into a space. Wrapping it first lets it be told
            // apart after decoding. For example, "a+b" becomes "a[+]b", decodes to "a[ ]b", and is
            // restored to "a+b".
            if (newValue.Contains("+"))
            {
                newValue = newValue.Replace("+", "[+]");
                isPlus = true;
            }

            // Decode url encoded text
            string llvalue = HttpUtility.UrlDecode(newValue);

            // Restore +
            if (isPlus)
            {
                // Any "[ ]" left after decoding becomes "+", including one that was already in the
                // input.
                llvalue = llvalue.Replace("[ ]", "+");
            }

            // Return result
            return llvalue;
        }

        /// <summary>
        /// Changes the textual new line tag.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private string ChangeTextualNewLineTag(string value)
        {
            string newValue = value;
            // NEWLINE is a verbatim string, so it matches the two characters backslash and 'n',
            // not a real line feed. Real line feeds are left unchanged.
            if (newValue.Contains(StringHtmlFormater.NEWLINE))
            {
                newValue = newValue.Replace(StringHtmlFormater.NEWLINE, StringHtmlFormater.BR_REPLACE);
            }

            return newValue;
        }
    }
}
