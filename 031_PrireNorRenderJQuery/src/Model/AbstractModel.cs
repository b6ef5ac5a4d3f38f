using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Response;
using PrireNor.Render.JQuery.Trace;
using System;
using System.Collections.Generic;

namespace PrireNor.Render.JQuery.Model
{
    /// <summary>
    /// Serializable because models may be stored across requests; any field added here must be
    /// serializable too.
    /// </summary>
    [Serializable]
    public abstract class AbstractModel
    {
        private static RenderTrace _log = new RenderTrace(typeof(AbstractModel));

        private Actions _action;
        private RequestInfo _requestInfo;
        private AbstractResponseInfo _responseInfo;
        private List<ValueTO> _data;
        private System.Globalization.CultureInfo _i18nLocale;
        private ContextType _contextType;

        /// <summary>
        /// Processes a model request
        /// </summary>
        public abstract void ProcessRequest();

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractModel"/> class.
        /// </summary>
        /// <param name="contextType">Context type.</param>
        /// <param name="action">Action type.</param>
        public AbstractModel(ContextType contextType, Actions action)
        {
            this._action = action;
            this._contextType = contextType;
        }

        /// <summary>
        /// Gets or sets the action type.
        /// </summary>
        public Actions Action
        {
            set { this._action = value; }
            get { return _action; }
        }

        /// <summary>
        /// Gets or sets locale information.
        /// </summary>
        public System.Globalization.CultureInfo I18nLocale
        {
            set { this._i18nLocale = value; }
            get { return _i18nLocale; }
        }

        /// <summary>
        /// Gets or sets response information.
        /// </summary>
        public AbstractResponseInfo ResponseInfo
        {
            set { this._responseInfo = value; }
            get { return _responseInfo; }
        }

        /// <summary>
        /// Gets or sets request information.
        /// </summary>
        public RequestInfo RequestInfo
        {
            set { this._requestInfo = value; }
            get { return _requestInfo; }
        }

        /// <summary>
        /// Gets or sets model data.
        /// </summary>
        public List<ValueTO> Data
        {
            get
            {
                // The list is created on first read, so Data is never null unless it is set to
                // null directly.
                return _data ?? (_data = new List<ValueTO>());
            }
            set
            {
                _data = value;
            }
        }

        /// <summary>
        /// Pre-processes a model application request.
        /// </summary>
        protected void PreProcessRequest()
        {
            _log.LogParameters("PreProcessRequest");
            // RequestInfo must be set before this runs, or it throws a null reference; the model
            // locale is copied onto the request here.
            RequestInfo.I18nLocale = this._i18nLocale;
        }

        /// <summary>
        /// Post-processes a model application response.
        /// </summary>
        protected virtual void PostProcessRequest()
        {

        }

        #region Utils

        /// <summary>
        /// Gets the model facade to be used according with context type.
        /// </summary>
        /// <returns>The model facade.</returns>
        protected ProcessRequestFacade GetModelFacade()
        {
            _log.LogParameters("GetModelFacade");
            ProcessRequestFacade facade = null;

            // Only these four context types have a facade; all of them share the JSON facade and
            // any other type throws IllegalArgumentException.
            switch (this._contextType)
            {
                case ContextType.Json:
                case ContextType.Portal:
                case ContextType.CMCase:
                case ContextType.DM:

                    facade = new PrireNor.Render.JQuery.Facade.JsonModelFacade();
                    break;
                default:
                    throw new IllegalArgumentException(string.Format("Context {0} not supported", this._contextType));
            }
            _log.LogReturnValue("GetModelFacade", facade);
            return facade;
        }
        /// <summary>
        /// Determines if current model has validations.
        /// </summary>
        /// <returns></returns>
        public virtual bool HasValidations()
        {
            // Validation is detected only when the response is a ResponseValueInfo holding a
            // ValidationResponseVO.
            ResponseValueInfo valInfo = this.ResponseInfo as ResponseValueInfo;

            if (valInfo != null && valInfo.Value is ValidationResponseVO)
                return true;

            return false;
        }
        #endregion
    }
}
