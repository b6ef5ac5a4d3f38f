/*
 * Handles query HTTP requests in three steps: the h_action request value is parsed into a
 * QueryHandlerActions member, ProcessData builds a QueryHandlerModel from the request for that
 * action, and ProcessRequest runs the matching QueryHandlerFacade call and stores the result in
 * the model's ResponseInfo. RenderResult then writes that result to the response as JSON. The
 * model is kept in the _model field between these steps, and the QUERYCASES branch of the facade
 * dispatch reads its paging and folder values from that field, so DoRequest must assign it before
 * processing. The facade dispatch and the render-entity model build each register an operation
 * cache and unregister it in a finally block.
 */
using System;
using System.Web;
using System.Globalization;

using Prirenor.Injection;

using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.QueryEngine;
using PrireNor.WFES.Query.Facade;

using Prirenor.Metadata.Interfaces;
using PrireNor.Render.JQuery;
using PrireNor.Render.JQuery.View;

using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.QueryHandler.Facade;
using PrireNor.Web.Services.Rest.QueryHandler.Model;
using PrireNor.Web.Services.Rest.QueryHandler.Model.Request;
using PrireNor.Web.Services.Rest.QueryHandler.Model.Response;
using PrireNor.Web.Services.Rest.QueryHandler.Serializer;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;

using Prirenor.MD.Services.QueryForm.Services;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.Forms.QueryForms;
using PrireNor.Web.Interfaces.QueryEngine.Model;

using Prirenor.UtilCommon.JSON;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.WFES.Query;

namespace PrireNor.Web.Services.Rest.QueryHandler.Controller
{
    /// <summary>
    /// Query Handler controller class
    /// </summary>
	public class QueryHandlerController : BaseHandlerController
    {
		
