namespace PrireNor.Render.JQuery.View
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PrireNor.Defs.Validations.Runtime;
    using PrireNor.Render.JQuery.ExceptionManagement;
    using PrireNor.Render.JQuery.Model;
    using PrireNor.Render.JQuery.Model.Controls;
    using PrireNor.Render.JQuery.Model.Response;
    using PrireNor.Render.JQuery.Model.Request;    
    using PrireNor.Render.JQuery.Model.Response.Context;
    using PrireNor.Render.JQuery.Trace;
    using System.Collections.Specialized;

    /// <summary>
    /// Render engine for jQuery implementation
    /// </summary>
    public class RenderEngine : IRenderEngine
    {        
        /// <summary>
        /// Responsible of logging
        /// </summary>
        private static RenderTrace _log = new RenderTrace(typeof(RenderEngine));

        /// <summary>
        /// Define the engine type that is being used to process the html
        /// </summary>
        private RenderEngineType _renderEngineType;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderEngine"/> class.
        /// </summary>
        /// <param name="renderEngineType">Type of the render engine.</param>
        public RenderEngine(RenderEngineType renderEngineType)
        {
            _renderEngineType = renderEngineType;
        }

        /// <summary>
        /// Creates a html response using the incoming render context to obtain
        /// model data.
        /// </summary>
        /// <param name="context">The model that contains the render data</param>
        public void Render(RenderContext context)
        {
            _log.LogParameters("Render", context);
            // Obtain the controls tree from the request
            RenderControl mainContainer = ((ResponseInfo) context.Model.ResponseInfo).Container;
            string formID = mainContainer.GuidRender;

            // Obtain form description
            FormDescription fDescription = null;
            // A form description passed in the request context wins; otherwise a fresh one keyed
            // by the container's render GUID is used.
            if (context.Model.RequestInfo.RequestContext.ContextValues.ContainsKey("h_requestedDescription"))
            {
                fDescription = (FormDescription)context.Model.RequestInfo.RequestContext.ContextValues["h_requestedDescription"];
            }
            else
            {
                fDescription = new FormDescription(formID);
            }

            // Update information in PageCache
            string xpathContext = context.Model.RequestInfo.XPathContext;
            // Page cache bookkeeping only happens for the jQuery (HTML) engine; other engine types skip it
            // and the context is not cast to PrireNorRenderContext.
            if (_renderEngineType == RenderEngineType.JQUERY)
            {
                PrireNorRenderContext prireNorRenderContext = (PrireNorRenderContext)context;

                // The page cache must be current before controls and validations are added, since
                // both read context.CurrentPageCache set by UpdatePageCache.
                UpdatePageCache(prireNorRenderContext, xpathContext, fDescription);
                AddControlsToPageCache(prireNorRenderContext, mainContainer);
                AddValidationsToPageCache(prireNorRenderContext, mainContainer);

                // Refresh runs after controls and validations are stored so the persisted cache
                // holds the full state of this request.
                PageCacheFactory.GetCurrentManager().RefreshPageCache(prireNorRenderContext, prireNorRenderContext.CurrentPageCache);
            }

            // Create the render control
            ControlFactory fact = RenderFactory.GetControlFactory(_renderEngineType);            
            // The factory builds the view tree recursively from the main container, so the whole
            // form renders from this one call.
            ViewControl view = fact.GetControl(mainContainer);

            // Kick off the main control's render method.
            view.Render(context);
        }

        /// <summary>
        /// Add Validations To Page Cache.
        /// for variables or transitions.
        /// </summary>
        /// <param name="prireNorRenderContext">The prireNor render context.</param>
        /// <param name="mainContainer">The main container.</param>
        private static void AddValidationsToPageCache(PrireNorRenderContext prireNorRenderContext, RenderControl mainContainer)
        {
            PageCache currentPageCache = prireNorRenderContext.CurrentPageCache;
            // With no current page cache, server validations are not stored and nothing fails.
            if (currentPageCache != null)
            {
                List<RuntimeGridValidation> serverValidationList = new List<RuntimeGridValidation>();
                // The validations are copied into a new list so the cache holds a snapshot rather
                // than the container's own collection.
                foreach (RuntimeGridValidation ServerValidation in mainContainer.ServerValidations)
                {
                    serverValidationList.Add(ServerValidation);
                }
                
                currentPageCache.AddContextValue("ServerValidationList", serverValidationList);
            }
        }

        /// <summary>
        /// Add rendered controls to page cache.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="mainContainer">The main container.</param>
        private void AddControlsToPageCache(PrireNorRenderContext context, RenderControl mainContainer)
        {
            // The top-level call starts with an empty XPath context.
            PageCache currentPageCache = context.CurrentPageCache;
            AddControlsToPageCache(currentPageCache, mainContainer, "");
        }

        /// <summary>
        /// Updates the page cache.
        /// </summary>
        /// <param name="context">The render context</param>
        /// <param name="xpathContext">The XPath context of the request</param>
        /// <param name="formDescription">Form description</param>
        private static void UpdatePageCache(PrireNorRenderContext context, string xpathContext, FormDescription formDescription)
        {
            _log.LogParameters("updatePageCache", context);
            // If the action is LOADFORM and the XPATHCONTEXT isn't set, a new formContainer is
            // required, so purgeCache must be called.
            if (context.Model.Action == Actions.LOADFORM && String.IsNullOrEmpty(xpathContext))
            {
                PageCacheFactory.GetCurrentManager().PurgeCache(context);
            }

            // Main container is set by the form and not by RenderControl, so actual cache is the
            // root cache if at this point there's no cache.
            Actions requestAction = context.Model.RequestInfo.Action;

            PageCache currentPageCache = null;
            PageCache previousPageCache = null;

            // Get standard values required in most of cases;
            switch (requestAction)
            {
                case Actions.LOADFORM:
                case Actions.LOADFORMOFFLINE:
                case Actions.LOADENTITYFORM:
                case Actions.LOADSTARTFORM:
                    bool useSamePageCache = false;

                    if (context.Model.RequestInfo.RequestContext.ContextValues.ContainsKey(Definitions.PAGECACHE_USESAMEPAGECACHE))
                    {
                        useSamePageCache = Convert.ToBoolean(context.Model.RequestInfo.RequestContext.ContextValues[Definitions.PAGECACHE_USESAMEPAGECACHE]);
                    }

                    previousPageCache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(context);

                    // Reusing the page cache keeps the previous cache object, its context,
                    // parameters state and parent, but attaches the new form description.
                    if (useSamePageCache)
                    {
                        // Context, parameters state and parent are captured before ReleaseCache,
                        // because releasing may clear them on the cached object.
                        ResponseContext previousContext = previousPageCache.Context;
                        List<ParameterState> previousParametersState = new List<ParameterState>(previousPageCache.ParametersState);
                        PageCache previousPageCacheParent = previousPageCache.ParentPageCache;

                        currentPageCache = previousPageCache;
                        // Dependencies must be released here, otherwise Dispose would not free
                        // this page cache.
                        PageCacheFactory.GetCurrentManager().ReleaseCache(context, currentPageCache); //We need to release dependences, otherwise the Dispose method does not release the page cache
                        currentPageCache.Context = previousContext;
                        // This branch only runs if currentPageCache differs from
                        // previousPageCache; right after the assignment above they are the same
                        // object.
                        if (currentPageCache != previousPageCache)
                        {
                            currentPageCache.SetParametersStateFrom(previousParametersState);
                        }
                        currentPageCache.FormDescription = formDescription;
                        // The reused cache is registered again under the parent it had before the
                        // release.
                        PageCacheFactory.GetCurrentManager().AddPageCache(context, previousPageCacheParent, currentPageCache);
                    }
                    else
                    {
                        // Without reuse a new cache with a new id is created and registered as a
                        // child of the previous one.
                        currentPageCache = new PageCache(PageCache.NewId(), context.Model.ResponseInfo.ResponseContext);
                        currentPageCache.FormDescription = formDescription;
                        PageCacheFactory.GetCurrentManager().AddPageCache(context, previousPageCache, currentPageCache);
                    }
                    break;
                case Actions.SEARCHFORM:
                    previousPageCache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(context);
                    SearchFormRequestInfo searchFormRequestInfo = (SearchFormRequestInfo)context.Model.RequestInfo;
                    SearchForm searchFormModel = searchFormRequestInfo.SearchForm;
                    RenderControl container = (RenderControl)searchFormRequestInfo.Control;

                    // The presence check reads PAGECACHE_REUSEID while the id comes from
                    // PAGECACHE_REUSEPAGECACHEID, so both parameters decide the reuse path.
                    if (context.RequestParams.Get(Definitions.PAGECACHE_REUSEID) == null)
                    {
                        currentPageCache = new PageCache(PageCache.NewId(), context.Model.ResponseInfo.ResponseContext);    
                    }
                    else
                    {
                        currentPageCache = new PageCache(context.RequestParams[Definitions.PAGECACHE_REUSEPAGECACHEID], context.Model.ResponseInfo.ResponseContext);
                    }                    
                    // The search cache is registered before building the search parameters, which
                    // read the previous page cache.
                    PageCacheFactory.GetCurrentManager().AddPageCache(context, previousPageCache, currentPageCache);

                    // Prepare the parameters to be rendered, adding special actions for custom parameters
                    SearchFormMetadata searchForm = ViewUtil.BuildSearchParameters(context, xpathContext, previousPageCache, searchFormModel, container);

                    // Add the form metadata to the new PageCache
                    currentPageCache.AddContextValue("SearchForm", searchForm);
                    break;
                default:
                    // Only the load and search actions listed above can build a page cache; any
                    // other action fails the request.
                    throw new BaseException("Illegal page cache state");
            }

            // Prepare the new current page cache            
            context.CurrentPageCache = currentPageCache;
        }

       /// <summary>
        /// Recursive add controls method
        /// </summary>
        /// <param name="currentPageCache">Page cache</param>
        /// <param name="control">Render Control</param>
        /// <param name="xpathContext">The parent control Xpath context.</param>
        private void AddControlsToPageCache(PageCache currentPageCache, BasicControl control, string xpathContext)
        {
            _log.LogParameters("addControlsToPageCache", currentPageCache, control);
            RenderControl renderControl = control as RenderControl;
            ContainerControl containerControl = control as ContainerControl;
            if (renderControl != null)
            {
                // Controls that are not RenderControl are not stored, but containers among them
                // are still walked for their children.
                currentPageCache.AddControl(renderControl, xpathContext);
            }

            if (containerControl != null)
            {
                // This import is to include in the pagecache PaneRender controls that are in a GridTemplate render
                xpathContext = "";
                // Only grid edit templates pass their own xpath down, so PaneRender controls
                // inside the template are cached under the grid row path.
                if (containerControl.RenderType == Prirenor.BusinessEntities.Forms.RenderType.GRIDEDITTEMPLATERENDER)
                {
                    xpathContext = (string)(XPathPropertyValue)control.GetPropertyValue("xpath");
                }

                foreach (BasicControl child in containerControl.ChildControls)
                {
                    this.AddControlsToPageCache(currentPageCache, child, xpathContext);
                }

                // Add control's buttons if any
                foreach (BasicControl button in containerControl.Buttons)
                {
                    this.AddControlsToPageCache(currentPageCache, button, xpathContext);
                }
            }
        }
    }

    /// <summary>
    /// Context to render from server to jquery.
    /// </summary>
    public class PrireNorRenderContext : RenderContext
    {  
        /// <summary>
        /// Variable Context.
        /// </summary>
        private System.Web.HttpContext _context;
        
        /// <summary>
        /// Variable to credentials.
        /// </summary>
        private PrireNor.Authentication.CCredential _credential;

        /// <summary>
        /// Variable to PageCache.
        /// </summary>
        private PageCache _currentPageCache;

        /// <summary>
        /// Collection of request parameters.
        /// </summary>
        private NameValueCollection _requestParams;

        /// <summary>
        /// Gets the response.
        /// </summary>
        public System.Web.HttpResponse Response
        {
            get { return _context.Response; }
        }

        /// <summary>
        /// Gets an System.Web.HttpRequest object for the current HTTP request.
        /// </summary>
        public System.Web.HttpRequest Request
        {
            get { return _context.Request; }
        }

        /// <summary>
        /// Gets an System.Web.SessionState.HttpSessionState object for the current HTTP request.
        /// </summary>
        public System.Web.SessionState.HttpSessionState Session
        {
            get { return _context.Session; }
        }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        public System.Web.HttpContext Context
        {
            // Response, Request and Session all read through this HttpContext, so replacing it
            // changes all three.
            get { return _context; }
            set { _context = value; }
        }

        /// <summary>
        /// Gets or sets the credential.
        /// </summary>
        public PrireNor.Authentication.CCredential Credential
        {
            get { return _credential; }
            set { _credential = value; }
        }

        /// <summary>
        /// Gets or sets the current page cache.
        /// </summary>
        /// <value>
        /// The current page cache.
        /// </value>
        public PageCache CurrentPageCache
        {
            get { return _currentPageCache; }
            set { _currentPageCache = value; }
        }

        /// <summary>
        /// Expose the client's Page Cache generic context
        /// </summary>
        internal IPageCacheContext CurrentPageCacheContext { get; set; }

        /// <summary>
        /// Gets or sets the request params.
        /// </summary>
        /// <value>
        /// The request params.
        /// </value>
        public NameValueCollection RequestParams
        {
            get { return _requestParams; }
            set { _requestParams = value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">context object.</param>
        public PrireNorRenderContext(System.Web.HttpContext context) : this(context, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrireNorRenderContext"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="credential">The credential.</param>
        public PrireNorRenderContext(System.Web.HttpContext context, PrireNor.Authentication.CCredential credential)
        {
            this._context = context;
            this._credential = credential;

            //// ADD ALL AS REQUEST PARAMETERS, TO SUPPORT MVC
            NameValueCollection newParams = new NameValueCollection(context.Request.QueryString);
            newParams.Add(context.Request.Form);
            this.RequestParams = newParams;
        }

        /// <summary>
        /// Response the specified respone.
        /// </summary>
        /// <param name="respone">The respone info.</param>
        public override void WriteResponse(string respone)
        {
            Response.Write(respone);
        }
    }
}
