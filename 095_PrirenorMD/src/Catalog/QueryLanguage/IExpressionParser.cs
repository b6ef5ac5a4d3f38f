using Prirenor.Catalog.Exceptions;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    /// <summary>
    /// Parses and returs a parsed tree for the given QL expression
    /// </summary>
    public interface IExpressionParser
    {
        /// <summary>
        /// determines if this must be a constant string or an expression tree
        /// </summary>
        /// <param name="expression">The expression to parse</param>
        bool IsStringConstant(string expression);

        /// <summary>
        /// Returns a parsed tree representing the given expression
        /// </summary>
        /// <param name="expression">The qyery language expression to parse</param>
        ExpressionNode ParseExpression(string expression);
    }
}
