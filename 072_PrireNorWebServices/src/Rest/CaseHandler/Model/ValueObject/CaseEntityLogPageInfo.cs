namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System.Collections.Generic;

    using PrireNor.Web.Services.Rest.Base.ValueObject;

    /// <summary>
    /// Contains the entity log information
    /// </summary>
    public class CaseEntityLogPageInfo
    {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public List<EntityLogInfo> Data { get; set; }

        /// <summary>
        /// Gets or sets the pag info.
        /// </summary>
        /// <value>The pag info.</value>
        public PaginationInfo PagInfo { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseEntityLogPageInfo" /> class.
        /// </summary>
        /// <param name="pagInfo">The pag info.</param>
        /// <param name="objList">The data.</param>
        public CaseEntityLogPageInfo(PaginationInfo pagInfo, object objList)
        {
            // Null pagination is stored as given.
            this.PagInfo = pagInfo;
            // Anything other than a List<EntityLogInfo>, null included, gives an empty list, so
            // Data is never null after construction.
            if (objList is List<EntityLogInfo>)
            {
                // The cast keeps the same list instance.
                this.Data = (List<EntityLogInfo>)objList;
            }
            else
            {
                this.Data = new List<EntityLogInfo>();
            }
        }
    }
}
