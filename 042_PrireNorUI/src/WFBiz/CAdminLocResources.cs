/*
 * Backs the localization admin page whose only action is a restart button. OnInit wires the Load
 * and Click handlers. Load does nothing, and a click tells the globally registered
 * IResourceCatalog service to release its cached resources.
 */
namespace PrireNor.UI.WFBiz
{
	using System;
    using System.Data.SqlClient;
    using Prirenor.DataServices;
    using System.Web.UI;

    using PrireNor.Defs.AppDomains.Interfaces;
    using PrireNor.UI.WFBase;
	using PrireNor.Resources;

	using PrireNor.UI.Util;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    /// <summary>
	/// Clase que me sirve de soporte para presentar la información a lo relacionado 
	/// con los administradores de recursos culturales (Metadata, Local Resources y Entity).
	///	</summary>
	public class CAdminLocResources : CSite
	{
		#region Form Controls declaration

		protected PrireNor.UI.WFBase.CLabel CLabel3;
		protected PrireNor.UI.WFBase.CButton BtnRestartRes;
		protected PrireNor.UI.WFBase.CLabel CLabel1;
		protected System.Web.UI.HtmlControls.HtmlForm frmAdminLocRes;		
       
		#endregion Form Controls declaration

		#region Constructors

		public CAdminLocResources()
		{
		}
		#endregion Constructors

		#region Codigo generado por el Diseñador de Web Forms de ASP.NET
		/// <summary>
		///    Método necesario para admitir el Diseñador. No se puede modificar
		///    el contenido del método con el editor de código.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: esta llamada es requerida por el Diseñador de Web Forms de ASP.NET.
			//
			this.InitializeComponent();
			// InitializeComponent runs first, so both handlers are attached before base.OnInit and
			// the later Load and postback Click stages.
			base.OnInit(e);

		}
		
		/// <summary>
		///		Método necesario para admitir el Diseñador. No se puede modificar
		///		el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
            this.BtnRestartRes.Click += new System.EventHandler(this.BtnRestartRes_Click);
		}
		#endregion

		#region Methods, Event Handlers
		/// <summary>
		/// Does no work on load; all behavior of the page is in the button handler.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
		}		
		
		
		/// <summary>
		/// Elimina todos los elementos de caché
		/// </summary>
		private void BtnRestartRes_Click(object sender, EventArgs e)
		{
            // Release all resources from cache in a way to avoid class loading locks
            ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.ReleaseResources();
		}

		#endregion Methods, Event Handlers

	}// Fin Class CAdminLocResources
}
