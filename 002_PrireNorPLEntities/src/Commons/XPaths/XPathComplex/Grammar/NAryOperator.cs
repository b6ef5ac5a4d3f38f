namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar
{
    /// <summary>
    /// Class that helps map certain n-ary operator types to its symbols
    /// </summary>
    public abstract class NAryOperator
    {
        /// <summary>
        /// Gets a string representation of a certain operator type
        /// </summary>
        /// <param name="operatorType">Operator type</param>
        /// <returns>[Symbol of the operator type]</returns>
        public static string GetOperatorSymbol(NAryOperatorType operatorType)
        {
            // Types other than InExpr and NotInExpr give null. The symbols for these operators are
            // words, not signs.
            switch (operatorType)
            {
                case NAryOperatorType.InExpr:
                    return "in";
                case NAryOperatorType.NotInExpr:
                    return "not in";
                default:
                    return null;
            }
        }
    }
}
