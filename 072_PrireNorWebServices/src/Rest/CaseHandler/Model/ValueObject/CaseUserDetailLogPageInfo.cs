namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System.Collections.Generic;

    using PrireNor.Web.Services.Rest.Base.ValueObject;

    /// <summary>
    /// Contains the user log details information
    /// </summary>
    public class CaseUserDetailLogPageInfo
    {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public List<UserLogDetailInfo> Data { get; set; }

        /// <summary>
        /// Gets or sets the pag info.
        /// </summary>
        /// <value>The pag info.</value>
        public PaginationInfo PagInfo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseUserDetailLogPageInfo" /> class.
        /// </summary>
        /// <param name="pagInfo">The pag info.</param>
        /// <param name="objList">The data.</param>
        public CaseUserDetailLogPageInfo(PaginationInfo pagInfo, object objList)
        {
            // Null pagination is stored as given.
            this.PagInfo = pagInfo;
            // Anything other than a List<UserLogDetailInfo>, null included, gives an empty list,
            // so Data is never null after construction.
            if (objList is List<UserLogDetailInfo>)
            {
                // The cast keeps the same list instance.
                this.Data = (List<UserLogDetailInfo>)objList;
            }
            else
            {
                this.Data = new List<UserLogDetailInfo>();
            }
        }
    }
}