        #region Properties
        /// <summary>
        /// Backing field for Model; DoRequest assigns it, and the private ProcessRequest reads the
        /// QUERYCASES paging, workflow, task state and custom folder values from here rather than
        /// from its model parameter.
        /// </summary>
        private QueryHandlerModel _model;
        public QueryHandlerModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
            }
        }
        #endregion

        #region Class constructor
		
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryHandlerController"/> class.
        /// </summary>
        public QueryHandlerController()
        {
            // Copies the inherited Context value into HandlerContext when the controller is
            // created.
            HandlerContext = Context;
        }
        #endregion

        #region Public method
		
        /// <summary>
        /// Runs one request from start to end. A missing or empty h_action gives a 400 error. Any
        /// other value must be an exact QueryHandlerActions member name, because Enum.Parse is
        /// case-sensitive and throws otherwise: "getCases" parses, but "GETCASES" does not.
        /// </summary>
        public override void DoRequest(HttpContext context)
        {
			if (string.IsNullOrEmpty(context.Request["h_action"]))
			{
				throw new BaseHandlerException(400, "Unknown action");
			}
			
			var action = (QueryHandlerActions)Enum.Parse(typeof(QueryHandlerActions), context.Request["h_action"]);
			// ProcessData throws a 400 for any action it has no builder for, so only the actions
			// listed there reach ProcessRequest.
			_model = this.ProcessData(context, action);
			
			// Processing must come before rendering, because Render casts and reads the
			// ResponseInfo that this call fills.
			this.ProcessRequest(_model);
			this.RenderResult(_context, _model);
        }

        /// <summary>
        /// Handle request to query handler
        /// </summary>
        /// <param name="model">User model</param>
        public void ProcessRequest(QueryHandlerModel model)
        {
            // The facade is called only when the model has no response yet. A model reused from
            // the page cache by ProcessRenderEntityData may already carry one, and it is then
            // rendered as it is.
            if (model.ResponseInfo == null)
            {
                var queryHandlerFacade = GetModelFacade(model);
                model.ResponseInfo = ProcessRequest(queryHandlerFacade, model);
            }
        }
		
        /// <summary>
        /// Picks the facade call for model.Action and copies its output into a new
        /// QueryHandlerResponseInfo. Each branch fills only the members that Render later reads for
        /// the same action.
        /// </summary>
        private IResponseInfo ProcessRequest(QueryHandlerFacade queryHandlerFacade, QueryHandlerModel model)
        {
            try
            {
                // Registers the operation cache for the duration of the facade call; the finally
                // block unregisters it even when a facade call or the default case throws.
                CCacheManager.RegisterOperationCache();
                // Models built by ProcessData carry a QueryHandlerRequestInfo, so this cast holds
                // for them.
                var requestInfo = (QueryHandlerRequestInfo)model.RequestInfo;

                QueryHandlerResponseInfo responseInfo;
                switch (model.Action)
                {
                    case(QueryHandlerActions.SEARCHENTITYFORRENDER):
                        responseInfo = new QueryHandlerResponseInfo();
                        // SEARCHENTITYFORRENDER keeps only the result handler; Render pages
                        // through it itself.
                        var resultSearchEntity = queryHandlerFacade.SearchEntities(model.RequestInfo.Credential, requestInfo.QueryDefinition);
                        responseInfo.ResultHandler = resultSearchEntity;
                        break;
                    case(QueryHandlerActions.SEARCHCASES):
                        responseInfo = new QueryHandlerResponseInfo();
                        // Paging, workflow id and task state come from the model, where
                        // ProcessCaseData copied them from the cases builder.
                        var resultSearch = queryHandlerFacade.SearchCases(
                            model.RequestInfo.Credential,
                            requestInfo.QueryDefinition,
                            model.Page,
                            model.PageSize,
                            model.IdWorkFlow,
                            model.TaskState);

                        responseInfo.ResultHandler = resultSearch.ResultHandler;
                        responseInfo.CasesResult = resultSearch.CasesList;
                        break;
                    case(QueryHandlerActions.QUERYENTITIES):
                        responseInfo = new QueryHandlerResponseInfo();
                        responseInfo.ResultHandler = queryHandlerFacade.QueryEntities(model.RequestInfo.Credential, requestInfo.QueryDefinition);
                        break;
                    case(QueryHandlerActions.QUERYCASES):
                        responseInfo = new QueryHandlerResponseInfo();
                        // This call reads the same values through the _model field, which
                        // DoRequest set to this model.
                        var resultQuery = queryHandlerFacade.SearchCasesForRender(
                            model.RequestInfo.Credential,
                            requestInfo.QueryDefinition,
                            _model.IsCustomFolder,
                            _model.IdWorkFlow,
                            _model.TaskState,
                            _model.Page,
                            _model.PageSize);

                        responseInfo.ResultHandler = resultQuery.ResultHandler;
                        responseInfo.CasesResult = resultQuery.CasesList;
                        break;
                    case (QueryHandlerActions.GETCASESHEADERS):
                        responseInfo = new QueryHandlerResponseInfo();
                        // GETCASESHEADERS runs the fixed query from ProcessCaseHeaders (page 1, 10
                        // rows, running tasks) and keeps the cases result, whose ColumnsData
                        // Render serializes.
                        var resultCasesHeaders = queryHandlerFacade.GetColumnsHeaders(model.RequestInfo.Credential, requestInfo.QueryDefinition);

                        responseInfo.ResultHandler = resultCasesHeaders.ResultHandler;
                        responseInfo.CasesResult = resultCasesHeaders.CasesList;
                        break;
                    case (QueryHandlerActions.GETINTERNALDATA):
                        responseInfo = new QueryHandlerResponseInfo();
                        // Uses the type parsed by ProcessInternalData (None when absent) and
                        // IdApp, which is -1 when idApp is absent.
                        responseInfo.KeyValue = queryHandlerFacade.GetInternalData(model.InternalDataType, model.IdApp);
                        break;
                    case (QueryHandlerActions.GETSUGGESTVALUES):
                        responseInfo = new QueryHandlerResponseInfo();
                        // The suggest overload takes the attribute id (-99 when idAttrib is
                        // absent), IdApp and Filter, which is an empty string when no filter was
                        // sent.
                        responseInfo.KeyValue = queryHandlerFacade.GetInternalData(model.IdAttrib, model.IdApp, model.Filter);
                        break;
                    // Both actions run the same query, built by ProcessCases, with its pagination,
                    // event flag and ordering values; Render serializes AnalysisCasesData the same
                    // way for both.
                    case (QueryHandlerActions.getCases):
                    case (QueryHandlerActions.getCustomizedColumnsHeaders):
                        responseInfo = new QueryHandlerResponseInfo();
                        //get cases using workflow and entity variables 
                        responseInfo.AnalysisCasesData = queryHandlerFacade.GetCases(model.RequestInfo.Credential,
                        requestInfo.QueryDefinition,
                        requestInfo.PaginationInfo,
                        requestInfo.EventAsTasks,
                        requestInfo.OrderField,
                        requestInfo.OrderType);
                        break;
                    // Any action without a case here ends in a 400, including getAnalisysCases,
                    // which ProcessData still accepts.
                    default:
                        throw new BaseHandlerException(400, "Invalid Query Handler Action");
                }

                return responseInfo;
            }
            finally
            {
                CCacheManager.UnregisterOperationCache();
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Builds a new facade for each request. The authorization and work portal objects come
        /// from the current HTTP handler, which must be a CSite or the cast throws
        /// InvalidCastException. The remaining collaborators come from the service locator and the
        /// handlers manager.
        /// </summary>
        private QueryHandlerFacade GetModelFacade(QueryHandlerModel model)
        {
            var handler = (PrireNor.UI.WFBiz.CSite)model.RequestInfo.Context.CurrentHandler;

            return new QueryHandlerFacade(
                handler.oBLAuthorization,
                handler.oBLWorkPortal,
                ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryFormServiceFacade>.Service,
                ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryFormsManager>.Service,
                ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service,
                BussinesFacadeHandlersManager.Creator.CasesAssembler,
                ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Cache.ICacheManager>.Service,
                ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryFacade>.Service,
                ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryFormsUtil>.Service);
        }

        /// <summary>
        /// Creates and return a model instance by the parameters passed in the request.
        /// </summary>
        /// <param name="context">Context request to extract model data</param>
        /// <param name="action">Query handler action which is requested</param>
        /// <returns>Data model from request object</returns>
        private QueryHandlerModel ProcessData(HttpContext context, QueryHandlerActions action)
        {
            QueryHandlerModel model = null;
            // Maps each action to the method that reads its request values. SEARCHCASES and
            // QUERYCASES share the cases builder, and getCases and getCustomizedColumnsHeaders
            // share ProcessCases.
            switch (action)
            {
                case QueryHandlerActions.SEARCHENTITYFORRENDER:
                    model = ProcessRenderEntityData(context, action);
                    break;
                case QueryHandlerActions.SEARCHCASES:
                case QueryHandlerActions.QUERYCASES:
                    model = ProcessCaseData(context, action);
                    break;
                case QueryHandlerActions.QUERYENTITIES:
                    model = ProcessEntityData(context, action);
                    break;
                case QueryHandlerActions.getAnalisysCases:
                    model = ProcessAnalisysCases(context, action);
                    break;
                case QueryHandlerActions.getCustomizedColumnsHeaders:
                case QueryHandlerActions.getCases:
                    model = ProcessCases(context, action);
                    break;
                case QueryHandlerActions.GETCASESHEADERS:
                    model = ProcessCaseHeaders(context, action);
                    break;
                case QueryHandlerActions.GETINTERNALDATA:
                case QueryHandlerActions.GETSUGGESTVALUES:
                    model = ProcessInternalData(context, action);
                    break;
                default:
                    // Any action without a builder is rejected here, before any facade work is
                    // done.
                    throw new BaseHandlerException(400, "Invalid Query Operation");

            }
            return model;
        }

        /// <summary>
        /// Reads the analysis request values into an AnalisysCasesRequestInfo. Most of them are
        /// also added to a case query definition as exact parameters, under keys that can differ
        /// from the request names: idWorkFlow becomes WorkflowId and idStopWatch becomes
        /// StopwatchId.
        /// </summary>
        private QueryHandlerModel ProcessAnalisysCases(HttpContext context, QueryHandlerActions action)
        {
            QueryDefinition queryDefinition = new CaseQueryDefinition();

            AnalisysCasesRequestInfo analisysCases = new AnalisysCasesRequestInfo();
            analisysCases.Analysis = GetInteger(context, "analysis", false, 1);
            queryDefinition.AddExactSearchParameter("analysis", analisysCases.Analysis);

            analisysCases.Row = GetInteger(context, "row", false);
            queryDefinition.AddExactSearchParameter("Row", analisysCases.Row);

            analisysCases.Col = GetInteger(context, "col", false);
            queryDefinition.AddExactSearchParameter("Col", analisysCases.Col);

            analisysCases.IdWorkFlow = GetInteger(context, "idWorkFlow", false);
            queryDefinition.AddExactSearchParameter("WorkflowId", analisysCases.IdWorkFlow);

            analisysCases.IdWfClass = GetInteger(context, "idWFClass", false);
            queryDefinition.AddExactSearchParameter("idWfClass", analisysCases.IdWfClass);

            analisysCases.IdStopWatch = GetInteger(context, "idStopWatch", false);
            queryDefinition.AddExactSearchParameter("StopwatchId", analisysCases.IdStopWatch);

            analisysCases.IdCounter = GetInteger(context, "idCounter", false);
            queryDefinition.AddExactSearchParameter("CounterId", analisysCases.IdCounter);

            analisysCases.UserFilters = GetString(context, "userFilters", false);
            queryDefinition.AddExactSearchParameter("userFilters", analisysCases.UserFilters);

            analisysCases.Date = GetString(context, "date", false);
            queryDefinition.AddExactSearchParameter("date", analisysCases.Date);

            // The date range, column name and units go only into the request info and never into
            // the query definition.
            analisysCases.DtFrom = GetDateTime(context, "dtFrom", false);
            analisysCases.DtTo = GetDateTime(context, "dtTo", false);

            // The request key is spelled columName, so a client sending columnName is not read
            // here.
            analisysCases.ColumnName = GetString(context, "columName", false);

            analisysCases.Units = GetInteger(context, "units", false);


            // The raw reportId string goes into the query even when it is empty. The enum value
            // starts as CasesByProcess and changes only for a non-empty string, which must be an
            // EChartReport member name or Enum.Parse throws.
            string reportId = GetString(context, "reportId", false);
            queryDefinition.AddExactSearchParameter("ReportId", reportId);
            analisysCases.ReportId = EChartReport.CasesByProcess;
            if (reportId.Length > 0)
            {
                analisysCases.ReportId = (EChartReport)Enum.Parse(typeof(EChartReport), reportId);
            }

            // Same pattern for the report set: the raw string goes into the query,
            // Apex4GeneralReports stays unless a non-empty idReportSet names another
            // EChartReportSet member, and an unknown name throws.
            string reportSetId = GetString(context, "idReportSet", false);
            queryDefinition.AddExactSearchParameter("ReportSetId", reportSetId);
            analisysCases.ReportSetId = EChartReportSet.Apex4GeneralReports;
            if (reportSetId.Length > 0)
            {
                analisysCases.ReportSetId = (EChartReportSet)Enum.Parse(typeof(EChartReportSet), reportSetId);
            }

            var requestInfo = new QueryHandlerRequestInfo(context, oUser.Credential, CultureInfo.CurrentUICulture, action, queryDefinition);

            var currPage = GetInteger(context, "page", false, 1);
            var pageSize = GetInteger(context, "pageSize", false, 10);

            requestInfo.AnalisysCasesRequestInfo = analisysCases;
            // Current page and page size from the request are stored with -1 as the third
            // PaginationInfo argument.
            requestInfo.PaginationInfo = new PaginationInfo(currPage, pageSize, -1);
            var model = new QueryHandlerModel(requestInfo, context, action);
            return model;
        }

        /// <summary>
        /// Builds the getCases query from query-string keys that pass IsInternalParameter, then
        /// adds ordering. The ordering values are also copied onto the request info, which the
        /// facade's GetCases call reads.
        /// </summary>
        private QueryHandlerModel ProcessCases(HttpContext context, QueryHandlerActions action)
        {
            QueryDefinition queryDefinition = new CaseQueryDefinition();

            GetContextParameters(context, queryDefinition);

            var orden = GetString(context, "orderField", false,string.Empty);
            // The order field is added under the key "orden" only when non-empty.
            if (orden.Length > 0)
            {
                queryDefinition.AddExactSearchParameter("orden", orden);
            }

            var orderType = GetInteger(context, "orderType", false, -1);
            var order = GetString(context, "order", false);
            // Adds a parameter whose key is the value of the order field and whose value is
            // orderType. With order=DueDate and orderType=2, it adds DueDate=2. An orderType of 0
            // or less, including the -1 passed for a missing value, adds nothing.
            if (order.Length > 0 && orderType > 0)
            {
                queryDefinition.AddExactSearchParameter(order, orderType);
            }

            var requestInfo = new QueryHandlerRequestInfo(context, oUser.Credential, CultureInfo.CurrentUICulture, action, queryDefinition);

            var currPage = GetInteger(context, "page", false, 1);
            var pageSize = GetInteger(context, "pageSize", false, 10);
            
            requestInfo.PaginationInfo = new PaginationInfo(currPage, pageSize, -1);
            requestInfo.OrderField = orden;
            requestInfo.OrderType = orderType;
            // Order receives the same orderField value as OrderField.
            requestInfo.Order = orden;
            requestInfo.EventAsTasks = GetBool(context, "eventAsTasks", false,false);
            var model = new QueryHandlerModel(requestInfo, context, action);
            return model;
        }

        /// <summary>
        /// Reads context.Request[key], which searches the query string, form, cookies and server
        /// variables. An empty string counts as present and is returned. A missing key throws a 400
        /// when required and returns null otherwise.
        /// </summary>
        private string GetHttpValue(HttpContext context, string key, bool required)
        {
            var value = context.Request[key];
            if (value != null)
                return value;
            if (required)
                throw new BaseHandlerException(400, "The value " + key + " is required. Arguments Invalid.");
            return null;
        }

        /// <summary>
        /// Only query-string keys are copied, never form fields, and each key that
        /// IsInternalParameter accepts is added with its query-string value. A key repeated in the
        /// URL yields its values joined with commas by NameValueCollection.
        /// </summary>
        private void GetContextParameters(HttpContext context, QueryDefinition def)
        {
            if (context.Request.QueryString.Count > 0)
            {
                foreach (var key in context.Request.QueryString.AllKeys)
                {
                    if (this.IsInternalParameter(key))
                    {
                        def.AddExactSearchParameter(key, context.Request.QueryString[key]);
                    }
                }
            }
        }

        /// <summary>
        /// The director drives the cases builder, which reads the request and exposes the query
        /// definition and paging and folder values; the model copies them. RequestedPage is also
        /// stored on the request info, where Render reads it for SEARCHCASES and QUERYCASES.
        /// </summary>
        private QueryHandlerModel ProcessCaseData(HttpContext context, QueryHandlerActions action)
        {
            var queryDefinitionBuilder = new CasesQueryDefinitionBuilder(context, oUser.Credential);
            var builderDirector = new QueryDefinitionBuilderDirector();
            builderDirector.Construct(queryDefinitionBuilder);

            var queryDefinitionBuilt = queryDefinitionBuilder.QueryDefinition;

            var requestInfo = new QueryHandlerRequestInfo(context, oUser.Credential, CultureInfo.CurrentUICulture, action, queryDefinitionBuilt);

            var model = new QueryHandlerModel(requestInfo, context, action)
            {
                Page = queryDefinitionBuilder.Page,
                PageSize = queryDefinitionBuilder.PageSize,
                TaskState = queryDefinitionBuilder.TaskState,
                IdWorkFlow = queryDefinitionBuilder.IdWorkflow,
                RadNumber = queryDefinitionBuilder.RadNumber,
                IsSmartFolderParam = queryDefinitionBuilder.IsSmartFolderParam,
                IsCustomFolder = queryDefinitionBuilder.IsCustomFolderParam,
            };

            ((QueryHandlerRequestInfo)model.RequestInfo).RequestedPage = queryDefinitionBuilder.Page;

            return model;
        }

        /// <summary>
        /// Entity counterpart of ProcessCaseData: the entity builder supplies the query, and only
        /// the paging values and RequestedPage are copied.
        /// </summary>
        private QueryHandlerModel ProcessEntityData(HttpContext context, QueryHandlerActions action)
        {
            var queryDefinitionBuilder = new EntityQueryDefinitionBuilder(context, oUser.Credential);
            var builderDirector = new QueryDefinitionBuilderDirector();
            builderDirector.Construct(queryDefinitionBuilder);

            var queryDefinitionBuilt = queryDefinitionBuilder.QueryDefinition;

            var requestInfo = new QueryHandlerRequestInfo(context, oUser.Credential, CultureInfo.CurrentUICulture, action, queryDefinitionBuilt);

            var model = new QueryHandlerModel(requestInfo, context, action)
            {
                Page = queryDefinitionBuilder.Page,
                PageSize = queryDefinitionBuilder.PageSize
            };

            ((QueryHandlerRequestInfo)model.RequestInfo).RequestedPage = queryDefinitionBuilder.Page;

            return model;
        }

        /// <summary>
        /// Reads the optional type, idApp, idAttrib and filter values for the internal data and
        /// suggest actions. An unknown type name makes Enum.Parse throw, and Convert.ToInt32 throws
        /// FormatException for non-numeric ids, including an empty string.
        /// </summary>
        private QueryHandlerModel ProcessInternalData(HttpContext context, QueryHandlerActions action)
        {
            var type = GetHttpValue(context, "type", false);

            var internalDataType = InternaDataType.None;
            if (type != null)
            {
                internalDataType = (InternaDataType)Enum.Parse(typeof(InternaDataType), type);
            }

            //Project attributes
            var idApp = GetHttpValue(context, "idApp", false);
            // An absent idApp becomes -1.
            int insertId = idApp == null ? -1 : Convert.ToInt32(idApp);

            //Suggest attributes
            var idAttrib = GetHttpValue(context, "idAttrib", false);
            // An absent idAttrib becomes -99.
            var attribId = idAttrib == null ? -99 : Convert.ToInt32(idAttrib);

            var filter = GetHttpValue(context, "filter", false);
            filter = filter == null ? string.Empty : filter;

            // No query definition is built, since the GetInternalData calls take only the model's
            // id, filter and type values.
            var requestInfo = new QueryHandlerRequestInfo(context, oUser.Credential, CultureInfo.CurrentUICulture, action, null);
            return new QueryHandlerModel(requestInfo, context, action)
            {
                InternalDataType = internalDataType,
                IdApp = insertId,
                IdAttrib = attribId,
                Filter = filter
            };
        }

        /// <summary>
        /// Process attributes to get cases headers in a fixed format.
        /// </summary>
        /// <param name="context">Request context</param>
        /// <param name="action">Query handler action</param>
        /// <returns>Request model</returns>
        private QueryHandlerModel ProcessCaseHeaders(HttpContext context, QueryHandlerActions action)
        {
            // Ignores the request's values and always builds the same query: page 1, 10 rows and
            // an exact filter on the current task state Running. Render serializes only its column
            // data.
            QueryDefinition queryDefinition = new CaseQueryDefinition();
            queryDefinition.Configuration.PageSize = 10;
            queryDefinition.Configuration.Page = 1;
            queryDefinition.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentTask_State, "Running");

            var model = new QueryHandlerModel(new QueryHandlerRequestInfo(context, oUser.Credential, CultureInfo.CurrentUICulture, action, queryDefinition), context, action)
            {
                Page = 1,
                PageSize = 10
            };

            ((QueryHandlerRequestInfo)model.RequestInfo).RequestedPage = 1;

            return model;
        }

        /// <summary>
        /// Process attributes to search in new model.
        /// </summary>
        /// <param name="context">Request context</param>
        /// <param name="action">Query handler action</param>
        /// <returns>Request model</returns>
        private QueryHandlerModel ProcessRenderEntityData(HttpContext context, QueryHandlerActions action)
        {
            // Gets the previous page cache for the render context; when there is none, the cache
            // is recreated once and fetched again. The search form builder reads that cache
            // together with the request.
            try
            {
                CCacheManager.RegisterOperationCache();
                QueryHandlerModel model = null;
                var renderContext = new PrireNorRenderContext(context, oUser.Credential);

                var pageCache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(renderContext);
                if (pageCache == null)
                {
                    PageCacheFactory.GetCurrentManager().RecreatePageCache(renderContext);
                    pageCache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(renderContext);
                }

                // The builder is run before the cache check, because CachedSearch and Page are
                // only known after Construct.
                var queryDefinitionBuilder = new SearchFormEntityQueryDefinitionBuilder(context, pageCache, oUser);
                var builderDirector = new QueryDefinitionBuilderDirector();
                builderDirector.Construct(queryDefinitionBuilder);

                if (queryDefinitionBuilder.CachedSearch)
                {
                    // When the builder reports a cached search, the model stored under
                    // SearchResultHandlerModel is reused. A stored value of another type makes the
                    // cast throw, and a missing one leaves model null, so a new model is built
                    // below.
                    model = (QueryHandlerModel)pageCache.GetContextValue("SearchResultHandlerModel");
                }

                // Reused and new models alike get RequestedPage from the builder just below, so a
                // cached search can still be rendered at a different page.
                if (model == null)
                {
                    var queryDefinitionBuilt = queryDefinitionBuilder.QueryDefinition;
                    model = new QueryHandlerModel(new QueryHandlerRequestInfo(context, oUser.Credential, CultureInfo.CurrentUICulture, action, queryDefinitionBuilt), context, action);
                }

                ((QueryHandlerRequestInfo)model.RequestInfo).RequestedPage = queryDefinitionBuilder.Page;

                return model;
            }
            finally
            {
                // Runs even when the build throws: pops the three named states from the operation
                // cache, then unregisters the cache. This registration is separate from the one
                // ProcessRequest makes later.
                CCacheManager.OperationCache.PopState("CURRENT_CREDENTIAL");
                CCacheManager.OperationCache.PopState("CURRENT_WORKITEM");
                CCacheManager.OperationCache.PopState("CURRENT_PROCESS");
                CCacheManager.UnregisterOperationCache();
            }
        }
        #endregion

        #region Protected method
        /// <summary>
        /// Renders the model through a new JSON serializer.
        /// </summary>
        protected override void RenderResult(HttpContext context, BaseHandlerModel model)
        {
            var serializer = new JsonQueryHandlerSerializer();
            Render(serializer, model, context);
        }

        /// <summary>
        /// Picks the JSON shape for the action and writes it to the response. An action with no
        /// case below leaves the initial "Undefined action" message as the body.
        /// </summary>
        private void Render(IJsonQueryHandlerSerializer serializer, BaseHandlerModel model, HttpContext context)
        {
            //No process result
            JSONObject json = new JSONObject("{\"message\":\"Undefined action\"}");

            var requestModel = model as QueryHandlerModel;
            var response = (QueryHandlerResponseInfo)requestModel.ResponseInfo;
            var request = (QueryHandlerRequestInfo)requestModel.RequestInfo;

            switch (requestModel.Action)
            {
                case QueryHandlerActions.SEARCHENTITYFORRENDER:
                    {
                        var resultHandler = response.ResultHandler;
						// A RequestedPage of 0 or less is treated as page 1: RequestedPage 0 shows
						// page 1, and RequestedPage 3 shows page 3. That page's rows are then read
						// from the handler.
						resultHandler.CurrentPageNumber = (request.RequestedPage > 0 ? request.RequestedPage : 1);
                        var queryResult = resultHandler.GetCurrentPageData();

                        // Writes the page number, the page count (MaxPages) and the row count as
                        // page, total and records, followed by rows, an array of cell arrays.
                        json.put("page", resultHandler.CurrentPageNumber);
                        json.put("total", resultHandler.MaxPages);
                        json.put("records", resultHandler.Count);

                        var rows = new JSONArray();

                        foreach (var rowData in queryResult)
                        {
                            var row = new JSONArray();

                            foreach (var cell in rowData)
                            {
                                var obj = cell;
                                // BusinessKeyVO cells are replaced by the serializer's JSON form.
                                // DateTime, Guid and long values are sent as their ToString text,
                                // which for DateTime follows the current culture.
                                if (cell is BusinessKeyVO)
                                {
                                    obj = serializer.GetJSONBusinessKey((BusinessKeyVO)cell);
                                }
                                //Convert guids
                                if (obj is DateTime || obj is System.Guid || obj is long)
                                {
                                    obj = obj.ToString();
                                }
                                row.put(obj);
                            }

                            rows.put(row);
                        }
                        json.put("rows", rows);

                        break;
                    }
                case QueryHandlerActions.QUERYENTITIES:
                    {
                        json = serializer.CreateQueryEntitiesResponse(response.ResultHandler, request);
                        break;
                    }
                case QueryHandlerActions.SEARCHCASES:
                    var resultHandlerSearch = response.ResultHandler;
                    // Unlike the entity render, RequestedPage is copied here without the 0-or-less
                    // guard.
                    resultHandlerSearch.CurrentPageNumber = request.RequestedPage;
                    json = serializer.Serialize(response.CasesResult, requestModel.TaskState, resultHandlerSearch.CurrentPageNumber, request.QueryDefinition);
                    break;
                case QueryHandlerActions.QUERYCASES:
                    response.ResultHandler.CurrentPageNumber = request.RequestedPage;
                    json = serializer.Serialize(response, request.QueryDefinition);
                    break;
                case QueryHandlerActions.GETCASESHEADERS:
                    // Only the column data of the fixed header query is sent.
                    json = serializer.Serialize(response.CasesResult.ColumnsData);
                    break;
                case QueryHandlerActions.GETINTERNALDATA:
                case QueryHandlerActions.GETSUGGESTVALUES:
                    // The key-value table from GetInternalData is serialized for both the internal
                    // data and suggest actions.
                    json = serializer.Serialize(response.KeyValue);
                    break;
                // ProcessRequest rejects getAnalisysCases with a 400 before rendering, so this
                // case is never reached from DoRequest.
                case QueryHandlerActions.getAnalisysCases:
                    json = serializer.Serialize(response.AnalysisCasesData, null);
                    break;
                case QueryHandlerActions.getCases:
                    json = serializer.Serialize(response.AnalysisCasesData, null);
                    break;
                case QueryHandlerActions.getCustomizedColumnsHeaders:
                    json = serializer.Serialize(response.AnalysisCasesData, null);
                    break;
            }
            
            // Send response
            context.Response.Clear();
            // The body is JSON with Expires -1 and a no-cache header, so clients re-fetch each
            // query. Newline characters are stripped from the text before it is written.
            context.Response.ContentType = "application/json";
            context.Response.Expires = -1;
            context.Response.AddHeader("Cache-Control", "no-cache");
            context.Response.Write(BaseHandlerView.RemoveNewLineCharacter(json.ToString()));
        }
        #endregion

    }
}
