/*
 * Combines two operands, given as strings, with an AND or OR, and returns false unless both are
 * exactly "True" or "False"; holds no state.
 */
using Prirenor.Injection.Attributes;
using System;

namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    /// <summary>
    /// Default implementation for IPropertyWhereLogicalSingleExpression
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class PropertyWhereLogicalSingleExpression : IPropertyWhereLogicalSingleExpression
    {
        public enum LogicalOperator
        {
            AND,
            OR,
            None
        }

        public bool GetExpressionResult(string LeftOperator, LogicalOperator Operator, string RightOperator)
        {
            // Equals is an ordinal, case-sensitive comparison with "True" and "False", so "true"
            // or " True" skips to false, and a null LeftOperator throws.
            if (LeftOperator.Equals(true.ToString()) || LeftOperator.Equals(false.ToString()))
            {
                if (RightOperator.Equals(true.ToString()) || RightOperator.Equals(false.ToString()))
                {
                    bool LeftBOperator = Convert.ToBoolean(LeftOperator);
                    bool RightBOperator = Convert.ToBoolean(RightOperator);

                    // None has no case here and ends at the final return.
                    switch (Operator)
                    {
                        case LogicalOperator.AND:
                            return LeftBOperator && RightBOperator;
                        case LogicalOperator.OR:
                            return LeftBOperator || RightBOperator;
                    }
                }
            }

            // For example, ("True", OR, "yes") returns false here.
            return false;
        }
    }
}
