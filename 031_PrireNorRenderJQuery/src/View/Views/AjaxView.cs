/*
 * Writes the value of an AJAX response straight into the HTTP response as JSON-style text. Render
 * turns ResponseValueInfo.Value into a JSON value with FormatUtil, using the current UI culture
 * and the request's credential. When the value came from a control property, that property's
 * parameters marked SaveState are added to or updated in the previous page cache under the
 * h_idrender key. The cache is then handed back through RefreshPageCache. Before writing, the
 * result is quoted or lowercased as needed and stripped of raw newlines and tabs.
 */
using System;
using System.Threading;

using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Model.Response;

using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Model;
using PrireNor.Defs.Extensions;

namespace PrireNor.Render.JQuery.View.Views
{
	/// <summary>
	/// Summary description for Ajax.
	/// </summary>
	internal class AjaxView: BaseView
	{
		private static RenderTrace _log = new RenderTrace(typeof(AjaxView));

		public AjaxView(PrireNorRenderContext context): base(context)
		{

		}

		/// <summary>
		/// Renders a valid message to the client
		/// </summary>
		/// <param name="model"></param>
		public override void Render (AbstractModel model)
		{
			_log.LogParameters("Render");

			ResponseValueInfo responseInfo = (ResponseValueInfo)model.ResponseInfo;
			PrireNor.Authentication.CCredential credential = null;

            // Stays an empty string when Value is null, so the string branch below sends two
            // double quotes as the body.
            object results = "";

			//Use globalization user settings
			var context = Context;
			context.Model = model;
			if (context.Model != null) { credential = context.Model.RequestInfo.Credential; }
			FormatUtil formatUtil = new FormatUtil(Thread.CurrentThread.CurrentUICulture, credential);

            // Empty when the request has no h_idrender value; the same key scopes every parameter
            // lookup and insert in the page cache.
            string h_idrender = string.Empty;
            if (model.RequestInfo.RequestContext.ContextValues.ContainsKey("h_idrender"))
            {
                h_idrender = model.RequestInfo.RequestContext.ContextValues["h_idrender"].ToString();
            }
			
			// Further information can be found in:
			// http://www.service-architecture.com/articles/json/json_vs_xml.html
			
			//Transform value
			if (responseInfo.Value != null)
			{
                string guidColumn = string.Empty;

                if (model.RequestInfo.RequestContext.ContextValues.ContainsKey("h_guidcolumn"))
                {
                    guidColumn = model.RequestInfo.RequestContext.ContextValues["h_guidcolumn"].ToString();
                }

                // Depth starts at 0; the parent is null when the response has no control property,
                // and guidColumn is empty when the request did not send one.
                results = formatUtil.GetJSONValue(responseInfo.ControlProperty?.Parent, responseInfo.Value, 0, guidColumn);

				// If the control was colap, we need to validate if any parameter is necesary to be save in the page cache and
				// save the value of the property in the page cache.
				if (responseInfo.ControlProperty != null)
				{
					var pageCache = PageCacheFactory.GetCurrentManager().GetPreviousPageCache(context);

					foreach (var itemParam in responseInfo.ControlProperty.ParameterValues.Values)
					{
						var currentParam = itemParam.ParameterDefinition;

						if (currentParam.SaveState)
						{
							ParameterState paramTemp = pageCache.GetParameter(currentParam.Name, h_idrender);

							// Agregar el parametro.
							if (paramTemp == null)
							{
								// A null value neither creates a state entry nor, in the branch
								// below, overwrites an existing one, so a value stored by an
								// earlier request survives.
								if (itemParam.Value != null)
								{
									pageCache.AddParametersState(new ParameterState(currentParam.Name, itemParam.Value, h_idrender));
								}
							}
							else
							{
								// Actualizar el parametro
								if (itemParam.Value != null)
								{
									paramTemp.Value = itemParam.Value;
								}
							}
						}
					}

					// Written back once after the loop, so both new and updated parameter states
					// go back to the page cache manager together.
					PageCacheFactory.GetCurrentManager().RefreshPageCache(context, pageCache);
				}
			}
			
			// Output the value
			try
			{
				Response.Clear();	
				Response.ContentType = "text/html";		
				// Expires -1 together with no-cache keeps the browser from reusing an earlier AJAX
				// answer.
				Response.Expires = -1;
				Response.AddHeader("Cache-Control", "no-cache");

                if (results is string)
                {
                    // Strings are JSON-encoded and wrapped in quotes, so a value ab is sent as
                    // "ab".
                    results = '\"' + results.ToString().EncodeJson() + '\"';
                }

                if (results is bool)
                {
                    // Booleans become lowercase JSON literals, because ToString would give True or
                    // False.
                    results = Convert.ToBoolean(results) ? "true" : "false";
                }

                Response.Write(this.RemoveNewLineCharacter(results.ToString()));
			}
			catch (System.IO.IOException ex)
			{
				throw new ExceptionManagement.BaseException(ex);
			}
		}

        private string RemoveNewLineCharacter(string jsonString)
        {
            // CRLF is replaced first so it turns into a single escaped \n instead of leaving a
            // stray carriage return; a lone \r is kept, and each tab becomes four spaces.
            jsonString = System.Text.RegularExpressions.Regex.Replace(jsonString, @"\r\n", "\\n");
            jsonString = System.Text.RegularExpressions.Regex.Replace(jsonString, @"\n", "\\n");
            jsonString = System.Text.RegularExpressions.Regex.Replace(jsonString, @"\t", "    ");
            return jsonString;
        }
	}
}
