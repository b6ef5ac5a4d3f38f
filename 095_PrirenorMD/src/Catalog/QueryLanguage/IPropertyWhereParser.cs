/*
 * Declares a true or false test of an index value against an operator and a textual comparison
 * value.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;

namespace Prirenor.MD.Catalog.QueryLanguage
{
    public interface IPropertyWhereParser
    {
        bool ProcessCondition(IndexValue indexValue, ExpressionOperator expressionOperator, string expressionValue);
    }
}
