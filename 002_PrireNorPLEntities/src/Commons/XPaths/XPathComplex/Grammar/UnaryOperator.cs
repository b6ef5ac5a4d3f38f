namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar
{
    /// <summary>
    /// Class that helps map certain unary operator types to its symbols
    /// </summary>
    public abstract class UnaryOperator
    {
        /// <summary>
        /// Gets a string representation of a certain operator type
        /// </summary>
        /// <param name="operatorType">Operator type</param>
        /// <returns>[Symbol of the operator type]</returns>
        public static string GetOperatorSymbol(UnaryOperatorType operatorType)
        {
            // Operator types other than IsNull and IsNotNull give null, so callers must check the
            // result before building text.
            switch (operatorType)
            {
                case UnaryOperatorType.IsNull:
                    return "is null";
                case UnaryOperatorType.IsNotNull:
                    return "is not null";
                default:
                    return null;
            }
        }
    }
}
