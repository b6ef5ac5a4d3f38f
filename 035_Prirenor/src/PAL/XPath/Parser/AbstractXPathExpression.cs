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

        /// <summary>
        /// The collection functions (count, empty, exists) take a list, an entity or a single
        /// value; another kind of collection (an array, a dictionary) is rejected.
        /// </summary>
        protected void CheckValidCollectionParameter(object parameter)
        {
            if (parameter is System.Collections.ICollection && !(parameter is System.Collections.ArrayList))
            {
                throw new XpathException("Invalid collection parameter: " + parameter.GetType().Name, null);
            }
        }
    }
}
