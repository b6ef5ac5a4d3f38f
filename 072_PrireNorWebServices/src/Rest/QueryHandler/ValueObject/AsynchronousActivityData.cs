/*
 * Bundles one page of asynchronous activities with their column headers and pagination info. The
 * headers are a plain List, so they keep the order in which the caller added them.
 */
using System.Collections.Generic;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject;

namespace PrireNor.Web.Services.Rest.QueryHandler.ValueObject
{
    /// <summary>
    /// AsynchronousActivityData
    /// </summary>
    public class AsynchronousActivityData
    {
        private List<ColumnsData> _headers;
        private List<AsynchronousActivity> _data;
        private PaginationInfo _pagInfo;

        public List<ColumnsData> Headers
        {
            get { return _headers; }
            set { _headers = value; }
        }

        public List<AsynchronousActivity> Data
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
        /// Leaves all members null. The three-argument constructor stores the given lists and
        /// pagination object by reference, so later changes to those lists show here.
        /// </summary>
        public AsynchronousActivityData() { }

        public AsynchronousActivityData(List<ColumnsData> headers, List<AsynchronousActivity> data, PaginationInfo pagInfo)
        {
            Headers = headers;
            Data = data;
            PagInfo = pagInfo;
        }
    }
}
