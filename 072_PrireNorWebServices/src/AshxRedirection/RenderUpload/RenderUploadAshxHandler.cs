using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using PrireNor.BL;
using PrireNor.Defs;
using PrireNor.Render.JQuery.Controllers;
using PrireNor.UI.WFBiz;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.View;
using PrireNor.Web.Services.Rest.ExceptionManagement;
using PrireNor.Authentication.Service;

namespace PrireNor.Web.Services.AshxRedirection.RenderUpload
{
	/// <summary>
	/// Handles the file and user-image upload actions; any other h_action is rejected.
	/// </summary>
	public class RenderUploadAshxHandler : CSite, IHttpHandler, IRequiresSessionState
    {
        #region Public Methods

		protected override void OnInit(System.EventArgs e)
		{
			if (AuthenticationService.ValidateSession(CurrentHttpContext))
			{
				this.m_bIgnoreReferer = true;

				base.OnInit(e);
			}
			else
			{
				this.RenderAuthenticationError(Context);
				return;
			}
		}

        public override void ProcessRequest(HttpContext context)
        {
			// we need to validate here the session because some methods from base
			// page call other methods so the session validation fails dues a session end
			// of the processor`s session
			if (!AuthenticationService.ValidateSession(CurrentHttpContext))
			{
				this.RenderAuthenticationError(context);
				return;
			}

			this.m_bIgnoreReferer = true;

			// OnInit is run by hand because ProcessRequest is overridden and the page lifecycle
			// does not call it.
			base.OnInit(System.EventArgs.Empty);

			context.Response.ContentType = "application/json";
			
			CBLClassGenerator.GetAssembly();

            // Get the type of action to do
            string action = (string)this.Request["h_action"];

			//Check if are supported actions.
			if(!action.Equals("ADDFILE", StringComparison.OrdinalIgnoreCase)
				&& !action.Equals("savefile", StringComparison.OrdinalIgnoreCase)
				&& !action.Equals("SAVEUSERIMAGE", StringComparison.OrdinalIgnoreCase))
			{
				throw new ServiceArgumentException("Action is not Supported");
			}

            if (action.Equals("LOADTASK1"))
            {
                return;
            }

            Actions actionEnum = (Actions)Enum.Parse(typeof(Actions), action, true);

            // Get the controller which process that kind of request
            BaseController controller = ControllerFactory.GetController(oUser.Credential, actionEnum);

            // Create the render context
            PrireNorRenderContext renderContext = new PrireNorRenderContext(context, oUser.Credential);            

            // Process the logic
			AbstractModel actionResult = controller.ProcessRequest(renderContext);

			// A null model means nothing is rendered and the response body stays empty.
			if (actionResult != null)
			{
				//Render result.
				controller.RenderResult(renderContext, actionResult);
			}
        }

        #endregion

        #region Properties

        /// <summary>
        /// False, because each request gets a new instance.
        /// </summary>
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
