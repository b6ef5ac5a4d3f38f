/*
 * Bundles one page of case-analysis output: column headers, case rows and pagination info.
 */
using System.Collections.Generic;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.Base.ValueObject;

namespace PrireNor.Web.Services.Rest.QueryHandler.ValueObject
{
    /// <summary>
    /// AnalysisCasesData
    /// </summary>
    public class AnalysisCasesData
    {
        /// <summary>
        /// SortedDictionary keeps headers ordered by their int key, so enumeration yields them in
        /// ascending order; for example, keys added as 3, 1, 2 come out as 1, 2, 3.
        /// </summary>
        private SortedDictionary<int, MetadataVO> _headers;
        private List<CaseDataInfo> _data;
        private PaginationInfo _pagInfo;

        public SortedDictionary<int, MetadataVO> Headers
        {
            get { return _headers; }
            set { _headers = value; }
        }

        public List<CaseDataInfo> Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public PaginationInfo PagInfo
        {
            get { return _pagInfo; }
            set { _pagInfo = value; }
        }

        /// <summary>
        /// Leaves all three members null. The other constructor stores the given references without
        /// copying them.
        /// </summary>
        public AnalysisCasesData() { }

        public AnalysisCasesData(SortedDictionary<int, MetadataVO> headers, List<CaseDataInfo> data,
            PaginationInfo pagInfo)
        {
            Headers = headers;
            Data = data;
            PagInfo = pagInfo;
        }
    }
}
