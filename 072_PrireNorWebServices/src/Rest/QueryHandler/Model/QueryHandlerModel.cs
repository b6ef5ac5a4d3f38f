using System;
using System.Web;
using PrireNor.Web.Services.Rest.QueryHandler.Controller;
using PrireNor.Web.Services.Rest.QueryHandler.Model.Response;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.QueryHandler.Facade;

namespace PrireNor.Web.Services.Rest.QueryHandler.Model
{
    /// <summary>
    /// QueryHandler Model
    /// </summary>
    public class QueryHandlerModel : BaseHandlerModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets Action to request
        /// </summary>
        private QueryHandlerActions _action;
        /// <summary>
        /// Selects both the query run in ProcessRequest and the JSON shape chosen in Render.
        /// </summary>
        public QueryHandlerActions Action
        {
            get { return _action; }
            set { _action = value; }
        }

        /// <summary>
        /// Gets or sets type of task state: completed or running
        /// </summary>
       private string _taskState;
        /// <summary>
        /// Passed to the case search and the serializer; header requests use "Running".
        /// </summary>
        public string TaskState
        {
            get { return _taskState; }
            set { _taskState = value; }
        }

        /// <summary>
        /// Gets or sets Workflow Id
        /// </summary>
        private int _idWorkFlow;
        public int IdWorkFlow
        {
            get { return _idWorkFlow; }
            set { _idWorkFlow = value; }
        }

        /// <summary>
        /// Gets or sets Current page
        /// </summary>
        private int _page;
        /// <summary>
        /// Set from the query builder; header requests fix it at 1.
        /// </summary>
        public int Page
        {
            get { return _page; }
            set { _page = value; }
        }

        /// <summary>
        /// Gets or sets Number of rows per page
        /// </summary>
        private int _pageSize;
        /// <summary>
        /// Set from the query builder; header requests fix it at 10.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        /// <summary>
        /// Gets or sets Radication number in Prirenor
        /// </summary>
        private string _radNumber;
        public string RadNumber
        {
            get { return _radNumber; }
            set { _radNumber = value; }
        }

        /// <summary>
        /// Gets or sets if this Search is from a customizated html portal
        /// </summary>
        private bool _isCustomFolder;
        public bool IsCustomFolder
        {
            get { return _isCustomFolder; }
            set { _isCustomFolder = value; }
        }

        /// <summary>
        /// Gets or sets if this search is from system folders or customs folders
        /// </summary>
        private bool _isSmartFolderParam;
        public bool IsSmartFolderParam
        {
            get { return _isSmartFolderParam; }
            set { _isSmartFolderParam = value; }
        }

        /// <summary>
        /// Gets or sets Application Id only for InternalDataType.Project
        /// </summary>
        private int _idApp;
        /// <summary>
        /// Set to -1 when the request has no idApp.
        /// </summary>
        public int IdApp
        {
            get { return _idApp; }
            set { _idApp = value; }
        }

        /// <summary>
        /// Gets or sets FactoryType attribute
        /// </summary>
        private InternaDataType _internalDataType;
        public InternaDataType InternalDataType
        {
            get { return _internalDataType; }
            set { _internalDataType = value; }
        }

        /// <summary>
        /// Gets or sets Attrib Id
        /// </summary>
        private int _idAttrib;
        /// <summary>
        /// Set to -99 when the request has no idAttrib, which marks a request with no attribute.
        /// </summary>
        public int IdAttrib
        {
            get { return _idAttrib; }
            set { _idAttrib = value; }
        }

        /// <summary>
        /// Gets or sets Filter
        /// </summary>
        private string _filter;
        /// <summary>
        /// Never null after ProcessInternalData; a missing filter becomes an empty string.
        /// </summary>
        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }
        #endregion

        #region Builder
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryHandlerModel" /> class.
        /// </summary>
        /// <param name="requestInfo">Request information</param>
        /// <param name="context">The context.</param>
        /// <param name="action">the action query handler</param>
        public QueryHandlerModel(BaseRequestInfo requestInfo, HttpContext context, QueryHandlerActions action)
            : base(requestInfo, context)
        {
            // The action is fixed at construction and decides which request and response fields
            // are filled in.
            _action = action;
        }
        #endregion



    }
}
