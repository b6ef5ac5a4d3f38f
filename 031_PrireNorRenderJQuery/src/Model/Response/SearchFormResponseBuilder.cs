/*
 * Builds the response that renders a search form. Build runs three steps in a fixed order.
 * BuildResponseInfo creates the ResponseInfo, BuildForm fills the search form and makes it the
 * container, and BuildResponseContext records the entity id and scope context and stamps the
 * request's xpath context onto the form. GetSearchForm computes the form once per builder: it
 * loads the metadata if needed, clones it, walks every control through a RenderProcessor, and
 * caches the result in _mainContainer. BuildResponseContext later writes into that cached form.
 */
using System;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.WFES;
using PrireNor.PAL.XPath;
using Prirenor.UtilCommon.JSON;
using PrireNor.Globalization;
using PrireNor.Defs;
using PrireNor.Defs.Validations;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Metadata;

namespace PrireNor.Render.JQuery.Model.Response
{
    public class SearchFormResponseBuilder : AbstractResponseBuilder
    {
        private static RenderTrace _log = new RenderTrace(typeof(SearchFormResponseBuilder));

        private CProcess _cprocess;
        /// <summary>
        /// Guards the cache, so later GetSearchForm calls return _mainContainer without processing
        /// again.
        /// </summary>
        private Boolean _isDisplayFormSet = false;
        /// <summary>
        /// The processed clone of the search form. It is null until GetSearchForm succeeds, so
        /// BuildResponseContext depends on BuildForm having run first.
        /// </summary>
        private ContainerControl _mainContainer;

        #region Attributes - Properties
        protected CProcess Process
        {
            get
            {
                return _cprocess;
            }
        }
        #endregion

        #region Constructor

        public SearchFormResponseBuilder(RequestInfo requestInfo) : base(requestInfo)
        {
            // Only case scopes supply a process; for any other scope Process stays null.
            if (requestInfo.RequestContext.CurrentScopeContext is CaseScopeContext)
            {
                _cprocess = ((CaseScopeContext) requestInfo.RequestContext.CurrentScopeContext).Process;
            }
        }

        #endregion

        #region ResponseBuilder Implementation

        public override void Build()
        {
            // The order is required. BuildForm writes into ResponseInfo and fills _mainContainer,
            // and BuildResponseContext then uses both.
            BuildResponseInfo();
            BuildForm();
            BuildResponseContext();
        }

        /// <summary>
        /// Build form
        /// </summary>
        private void BuildForm()
        {
            _log.LogParameters("BuildForm");

            ContainerControl searchForm = GetSearchForm();
            if (searchForm != null)
            {
                ((ResponseInfo)ResponseInfo).Container = searchForm;
            }
        }

        private void BuildResponseContext()
        {
            _log.LogParameters("BuildResponseContext");
            EntityResponseContext rc = new EntityResponseContext();

            // The cast throws InvalidCastException unless the request is a SearchFormRequestInfo.
            SearchFormRequestInfo requestInfo = (SearchFormRequestInfo)RequestInfo;

            // A separate clone is used only to read the entity guid, so the rendered form in
            // _mainContainer is left untouched.
            SearchForm metadataSearchForm = requestInfo.SearchForm.Clone() as SearchForm;
            // Guid.Parse throws FormatException when the form's entity attribute is not a valid
            // GUID string.
            Guid entityGuid = Guid.Parse(metadataSearchForm.XmlDefinition.Entity);
            // The guid is resolved to a numeric entity id for the response context.
            rc.IdEntity = CEntityManager.GetEntityIdFromGuid(entityGuid);
            rc.ScopeContext = requestInfo.RequestContext.CurrentScopeContext;
            ResponseInfo.ResponseContext = rc;

            //Replace xpathContext attribute
            _mainContainer.AddProperty("xpathContext", MetadataPropertyType.STRING, null).Value = RequestInfo.XPathContext;
        }


