/*
 * Renders a file through the controller that ControllerFactory returns for RenderFile. It first
 * sets the thread culture from the caller's currency culture. The request parameters given to the
 * controller join the query string and the form. It can run as a page, through OnInit and
 * Page_Load, or be called directly through ProcessRenderFileRequest.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Threading;
using System.Web;
using PrireNor.BL;
using PrireNor.Defs;
using PrireNor.UI.WFBiz;
using PrireNor.Render.JQuery.Controllers;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.View;
using PrireNor.Authentication.Service;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.AshxRedirection.RenderFile
{
	public class RenderFileAspxHandler : CSite
	{
		#region Public Methods

		protected override void OnInit(System.EventArgs e)
		{
			// Skips the referer check before base page init.
			this.m_bIgnoreReferer = true;			

			base.OnInit(e);
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			ProcessRenderFileRequest(Context);
		}


		public void ProcessRenderFileRequest(HttpContext context)
		{
			// Credential and culture come from the authentication service, but the controller and
			// render context below use oUser.Credential.
			ICredential credential = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentCredential(context);
			
			CultureInfo currencyCulture = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrencyCulture(credential, context);

			// The culture and UI culture are set on the thread before any controller runs, so every
			// formatted value in the file follows them.
			Thread.CurrentThread.CurrentCulture = currencyCulture;
			Thread.CurrentThread.CurrentUICulture = currencyCulture;
			
			CBLClassGenerator.GetAssembly();

			// Get the controller which knows about RenderFile action
			BaseController controller = ControllerFactory.GetRenderFileController(oUser.Credential);

			// Create the render context
			PrireNorRenderContext renderContext = new PrireNorRenderContext(context, oUser.Credential);

			// Query string entries come first, then form entries. A key in both gets both values,
			// so id=1 and id=2 read back as "1,2".
			NameValueCollection requestParams = new NameValueCollection(context.Request.QueryString);
			requestParams.Add(context.Request.Form);
			renderContext.RequestParams = requestParams;

			// Process the logic
			AbstractModel actionResult = controller.ProcessRequest(renderContext);

			// With no model, nothing is rendered and the response stays as the controller left it.
			if (actionResult == null)
			{
				return;
			}

			controller.RenderResult(renderContext, actionResult);
		}

		#endregion
	}
}
