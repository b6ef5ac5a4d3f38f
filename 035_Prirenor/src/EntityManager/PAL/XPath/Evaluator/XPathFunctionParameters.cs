namespace PrireNor.EntityManager.PAL.XPath.Evaluator
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Ordered collection of the xpath function parameters
    /// </summary>
    internal class XPathFunctionParameters : List<KeyValuePair<string, object>>
    {
        #region Public methods
        /// <summary>
        /// Adds a <p>KeyValuePair</p> using the given parameters
        /// </summary>
        internal void Add(string key, object value)
        {
            this.Add(new KeyValuePair<string, object>(key, value));
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the values of the <p>KeyValuePair</p> collection
        /// </summary>
        internal object[] Values
        {
            get
            {
                // The result is a new array, built again in insertion order on every access, so
                // callers can index it by argument position.
                return this.Select(i => i.Value).ToArray();
            }
        }

        /// <summary>
        /// Gets the keys of the <p>KeyValuePair</p> collection
        /// </summary>
        internal string[] Keys
        {
            get
            {
                // Keys may repeat, because this is a list and not a dictionary. The metadata
                // expression reads the first key as its path.
                return this.Select(i => i.Key).ToArray();
            }
        }
        #endregion
    }
}
