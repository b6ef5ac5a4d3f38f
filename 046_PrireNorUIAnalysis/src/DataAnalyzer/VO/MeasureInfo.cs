/*
 * Describes one measure: its name, display name, data type, whether it is a column of the source
 * table, and the aggregation functions requested for it.
 */
using System;
using System.Collections.Generic;
using PrireNor.WFES.Query.GraphicAnalysis;

namespace PrireNor.UI.Analysis.DataAnalyzer.VO
{
    public class MeasureInfo
    {
        private string _measure;
        private string _displayName;
        private Type _dataType;
        private bool _isTableColumn;
        
        /// <summary>
        /// Starts as an empty list so functions can be appended directly; the setter can replace
        /// it, even with null.
        /// </summary>
        private List<AggregationFunction> functions = new List<AggregationFunction>();
        
        public List<AggregationFunction> Functions
        {
            get { return functions; }
            set { functions = value; }
        }

        public bool IsTableColumn
        {
            get { return _isTableColumn; }
            set { _isTableColumn = value; }
        }

        public string Measure
        {
            get { return _measure; }
            set { _measure = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public Type DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }
    }
}
