using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    /// <summary>
    /// Evaluates one property condition against a stored index value.
    /// </summary>
    public interface IPropertyWhereParser
    {
        /// <summary>
        /// The method return a logic expression with the property value and the expression to compare with this
        /// </summary>
        /// <param name="indexValue">The indexvalue of the property</param>
        bool ProcessCondition(IndexValue indexValue, ExpressionOperator expressionOperator, string expressionValue);
    }
}