        private void BuildResponseInfo()
        {
            _log.LogParameters("BuildResponseInfo");
            ResponseInfo = new ResponseInfo();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the container which holds the form for the associated rendering.
        /// </summary>
        /// <returns>The form container rendering object.</returns>
        /// <exception cref="ApplicationException">Cannot get container.</exception>
        private ContainerControl GetSearchForm()
        {
            _log.LogParameters("GetSearchForm");
            try
            {
                // On later calls the whole computation is skipped and the cached container is
                // returned.
                if (!_isDisplayFormSet)
                {
                    if (_log.IsInfoEnabled())
                    {
                        _log.LogInfo("The SearchForm will be calculated");
                    }

                    SearchFormRequestInfo searchRequestInfo = (SearchFormRequestInfo)RequestInfo;

                    // Get the search form metadata
                    if (searchRequestInfo.SearchForm == null && searchRequestInfo.IdSearchForm.Length > 0)
                    {
                        // The metadata is fetched by id only when no form object was supplied and
                        // the id is non-empty. When SearchForm is null, IdSearchForm must be
                        // non-null, because its Length is read.
                        searchRequestInfo.SearchForm = MetadataService.GetSearchFormById(searchRequestInfo.IdSearchForm);
                    }

                    // Get a duplicated in-memory instance to fill
                    SearchForm form = searchRequestInfo.SearchForm.Clone() as SearchForm;

                    Guid entityGuid = Guid.Parse(form.XmlDefinition.Entity);

                    // Create the render processor
                    RenderProcessor processor = new RenderProcessor((IXPathable)searchRequestInfo.RequestContext.CurrentScopeContext.CurrentScope, null, RequestInfo.Credential);

                    // Recursion starts at the form root with empty base, inner and metadata
                    // xpaths. Child xpaths are built only from container meta values.
                    ProcessControl(processor, form, "", "", "");


                    _mainContainer = form;
                    // The flag is set only after processing succeeds, so a RenderException leaves
                    // it false and a later call tries again.
                    _isDisplayFormSet = true;
                }

                _log.LogReturnValue("GetSearchForm", _mainContainer);
                return _mainContainer;
            }
            catch (RenderException ex)
            {
                // RenderException is wrapped in ApplicationException; any other exception passes
                // through unchanged.
                throw new ApplicationException("Cannot get Container", ex);
            }
        }

        /// <summary>
        /// Generates the rendering for the form's control.
        /// </summary>
        /// <param name="processor">The processor for the control.</param>
        /// <param name="control">The control to process.</param>
        /// <param name="baseXPathContext">The base x-path context.</param>
        /// <param name="innerFormXPath">The inner form x-path.</param>
        public void ProcessControl(AbstractProcessor processor, BasicControl control, string baseXPathContext, string innerFormXPath, string metadataXPathContext)
        {
            _log.LogParameters("ProcessControl", processor, control, baseXPathContext, innerFormXPath);

            // Each control is processed before its children, so a container is always handled
            // before anything inside it.
            processor.Process(control, baseXPathContext, innerFormXPath);
            ContainerControl containerControl = control as ContainerControl;
            if (containerControl != null)
            {
                // Validate meta field
                if (containerControl.XmlDefinition.MetaValue != null)
                {
                    // The container's MetaValue is parsed as JSON, and an xpath member extends the
                    // inner xpath for this container's descendants. For example, nested containers
                    // with meta xpaths x and y give the inner controls
                    // ConcatXPath(ConcatXPath(inner, x), y).
                    JSONObject metaValue = new JSONObject(containerControl.XmlDefinition.MetaValue);
                    if (metaValue.has("xpath"))
                    {
                        string xpathMeta = metaValue.get("xpath").ToString();
                        // Reassigning the parameter affects only this call's children; the
                        // container's siblings keep the caller's xpath.
                        innerFormXPath = XPathUtil.ConcatXPath(innerFormXPath, xpathMeta);
                    }
                }

                foreach (BasicControl child in containerControl.ChildControls)
                {
                    ProcessControl(processor, child, baseXPathContext, innerFormXPath, metadataXPathContext);
                }

                if (containerControl is SearchForm)
                {
                    // Search forms also hold result controls outside ChildControls. These are
                    // processed after the normal children, with the same xpaths.
                    foreach (BasicControl child in ((SearchForm)containerControl).Results)
                    {
                        ProcessControl(processor, child, baseXPathContext, innerFormXPath, metadataXPathContext);
                    }
                }
            }
        }
        #endregion

    }
}
