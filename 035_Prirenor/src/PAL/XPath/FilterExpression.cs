using PrireNor.PAL.XPath.Parser;
namespace PrireNor.PAL.XPath
{
    using System;
    using System.Collections;
    using PrireNor.EntityManager;
    using PrireNor.PAL;
    using PrireNor.PAL.BeanUtils;

    /// <summary>
    /// 	Filter a list (using a condition)
    /// </summary>
    public class FilterExpression : AbstractXPathExpression
    {
        #region Class variables

        /// <summary>
        /// Holds null, an ArrayList or an IBaseEntity; the constructors reject anything else.
        /// </summary>
        private object collection;

        private string filter;

        private object rootContext;

        private string xpathContext;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of the filter expression
        /// </summary>
        /// <param name="element">Element to be filtered</param>
        /// <param name="filter">Condition of the filter</param>
        public FilterExpression(object element, string filter)
        {
            this.collection = element;

            // The type is checked at construction, so a wrong argument fails when the expression
            // is built, not when it is evaluated.
            if (element != null && (!(element is ArrayList)) && (!(element is IBaseEntity)))
            {
                throw new Exception("Invalid argument");
            }

            // The filter is stored with its quotes removed.
            this.filter = XPathUtil.removeQuotes(filter);

        }

        /// <summary>
        /// Constructor of the filter expression
        /// </summary>
        /// <param name="element">Element to be filtered</param>
        /// <param name="filter">Condition of the filter</param>
        /// <param name="rootContext"> The attribute to be replaced for filter value</param>
        /// <param name="xpathContext"> The value to be used for replacement</param>
        public FilterExpression(object element, string filter, object rootContext, string xpathContext)
        {
            this.collection = element;

            if (element != null && (!(element is ArrayList)) && (!(element is IBaseEntity)))
            {
                throw new Exception("Invalid argument");
            }

            this.filter = XPathUtil.removeQuotes(filter);
            // The replacement in eval runs only when rootContext is non-null, which only this
            // constructor can set.
            this.rootContext = rootContext;
            this.xpathContext = xpathContext;
        }
        #endregion

        #region Implements abstract methods

        /// <summary>
        /// Evaluate the expression
        /// </summary>
        /// <returns>Collection filtered</returns>
        public override object eval()
        {
            // A null collection gives an empty list, never null.
            if (this.collection == null)
            {
                return new ArrayList();
            }

            if (this.rootContext != null)
            {
                // This overwrites the stored filter, so a second eval applies the replacement
                // again to the already-replaced text.
                this.filter = CEMUtil.replaceFilter(filter, this.rootContext, this.xpathContext);
            }

            // A single entity becomes a one-element list and is stored back, so later evals see a
            // list.
            if (this.collection is IBaseEntity)
            {
                ArrayList aux = new ArrayList();
                aux.Add(this.collection);

                this.collection = aux;
            }

            if (this.collection is ArrayList)
            {
                return BAPropertyUtils.filterCollection((ArrayList)this.collection, this.filter);
            }
            else
            {
                // This can be reached only if collection is neither an ArrayList nor an
                // IBaseEntity.
                throw new Exception("The elements to filter should be Collection or BaseEntity.");
            }
        }

        #endregion
    }
}
