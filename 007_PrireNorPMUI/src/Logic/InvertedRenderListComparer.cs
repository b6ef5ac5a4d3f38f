using System.Collections.Generic;

using Crainiate.ERM4;

namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// IComparer to sort a render list but in the inverted way
    /// </summary>
    public class InvertedRenderListComparer :
        System.Collections.IComparer,
        System.Collections.Generic.IComparer<Element>
    {
        /// <summary>
        /// RenderListComparer instance
        /// </summary>
        private RenderListComparer comparer = new RenderListComparer();

        #region IComparer Members

        /// <summary>
        /// Override the Compare method to define the inverted sorting.
        /// </summary>
        /// <param name="x">Element 1</param>
        /// <param name="y">Element 2</param>
        /// <returns>Compare Result</returns>
        public int Compare(object x, object y)
        {
            // Swapping the arguments reverses whatever order RenderListComparer defines, so ties
            // still compare as equal and only the direction changes.
            return comparer.Compare(y, x);
        }

        #endregion

        #region IComparer<Element> Members
        /// <summary>
        /// Override the Compare method to define the inverted sorting
        /// </summary>
        /// <param name="x">Element 1</param>
        /// <param name="y">Element 2</param>
        /// <returns>Compare Result</returns>
        public int Compare(Element x, Element y)
        {
            // The same swap is used for the typed overload so sorting through either interface
            // gives the same inverted order.
            return comparer.Compare(y, x);
        }
        #endregion
    }
}
