using System.Globalization;
using PrireNor.PAL.XPath;

namespace PrireNor.PAL.Util
{
    /// <summary>
    /// Text search over entity values for the global filter function (GlobalFilterExpression).
    /// </summary>
    public static class Util
    {
        /// <summary>The search text as it is compared: without surrounding quotes and blanks, in lower case.</summary>
        public static string PrepareStringToSearch(string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : XPathUtil.removeQuotes(text.Trim()).Trim().ToLower(CultureInfo.CurrentCulture);
        }

        /// <summary>True when the value at the xpath of the element contains the prepared search text.</summary>
        public static bool GetXpathValue(object element, object xpath, string searchText)
        {
            object value = XPathUtil.evaluateXPath((IXPathable)element, xpath.ToString());
            return value != null && value.ToString().ToLower(CultureInfo.CurrentCulture).Contains(searchText);
        }
    }
}
