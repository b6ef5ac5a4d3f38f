using System;

using PrireNor.PAL.XPath;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
    /// <summary>
    /// Will emit a string of the concat of the parameters
    /// </summary>
    public class ConcatExpression : AbstractXPathExpression
    {
        private string e1 = null;
        private string e2 = null;

        /// <summary>
        /// Constructor, just put the expressions in the correct order and it will
        /// evaluate properly
        /// </summary>
        /// <param name="e1">Left side of the concat</param>
        /// <param name="e2">Right side of the concat</param>
        public ConcatExpression(string e1, string e2)
        {
            this.e1 = e1;
            this.e2 = e2;

            if (this.e1 != null)
            {
                // Only a leading double quote triggers unquoting; single-quoted text is kept as it
                // is apart from escape replacement.
                if (this.e1.StartsWith("\"", StringComparison.Ordinal))
                {
                    this.e1 = XPathUtil.removeQuotes(this.e1);
                }
                this.e1 = XPathUtil.replaceEscapeCharacters(this.e1);
            }
            else
            {
                // Null operands become empty strings, so concatenation never yields null.
                this.e1 = "";
            }

            if (this.e2 != null)
            {
                if (this.e2.StartsWith("\""))
                {
                    this.e2 = XPathUtil.removeQuotes(this.e2);
                }
                this.e2 = XPathUtil.replaceEscapeCharacters(this.e2);
            }
            else
            {
                this.e2 = "";
            }
        }

        /// <summary>
        /// Evaluation of the concat result
        /// </summary>
        /// <returns>Concatenation of both expressions</returns>
        public override object eval()
        {
            return e1 + e2;
        }
    }
}
