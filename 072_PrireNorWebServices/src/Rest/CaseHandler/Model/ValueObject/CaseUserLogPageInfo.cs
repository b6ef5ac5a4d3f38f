namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System.Collections.Generic;

    using PrireNor.Web.Services.Rest.Base.ValueObject;

    /// <summary>
    /// Contains the user log information
    /// </summary>
    public class CaseUserLogPageInfo
    {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public List<UserLogInfo> Data { get; set; }

        /// <summary>
        /// Gets or sets the pag info.
        /// </summary>
        /// <value>The pag info.</value>
        public PaginationInfo PagInfo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseUserLogPageInfo" /> class.
        /// </summary>
        /// <param name="pagInfo">The pag info.</param>
        /// <param name="objList">The data.</param>
        public CaseUserLogPageInfo(PaginationInfo pagInfo, object objList)
        {
            // Null pagination is kept.
            this.PagInfo = pagInfo;
            // Anything other than a List<UserLogInfo>, null included, gives an empty list, so Data
            // is never null after construction.
            if (objList is List<UserLogInfo>)
            {
                // Keeps the same list instance.
                this.Data = (List<UserLogInfo>)objList;
            }
            else
            {
                this.Data = new List<UserLogInfo>();
            }
        }
    }
}
