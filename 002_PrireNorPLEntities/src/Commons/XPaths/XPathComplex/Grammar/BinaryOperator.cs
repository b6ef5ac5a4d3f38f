namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar
{
    /// <summary>
    /// Class that helps map certain binary operator types to its symbols
    /// </summary>
    public abstract class BinaryOperator
    {
        /// <summary>
        /// Gets a string representation of a certain operator type
        /// </summary>
        /// <param name="operatorType">Operator type</param>
        /// <returns>[Symbol of the operator type]</returns>
        public static string GetOperatorSymbol(BinaryOperatorType operatorType)
        {
            // These symbols are the text written when an expression is turned back into a string.
            // Any type not listed here gives null.
            switch (operatorType)
            {
                case BinaryOperatorType.LogicalAnd:
                    return "and";
                case BinaryOperatorType.LogicalOr:
                    return "or";
                case BinaryOperatorType.GreaterThan:
                    return ">";
                case BinaryOperatorType.LesserThan:
                    return "<";
                case BinaryOperatorType.GreaterOrEqualsThan:
                    return ">=";
                case BinaryOperatorType.LesserOrEqualsThan:
                    return "<=";
                case BinaryOperatorType.Equals:
                    return "=";
                case BinaryOperatorType.NotEquals:
                    return "!=";
                case BinaryOperatorType.Like:
                    return "like";
                default:
                    return null;
            }
        }
    }
}
