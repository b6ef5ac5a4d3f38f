/*
 * Contract for turning a query-language expression string into an ExpressionNode tree.
 */
using Prirenor.Catalog.Exceptions;
using Prirenor.Injection;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    public interface IExpressionParser
    {
        bool IsStringConstant(string expression);
        ExpressionNode ParseExpression(string expression);
    }
}
