#region Header

// <summary>Entity Handler Model</summary>

#endregion

#region Using

using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.EntityHandler.Controller;

using System;
using System.Web;
using Prirenor.Metadata.Authorization;

#endregion

namespace PrireNor.Web.Services.Rest.EntityHandler.Model
{
    /// <summary>
    /// Request model for the entity handler. Its values are read by name from the HTTP request:
    /// entity id, page, page size, ordering field and filters.
    /// </summary>
    public class EntityHandlerModel : BaseHandlerModel
    {
        #region Properties

        /// <summary>
        /// Action comes only from the constructor argument, never from the request values.
        /// </summary>
        private EntityHandlerActions _action;
        public EntityHandlerActions Action
        {
            get { return _action; }
            set { _action = value; }
        }

        private int _idEntity;
        public int IdEntity 
        {
            get { return _idEntity; }
            set { _idEntity = value; }
        }

        private int _page;
        public int Page
        {
            get { return _page; }
            set { _page = value; }
        }

        private int _pageSize;
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        private string _orderField;
        public string OrderField
        {
            get { return _orderField; }
            set { _orderField = value; }
        }
        private string _filters;
        public string Filters
        {
            get { return _filters; }
            set { _filters = value; }
        }

        #endregion 

        #region Constructor

        /// <summary>
        /// Defaults are set first (IdEntity -1, Page 1, PageSize 10, empty OrderField and Filters),
        /// and each is then replaced by a non-empty request value of the same name. The values are
        /// read from requestInfo.Context.Request, while the context argument goes only to the base
        /// constructor.
        /// </summary>
        public EntityHandlerModel(BaseRequestInfo requestInfo, HttpContext context, EntityHandlerActions action)
            : base(requestInfo, context)
        {
            _action = action;
            IdEntity = -1;
            Page = 1;
            PageSize = 10;
            OrderField = string.Empty;
            Filters = string.Empty;

            // Convert.ToInt32 throws a FormatException for non-numeric text, so a bad idEntity,
            // page or pageSize fails construction. For example, page=3 gives Page 3, and a missing
            // or empty page keeps Page 1.
            if (string.IsNullOrEmpty(requestInfo.Context.Request["idEntity"]))
                IdEntity = -1;
            else
                IdEntity = Convert.ToInt32(requestInfo.Context.Request["idEntity"]);

            if (string.IsNullOrEmpty(requestInfo.Context.Request["page"]))
                Page = 1;
            else
                Page = Convert.ToInt32(requestInfo.Context.Request["page"]);

            if (string.IsNullOrEmpty(requestInfo.Context.Request["pageSize"]))
                PageSize = 10;
            else
                PageSize = Convert.ToInt32(requestInfo.Context.Request["pageSize"]);

            // A missing or empty orderField or filters value gives string.Empty, so neither
            // property is null after construction.
            if (string.IsNullOrEmpty(requestInfo.Context.Request["orderField"]))
                OrderField = string.Empty;
            else
                OrderField = Convert.ToString(requestInfo.Context.Request["orderField"]);

            if (string.IsNullOrEmpty(requestInfo.Context.Request["filters"]))
                Filters = string.Empty;
            else
                Filters = Convert.ToString(requestInfo.Context.Request["filters"]);
        }  

        #endregion
    }
}
