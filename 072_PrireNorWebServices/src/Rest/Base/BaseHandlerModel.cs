using System.Web;
using PrireNor.Web.Services.Rest.Base;

namespace PrireNor.Web.Services.Rest.Base
{
    /// <summary>
    /// Represents the base model to handle all services
    /// </summary>
    public abstract class BaseHandlerModel
    {
        #region Fields
        /// <summary>
        /// The request info and context are fixed at construction; only ResponseInfo can be
        /// replaced later.
        /// </summary>
        private BaseRequestInfo _requestInfo;
        private IResponseInfo _responseInfo;
        private HttpContext _context;
        #endregion

        #region Properties
        /// <summary>
        /// Get Handler context
        /// </summary>
        public HttpContext HandlerContext
        {
            get
            {
                return this._context;
            }
        }

        /// <summary>
        /// Get the base request information
        /// </summary>
        public BaseRequestInfo RequestInfo
        {
            get
            {
                return this._requestInfo;
            }
        }

        /// <summary>
        /// Get/Set the response information
        /// </summary>
        public IResponseInfo ResponseInfo
        {
            get
            {
                return this._responseInfo;
            }
            set
            {
                _responseInfo = value;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new object and sets the specifyied request information
        /// </summary>
        /// <param name="requestInfo"></param>
        /// <param name="context"></param>
        public BaseHandlerModel(BaseRequestInfo requestInfo, HttpContext context)
        {
            this._requestInfo = requestInfo;
            this._context = context;
        }
        #endregion

    }
}
