/*
 * Runs a batch of render actions posted as a JSON array in h_actions and answers with a JSON array
 * of tagged results. Each action gets its own fake HttpContext, a controller from
 * ControllerFactory matching its action, and request parameters copied from its JSON properties.
 * Its captured output becomes a success or error entry. The batch stops at the first action that
 * fails or reports validations. ProcessRequest wraps all of this in an operation cache and logs
 * any exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.BL;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.Extensions;
using PrireNor.Render.JQuery.Controllers;
using PrireNor.UI.WFBiz;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.View;
using PrireNor.Web.Services.Rest.ExceptionManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireNor.Authentication.Service;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.AshxRedirection.MultiAction
{
	public class MultiActionAshxHandler : CSite, IHttpHandler, IRequiresSessionState
	{
		#region Public Methods

		/// <summary>
		/// Sets up the page only for a valid session; otherwise it renders an authentication error.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// we need to validate here the session because some methods from base
			// page call other methods so the session validation fails dues a session end
			// of the processor`s session
			if (AuthenticationService.ValidateSession(CurrentHttpContext))
			{
				this.m_bIgnoreReferer = true;

				base.OnInit(e);
			}
			else
			{
				this.RenderAuthenticationError(Context);
			}
		}

		/// <summary>
		/// Exceptions are logged with the URL and posted form and are not rethrown, so the caller
		/// gets whatever was written before the failure.
		/// </summary>
		public override void ProcessRequest(HttpContext context)
		{
			// Register cache operation to reuse cached objects
			try
			{
                PrireNor.Cache.CCacheManager.RegisterOperationCache();
			    this.InternalProcessRequest(context);

                return;
			}
			catch (Exception ex)
			{
				string errorMessage = "MULTIACTION SERVICE:\r\n" + context.Request.Url + "\r\n";
				errorMessage += "With Content Form " + context.Request.Form + "\r\n";
				errorMessage += UtilServer.ExtractException(ex);
				DiagnosticEvent.DiagnoseException(ex);
				ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(errorMessage);
			}
			finally
			{
				// Unregisters on both the normal return and the exception path.
				CCacheManager.UnregisterOperationCache();
			}

			return;
		}

		/// <summary>
		/// The ProcessRequest override never calls the base, so the page's own init does not run;
		/// the session check and base.OnInit are repeated here by hand.
		/// </summary>
		internal void InternalProcessRequest(HttpContext context)
		{
			if (!AuthenticationService.ValidateSession(CurrentHttpContext))
			{
				this.RenderAuthenticationError(context);
				return;
			}
			
			this.m_bIgnoreReferer = true;

			base.OnInit(System.EventArgs.Empty);

			context.Response.ContentType = "application/json";
			
			CBLClassGenerator.GetAssembly();

			// A missing h_action makes Equals throw, which ProcessRequest then logs. "LOADTASK1"
			// returns with only the JSON content type set.
			string action = (string)this.Request["h_action"];
			if (action.Equals("LOADTASK1"))
			{
				return;
			}

			Actions actionEnum = (Actions)Enum.Parse(typeof(Actions), action, true);

			switch (actionEnum)
			{
				case Actions.MULTIACTION:
					{
						var sbResult = new List<MultiActionResult>();

						using (var sReader = new StringReader(context.Request["h_actions"]))
						using (var jReader = new JsonTextReader(sReader))
						{
							// Dates stay strings and floats stay decimals, so a value such as 1.10
							// reaches the controller as "1.10", not "1.1".
							jReader.DateParseHandling = DateParseHandling.None;
							jReader.FloatParseHandling = FloatParseHandling.Decimal;

							foreach (JToken singleAction in JToken.ReadFrom(jReader))
							{
								// A separate context per action lets its output be captured alone
								// through fakeContext.Response.Output.
								var fakeContext = ViewUtil.CreateFakeHttpContext(context);

								// The tag is JSON-encoded because MultiActionSuccessResult puts it
								// inside quotes by plain concatenation; an element without h_tag
								// throws.
								var tag = singleAction["h_tag"].ToString().EncodeJson();
							
								bool actionHasValidations;
								var actionResult = this.ProcessSingleAction(singleAction, fakeContext, out actionHasValidations);


								if (actionResult)
								{
									MultiActionResult result = new MultiActionSuccessResult(fakeContext.Response.Output.ToString(), tag);										
									sbResult.Add(result);
								}
								else
								{
									MultiActionResult error = new MultiActionErrorResult(fakeContext.Response.Output.ToString(), tag);
									sbResult.Add(error);
								}

								// We need to stop executing multiaction stack if any 
								// validation is found in the current action
								if (!actionResult || actionHasValidations)
									break;
							}
						}

						// Write result into response
						base.Response.Clear();
						base.Response.Expires = -1;
						base.Response.AddHeader("Cache-Control", "no-cache");

						// The array is built by hand, with a comma after each entry and the last
						// comma removed. Two results give "[{..},{..}]", and none give "[]".
						StringBuilder multiActionResult = new StringBuilder("[");
						foreach (var r in sbResult)
						{
							multiActionResult.Append(r.toJSON());
							multiActionResult.Append(",");
						}

						if (sbResult.Count > 0)
						{
							multiActionResult.Remove(multiActionResult.Length - 1, 1);
						}
						multiActionResult.Append("]");
						context.Response.Write(multiActionResult.ToString());

						break;
					}

				default:
					{
						throw new ApplicationException("The MultiActionHandler only supports MultiAction");
					}
			}
		}

		/// <summary>
		/// Returns false when the controller produces no model, which makes the caller record an
		/// error entry. Otherwise it renders the model and returns true, setting
		/// bContainsValidations when the model has validations.
		/// </summary>
		public bool ProcessSingleAction(JToken token, HttpContext context, out bool bContainsValidations)
		{
			JObject json = (JObject)token;
			var currentActionName = json["h_action"]?.ToString();
			
			bContainsValidations = false;

			// If it doesn't have h_action property sets the default: Save
			if (String.IsNullOrEmpty(currentActionName))
			{
				currentActionName = "save";
			}

			// Get action type
			Actions currentActionType = (Actions)Enum.Parse(typeof(Actions), currentActionName, true);

			// Get Controller instance from default controller's factory using the current user information

			BaseController currentController = ControllerFactory.GetController(oUser.Credential, currentActionType);
		
			// Create the render context
			var renderContext = new PrireNorRenderContext(context, oUser.Credential);

			// Set the context request parameters to process the simple action
			NameValueCollection requestParams = new NameValueCollection();

			// Every property becomes a string parameter, so nested objects and arrays arrive as
			// their JSON text.
			foreach (var item in json)
			{
				requestParams.Add(item.Key, item.Value.ToString());
			}

			renderContext.RequestParams = requestParams;

			// Process the logic
			AbstractModel actionResult = currentController.ProcessRequest(renderContext);

			if (actionResult == null)
			{
				return false;
			}

			// Render the result to the context response object			
			currentController.RenderResult(renderContext, actionResult);

			if (actionResult.HasValidations())
				bContainsValidations = true;

			return true;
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

	/// <summary>
	/// Base entry holding the tag in id; its own toJSON yields an empty string.
	/// </summary>
	public class MultiActionResult {

		public string id = "";

		public MultiActionResult(string id) {
			this.id = id;
		}

		public virtual string toJSON()
		{
			return "";
		}
	}

	public class MultiActionSuccessResult : MultiActionResult {

		public string result = "";

		public MultiActionSuccessResult(string result, string id) : base(id)
		{
			this.result = result;
		}

		public override string toJSON()
		{
			// result is inserted raw, so the captured output must already be valid JSON.
			return "{\"tag\": \"" + this.id + "\", \"result\": " + result + "}";
		}

	}

	public class MultiActionErrorResult : MultiActionResult
	{
		public string error = "";

		public MultiActionErrorResult(string error, string id) : base(id)
		{
			this.error = error;
			this.id = id;
		}

		/// <summary>
		/// Output that parses as a JSON object is nested as is. Anything else, such as plain text
		/// or a JSON array, is stored as a string value.
		/// </summary>
		public override string toJSON()
		{
			var jsonResult = new JObject();
			jsonResult.Add("tag", this.id);

			try
			{
				jsonResult.Add("error", JObject.Parse(this.error));
			}
			catch
			{
				jsonResult.Add("error", this.error);
			}
			return jsonResult.ToString();
		}
	}
}
