/*
 * Serves letter requests for a case work item. It reads h_action, finds the calling render control
 * in the previous page's cache, and takes the case and work item ids from that cache's case scope
 * context. EDITLETTER writes the letter content, as a download when the control is not editable.
 * GENERATELETTERSTATUS writes JSON telling whether the letter can be generated. Both build a
 * CLetter from the same inputs, including an XPath joined from h_xpathContext and h_xpath.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Prirenor.UtilCommon.JSON;
using JSON = Prirenor.UtilCommon.JSON;
using PrireNor.BL;
using PrireNor.Defs;
using PrireNor.Render.JQuery;
using PrireNor.Render.JQuery.Controllers;
using PrireNor.UI.WFBiz;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.View;
using PrireNor.Util;

namespace PrireNor.Web.Services.AshxRedirection.Letter
{
	public class LetterAshxHandler : CSite, IHttpHandler, IRequiresSessionState 
	{
		#region Public Methods

		public void ProcessRequest(HttpContext context)
		{
			// Get the type of action to do
			var action = context.Request["h_action"];

			// An empty or absent h_action becomes "save". The parse below is case-insensitive and
			// throws for names that are not Actions members, and any action other than the two
			// letter ones ends in the default branch's exception.
			if (string.IsNullOrEmpty(action))
			{
				action = "save";
			}

			// Get action type
			var actionType = (Actions)Enum.Parse(typeof(Actions), action, true);

			// Create the render context
			var renderContext = new PrireNorRenderContext(context);

			// The control and scope context come from the cache of the page that sent the request,
			// so h_idRender must name a control stored there.
			var cache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(renderContext);
			switch (actionType)
			{
				case Actions.EDITLETTER:
					{
						var cacheId = context.Request["h_idRender"].ToString();
						var renderControl = cache.GetControlById(cacheId);
						var editable = true;
						// A control with no editable property counts as editable, while a missing
						// generateAlways converts to false.
						var isEditable = renderControl.GetPropertyValue("editable");

						if (isEditable != null)
						{
							editable = Convert.ToBoolean(isEditable);
						}

						var generateAlways = Convert.ToBoolean(renderControl.GetPropertyValue("generateAlways"));
						// The cast requires the cached page to run under a case scope context.
						var caseContext = (CaseScopeContext)cache.Context.ScopeContext;
						var idCase = caseContext.IdCase.Value;
						long idWorkitem = (int)caseContext.IdWorkItem.Value;

						var xpathContext = "";

						if (context.Request["h_xpathContext"] != null)
						{
							xpathContext = Convert.ToString(context.Request["h_xpathContext"]);
						}

						var controlXpath = Convert.ToString(context.Request["h_xpath"]);
						var xpath = PrireNor.PAL.XPath.XPathUtil.ConcatXPath(xpathContext, controlXpath);

						RenderResponse(context.Response, editable, idCase, idWorkitem, generateAlways, xpath);

						break;
					}

				case Actions.GENERATELETTERSTATUS :
					{
						var cacheId = context.Request["h_idRender"].ToString();
						var renderControl = cache.GetControlById(cacheId);
						var editable = true;
						var isEditable = renderControl.GetPropertyValue("editable");

						if (isEditable != null)
						{
							editable = Convert.ToBoolean(isEditable);
						}

						var generateAlways = Convert.ToBoolean(renderControl.GetPropertyValue("generateAlways"));
						var caseContext = (CaseScopeContext)cache.Context.ScopeContext;
						var idCase = caseContext.IdCase.Value;
						long idWorkitem = (int)caseContext.IdWorkItem.Value;

						var xpathContext = "";

						if (context.Request["h_xpathContext"] != null)
						{
							xpathContext = Convert.ToString(context.Request["h_xpathContext"]);
						}

						var controlXpath = Convert.ToString(context.Request["h_xpath"]);
						var xpath = PrireNor.PAL.XPath.XPathUtil.ConcatXPath(xpathContext, controlXpath);

						// Takes the same inputs as EDITLETTER but writes only the can-generate
						// flag, never the content.
						RenderReadOnlyResponse(context.Response, idCase, idWorkitem, generateAlways, xpath);

						break;
					}

				default:
					throw new ApplicationException("Invalid Letter Action");
			}

		}

		private void RenderResponse(HttpResponse response, bool editable, int idCase, long idWorkitem, bool generateAlways, string xpath)
		{
			var letter = new CLetter(idCase, idWorkitem, generateAlways, xpath);
			var content = letter.GetLetterContent(editable);

			//--to avoid possible thread conflicts with docx4j and word cross DLLs process
			System.Threading.Thread.Sleep(100);

			response.Clear();
			response.ClearHeaders();
			response.Write(content);

			//Supporting file download
			if (!editable)
			{
				// The name is URL-path encoded before use, so "Letter 1.docx" becomes
				// "Letter%201.docx", and its extension picks the content type.
				var filename = HttpUtility.UrlPathEncode(letter.FileName);

				response.ContentType = PrireNor.Util.CFileHelper.GetContentType(filename);

				// .htm and .html results keep their content type but get no attachment header, so
				// they open inline; any other extension is sent as an attachment.
				if (filename.EndsWith(".htm") || filename.EndsWith(".html"))
				{
					return;
				}

				response.AddHeader("Content-Disposition", "attachment; filename=" + filename);
			}
		}

		private void RenderReadOnlyResponse(HttpResponse response, int idCase, long idWorkitem, bool generateAlways, string xpath)
		{
			var letter = new CLetter(idCase, idWorkitem, generateAlways, xpath);
			var resultado = letter.CanGenerateLetter();

			//--to avoid possible thread conflicts with docx4j and word cross DLLs process
			System.Threading.Thread.Sleep(100);

			response.Clear();
			response.ClearHeaders();
			// GetCanGenerateResponse runs after ClearHeaders, so the JSON content type and
			// no-cache headers it sets are kept; it sets them on the page's Context rather than
			// the response argument.
			response.Write(this.GetCanGenerateResponse(resultado));
		}

		private string GetCanGenerateResponse(bool canGenerate)
		{
			Context.Response.ContentType = "application/json";
			Context.Response.Expires = -1;
			Context.Response.AppendHeader("Cache-Control", "no-cache");
            var jsonResult = new JSONObject();
			// The flag is stored as the string "True" or "False", not as a boolean.
			jsonResult.put("canGenerate", canGenerate.ToString(CultureInfo.InvariantCulture));
			return jsonResult.ToString();
		}

		#endregion

		#region Properties

		public bool IsReusable
		{
			get
			{
				return false;
			}
		}

		#endregion
	}
}
