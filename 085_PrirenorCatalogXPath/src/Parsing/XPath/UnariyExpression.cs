using PrireNor.PAL.XPath.Parser;

namespace Prirenor.Catalog.XPath.Parsing.XPath
{
    /// <summary>
    /// Unary expression with a single argument.
    /// </summary>
    public class UnariyExpression : AbstractXPathExpression
    {
        #region Properties

        /// <summary>
        /// Gets or sets the argument of the expression.
        /// </summary>
        /// <value>The argument of the expression.</value>
        public string ExpressionTypeName
        {
            get
            {
                // The property is named after a type, but it exposes the argument, so setting it
                // changes what eval renders inside the parentheses.
                return argumentname;
            }
            set
            {
                argumentname = value;
            }
        }

        #endregion

        #region Variables
        string functionname = string.Empty;
        string argumentname = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds a new xpath expression.
        /// </summary>
        public UnariyExpression(string functionName, string argumentString)
        {
            functionname = functionName;
            argumentname = argumentString;
        }
        #endregion

        #region AbstractXPathExpression Members
        /// <summary>
        /// Evaluates this instance.
        /// </summary>
        public override object eval()
        {
            // A null or empty function name returns the argument unwrapped, which the finalString
            // kind relies on to pass text through unchanged.
            if (string.IsNullOrEmpty(functionname))
            {
                return argumentname;
            }
            // With "count" and "x" this gives "count(x)", and an empty argument gives "count()".
            return functionname + "(" + argumentname + ")";
        }
        #endregion
    }
}
