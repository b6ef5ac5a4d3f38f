/*
 * Shows a waiting message for a case's running asynchronous task, or sends the browser back to the
 * case detail page when no task is known. ShowCurrentAsynchTask resolves the task's display name
 * through the resource catalog and writes it after WAITING_STRING. Otherwise it redirects to
 * sListaDetallePage with the case id. Page_Load is wired in OnInit but does nothing, so all
 * visible work happens when ShowCurrentAsynchTask is called.
 */
#region Imports

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.UI.Util;
using PrireNor.UI.WFBase;
using PrireNor.Defs;
using System.Resources;
#endregion

namespace PrireNor.UI.WFBiz
{
    public class CWaiting : CSite
    {
        #region Controls

        protected System.Web.UI.WebControls.Label lblRadnumber;
        protected System.Web.UI.WebControls.Label lblProcess;

        #endregion
		
		#region protected variables
		
		/// <summary>
		/// Target of the redirect used when there is no asynchronous execution to report.
		/// </summary>
		protected string sListaDetallePage = "Detalle.aspx";
		
		protected PrireNor.Defs.CAsynchExecutionDTO asynchExecution;
        protected int	idCase;
        protected long	idAsynchWorkitem;

        /// <summary>
        /// Text written before the task name; with its default empty value, the output is the task
        /// name alone.
        /// </summary>
        public string WAITING_STRING="";
		#endregion

        #region Event Handlers

        public void ShowCurrentAsynchTask()
        {
            if (this.asynchExecution != null)
            {
                string taskDisplayName = this.asynchExecution.TaskDisplayName;
                var resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service;
                // The catalog is asked for the task's "tskDisplayName" metadata, with the DTO's
                // own TaskDisplayName passed as the fallback value.
                taskDisplayName = resourceCatalog.GetStringMetadata(PrireNor.Defs.eMetadataType.TASK, "tskDisplayName", this.asynchExecution.IdTask, taskDisplayName);
                string waitingNoshow = WAITING_STRING + taskDisplayName;
                Response.Write(waitingNoshow);
            }
            else
            {
                // For example, idCase 42 redirects to "Detalle.aspx?idCase=42".
                // Response.Redirect(string) ends the current response.
                Response.Redirect(this.sListaDetallePage + "?idCase=" + this.idCase);
            }
        }
        /// <summary>
        /// Event handler for the On Init
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            this.InitializeComponent();
            // Load is attached to Page_Load before the base OnInit runs.
            base.OnInit(e);
        }

        #region Web Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
