/*
 * Renders a response container and, for the JQUERY engine type, keeps the server-side page cache
 * in step with it. Render first chooses or builds the PageCache for the request action in
 * UpdatePageCache, which stores it as context.CurrentPageCache. It then walks the container tree
 * into that cache and, unless the action is REFRESH, saves the server validations. Finally it asks
 * the manager to refresh the cache and hands the container to the control factory for output. Only
 * a SEARCHFORM request takes the separate search path.
 */
namespace PrireNor.Render.JQuery.View
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PrireNor.Defs.Validations.Runtime;
    using PrireNor.Render.JQuery.ExceptionManagement;
    using PrireNor.Render.JQuery.Model;
    using PrireNor.Render.JQuery.Model.Controls;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Response;
    using PrireNor.Render.JQuery.Model.Response.Context;
    using PrireNor.Render.JQuery.Trace;
    using Prirenor.BusinessEntities.Forms;

    public class RefeshRenderEngine : IRenderEngine
    {
        private static RenderTrace _log = new RenderTrace(typeof(RefeshRenderEngine));

        /// <summary>
        /// Picks both whether page cache upkeep happens and which control factory renders the
        /// output.
        /// </summary>
        private RenderEngineType _renderEngineType;

        public RefeshRenderEngine(RenderEngineType renderEngineType)
        {
            _renderEngineType = renderEngineType;
        }

        /// <summary>
        /// Accepts only RefreshResponseInfo or ResponseInfo and throws for any other type. A null
        /// container ends the call without any output.
        /// </summary>
        public void Render(RenderContext context)
        {
            _log.LogParameters("Render", context);
            AbstractResponseInfo modelResponseInfo = context.Model.ResponseInfo;
            RenderControl responseInfoContainer = null;

            if (modelResponseInfo is RefreshResponseInfo)
            {
                responseInfoContainer = ((RefreshResponseInfo)modelResponseInfo).Container;
            }
            else if (modelResponseInfo is ResponseInfo)
            {
                responseInfoContainer = ((ResponseInfo)modelResponseInfo).Container;
            }
            else
            {
                throw new Exception("Response info not supported");
            }

            if (responseInfoContainer == null)
            {
                return;
            }

            // Cache upkeep runs only for container controls. Other controls skip it but are still
            // rendered at the end.
            if (responseInfoContainer is ContainerControl)
            {
                string containerId = responseInfoContainer.GuidRender;
                FormDescription formDesc = null;
                // An explicitly requested description takes precedence. Otherwise only a context
                // panel that is a PageControl gets a new description built from its own
                // GuidRender, and every other container leaves formDesc null.
                if (context.Model.RequestInfo.RequestContext.ContextValues.ContainsKey("h_requestedDescription"))
                {
                    formDesc = (FormDescription)context.Model.RequestInfo.RequestContext.ContextValues["h_requestedDescription"];
                }
                else if (responseInfoContainer.RenderType == RenderType.ContextPanel && responseInfoContainer is PageControl)
                {
                    formDesc = new FormDescription(containerId);
                }

                string xpathContext = context.Model.RequestInfo.XPathContext;

                if (_renderEngineType == RenderEngineType.JQUERY)
                {
                    // The cast throws InvalidCastException if the engine is JQUERY but the context
                    // is not a PrireNorRenderContext.
                    PrireNorRenderContext PrireNorContext = (PrireNorRenderContext)context;
                    // Must run before AddControlsToPageCache, which reads the CurrentPageCache
                    // assigned at the end of UpdatePageCache.
                    UpdatePageCache(PrireNorContext, xpathContext, formDesc);
                    AddControlsToPageCache(PrireNorContext, (ContainerControl)responseInfoContainer);

                    // Validations are skipped on REFRESH, so the "ServerValidationList" stored by
                    // the earlier load stays in place.
                    if (context.Model.RequestInfo.Action != Actions.REFRESH)
                    {
                        AddValidationsToPageCache(PrireNorContext, (ContainerControl)responseInfoContainer);
                    }

                    //The current page cache must be refreshed 
                    PageCacheFactory.GetCurrentManager().RefreshPageCache(PrireNorContext, PrireNorContext.CurrentPageCache);
                }
            }

            // Reached for every container that is not null, whatever the engine type.
            RenderFactory.GetControlFactory(_renderEngineType)
                .GetControl(responseInfoContainer)
                .Render(context);
        }

        /// <summary>
        /// Copies the container's server validations into a new list stored under
        /// "ServerValidationList", replacing any earlier list. Does nothing when there is no
        /// current cache.
        /// </summary>
        private static void AddValidationsToPageCache(PrireNorRenderContext prireNorRenderContext, ContainerControl mainContainer)
        {
            PageCache currentPageCache = prireNorRenderContext.CurrentPageCache;
            if (currentPageCache != null)
            {
                var serverValidationList = new List<RuntimeGridValidation>();
                foreach (RuntimeGridValidation validation in mainContainer.ServerValidations)
                {
                    serverValidationList.Add(validation);
                }

                currentPageCache.AddContextValue("ServerValidationList", serverValidationList);
            }
        }

        /// <summary>
        /// Starts the recursive walk with an empty base xpath at the top container.
        /// </summary>
        private void AddControlsToPageCache(PrireNorRenderContext context, ContainerControl mainContainer)
        {
            PageCache currentPageCache = context.CurrentPageCache;
            AddControlsToPageCache(currentPageCache, mainContainer, "");
        }

        /// <summary>
        /// Sets context.CurrentPageCache for the request action. Load-style actions either reuse
        /// the previous cache or create a new child of it. SEARCHFORM always creates a new child
        /// that carries search metadata. Any other action throws BaseException before the current
        /// cache is set.
        /// </summary>
        private static void UpdatePageCache(PrireNorRenderContext context, string xpathContext, FormDescription formDescription)
        {
            _log.LogParameters("updatePageCache", context);
            // A top-level LOADFORM, meaning one with no xpath context, purges the manager's cache
            // before anything else happens.
            if (context.Model.Action == Actions.LOADFORM && string.IsNullOrEmpty(xpathContext))
            {
                PageCacheFactory.GetCurrentManager().PurgeCache(context);
            }

            Actions action = context.Model.RequestInfo.Action;
            PageCache currentPageCache = null;
            PageCache previousPageCache = null;

            switch (action)
            {
                case Actions.LOADFORM:
                case Actions.REFRESH:
                case Actions.LOADFORMOFFLINE:
                case Actions.LOADENTITYFORM:
                case Actions.QUERYFORM:
                case Actions.LOADUSERADMINFORM:
                case Actions.LOADUSERPREFERENCESFORM:
                case Actions.LOADSTARTFORM:
                case Actions.LOADTEMPLATE:
                    {
                        bool useSamePageCache = false;
                        // The flag is read with Convert.ToBoolean, so a value such as "true" or
                        // true enables reuse. REFRESH forces reuse whatever the flag says.
                        if (context.Model.RequestInfo.RequestContext.ContextValues.ContainsKey(Definitions.PAGECACHE_USESAMEPAGECACHE))
                        {
                            useSamePageCache = Convert.ToBoolean(context.Model.RequestInfo.RequestContext.ContextValues[Definitions.PAGECACHE_USESAMEPAGECACHE]);
                        }

                        if (action == Actions.REFRESH)
                        {
                            useSamePageCache = true;
                        }

                        previousPageCache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(context);

                        if (useSamePageCache && previousPageCache != null)
                        {
                            // Context, parameters and parent are captured before ReleaseCache so
                            // they can be put back if that call clears them, as PageCache.Release
                            // does.
                            ResponseContext previousResponseContext = previousPageCache.Context;
                            var previousParameters = new List<ParameterState>(previousPageCache.ParametersState);
                            PageCache previousRepeatedCache = previousPageCache.ParentPageCache;

                            currentPageCache = previousPageCache;

                            if (action == Actions.LOADFORM)
                            {
                                PageCacheFactory.GetCurrentManager().ReleaseCache(context, currentPageCache);
                            }

                            currentPageCache.Context = previousResponseContext;

                            // currentPageCache is the same object as previousPageCache here.
                            // Parameters are therefore restored only when the list was emptied
                            // while the copy still held entries, which avoids adding them twice.
                            if (currentPageCache != previousPageCache || (!currentPageCache.ParametersState.Any() && previousParameters.Any()))
                            {
                                currentPageCache.SetParametersStateFrom(previousParameters);
                            }

                            // Re-registers the reused cache under its original parent.
                            PageCacheFactory.GetCurrentManager().AddPageCache(context, previousRepeatedCache, currentPageCache);
                        }
                        else
                        {
                            // Without Definitions.PAGECACHE_REUSEID the cache gets a fresh GUID.
                            // With it, the id is taken from the request parameters, so a client
                            // can keep a known id.
                            if (context.RequestParams.Get(Definitions.PAGECACHE_REUSEID) == null)
                            {
                                currentPageCache = new PageCache(PageCache.NewId(), context.Model.ResponseInfo.ResponseContext);
                            }
                            else
                            {
                                currentPageCache = new PageCache(context.RequestParams[Definitions.PAGECACHE_REUSEPAGECACHEID], context.Model.ResponseInfo.ResponseContext);
                            }

                            // The new cache becomes a child of the previous one, which may be
                            // null.
                            PageCacheFactory.GetCurrentManager().AddPageCache(context, previousPageCache, currentPageCache);
                        }

                        // Add form description if it's necessary
                        AddFormToCache(context, formDescription, currentPageCache);

                        // Add Current Organization
                        AddOrganizationToCache(context, currentPageCache);

                        break;
                    }

                case Actions.SEARCHFORM:
                    {
                        previousPageCache = PageCacheFactory.GetCurrentManager()
                                .GetPreviousPageCache(context);

                        // The cast throws InvalidCastException if a SEARCHFORM request carries any
                        // other request info type.
                        SearchFormRequestInfo requestInfo = (SearchFormRequestInfo)context.Model.RequestInfo;

                        var form = requestInfo.SearchForm;
                        var selectorControl = (RenderControl)requestInfo.Control;

                        // Id choice works the same way as on the load path.
                        if (context.RequestParams.Get(Definitions.PAGECACHE_REUSEID) == null)
                        {
                            currentPageCache = new PageCache(PageCache.NewId(), context.Model.ResponseInfo.ResponseContext);
                        }
                        else
                        {
                            currentPageCache = new PageCache(context.RequestParams[Definitions.PAGECACHE_REUSEPAGECACHEID], context.Model.ResponseInfo.ResponseContext);
                        }

                        PageCacheFactory.GetCurrentManager().AddPageCache(context, previousPageCache, currentPageCache);

                        // Built from the previous cache and the selector control. It is stored
                        // under "SearchForm" so the search page can read it through
                        // GetContextValue.
                        SearchFormMetadata searchParameters = ViewUtil.BuildSearchParameters(context, xpathContext, previousPageCache, form, selectorControl);

                        currentPageCache.AddContextValue("SearchForm", searchParameters);

                        break;
                    }

                default:
                    {
                        throw new BaseException("Illegal page cache state");
                    }
            }

            // Runs only when no exception was thrown, so a failure leaves the earlier
            // CurrentPageCache in place.
            context.CurrentPageCache = currentPageCache;
        }

        /// <summary>
        /// Sets OrganizationId only when "h_idorganization" is present and its text parses as an
        /// int. For example "42" gives 42, while "abc" leaves the current value unchanged.
        /// </summary>
        private static void AddOrganizationToCache(PrireNorRenderContext context, PageCache pageCache)
        {
            int currentOrganizationId;
            if (context.Model.RequestInfo.RequestContext.ContextValues != null && 
                context.Model.RequestInfo.RequestContext.ContextValues.ContainsKey("h_idorganization") && 
                int.TryParse(context.Model.RequestInfo.RequestContext.ContextValues["h_idorganization"].ToString(), out currentOrganizationId))
            {
                pageCache.OrganizationId = currentOrganizationId;
            }
        }

        /// <summary>
        /// Add form description to pageCache if it's necessary
        /// </summary>
        /// <param name="context">The prirenor context</param>
        /// <param name="formDescription">The description form to add</param>
        /// <param name="pageCache">the page cache object to add the description form</param>
        private static void AddFormToCache(PrireNorRenderContext context, FormDescription formDescription, PageCache pageCache)
        {
            // Null descriptions and descriptions with an empty FormGuid are ignored.
            if (formDescription != null && !string.IsNullOrEmpty(formDescription.FormGuid))
            {
                var workItem = context.Model.RequestInfo.RequestContext.CurrentScopeContext.Workitem;
                var isPlanWorkitem = PrireNor.WFES.ProcessEngine.PlanBoard.PlanHelper.IsActivityPlan(workItem);
                // Guid.Parse runs only for plan work items because of the short-circuit &&, and it
                // throws FormatException when FormGuid is not a valid Guid.
                var isPlanActivityUsed = isPlanWorkitem && Guid.Parse(formDescription.FormGuid).Equals(((PrireNor.Defs.WFES.CTaskVO)workItem.Task).IdActivity);
                // The description is skipped only when the work item is an activity plan whose
                // task IdActivity equals the form's Guid. In all other cases it is stored.
                if (!isPlanWorkitem || !isPlanActivityUsed)
                {
                    pageCache.FormDescription = formDescription;
                }
            }
        }

        /// <summary>
        /// Depth-first walk over the control tree. Each RenderControl is added with the base xpath
        /// it received, then a container's children and buttons are visited with a new base.
        /// </summary>
        private void AddControlsToPageCache(PageCache currentPageCache, BasicControl control, string xpathContext)
        {
            _log.LogParameters("addControlsToPageCache", currentPageCache, control);

            bool isRenderControl = control is RenderControl;
            bool isContainerControl = control is ContainerControl;

            if (isRenderControl)
            {
                currentPageCache.AddControl((RenderControl)control, xpathContext);
            }

            if (isContainerControl)
            {
                // A container resets the base to empty unless it is a GRID, whose own xpath
                // becomes the base for its children and buttons. A non-grid container nested
                // inside a grid therefore clears the grid's base for its descendants.
                xpathContext = "";
                if (((ContainerControl)control).RenderType == RenderType.GRID)
                {
                    xpathContext = (string)(XPathPropertyValue)control.GetPropertyValue("xpath");
                }

                foreach (BasicControl child in ((ContainerControl)control).ChildControls)
                {
                    AddControlsToPageCache(currentPageCache, child, xpathContext);
                }

                // Add buttons
                foreach (BasicControl child in ((ContainerControl)control).Buttons)
                {
                    AddControlsToPageCache(currentPageCache, child, xpathContext);
                }
            }
        }
    }
}
