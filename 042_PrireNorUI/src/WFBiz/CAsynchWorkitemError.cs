/*
 * Error page for asynchronous work items that exposes a single localized message. GetErrorMessage
 * looks up the "AsynchWorkitemError_Message" resource, and being virtual, a derived page can
 * return other text.
 */
namespace PrireNor.UI.WFBiz
{
    using System;
    using PrireNor.UI.WFBase;

	public class CAsynchWorkitemError : CSite
	{

		#region Constructors

		/// <summary>
		/// Overrides OnInit method
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
		}

		#endregion 

		#region Methods

		public virtual string GetErrorMessage()
		{
			return CResourceManager.RM.GetString("AsynchWorkitemError_Message");
		}
		#endregion

	}
}
