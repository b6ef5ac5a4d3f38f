namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar
{
    /// <summary>
    /// Represents the set of supported operators for multiple element operations (greater or equal than one element)
    /// </summary>
    public enum NAryOperatorType
    {
        /// <summary>
        /// The in expr operator
        /// </summary>
        InExpr,
        /// <summary>
        /// The not in expr operator
        /// </summary>
        NotInExpr
    }
}
