namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System.Collections.Generic;

    using PrireNor.Web.Services.Rest.Base.ValueObject;

    /// <summary>
    /// Contains the admin case log information
    /// </summary>
    public class CaseAdminLogPageInfo
    {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public List<AdminLogInfo> Data { get; set; }

        /// <summary>
        /// Gets or sets the pag info.
        /// </summary>
        /// <value>The pag info.</value>
        public PaginationInfo PagInfo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseAdminLogPageInfo" /> class.
        /// </summary>
        /// <param name="pagInfo">The pag info.</param>
        /// <param name="objList">The data.</param>
        public CaseAdminLogPageInfo(PaginationInfo pagInfo, object objList)
        {
            // Stored as given; a null pagination object is kept as null.
            this.PagInfo = pagInfo;
            // The list arrives typed as object. Anything other than a List<AdminLogInfo>, null
            // included, is replaced by an empty list, so Data is never null after construction.
            if (objList is List<AdminLogInfo>)
            {
                // The cast keeps the same list instance, not a copy.
                this.Data = (List<AdminLogInfo>)objList;
            }
            else
            {
                this.Data = new List<AdminLogInfo>();
            }
        }
    }
}
