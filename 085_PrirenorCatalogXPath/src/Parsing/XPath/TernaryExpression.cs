using PrireNor.PAL.XPath.Parser;

namespace Prirenor.Catalog.XPath.Parsing.XPath
{
    /// <summary>
    /// Expression with a function of three parameters.
    /// </summary>
    public class TernaryExpression : AbstractXPathExpression
    {
        #region Variables
        string functionname = string.Empty;
        // ternary expression parameters
        string parameter1 = string.Empty;
        string parameter2 = string.Empty;
        string parameter3 = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a ternary expression.
        /// </summary>
        /// <param name="functionName">Function name that will be parsed.</param>
        /// <param name="param1">parameter 1.</param>
        /// <param name="param2">parameter 2.</param>
        /// <param name="param3">parameter 3.</param>
        public TernaryExpression(string functionName, string param1, string param2, string param3)
        {
            functionname = functionName;
            parameter1 = param1;
            parameter2 = param2;
            parameter3 = param3;
        }
        #endregion

        #region AbstractXPathExpression Members

        /// <summary>
        /// Evaluates this instance.
        /// </summary>
        /// <returns>Generic object.</returns>
        public override object eval()
        {
            // Arguments are joined with commas and not quoted, so a comma inside an argument
            // shifts the apparent argument count: "f", "a", "b", "c" renders "f(a,b,c)".
            return functionname + "(" + parameter1 + "," + parameter2 + "," + parameter3 + ")";
        }

        #endregion
    }
}
