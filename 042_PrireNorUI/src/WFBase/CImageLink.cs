/*
 * An ImageButton whose alternate text and tooltip are stored as resource keys and looked up each
 * time they are read, and which redirects to Url after its click is handled.
 */
using System;

namespace PrireNor.UI.WFBase
{
    public class CImageLink: System.Web.UI.WebControls.ImageButton
    {
		private string sAltText;
		private string sUrl;
		private string sToolTip;

		public override string AlternateText
		{
			get 
			{
				return 	CResourceManager.RM.GetString(this.sAltText);
			}

			// The raw key is also passed to the base control, while the getter returns the
			// looked-up text.
			set 
			{
				this.sAltText = value;
				base.AlternateText = value;
			}
		}


		public override string ToolTip
		{
			get 
			{
				return 	CResourceManager.RM.GetString(this.sToolTip);
			}

			set 
			{
				this.sToolTip = value;
				base.ToolTip = value;
			}
		}

		public string Url
		{
			get 
			{
				return 	this.sUrl;
			}

			set 
			{
				this.sUrl = value;
			}
		}


		/// <param name="e"></param>
		protected override void OnClick(System.Web.UI.ImageClickEventArgs e)
		{
			base.OnClick (e);
			// An empty Url or "#" skips the redirect, so the button then only raises its click.
			if (!string.IsNullOrEmpty(this.Url) && !this.Url.Equals("#"))
				this.Page.Response.Redirect(this.sUrl);
		}
	}
}
