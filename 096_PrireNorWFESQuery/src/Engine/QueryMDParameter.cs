/*
 * One requested query item: the xpath to resolve, its join, sort and select-order settings, and an
 * optional filter, plus the OutRelation that QueryParser.CreateMetadata fills in.
 */
using PrireNor.EntityManager.MD;
using Prirenor.Expression;

namespace PrireNor.WFES.Query.Engine
{
    internal class QueryMDParameter
    {
        private string _columnHeader;

        public string XPath;
        public bool DoInnerJoin;
        public SortConfiguration Sorted;
        public int SelectOrder;
        public IExpression SearchFilter;
        public string OriginalXPath;
        public IOutputRelation OutRelation;
        public bool IsLateBinding;

        /// <summary>
        /// A null or whitespace-only header reads back as an empty string.
        /// </summary>
        public string ColumnHeader
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_columnHeader))
                {
                    return string.Empty;
                }
                return _columnHeader;
            }

            set { _columnHeader = value; }
        }
    }
}
