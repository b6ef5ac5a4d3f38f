/*
 * Describes one dimension: its column name, display name, column type and an optional
 * comma-separated filter string.
 */
using System;

namespace PrireNor.UI.Analysis.DataAnalyzer.VO
{
    public class DimensionInfo
    {
        private string _dimension;
        private string _displayName;
        private Type _type;
        /// <summary>
        /// Stays null until filters are assigned; the assembler's GetDimensionFilters skips
        /// dimensions whose filter is null or empty.
        /// </summary>
        private string _dimensionFilter;

        public string DimensionFilter
        {
            get { return _dimensionFilter; }
            set { _dimensionFilter = value; }
        }

        public string Dimension
        {
            get { return _dimension; }
            set { _dimension = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public Type Type
        {
            get { return _type; }
            set { _type = value; }
        }
    }
}
