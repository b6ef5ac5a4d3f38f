using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PrireNor.Authentication;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View;
using PrireNor.Defs;

namespace PrireNor.Render.JQuery.Model.Request
{

    /// <summary>
    /// Class to manage all incoming information from the client to the server
    /// </summary>
    [Serializable]
    public class RequestInfo
    {
        //Request for form info
        private string _idFormRequested;
        /// <summary>
        /// Starts as an empty string rather than null, so readers of XPathContext get "" until a
        /// builder sets it.
        /// </summary>
        private string _xPathContext = "";
        private bool _summaryFormRequested = false;
        private bool _printFormRequested = false;
        /// <summary>
        /// When true the form is meant to be shown without editable fields, whatever the action.
        /// </summary>
        private bool _displayFormAsReadOnly = false;
        public bool DisplayFormAsReadOnly
        {
            get { return _displayFormAsReadOnly; }
            set { _displayFormAsReadOnly = value; }
        }
        /// <summary>
        /// Left null until set; nothing in this class falls back to a default culture.
        /// </summary>
        private CultureInfo _i18nLocale;

        /// <summary>
        /// Gets or sets a flag that specifies if this brequest is to get
        /// a summary for this kind of form
        /// </summary>
        /// <value>True if a summary form is requested.</value>
        public bool SummaryFormRequested
        {
            get { return _summaryFormRequested; }
            set { _summaryFormRequested = value; }
        }
        /// <summary>
        /// Gets or sets a flag that specifies if this brequest is to get
        /// a print form
        /// </summary>
        /// <value>True if a print form is requested.</value>
        public bool PrintFormRequested
        {
            get { return _printFormRequested; }
            set { _printFormRequested = value; }
        }

        /// <summary>
        /// The typed request context built for this request; its ContextValues are the raw values
        /// the builders read.
        /// </summary>
        private RequestContext _requestContext;
        /// <summary>
        /// Null until assigned; this class never creates the list.
        /// </summary>
        private List<IValueTO> _requestData;
        private Actions _action;
        private CCredential _credential;
        /// <summary>
        /// Null until assigned; this class never creates the list.
        /// </summary>
        private List<RuntimeGridValidation> _serverValidations;

        /// <summary>
        /// Gets or sets the server validations
        /// </summary>
        /// <value>The server validations.</value>
        public List<RuntimeGridValidation> ServerValidations
        {
            get { return _serverValidations; }
            set { _serverValidations = value; }
        }

        /// <summary>
        /// Gets or sets the Action.
        /// </summary>
        /// <value>The Action.</value>
        public Actions Action
        {
            get { return _action; }
            set { _action = value; }
        }

        /// <summary>
        /// Gets or sets the Xpath Context
        /// </summary>
        /// <value>The Xpath Context.</value>
        public string XPathContext
        {
            get { return _xPathContext; }
            set { _xPathContext = value; }
        }

        /// <summary>
        /// Gets or sets the id form where something will happen
        /// </summary>
        /// <value>The id of the form.</value>
        public string IdFormRequested
        {
            get { return _idFormRequested; }
            set { _idFormRequested = value; }
        }

        /// <summary>
        /// Gets or sets the Internationalization Locale
        /// </summary>
        /// <value>The Locale.</value>
        public CultureInfo I18nLocale
        {
            get { return _i18nLocale; }
            set { _i18nLocale = value; }
        }

        /// <summary>
        /// Gets or sets the render context.
        /// </summary>
        /// <value>The render context.</value>
        public RequestContext RequestContext
        {
            get { return _requestContext; }
            set { _requestContext = value; }
        }

        /// <summary>
        /// Gets or sets the request data.
        /// </summary>
        /// <value>The request data.</value>
        public List<IValueTO> RequestData
        {
            get { return _requestData; }
            set { _requestData = value; }
        }

        /// <summary>
        /// The credential given to the constructor; it can be replaced later through the setter.
        /// </summary>
        public CCredential Credential
        {
            get { return _credential; }
            set { _credential = value; }
        }

        /// <summary>
        /// This property contains the form validatio text. The Bad Word are not contains.
        /// </summary>
        private string formValidation;

        /// <summary>
        /// This property is used to set the form validation in BAS4-Edit mode
        /// </summary>
        public string FormValidation
        {
            get { return formValidation; }
            set { formValidation = value; }
        }

        /// <summary>
        /// Identifies the user surrogate key value.
        /// </summary>
        private int _userSurrogateKeyValue;

        /// <summary>
        /// Identifies the user surrogate key value.
        /// </summary>
        public int UserSurrogateKeyValue
        {
            get { return _userSurrogateKeyValue; }
            set { _userSurrogateKeyValue = value; }
        }

        /// <summary>
        /// Holds the render context
        /// </summary>
        public PrireNorRenderContext RenderContext { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        public RequestInfo(CCredential credential)
        {
            // Only the credential is set here; every other member keeps its default until a
            // builder fills it in.
            this._credential = credential;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Gives only the runtime type name, so the log shows which subclass was built but none
            // of the request values.
            return "RequestInfo: "+GetType().ToString();
        }
    }
}
