using PrireNor.PAL.XPath.Parser;
namespace PrireNor.PAL.XPath
{
    using System;
    using System.Collections;
    using System.Globalization;

    /// <summary>
    /// 	Search all positions of an item in an ArraList
    /// </summary>
    public class IndexOfExpression : AbstractXPathExpression
    {
        #region Class variables

        /// <summary>
        /// Holds an ArrayList or a single element that eval wraps in a list.
        /// </summary>
        private object collection;

        private string itemToSearch;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of Index of
        /// </summary>
        /// <param name="collection">Element to search(Can be a Collecion or a element searched</param>
        /// <param name="itemToSearch">Item toi search</param>
        public IndexOfExpression(object collection, string itemToSearch)
        {
            this.collection = collection;
            this.CheckValidCollectionParameter(collection);

            // The text is trimmed and only a leading single quote is dropped; a trailing quote
            // stays.
            this.itemToSearch = itemToSearch.Trim();
            if (this.itemToSearch.StartsWith("'"))
            {
                this.itemToSearch = this.itemToSearch.Substring(1, this.itemToSearch.Length - 1);
            }

        }
        #endregion

        #region Implements abstract methods

        /// <summary>
        /// Evaluate the expression
        /// </summary>
        /// <returns>Numbers of positions in collections</returns>
        public override object eval()
        {
            ArrayList aux = new ArrayList();

            ArrayList expElements = null;

            // A non-list value is searched as a one-element list.
            if (this.collection is ArrayList)
            {
                expElements = (ArrayList)this.collection;
            }
            else
            {
                expElements = new ArrayList();
                expElements.Add(this.collection);
            }

            // An empty list gives an empty result rather than null.
            if (expElements == null || expElements.Count == 0)
            {
                return aux;
            }

            object itemCheck = null;
            object base2 = expElements[0];

            // The search text is typed from the first element only. Ints parse as int, floats parse
            // as float and doubles parse as double with invariant culture. Non-numeric text throws
            // FormatException.
            if (base2 is int)
            {
                itemCheck = Convert.ToInt32(this.itemToSearch);
            }
            else if (base2 is float)
            {
                itemCheck = Convert.ToSingle(this.itemToSearch, CultureInfo.InvariantCulture);
            }
            else if (base2 is double)
            {
                itemCheck = Convert.ToDouble(this.itemToSearch, CultureInfo.InvariantCulture);
            }

            // Any other element type is compared with the text as a string.
            if (itemCheck == null)
            {
                itemCheck = this.itemToSearch;
            }

            // Positions are 1-based: searching "5" in [5, 7, 5] returns [1, 3].
            int idx = 1;

            for (int i = 0; i < expElements.Count; i++)
            {
                if (expElements[i].Equals(itemCheck))
                {
                    aux.Add(idx);
                }

                idx = idx + 1;
            }

            return aux;
        }

        #endregion

    }
}
