namespace PrireNor.PAL.XPath.Parser
{
    /// <summary>
    /// Base for parsed path-expression nodes that can be evaluated.
    /// </summary>
    public abstract class AbstractXPathExpression
    {
        /// <summary>
        /// Returns the value this expression node evaluates to.
        /// </summary>
        public abstract object eval();
    }
}
