namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar
{
    /// <summary>
    /// Represents the supported binary operator
    /// </summary>
    public enum BinaryOperatorType
    {
        /// <summary>
        /// The and operator (the same to &).
        /// </summary>
        LogicalAnd, 
        /// <summary>
        /// The or operator (the same to |).
        /// </summary>
        LogicalOr, 
        /// <summary>
        /// The greater than operator (the same to >).
        /// </summary>
        GreaterThan, 
        /// <summary>
        /// The lesser than operator (the same to &lt;).
        /// </summary>
        LesserThan,
        /// <summary>
        /// The greater or equals than operator (the same to >=).
        /// </summary>
        GreaterOrEqualsThan, 
        /// <summary>
        /// The lesser or equals than operator (the same to &lt;=).
        /// </summary>
        LesserOrEqualsThan,
        /// <summary>
        /// The equals operator (the same to =).
        /// </summary>
        Equals,
        /// <summary>
        /// The not equals operator (the same to !=).
        /// </summary>
        NotEquals, 
        /// <summary>
        /// The like operator (the same to ~).
        /// </summary>
        Like
    }
}
