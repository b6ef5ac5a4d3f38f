using System;

namespace PrireNor.Render.JQuery.Metadata.Entities
{
    /// <summary>
    /// Column class for sorting lists
    /// </summary>
    [Serializable]
    public class SortColumn
    {
        /// <summary>
        /// One sort key: an entity xpath plus a direction.
        /// </summary>
        public SortColumn(string columnXPath, bool ascending)
        {
            _columnXPath = columnXPath;
            _ascending = ascending;
        }
        /// <summary>
        /// Defaults to ascending.
        /// </summary>
        public SortColumn(string columnXPath)
        {
            _columnXPath = columnXPath;
            _ascending = true;
        }

        string _columnXPath;
        bool _ascending;

        /// <summary>
        /// Gets or sets the XPath of the entity attribute used for sorting
        /// </summary>
        public string ColumnXPath
        {
            get { return _columnXPath; }
            set { _columnXPath = value; }
        }

        /// <summary>
        /// Gets whether the sorting column is sorted in ascending order.
        /// False means decending
        /// </summary>
        public bool Ascending
        {
            get { return _ascending; }
            set { _ascending = value; }
        }
    }
}
