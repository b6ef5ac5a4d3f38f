/*
 * Evaluates one logical operator on two string operands and returns a bool.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    public interface IPropertyWhereLogicalSingleExpression
    {
        bool GetExpressionResult(string LeftOperator, PropertyWhereLogicalSingleExpression.LogicalOperator Operator, string RightOperator);
    }
}
