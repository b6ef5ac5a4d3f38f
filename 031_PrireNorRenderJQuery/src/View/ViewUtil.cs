using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Prirenor.DA.Defs;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.WFES;
using Microsoft.Win32;
using System.Web;
using System.IO;
using System.Text;
using Prirenor.Injection;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Authentication.Service;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.View
{
	/// <summary>
	/// Helper util for view pages
	/// </summary>
	public class ViewUtil
	{
		private static RenderTrace _log = new RenderTrace(typeof(ViewUtil));

		public static EDataType GetControlDataType(BasicControl control)
		{
			_log.LogParameters("getControlDataType", control);
			EDataType dataType = EDataType.None;
			int? intDataType = null;

			// A missing property yields EDataType.None; a value that is not numeric makes
			// Convert.ToInt32 throw.
			Object dataTypeObject = control.GetPropertyValue("dataType");
			if (dataTypeObject != null)
			{
				intDataType = Convert.ToInt32(dataTypeObject);
			}

			if (intDataType != null)
			{
				dataType = (EDataType)intDataType;
			}
			_log.LogReturnValue("GetControlDataType", dataType);
			return dataType;
		}

		public static Object FormatFromJson(EDataType dataType, String stringValue, PrireNorRenderContext renderContext, BasicControl control)
		{
			_log.LogParameters("formatFromJSon", dataType, stringValue);

			FormatUtil formatUtil = new FormatUtil(Thread.CurrentThread.CurrentUICulture, renderContext.Credential);
			Object fvalue = formatUtil.FormatFromHTML(dataType, stringValue, control);

			_log.LogReturnValue("", fvalue);
			return fvalue;
		}

		public static String GetContentType(String sFileName)
		{
			_log.LogParameters("GetContentType", sFileName);
			String contentType = "application/unknown";
			// The extension keeps its dot and is lowercased, e.g. "Report.PDF" gives ".pdf", which
			// is the registry key looked up.
			String fileExtension = Path.GetExtension(sFileName).ToLower();

			RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(fileExtension);
			// Falls back to "application/unknown" when the registry has no key, or no "Content
			// Type" value, for the extension.
			if (regKey != null && regKey.GetValue("Content Type") != null)
				contentType = regKey.GetValue("Content Type").ToString();
			_log.LogReturnValue("GetContentType", sFileName);
			return contentType;
		}
		
		internal static SearchFormMetadata BuildSearchParameters(PrireNorRenderContext context, string xpathContext, PageCache previousPageCache, SearchForm searchForm, RenderControl renderControl)
		{
			var extraFields = new List<string>();
			// Only result columns with a non-empty xpath are requested as extra fields.
			foreach (BasicControl searchControl in searchForm.Results)
			{
				var xPathProperty = searchControl.GetPropertyValue("xpath") as XPathPropertyValue;
				if (xPathProperty != null && !string.IsNullOrEmpty(xPathProperty.XPath))
				{
					extraFields.Add(xPathProperty.XPath);
				}
			}

			var filter = (string)renderControl.GetPropertyValue("filter");
			string asyncFilterXPathContext = null;

			// The async filter context is looked up only for a filtered control rendered without
			// an xpath context; it stays null if the page cache does not know the control named by
			// h_idrender.
			if (filter != null && string.IsNullOrEmpty(xpathContext))
			{
			    var controlID = context.RequestParams["h_idrender"];
                if (previousPageCache.HasControlById(controlID))
                {
                    asyncFilterXPathContext = previousPageCache.GetControlById(controlID).AsyncXpathContainer;
                }
			}

			// With no current work item, both the process id and the work item id are passed as
			// null.
			var currentWorkItem = previousPageCache.Context.ScopeContext.Workitem;
			var searchFormMetadata = new SearchFormMetadata(
				renderControl.XmlDefinition.SearchForms.Entity,
				extraFields,
				filter,
				asyncFilterXPathContext,
				currentWorkItem?.Process.Id,
				currentWorkItem?.Id);

			return searchFormMetadata;
		}
		
		//IIS 7 fix. HttpContext.Items should be present with the expected values, 
		//but since its thread specific we need to create a new HttpContext so we can use it later in another thread
		public static HttpContext CreateFakeHttpContext(HttpContext context)
		{
    			// The response writes to an in-memory writer, so anything written through the new
    			// context is discarded.
    			var response = new HttpResponse(new StringWriter(new StringBuilder()));
			return new HttpContext(context.Request, response)
			{				
			    //IIS 7 fix. 
                Items =
			    {
			        {"AspSession", context.Items["AspSession"]},
			        {"AspSessionIDManagerInitializeRequestCalled", context.Items["AspSessionIDManagerInitializeRequestCalled"]}
			    },
				ApplicationInstance = context.ApplicationInstance
			};
		}

        public static void ThrowSessionExpiredException()
        {
			// The message follows the UI culture of the current credential; this method never
			// returns normally.
			var culture = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential().CurrentUiCulture;
			var text = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("SessionExpiredException", culture,
				"Idle timer expired, please reload the page.");

			throw new SessionExpiredException(text);
        }
        #region RequestUtil

        //Context calculation for rollback scope
        /// <summary>
        /// Check if should rollback the scoped entites to its original state
        /// </summary>
        /// <param name="requestInfo"></param>
        /// <returns></returns>
        public static bool AppliesScopeRollback(RequestInfo requestInfo)
        {
            // Rebuilding the page cache never rolls back, even for a task form load.
            if (isPageCacheReconstruction(requestInfo))
            {
                return false;
            }
            
            // Rollback needs both checks: a LOADFORM action, and a task opened in case scope with
            // all task ids and no requested form.
            if (IsCaseLoadForm(requestInfo) && IsTaskForm(requestInfo))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if a request is to reload a form from the very start
        /// (This is when a form is loaded from a task, and not from the inside of the processes)
        /// </summary>
        /// <param name="requestInfo"></param>
        /// <returns></returns>
        public static bool IsCaseLoadForm(RequestInfo requestInfo)
        {
            return ((requestInfo.Action == Actions.LOADFORM)
                && String.IsNullOrEmpty(requestInfo.XPathContext));  
        }

        /// <summary>
        /// Checks if the request is a reload to reconstruct the pageCache
        /// </summary>
        /// <param name="requestInfo"></param>
        /// <returns></returns>
        public static bool isPageCacheReconstruction(RequestInfo requestInfo)
        {
            // The key is compared in lower case, so context values must be keyed in lower case to
            // match.
            return requestInfo.RequestContext.ContextValues.ContainsKey(Definitions.PAGECACHE_REUSEID.ToLower());
        }


        //Determines if a request is a task form (from the inbox) by inspecting the Requests params
        private static bool IsTaskForm(RequestInfo RequestInfo)
        {
            var isCaseLoad = false;
            var isTask = false;

            // All three ids must be present; keys are lowercased, so "h_idTask" is looked up as
            // "h_idtask".
            if (RequestInfo.RequestContext.ContextValues.ContainsKey("h_idcase".ToLower())
                && RequestInfo.RequestContext.ContextValues.ContainsKey("h_idworkitem".ToLower())
                && RequestInfo.RequestContext.ContextValues.ContainsKey("h_idTask".ToLower()))
            {
                isTask = true;
            }

            if (String.IsNullOrEmpty(RequestInfo.XPathContext)
                && RequestInfo.RequestContext.CurrentScopeContext is CaseScopeContext
                && isTask
                && !RequestInfo.RequestContext.ContextValues.ContainsKey("h_requestedform".ToLower()))
            {
                isCaseLoad = true;
            }
            return isCaseLoad;
        }
        #endregion
    }
}
