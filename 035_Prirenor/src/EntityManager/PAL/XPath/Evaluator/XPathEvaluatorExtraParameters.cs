namespace PrireNor.EntityManager.PAL.XPath.Evaluator
{
    using PrireNor.PAL;
    using PrireNor.Defs;

    /// <summary>
    /// Extra parameters used by the xpath evaluation
    /// </summary>
    internal class XPathEvaluatorExtraParameters
    {
        #region Properties
        /// <summary>
        /// Gets or sets the Credentials used to execute actions over the targe entity
        /// </summary>
        internal ICredential Credential
        {
            // This can stay null. The factory passes it on as it is to the action and constructor
            // expressions.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Xpath context
        /// </summary>
        internal string XPathContext
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the root context for the xpath evaluation
        /// </summary>
        internal IXPathable RootContext
        {
            get;
            set;
        }
        #endregion
    }
}
