/*
 * Turns one HTTP render request into an executed model, or into a JSON error written straight to
 * the response. ProcessRequest reads the action from h_action and may rebuild the page cache
 * first. It then brackets the work with an operation cache. Inside that, ProcessData sorts the
 * request parameters into context values and typed data values, picks a context type, and builds
 * the RequestInfo and model. VerifyEntityAuthorization checks the entity scope, the model runs,
 * and ReleasePageCache drops the previous page cache after a case advance. Each caught exception
 * becomes a JSON body written through WriteErrorResponseResult, and ProcessRequest then returns
 * null. RenderResult is the second step and renders a returned model through the view that
 * ViewFactory selects.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Linq;
using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.Authorization;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Validations;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.EntityManager.Util;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Authorization;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Response;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.View;
using PrireNor.Render.JQuery.View.Views;
using PrireNor.Util;
using Prirenor.DA.Defs;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Settings;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger.EventLogCore;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using BaseException = PrireNor.Render.JQuery.ExceptionManagement.BaseException;

namespace PrireNor.Render.JQuery.Controllers
{
    /// <summary>
    /// Controller class
    /// </summary>
    class Controller : BaseController
    {
        #region Properties
        /// <summary>
        /// Credential
        /// </summary>
        private CCredential _credential;

        /// <summary>
        /// TranslateQueryOra
        /// </summary>
        public bool bTraslate = (CSettingsFactory.Settings["OracleTranslateQuery"] == "1") ? true : false;

        /// <summary>
        /// Is a flag which validates if PreventStringFilterInjection is enabled
        /// </summary>
        private bool bPreventStringFilterInjection = CSettingsFactory.GetBoolean("PreventStringFilterInjection", false);

        #region Logging

        /// <summary>
        /// Static, so every Controller instance shares one trace; it logs parameters, info-level
        /// request values and error messages.
        /// </summary>
        private static RenderTrace log = new RenderTrace(typeof(Controller));

        /// <summary>
        /// Actions that write data back against the previous page. ProcessData throws a
        /// session-expired exception when one of these arrives with no previous page cache.
        /// PostProcessValues relies on that guarantee: its NEXT, CREATENEWCASE, TRYNEXT, SAVE,
        /// SAVERELATION, SAVEFORMLINKRELATION and SEARCHFORM branches use pageCache without a null
        /// check.
        /// </summary>
        private static HashSet<Actions> ActionsThatNeedPageCache = new HashSet<Actions>(){
            Actions.SAVE,
            Actions.SUBMITDATA,
            Actions.NEXT,
            Actions.BACK,
            Actions.SAVERELATION,
            Actions.ADDRELATIONWITHDATA,
            Actions.SUBMITONCHANGE,
            Actions.SEARCHFORM,
            Actions.REFRESH,
            Actions.CREATENEWCASE,
            Actions.SAVEFORMLINKRELATION,
            Actions.SAVEFILE,
            Actions.PROCESSPROPERTYVALUE,
            Actions.SAVEUSER,
            Actions.SAVEUSERPREFERENCES,
            Actions.ADDFILE,
            Actions.NEXTWITHOUTVALIDATIONS,
            Actions.TRYSAVE,
            Actions.TRYNEXT,
        };

        #endregion

        #endregion

        /// <summary>
        /// Contructor de la clase
        /// </summary>
        public Controller(CCredential credential)
        {
            // The credential is kept for the whole request. VerifyEntityAuthorization and the
            // request builder in ProcessData both use it.
            _credential = credential;
        }

        /// <summary>
        /// Processes a request
        /// </summary>
        /// <param name="renderContext">Execution context</param>
        /// <returns>Execution model</returns>
        public override AbstractModel ProcessRequest(PrireNorRenderContext renderContext)
        {
            log.LogParameters("ProcessRequest", renderContext);

            // A missing or empty h_action is treated as "save". The Enum.Parse below ignores case,
            // so "Save" and "SAVE" both map to Actions.SAVE.
            string sAction = renderContext.RequestParams["h_action"];
            if (string.IsNullOrEmpty(sAction))
                sAction = "save";

            // Parsing action parameter
            Actions action = (Actions)Enum.Parse(typeof(Actions), sAction, true);

            // Runs before the try block, like the Enum.Parse above it. An unknown action name, or
            // a SessionExpiredException from recreating the page cache, therefore leaves this
            // method instead of reaching the JSON error handlers below.
            RecreatePageCacheWhenIsNeeded(renderContext, action);

            // Stays null on every handled error path. A null return means an error body has
            // already been written to the HTTP response.
            AbstractModel model = null;

            try
            {
                // The operation cache is registered for this request only. The finally block
                // unregisters it on success, on handled errors and on rethrown exceptions alike.
                PrireNor.Cache.CCacheManager.RegisterOperationCache();

                model = ProcessData(renderContext, action, renderContext.RequestParams);
                // Authorization runs after ProcessData because it needs the scope context held in
                // the built RequestInfo. It runs before model.ProcessRequest so a denied user
                // never executes the action.
                VerifyEntityAuthorization(model.RequestInfo, renderContext, action);

                model.ProcessRequest();

                // Reached only when the model ran without throwing, so a failed NEXT keeps the
                // previous page cache for a retry.
                ReleasePageCache(renderContext, model);
            }
            catch (InvalidCaseStateException ex)
            {
                // With a case id present, each known cause is mapped to a localized message that
                // falls back to an English default. Suspended cases are sent with type "suspended"
                // and the other causes with the default "reload". An unknown cause, or no case id
                // at all, throws from inside this catch. Exceptions thrown in a catch clause are
                // not caught by the sibling catch clauses, so they leave ProcessRequest without a
                // JSON body.
                if (ex.IdCase.HasValue && ex.IdCase.HasValue)
                {
                    if (ex.StateCause == InvalidCaseStateException.CAUSES.CASE_CLOSED)
                    {
                        // The resource catalog is resolved lazily through the service locator on
                        // each use. The second argument is the text used when the key has no
                        // resource.
                        string message = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault("workportal-validation-case-already-closed", "Case is closed");
                        RerouteRenderException(renderContext.Context, ex, message);

                        return null;
                    }
                    else if (ex.StateCause == InvalidCaseStateException.CAUSES.WORKITEM_CLOSED)
                    {
                        string message = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault("workportal-validation-activity-advanced", "Activity is closed");
                        RerouteRenderException(renderContext.Context, ex, message);

                        return null;
                    }
                    else if (ex.StateCause == InvalidCaseStateException.CAUSES.CASE_SUSPENDED)
                    {
                        string message = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault("workportal-validation-case-suspended", "Case is suspended");
                        // The fourth argument overrides the "reload" type that the shorter
                        // RerouteRenderException overloads use.
                        RerouteRenderException(renderContext.Context, ex, message, "suspended");

                        return null;
                    }
                    else if (ex.StateCause == InvalidCaseStateException.CAUSES.WORKITEM_ABORTED)
                    {
                        string message = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault("workportal-validation-activity-cancelled", "Activity is cancelled");
                        RerouteRenderException(renderContext.Context, ex, message);

                        return null;
                    }
                    else
                    {
                        // Wrapping keeps the original InvalidCaseStateException as the inner
                        // exception of the BaseException.
                        throw new BaseException(ex);
                    }
                }
                else
                {
                    throw new System.ArgumentException("The argument h_idCase is not a valid number");
                }
            }
            catch (MustRerouteException ex)
            {
                log.LogError(ex.Message);
                // The exception's own message becomes the displayed text, with the default type
                // "reload".
                RerouteRenderException(renderContext.Context, ex);

                return null;
            }
            catch (MustLogonException ex)
            {
                log.LogError(ex.Message);
                // Produces a JSON body with code AUTH_ERROR rather than an HTTP redirect.
                RedirectToLogonRenderException(renderContext.Context, ex);

                return null;
            }
            catch (JSharpNotSupportedException ex)
            {
                log.LogError("Java patch not installed");
                // The body carries only the type and the exception type name, with no message.
                RenderJavaNotSupported(renderContext.Context, ex);

                return null;
            }
            catch (Exception ex)
            {
                // Catch-all for everything else, including the ArgumentException from the
                // filter-injection check and the authorization failure. It logs the error, writes
                // the event log unless the inner exception says it was already logged, reports to
                // diagnostics and sends a JSON error.
                log.LogError(ex.Message);
                WriteExceptionInEventLog(action, ex);
                PrirenorDiagnostics.ReportException(ex);
                RenderException(renderContext.Context, ex);

                return null;
            }
            finally
            {
                // Always paired with the registration at the top of the try block.
                PrireNor.Cache.CCacheManager.UnregisterOperationCache();
            }

            return model;
        }

        /// <summary>
        /// Check if the current user has the permission to the resource
        /// </summary>
        /// <param name="requestInfo">Request information</param>
        /// <param name="renderContext">Render context</param>
        /// <param name="action">the action</param>
        private void VerifyEntityAuthorization(RequestInfo requestInfo, PrireNorRenderContext renderContext, Actions action)
        {
            // Only an entity scope with a positive IdEntity is checked. Requests with no scope
            // context, a non-entity scope, or IdEntity of zero or less pass without a check.
            if (ExistCurrentScopeContext(requestInfo))
            {
                if (IsEntityScopeContext(requestInfo))
                {
                    EntityScopeContext scope = (EntityScopeContext)requestInfo.RequestContext.CurrentScopeContext;
                    if (scope.IdEntity > 0)
                    {
                        // Get current Page cache
                        PageCache pageCache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(renderContext);
                        // The previous page cache may be null here and is passed on as is. A false
                        // result throws a plain Exception, which ProcessRequest's catch-all turns
                        // into a JSON error with this message.
                        if (!ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityAuthorizationManager>.Service.VerifyAuthorizationBy(action, scope, pageCache, _credential))
                        {
                            throw new Exception("Current user doesn't have the permisson to acces this resource, Contact admnistrator");
                        }
                    }
                }
            }
        }

        private bool ExistCurrentScopeContext(RequestInfo requestInfo)
        {
            // All three levels are tested so IsEntityScopeContext can then read
            // CurrentScopeContext without null checks.
            return requestInfo != null && requestInfo.RequestContext != null
                                       && requestInfo.RequestContext.CurrentScopeContext != null;
        }

        private bool IsEntityScopeContext(RequestInfo requestInfo)
        {
            // Only valid after ExistCurrentScopeContext returned true, since it reads
            // RequestContext without a null check.
            return requestInfo.RequestContext.CurrentScopeContext is EntityScopeContext;
        }

        /// <summary>
        /// A GUID surrogate key is replaced by the numeric user id that PrirenorIdUtil.GetUser
        /// returns, or "-1" when no user is found. Any other value is returned unchanged, so
        /// numeric keys pass through as they are.
        /// </summary>
        private string AjustSurrogetKey(object surrogetKeyParam)
        {
            Guid guid;

            // For example, "42" is not a GUID and comes back as "42". A GUID string whose user
            // lookup yields no user becomes "-1".
            if(Guid.TryParse(surrogetKeyParam.ToString(), out guid))
            {
                return Convert.ToInt32(PrirenorIdUtil.GetUser(guid) ?? -1).ToString();
            }

            return surrogetKeyParam.ToString();
        }

        private string AjustXpathContext(object xpathContext)
        {
            // Isolates the id by removing the "@Context.Users[id == " prefix and every "]". For
            // "@Context.Users[id == <guid>]" the GUID is replaced by the numeric user id, or -1
            // when there is none. Any remainder that is not a GUID, such as a numeric id or text
            // with other brackets, returns the original string unchanged.
            var xpathUserId = xpathContext.ToString().Replace("@Context.Users[id == ", "").Replace("]", "");
            Guid guid;

            if (Guid.TryParse(xpathUserId.ToString(), out guid))
            {
                return string.Format("@Context.Users[id == {0}]", PrirenorIdUtil.GetUser(guid) ?? -1);
            }

            return xpathContext.ToString();
        }

        /// <summary>
        /// Process the resquest
        /// </summary>
        /// <param name="renderContext">Execution context</param>
        /// <param name="action">Action to process</param>
        /// <param name="requestParams">Request params</param>
        /// <returns>Execution model</returns>
        protected virtual AbstractModel ProcessData(PrireNorRenderContext renderContext, Actions action, NameValueCollection requestParams)
        {
            // Every request value is sorted here by prefix. h_ keys become lowercased context
            // values. p_ keys that match no page-cache control become context values without the
            // prefix. For write-back actions the other keys are treated as control XPaths and
            // formatted into typed data values.
            log.LogParameters("processData", new object[] { renderContext, action });

            // contextValues holds the raw h_ and p_ values plus objects derived from them; data
            // holds the value objects that the request builder receives.
            Dictionary<string, object> contextValues = new Dictionary<string, object>();
            List<IValueTO> data = new List<IValueTO>();

            // Read once before the loop. The rewrite of h_xpathContext further down updates
            // requestParams but not this local, and ADDRELATIONWITHDATA empties the local for
            // every later key.
            string xpathContext = requestParams["h_xpathContext"];

            // Calculating the Context Type
            ContextType contextType;
            // An explicit h_contexttype is compared case-insensitively against "entity",
            // "metadata" and "start". "entitytemplate" is honoured only for LOADFORM, and any
            // other text means PROCESS. For example, h_contexttype=EntityTemplate with action SAVE
            // gives PROCESS.
            if (requestParams["h_contexttype"] != null)
            {
                if (requestParams["h_contexttype"].ToString().Equals("entity", System.StringComparison.OrdinalIgnoreCase))
                {
                    contextType = ContextType.ENTITYMANAGEMENT;
                }
                else
                    if (requestParams["h_contexttype"].ToString().Equals("metadata", System.StringComparison.OrdinalIgnoreCase))
                    {
                        contextType = ContextType.METADATA;
                    }
                    else
                        if (requestParams["h_contexttype"].ToString().Equals("start", System.StringComparison.OrdinalIgnoreCase))
                        {
                            contextType = ContextType.START;
                        }
                        else
                            if (action == Actions.LOADFORM && requestParams["h_contexttype"].ToString().Equals("entitytemplate", StringComparison.OrdinalIgnoreCase))
                            {
                                contextType = ContextType.ENTITYTEMPLATE;
                            }
                            else
                            {
                                contextType = ContextType.PROCESS;
                            }
            }
            else
            {
                // Without h_contexttype, the type is inferred from the action alone.
                // SetContextValue below may still override it from the page cache's scope.
                if (action == Actions.LOADSTARTFORM)
                {
                    contextType = ContextType.START;
                }
                else
                {
                    if (action == Actions.PROCESSPROPERTYVALUETEMPLATE && requestParams["h_pageCacheId"] == null)
                    {
                        // A property-value template request that carries no page cache id is
                        // treated as an entity template.
                        contextType = ContextType.ENTITYTEMPLATE;
                    }
                    else
                    {
                        contextType = ContextType.PROCESS;
                    }
                }
            }

            // Looked up once and shared by the parameter loop, the context defaults and
            // PostProcessValues; it can be null.
            PageCache pageCache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(renderContext);

            // Write-back actions cannot proceed without the previous page, so a missing cache is
            // reported as an expired session.
            if (pageCache == null && ActionsThatNeedPageCache.Contains(action))
            {
                ViewUtil.ThrowSessionExpiredException();
            }

            // Format parameters
            ValueTOFactory valueTOFactory = new ValueTOFactory();

            // A NameValueCollection can report a null key for a value sent without a name; those
            // entries are skipped.
            foreach (string key in requestParams.AllKeys)
            {
                if (key != null)
                {
                    string value = requestParams[key];
                    // Each key and value is formatted into the info log only when info logging is
                    // enabled.
                    if (log.IsInfoEnabled())
                    {
                        log.LogInfo($"element: {key} value: {value}");
                    }

                    if (key.StartsWith("h_"))
                    {
                        // A value equal to "null" in any letter case is treated as absent, and the
                        // key is left out of contextValues.
                        if (!string.IsNullOrEmpty(key) && string.Compare(value, "null", true) != 0)
                        {
                            // h_idrender requires a page cache even for actions outside
                            // ActionsThatNeedPageCache. A known control id stores the control
                            // under h_renderControl, and an unknown id adds nothing.
                            if (string.Compare(key, "h_idrender", true) == 0)
                            {
                                if(pageCache == null)
                                {
                                    ViewUtil.ThrowSessionExpiredException();
                                }

                                //Calculate render
                                if (pageCache.HasControlById(value))
                                {
                                    BasicControl render = pageCache.GetControlById(value);
                                    contextValues.Add("h_renderControl", render);
                                }
                            }

                            // For these three actions, a GUID surrogate key is turned into the
                            // numeric user id. The new value is written back into requestParams so
                            // later readers see the same value.
                            if (action == Actions.SAVEUSERPREFERENCES || action == Actions.SAVEUSERIMAGE || action == Actions.PROCESSPROPERTYVALUE)
                            {
                                if (key.ToLower() == "h_surrogatekey")
                                {
                                    requestParams[key] = value = AjustSurrogetKey(requestParams[key]);
                                }
                            }

                            if (action == Actions.PROCESSPROPERTYVALUE)
                            {
                                // Only an XPath context that refers to @Context.Users is
                                // rewritten, and only for PROCESSPROPERTYVALUE.
                                if ((key.ToLower() == "h_xpathcontext") && (value.Contains("@Context.Users[id")))
                                {
                                    requestParams[key] = value = AjustXpathContext(requestParams[key]);
                                }
                            }

                            // Stored under the lowercased key, so code reading these values must
                            // use names such as "h_idrender" or "h_tag".
                            contextValues.Add(key.ToLower(), value);
                        }
                    }
                    else
                    {

                        //See if the value is a control value
                        //Se determina si el valor es un elemento del render
                        if (key.StartsWith("p_") && !(pageCache?.ControlByXPathExists(key) == true))
                        {
                            // A p_ key counts as a plain parameter only when the page cache has no
                            // control with that XPath. When the cache is null, the
                            // null-conditional makes the test false, so the key counts as a
                            // parameter. A p_ key that matches a control falls through to the
                            // XPath handling below.
                            if (string.Compare(value, "null", true) == 0)
                            {
                                continue;
                            }

                            // For example, "p_city" with value "Bogotá" is stored as "city" =
                            // "Bogota" when the OracleTranslateQuery setting is "1", and as
                            // "Bogotá" otherwise.
                            contextValues.Add(key.Substring(2), bTraslate ? ReplaceLettersAccented(value) : value);
                            continue;
                        }

                        //If the action is save then load the xpath values
                        //En caso que la acci[on sea SAVE entonces carga los valores XPATH
                        if (action == Actions.SAVE ||
                            action == Actions.SUBMITDATA ||
                            action == Actions.NEXT ||
                            action == Actions.BACK ||
                            action == Actions.SAVERELATION ||
                            action == Actions.ADDRELATIONWITHDATA ||
                            action == Actions.SUBMITONCHANGE ||
                            action == Actions.REFRESH ||
                            action == Actions.SAVEUSER ||
                            action == Actions.CREATENEWCASE ||
                            action == Actions.SAVEFORMLINKRELATION ||
                            action == Actions.SAVEUSERPREFERENCES ||
                            action == Actions.NEXTWITHOUTVALIDATIONS ||
                            action == Actions.TRYSAVE ||
                            action == Actions.TRYNEXT)
                        {
                            // For write-back actions every remaining key is a control XPath.
                            // pageCache is non-null here because each of these actions except
                            // SAVEUSERPREFERENCES is in ActionsThatNeedPageCache.
                            // SAVEUSERPREFERENCES is in that set too.
                            BasicControl control = null;
                            try
                            {
                                string xpathProperty = key;
                                // For ADDRELATIONWITHDATA the key is made relative to h_xpath, and
                                // the context XPath is emptied for the value objects built from
                                // this point on.
                                if (action == Actions.ADDRELATIONWITHDATA)
                                {
                                    xpathProperty = XPathUtil.ConcatXPath(requestParams["h_xpath"], xpathProperty);
                                    xpathContext = "";
                                }

                                //Obtain the control full xpath
                                if (action == Actions.SAVEUSER || action == Actions.SAVEUSERPREFERENCES)
                                {
                                    // The user-administration actions call the two-argument lookup
                                    // with false; every other action uses the one-argument form.
                                    control = pageCache.GetControlByXPath(xpathProperty, false);
                                }
                                else
                                {
                                    control = pageCache.GetControlByXPath(xpathProperty);
                                }

                                // The metadata form of the XPath serves two purposes. It is the
                                // fallback lookup key, and it is compared against the XPath values
                                // of computed properties.
                                xpathProperty = BACEntityManagerUtil.convertXPathToMetadata(xpathProperty);

                                if (control == null)
                                {
                                    //If not found then try with metadata
                                    control = pageCache.GetControlByXPath(xpathProperty);
                                }

                                // Candidates are the control's computed properties plus its own
                                // xpath property. The first candidate whose XPath value equals the
                                // metadata XPath supplies the data type.
                                List<ControlProperty> controlProperties = control.GetControlProperty(MetadataPropertyType.ComputedProperty);
                                controlProperties.Add(control.GetControlProperty("xpath"));

                                EDataType dataType = EDataType.Text;
                                bool IsComputed = false;

                                foreach (ControlProperty controltem in controlProperties)
                                {
                                    XPathPropertyValue valueComputed = controltem.Value as XPathPropertyValue;

                                    if (valueComputed != null)
                                    {
                                        if ((string)valueComputed == xpathProperty)
                                        {
                                            dataType = valueComputed.DataType;
                                            // A data type of -1 ends the search without marking
                                            // the value as computed. In that case the control's
                                            // own data type is used instead.
                                            if (Convert.ToInt32(dataType) == -1)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                IsComputed = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (!IsComputed)
                                {
                                    dataType = ViewUtil.GetControlDataType(control);
                                }

                                object formattedValue = null;

                                // Null, empty and "[]" values skip formatting. A value object with
                                // a null value is still added to data for that key.
                                if (value != null && value.Length > 0 && value != "[]")
                                {
                                    // The injection check applies only to text values and only
                                    // when PreventStringFilterInjection is enabled. Its
                                    // ArgumentException is not a ControlNotFoundException, so it
                                    // reaches ProcessRequest's catch-all.
                                    if (bPreventStringFilterInjection)
                                    {
                                        if (EDataType.Text.Equals(dataType))
                                        {
                                            if (CHelper.VerifyFilterInjection(value))
                                            {
                                                throw new ArgumentException("Invalid characters found in xpath: " + key);
                                            }
                                        }
                                    }

                                    //Format value to datatype                                    
                                    formattedValue = ViewUtil.FormatFromJson(dataType, value, renderContext, control);                                    
                                }


                                //Set value to remote objects
                                IValueTO valueItem = valueTOFactory.GetValueTO(dataType, xpathContext, key, formattedValue);
                                // The factory receives the original request key and the context
                                // XPath, not the metadata-converted XPath used for the lookup.
                                data.Add(valueItem);
                            }
                            catch (ControlNotFoundException)
                            {
                                //I dont kew why but when onedocument control is submiting an action the format is different,
                                //controls are submiting in the format JSONObject but with dataType (separated), why?			                
                                try
                                {
                                    //is not a native Prirenor control controls
                                    JSONObject simpleControl = new JSONObject(value);
                                    // When no control is found, the value is read as a JSON object
                                    // with separate "dataType" and "value" fields. Any failure
                                    // here, such as text that is not JSON or an unknown type name,
                                    // is swallowed by the empty catch and the key is dropped.
                                    string dataType = Convert.ToString(simpleControl.get("dataType"));
                                    string valueHTML = simpleControl.getString("value");

                                    if (valueHTML != null && valueHTML.Length > 0)
                                    {
                                        string xpathGeneric = "";

                                        // The value's XPath is the context XPath joined with the
                                        // key. After an ADDRELATIONWITHDATA rewrite the context
                                        // XPath is empty.
                                        xpathGeneric = XPathUtil.ConcatXPath(xpathContext, key);

                                        // HTML values are parsed with the current thread's UI
                                        // culture and the request's credential. The control passed
                                        // on is whatever the lookup had reached before it failed.
                                        FormatUtil format = new FormatUtil(Thread.CurrentThread.CurrentUICulture, renderContext.Credential);

                                        // Enum.Parse is called without the ignore-case flag here,
                                        // so the dataType text must match the enum name exactly.
                                        EDataType typeParsed = (EDataType)Enum.Parse(typeof(EDataType), dataType);
                                        object objValue = format.FormatFromHTML(typeParsed, valueHTML, control);

                                        // A plain ValueTO is built here instead of using the
                                        // factory, with only Xpath and Value set.
                                        ValueTO teValue = new ValueTO();
                                        teValue.Xpath = xpathGeneric;
                                        teValue.Value = objValue;

                                        data.Add(teValue);
                                    }
                                }
                                catch (Exception)
                                { }
                            }
                        }
                        else
                        {
                            //Si no se permite el save y no existe el parámetro en el PageCache, se recibe como contexto o push
                            if (action == Actions.LOADSTARTFORM && key != null &&
                                !key.StartsWith("h_") && !key.StartsWith("p_"))
                            {
                                // For LOADSTARTFORM, a key without an h_ or p_ prefix is passed as
                                // a raw string whose XPath is the key itself. Other actions
                                // outside the write-back list ignore such keys.
                                ValueTO valueItem = new ValueTO();
                                valueItem.Xpath = key;
                                valueItem.Value = value;

                                data.Add(valueItem);
                            }
                        }
                    }
                }
            }

            // Default context data
            ResponseContext requestContext = null;

            // Without a page cache the request context stays null and the context type keeps the
            // value chosen above.
            if (pageCache != null)
            {
                requestContext = pageCache.Context;

                //Si se cuenta con contexto de inicio y el contexto está null, lo actualiza con el valor Start
                if (requestContext != null && requestContext.ScopeContext != null &&
                    requestContext.ScopeContext is StartScopeContext)
                {
                    // The page cache's scope only fills in a context type the client did not send.
                    // An explicit non-empty h_contexttype wins.
                    SetContextValue(contextValues, ref contextType, ContextType.START);
                }

                //Si se cuenta con contexto de inicio y el contexto está null, lo actualiza con el valor Entity
                if (requestContext != null && requestContext.ScopeContext != null &&
                    requestContext.ScopeContext is EntityScopeContext)
                {
                    SetContextValue(contextValues, ref contextType, ContextType.ENTITYMANAGEMENT);
                }
            }

            //PostProcess values
            if (contextType != ContextType.ENTITYTEMPLATE)
            {
                // Entity templates skip PostProcessValues entirely, so they get no validations,
                // form descriptions or parameter states.
                this.PostProcessValues(action, renderContext, contextValues, data, pageCache);
            }
            
            // Building execution model
            AbstractRequestInfoBuilder requestInfoBuilder = RequestBuilderFactory.GetRequestInfoBuilder(contextType, action);
            // The builder is chosen by context type and action, then consumes everything gathered
            // above together with the stored credential.
            requestInfoBuilder.Build(contextValues, requestContext, data, _credential);
            RequestInfo requestInfo = requestInfoBuilder.RequestInfo;
            // Attached after Build so the model and its view can reach the HTTP context through
            // the RequestInfo.
            requestInfo.RenderContext = renderContext;

            AbstractModel model = ModelFactory.getModel(contextType, action, requestInfo);

            CultureInfo info = requestInfo.Credential.CurrentUiCulture;
            // The model's locale comes from the credential's UI culture, not from the thread
            // culture used for HTML parsing above.
            model.I18nLocale = info;

            return model;
        }

        private void SetContextValue(Dictionary<string, object> contextValues, ref ContextType contextType, ContextType newContextType)
        {
            // For example, with no h_contexttype and a StartScopeContext, this adds
            // "h_contexttype" = "start" and sets contextType to START. A value such as "process"
            // already present changes neither. Any new type other than START or ENTITYMANAGEMENT
            // is written as "process".
            if (!contextValues.ContainsKey("h_contexttype"))
            {
                string contextBizUType = newContextType == ContextType.START ? "start" :
                                         newContextType == ContextType.ENTITYMANAGEMENT ? "entity" : "process";

                contextValues.Add("h_contexttype", contextBizUType);
                contextType = newContextType;
            }
            else if (string.IsNullOrEmpty(contextValues["h_contexttype"].ToString()))
            {
                string contextBizUType = newContextType == ContextType.START ? "start" :
                                         newContextType == ContextType.ENTITYMANAGEMENT ? "entity" : "process";

                contextValues["h_contexttype"] = contextBizUType;
                contextType = newContextType;
            }
        }

        private void ReleasePageCache(PrireNorRenderContext renderContext, AbstractModel model)
        {
            // The previous page cache is released only after NEXT, INVALIDATEPAGECACHE or TRYNEXT,
            // and only when the response value is a ProcessCaseResponseVO. Every other action
            // leaves it in place for later requests.
            switch (model.Action)
            {
                case Actions.NEXT:
                case Actions.INVALIDATEPAGECACHE:
                case Actions.TRYNEXT:

                    ResponseValueInfo responseValue = model.ResponseInfo as ResponseValueInfo;

                    if (responseValue != null)
                    {
                        if (responseValue.Value is ProcessCaseResponseVO)
                        {
                            //Release the Page Cache previous to case next
                            PageCacheFactory.GetCurrentManager().ReleasePreviousPageCache(renderContext);
                        }
                    }
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Redirecciona el render hacia una página ya que ha ocurrido una excepción que lo amerita
        /// </summary>
        /// <param name="context">Contexto Http</param>
        /// <param name="ex">Excepcion generada</param>
        protected virtual void RerouteRenderException(HttpContext context, Exception ex)
        {
            // Delegates with the exception's own message; the next overload adds the type
            // "reload".
            this.RerouteRenderException(context, ex, ex.Message);
        }

        /// <summary>
        /// Redirecciona el render hacia una página ya que ha ocurrido una excepción que lo amerita
        /// </summary>
        /// <param name="context">Contexto Http</param>
        /// <param name="ex">Excepcion generada</param>
        /// <param name="message">Mensaje a desplegar</param>
        protected virtual void RerouteRenderException(HttpContext context, Exception ex, string message)
        {
            this.RerouteRenderException(context, ex, message, "reload");
        }

        /// <summary>
        /// Redirecciona el render hacia una página ya que ha ocurrido una excepción que lo amerita
        /// </summary>
        /// <param name="context">Contexto Http</param>
        /// <param name="ex">Excepcion generada</param>
        /// <param name="message">Mensaje a desplegar</param>
        /// <param name="type">Tipo de error</param>
        protected virtual void RerouteRenderException(HttpContext context, Exception ex, string message, string type)
        {
            JSONObject result = new JSONObject();
            result.put("type", type);
            // The message goes through ReplaceLessAndGreaterToUnicode, and then each \r\n, lone \r
            // or lone \n becomes one space. For example, "a\r\nb\nc" becomes "a b c", so the JSON
            // message is always a single line.
            result.put("message", Regex.Replace((PrireNor.Defs.UtilServer.ReplaceLessAndGreaterToUnicode(message)), @"\r\n?|\n", " "));
            result.put("errorType", ex.GetType().Name);

            WriteErrorResponseResult(context, ex, result);
        }

        /// <summary>
        /// Forces to redirect to log in page
        /// </summary>
        /// <param name="context">HttpContext</param>
        /// <param name="ex">Odt exception</param>
        protected virtual void RedirectToLogonRenderException(HttpContext context, Exception ex)
        {
            this.RedirectToLogonRenderException(context, ex, ex.Message);
        }

        /// <summary>
        /// Forces to redirect to log in page
        /// </summary>
        /// <param name="context">HttpContext</param>
        /// <param name="ex">Odt exception</param>
        /// <param name="message">Message to display in the error message</param>
        protected virtual void RedirectToLogonRenderException(HttpContext context, Exception ex, string message)
        {
            JSONObject result = new JSONObject();
            result.put("type", "error");
            // The fixed code AUTH_ERROR distinguishes this body from the "reload" and plain error
            // bodies; it carries no errorType field.
            result.put("code", "AUTH_ERROR");
            result.put("message", Regex.Replace((PrireNor.Defs.UtilServer.ReplaceLessAndGreaterToUnicode(message)), @"\r\n?|\n", " "));

            WriteErrorResponseResult(context, ex, result);
        }

        /// <summary>
        /// Writes an error response when the Java patch is not installed
        /// </summary>
        /// <param name="context">Http context</param>
        /// <param name="ex">Exception</param>
        protected virtual void RenderJavaNotSupported(HttpContext context, Exception ex)
        {
            JSONObject result = new JSONObject();
            result.put("type", "error");
            result.put("errorType", ex.GetType().Name);

            WriteErrorResponseResult(context, ex, result);
        }

        /// <summary>
        /// Envía un objeto json al front end detallando la exceptcion
        /// </summary>
        /// <param name="context">Contexto Http</param>
        /// <param name="ex">Excepcion generada</param>
        protected virtual void RenderException(HttpContext context, Exception ex)
        {
            this.RenderException(context, ex, ex.Message);
        }

        /// <summary>
        /// Envía un objeto json al front end detallando la exceptcion
        /// </summary>
        /// <param name="context">Contexto Http</param>
        /// <param name="ex">Excepcion generada</param>
        /// <param name="message">Mensaje</param>
        protected virtual void RenderException(HttpContext context, Exception ex, string message)
        {
            JSONObject result = new JSONObject();
            result.put("type", "error");

            // GetBaseException follows the inner-exception chain to its innermost exception. When
            // that exception is a SqlException, a fixed generic message replaces the real text in
            // the response.
            if (ex.GetBaseException() is SqlException)
            {
                result.put("message", "Internal server error. Please contact your administrator");
            }
            else
            {
                result.put("message", Regex.Replace((PrireNor.Defs.UtilServer.ReplaceLessAndGreaterToUnicode(message)), @"\r\n?|\n", " "));
            }

            result.put("errorType", ex.GetType().Name);

            WriteErrorResponseResult(context, ex, result);
        }

        private static void WriteErrorResponseResult(HttpContext context, Exception ex, JSONObject errorResponse)
        {
            try
            {
                // Clearing first drops any output already buffered, so the body holds only the
                // JSON error.
                context.Response.Clear();
                // Browsers that report the name "IE" get text/plain; every other browser gets
                // application/json.
                if (context.Request.Browser.Browser == "IE")
                {
                    context.Response.ContentType = "text/plain";
                }
                else
                {
                    context.Response.ContentType = "application/json";
                }
                // Expires -1 and the no-cache header keep the error body out of caches.
                context.Response.Expires = -1;
                context.Response.AddHeader("Cache-Control", "no-cache");

                context.Response.Write(errorResponse);
            }
            catch (IOException)
            {
                // An IOException while writing is rethrown as a BaseException wrapping the
                // original error, not the I/O failure.
                throw new BaseException(ex);
            }
        }

        /// <summary>
        /// Renderiza el resultado obtenido para la acción correspondiente
        /// </summary>
        /// <param name="renderContext">Contexto de ejecución del render</param>
        /// <param name="model">modelo de respuesta</param>
        public override void RenderResult(PrireNorRenderContext renderContext, AbstractModel model)
        {
            // Intended for the model that ProcessRequest returns. ProcessRequest returns null when
            // it has already written an error body.
            log.LogParameters("renderResult", renderContext, model);

            // Getting view
            BaseView view = ViewFactory.GetView(renderContext, model);

            //Render view
            view.Render(model);
        }
        
        #region Post Process
        
        /// <summary>
        /// Carga opciones y lo que sea necesario utilizando los datos del entrefaz (contextValues)
        /// </summary>
        /// <param name="action">Action to process</param>
        /// <param name="renderContext">Execution context</param>
        /// <param name="contextValues">Execution parameters</param>
        /// <param name="data">The data values list</param>
        /// <param name="pageCache">The page cache</param>
        protected virtual void PostProcessValues(Actions action, PrireNorRenderContext renderContext, Dictionary<string, object> contextValues, List<IValueTO> data, PageCache pageCache)
        {
            // Adds page-cache data that the request builder needs to contextValues, depending on
            // the action. Branches for actions in ActionsThatNeedPageCache use pageCache directly;
            // the others check it for null.
            log.LogParameters("PostProcessValues", action, renderContext, contextValues, data);

            switch (action)
            {
                case Actions.NEXT:
                case Actions.CREATENEWCASE:
                case Actions.TRYNEXT:
                    {
                        //add server validations to the value list
                        List<RuntimeGridValidation> renderValidations = (List<RuntimeGridValidation>)(pageCache.GetContextValue("ServerValidationList"));
                        // The server validation list stored in the page cache travels with NEXT,
                        // CREATENEWCASE and TRYNEXT.
                        contextValues.Add("ServerValidationList", renderValidations);

                        //Verifica si el render tiene una organización para el caso
                        if (pageCache.OrganizationId.HasValue && pageCache.OrganizationId.Value > 0)
                            renderContext.Credential.idOrganizationForNewCase = pageCache.OrganizationId.Value;
                        break;
                    }
                case Actions.SAVE:
                    {
                        // A plain SAVE carries the validation list only when h_tag is exactly
                        // "performAction".
                        if (contextValues.ContainsKey("h_tag") && contextValues["h_tag"].ToString() == "performAction")
                        {
                            List<RuntimeGridValidation> renderValidations = (List<RuntimeGridValidation>)(pageCache.GetContextValue("ServerValidationList"));
                            contextValues.Add("ServerValidationList", renderValidations);
                        }

                        break;
                    }
                case Actions.SAVERELATION:
                case Actions.SAVEFORMLINKRELATION:
                    {
                        // Add server validations to the value list
                        FormDescription formDescription = pageCache.FormDescription;
                        // The form validation is added only when the page's form description
                        // defines one; the validation list is added in every case.
                        if (formDescription != null && formDescription.FormValidation != null)
                        {
                            contextValues.Add("FormValidationGuid", formDescription.FormValidation);
                        }

                        List<RuntimeGridValidation> renderValidations = (List<RuntimeGridValidation>)(pageCache.GetContextValue("ServerValidationList"));
                        contextValues.Add("ServerValidationList", renderValidations);

                        break;
                    }
                case Actions.REMOVERELATION:
                    {
                        // Add server validations to the value list
                        if (pageCache != null)
                        {
                            // Any failure, such as an unknown render id or no "deleteForm" role,
                            // is swallowed, and FormValidationGuid is simply left out.
                            try
                            {
                                if (contextValues.ContainsKey("h_idrender"))
                                {
                                    //Calculate render
                                    BasicControl render = pageCache.GetControlById(Convert.ToString(contextValues["h_idrender"]));

                                    //Calculate Form
                                    ControlFormDefinition formDefinitions = render.GetFormByRole("deleteForm");
                                    contextValues.Add("FormValidationGuid", formDefinitions.ValidationRule);
                                }
                            }
                            catch
                            {
                                //Do nothing
                            }
                        }
                        break;
                    }
                case Actions.LOADFORM:
                case Actions.LOADFORMOFFLINE:
                case Actions.LOADENTITYFORM:
                case Actions.QUERYFORM:
                case Actions.LOADUSERADMINFORM:
                case Actions.LOADUSERPREFERENCESFORM:
                case Actions.LOADSTARTFORM:
                    {
                        // With h_idrender, the form is the one on that control whose role is named
                        // by h_requestedform. Without it, the page's own form description is used
                        // and the saved parameter states are added.
                        if (pageCache != null)
                        {
                            if (contextValues.ContainsKey("h_idrender"))
                            {
                                //Calculate render
                                BasicControl render = pageCache.GetControlById(Convert.ToString(contextValues["h_idrender"]));

                                // Calculating Form definition
                                ControlFormDefinition formDefinitions = render.GetFormByRole(((string)contextValues["h_requestedform"]));

                                //Add
                                FormDescription formDescription = new FormDescription(formDefinitions.IdForm, formDefinitions.ValidationRule);

                                contextValues.Add("h_requestedDescription", formDescription);
                            }
                            else
                            {
                                FormDescription formDescription = pageCache.FormDescription;
                                if (formDescription != null)
                                {
                                    contextValues.Add("h_requestedDescription", formDescription);
                                }

                                //Add parameters, used in cross controls
                                IReadOnlyList<ParameterState> parametersState = pageCache.ParametersState;
                                foreach (var parameterState in parametersState)
                                {
                                    // For example, ControlGuid "g1" with Name "city" gives
                                    // "p_g1_city". A key already in contextValues is kept and not
                                    // overwritten.
                                    string internalName = "p_" + parameterState.ControlGuid + "_" + parameterState.Name;

                                    if (!contextValues.ContainsKey(internalName))
                                    {
                                        contextValues.Add(internalName, parameterState);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case Actions.SEARCHFORM:
                    {
                        //Calculate render
                        if (!contextValues.ContainsKey("h_renderControl"))
                        {
                            BasicControl render = pageCache.GetControlById(Convert.ToString(contextValues["h_idrender"]));
                            contextValues.Add("h_renderControl", render);
                        }
                        break;
                    }
                case Actions.REFRESH:
                    {
                        // REFRESH is in ActionsThatNeedPageCache, so pageCache is non-null
                        // whenever this branch runs.
                        if (pageCache != null)
                        {
                            if (contextValues.ContainsKey("h_idrender"))
                            {
                                //Calculate render
                                BasicControl render = pageCache.GetControlById(Convert.ToString(contextValues["h_idrender"]));

                                contextValues.Add("h_idrender", render);
                            }
                        }

                        break;
                    }
                // These actions need no page-cache data; they are listed explicitly beside
                // default.
                case Actions.LOADTEMPLATE:
                case Actions.LOADSTARTFORMPARTIAL:
                case Actions.SAVEUSER:
                case Actions.SAVEUSERPREFERENCES:
                case Actions.ADDRELATIONWITHDATA:
                case Actions.SUBMITONCHANGE:
                case Actions.DELETEUSERIMAGE:
                case Actions.CANGENERATELETTER:
                case Actions.SAVEFILE:
                case Actions.DELETEFILE:
                case Actions.ADDFILE:
                case Actions.SUBMITDATA:
                case Actions.EXECUTERULE:
                case Actions.REFRESHGRIDCELL:
                case Actions.EXECUTEINTERFACE:
                case Actions.EXECUTEPIPELINE:
                case Actions.EXECUTESAP:
                case Actions.EXECUTESAPCLOUD:
                case Actions.PROCESSPROPERTYVALUE:
                case Actions.PROCESSPROPERTYVALUETEMPLATE:
                default:
                    break;
            }
        }


        /// <summary>
        /// Remove accented letters
        /// </summary>
        /// <param name="word">Accented word</param>
        /// <returns></returns>
        private string ReplaceLettersAccented(string word)
        {
            // Maps each listed accented Latin letter to its unaccented base, one character for
            // one, so the length never changes. For example, "Ñandú" becomes "Nandu". Letters not
            // listed, such as 'ß' or 'ø', pass through unchanged.
            System.Text.StringBuilder convert = new System.Text.StringBuilder(word);
            convert.Replace('á', 'a').Replace('é', 'e').Replace('í', 'i').Replace('ó', 'o').Replace('ú', 'u').Replace('ý','y');
            convert.Replace('Á', 'A').Replace('É', 'E').Replace('Í', 'I').Replace('Ó', 'O').Replace('Ú', 'U').Replace('Ý', 'Y');

            convert.Replace('à', 'a').Replace('è', 'e').Replace('ì', 'i').Replace('ò', 'o').Replace('ù', 'u');
            convert.Replace('À', 'A').Replace('È', 'E').Replace('Ì', 'I').Replace('Ò', 'O').Replace('Ù', 'U');

            convert.Replace('â', 'a').Replace('ê', 'e').Replace('î', 'i').Replace('ô', 'o').Replace('û', 'u');
            convert.Replace('Â', 'A').Replace('Ê', 'E').Replace('Î', 'I').Replace('Ô', 'O').Replace('Û', 'U');

            convert.Replace('ä', 'a').Replace('ë', 'e').Replace('ï', 'i').Replace('ö', 'o').Replace('ü', 'u').Replace('ÿ','y');
            convert.Replace('Ä', 'A').Replace('Ë', 'E').Replace('Ï', 'I').Replace('Ö', 'O').Replace('Ü', 'U');

            convert.Replace('ã', 'a').Replace('õ', 'o');
            convert.Replace('Ã', 'A').Replace('Õ', 'O');

            convert.Replace('ñ', 'n');
            convert.Replace('Ñ', 'N');

            convert.Replace('ç', 'c');
            convert.Replace('Ç', 'C');

            convert.Replace('å', 'a');
            convert.Replace('Å', 'A');

            return convert.ToString();
        }
        #endregion

        private void WriteExceptionInEventLog(Actions action, Exception ex)
        {
            if (ex != null)
            {
                // Only the direct inner exception is tested. A CLoggedException or
                // UserNotFoundException nested deeper still gets logged.
                if (ex.InnerException is CLoggedException || ex.InnerException is UserNotFoundException)
                {
                    return;
                }
            }

            // The event log entry is the action name, a blank line, and the text that
            // UtilServer.ExtractException builds from the exception.
            string message = "Error processing render action: " + action.ToString() + "\r\n\r\n";
            message += UtilServer.ExtractException(ex);

            // The diagnostic event is raised before the event-log write.
            Prirenor.Diagnostics.Collector.DiagnosticEvent.DiagnoseException(ex);
            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(message);
        }

        private static void RecreatePageCacheWhenIsNeeded(PrireNorRenderContext renderContext, Actions action)
        {
            // Rebuilding happens only with the DataCacheAsAlternateStorage storage type; other
            // storage types never rebuild here.
            if (PageCacheFactory.GetStorageType().Equals(PageCacheFactory.EPageCacheStorageType.DataCacheAsAlternateStorage))
            {
                IPageCacheManager pageCacheManager = PageCacheFactory.GetCurrentManager();

                PageCache pageCache = pageCacheManager.GetPreviousPageCache(renderContext);

                if (MustRecreatePageCache(renderContext, action, pageCache))
                {
                    try
                    {
                        pageCacheManager.RecreatePageCache(renderContext);
                    }
                    catch (Exception ex)
                    {
                        // Any rebuild failure is reported as an expired session, with the
                        // underlying message appended.
                        throw new SessionExpiredException("Case Session has already expired: " + ex.Message);
                    }
                }
            }
        }

        private static bool MustRecreatePageCache(PrireNorRenderContext renderContext, Actions action, PageCache pageCache)
        {
            // An existing page cache is never rebuilt.
            if (pageCache == null)
            {
                // The form-loading actions and SEARCHFORM rebuild only when the request names a
                // page cache id. The other form-loading actions also rebuild when the
                // use-same-page-cache flag is "true". For example, LOADFORM with no id and the
                // flag set to "false" gives false. A flag value that is not a boolean makes
                // bool.Parse throw.
                if (action == Actions.LOADFORM || action == Actions.LOADFORMOFFLINE
                    || action == Actions.LOADENTITYFORM || action == Actions.LOADTEMPLATE
                    || action == Actions.QUERYFORM || action == Actions.LOADUSERADMINFORM
                    || action == Actions.LOADUSERPREFERENCESFORM || action == Actions.LOADSTARTFORM
                    || action == Actions.SEARCHFORM)
                {
                    if (renderContext.RequestParams.Get(Definitions.PAGECACHE_PAGECACHEID) != null)
                    {
                        // Recreate previous pagecache
                        return true;
                    }
                    else if (action != Actions.SEARCHFORM && renderContext.RequestParams.Get(Definitions.PAGECACHE_USESAMEPAGECACHE) != null
                          && bool.Parse(renderContext.RequestParams.Get(Definitions.PAGECACHE_USESAMEPAGECACHE)))
                    {
                        return true;
                    }
                }
                else
                {
                    // Every other action with no page cache, such as SAVE or NEXT, asks for a
                    // rebuild.
                    return true;
                }
            }

            return false;
        }
    }
}
