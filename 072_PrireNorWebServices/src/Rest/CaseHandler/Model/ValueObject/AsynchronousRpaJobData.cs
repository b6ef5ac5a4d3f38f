using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    /// <summary>
    /// Value object that contains several AsynchronousRpaJob .
    /// </summary>
    public class AsynchronousRpaJobData
    {
        /// <summary>
        /// These three fields are set only through the properties below; none of them is created by
        /// the class, so they stay null after the parameterless constructor.
        /// </summary>
        private List<ColumnsData> _headers;
        private List<AsynchronousRpaJob> _data;
        private PaginationInfo _pagInfo;

        /// <summary>
        /// Gets or sets the Headers.
        /// </summary>
        /// <value>The Headers.</value>
        public List<ColumnsData> Headers
        {
            // Returns the stored list itself, so changes made by the caller show up in this
            // object.
            get { return _headers; }
            set { _headers = value; }
        }

        /// <summary>
        /// Gets or sets the Data.
        /// </summary>
        /// <value>The Data.</value>
        public List<AsynchronousRpaJob> Data
        {
            // May be null when built with the parameterless constructor; callers should not assume
            // an empty list.
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Gets or sets the PagInfo.
        /// </summary>
        /// <value>The PagInfo.</value>
        public PaginationInfo PagInfo
        {
            // Pagination details travel next to Data so one page of jobs and its paging info are
            // returned together.
            get { return _pagInfo; }
            set { _pagInfo = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsynchronousRpaJobData"/> class.
        /// </summary>
        public AsynchronousRpaJobData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsynchronousRpaJobData"/> class with the specified values.
        /// </summary>
        /// <param name="headers">The Headers of the AsynchronousRpaJob list.</param>
        /// <param name="data">The AsynchronousRpaJob list .</param>
        /// <param name="pagInfo">The PagInfo.</param>
        public AsynchronousRpaJobData(List<ColumnsData> headers, List<AsynchronousRpaJob> data, PaginationInfo pagInfo)
        {
            // The lists are assigned as given, without copying or null checks, so this object and
            // the caller share the same list instances.
            Headers = headers;
            Data = data;
            PagInfo = pagInfo;
        }
    }
}
