namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar
{
    /// <summary>
    /// Represents the supported unary operator
    /// </summary>
    public enum UnaryOperatorType
    {
        /// <summary>
        /// The is null operator
        /// </summary>
        IsNull, 
        /// <summary>
        /// The is not null operator
        /// </summary>
        IsNotNull
    }
}
