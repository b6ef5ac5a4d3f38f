/*
 * Web controls that treat their configured text as a resource key and replace it with the
 * looked-up text in Render, just before the base control writes its markup. The label, hyperlink,
 * link button, checkbox, radio button, anchor and button column HTML-encode the looked-up text;
 * the buttons and the input buttons do not. CButton, CButtonLogin and CWPHtmlInputButton also add
 * the class "WPButtonI BAMnColor" and wrap their markup between begin and end code from the render
 * layer's CHTML. CHtmlImage instead rewrites its image paths to include a culture folder.
 */
using System.Web;


namespace PrireNor.UI.WFBase
{
	/// <summary>
	///	CLabel Implementation
	/// </summary>
	public class CLabel : System.Web.UI.WebControls.Label
	{
	    protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			// The label keeps its original text when the encoded lookup is null or empty, so the
			// key itself is shown when the lookup gives nothing.
			string sText = HttpUtility.HtmlEncode(CResourceManager.RM.GetString(this.Text));
			if (sText != null && sText.Length>0 ) 
				this.Text = sText;

			base.Render (writer);
		}

	}

	/// <summary>
	///	CHyperlink Implementation
	/// </summary>
	public class CHyperlink : System.Web.UI.WebControls.HyperLink
	{
	    protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			// Unlike CLabel, the text is replaced even when the lookup gives nothing.
			this.Text = HttpUtility.HtmlEncode(CResourceManager.RM.GetString(this.Text));

			base.Render (writer);
		}
	}
	
	/// <summary>
	///	CLinkButton Implementation
	/// </summary>
	public class CLinkButton : System.Web.UI.WebControls.LinkButton
	{
	    protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			this.Text = HttpUtility.HtmlEncode(CResourceManager.RM.GetString(this.Text));

			base.Render (writer);
		}
	}
	
	/// <summary>
	///	CCheckbox Implementation
	/// </summary>
	public class CCheckbox: System.Web.UI.WebControls.CheckBox
	{
	    protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			this.Text = HttpUtility.HtmlEncode(CResourceManager.RM.GetString(this.Text));

			base.Render (writer);
		}
	}
	
	/// <summary>
	///	CRadioButton Implementation
	/// </summary>
	public class CRadioButton: System.Web.UI.WebControls.RadioButton
	{
	    protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			this.Text = HttpUtility.HtmlEncode(CResourceManager.RM.GetString(this.Text));

			base.Render (writer);
		}
	}

	/// <summary>
	///	CButton Implementation
	/// </summary>
	public class CButton: System.Web.UI.WebControls.Button
	{
		protected bool floatLeft;

		public CButton()
			: base() {}

		public CButton(bool floatLeft)
			: base() 
		{
			this.floatLeft = floatLeft;
		}

		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			// The text is replaced only when the lookup gives a non-empty string, and it is not
			// HTML-encoded here.
			if( CResourceManager.RM.GetString(this.Text)!=null && CResourceManager.RM.GetString(this.Text).Length>0 )
				this.Text = CResourceManager.RM.GetString(this.Text);
			
			// AddAttribute applies to the next tag opened, which is the button's own tag written
			// by base.Render, not to the wrapper code written directly around it.
			writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Class,"WPButtonI BAMnColor");
			
			// The floatLeft value from the constructor is passed as the first argument; the second
			// argument is always false.
			writer.Write(PrireNor.Render.Util.CHTML.WPButtonBeginCode(this.floatLeft, false));
			base.Render (writer);
			writer.Write(PrireNor.Render.Util.CHTML.WPButtonEndCode());
		}
	}
	
	/// <summary>
	///	CButtonLogin Implementation
	/// </summary>
	public class CButtonLogin: System.Web.UI.WebControls.Button
	{
		protected bool floatLeft;

		public CButtonLogin()
			: base() {}

		public CButtonLogin(bool floatLeft)
			: base() 
		{
			this.floatLeft = floatLeft;
		}

		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			if( CResourceManager.RM.GetString(this.Text)!=null && CResourceManager.RM.GetString(this.Text).Length>0 )
				this.Text = CResourceManager.RM.GetString(this.Text);
			
			writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Class,"WPButtonI BAMnColor");
			
			// Works the same way as CButton but uses the login variants of the wrapper code.
			writer.Write(PrireNor.Render.Util.CHTML.WPButtonBeginCodeLogin(this.floatLeft, false));
			base.Render (writer);
			writer.Write(PrireNor.Render.Util.CHTML.WPButtonEndCodeLogin());
		}
	}
	
	
	/// <summary>
	///	HTMLInputButton Implementation
	/// </summary>
	public class CWPHtmlInputButton: System.Web.UI.HtmlControls.HtmlInputButton
	{
	    protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			// The value is replaced unconditionally and is not HTML-encoded.
			this.Value = CResourceManager.RM.GetString(this.Value);
			
			// add own class
			Attributes.Add("class", "WPButtonI BAMnColor");
			writer.Write(PrireNor.Render.Util.CHTML.WPButtonBeginCode(false, false));
			
			base.Render (writer);
			
			writer.Write(PrireNor.Render.Util.CHTML.WPButtonEndCode());
		}
	
	}
	
	/// <summary>
	///	HTMLInputButton Implementation
	/// </summary>
	public class CHtmlInputButton: System.Web.UI.HtmlControls.HtmlInputButton
	{
	    protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			this.Value = CResourceManager.RM.GetString(this.Value);

			base.Render (writer);
		}
	}
	
	/// <summary>
	///	HtmlAnchor Implementation
	/// </summary>
	public class CHtmlAnchor: System.Web.UI.HtmlControls.HtmlAnchor
	{
	    protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			this.InnerHtml = HttpUtility.HtmlEncode(CResourceManager.RM.GetString(this.InnerHtml));
			// HRef is looked up as a resource key too, and both values are HTML-encoded before
			// rendering.
			this.HRef = HttpUtility.HtmlEncode(CResourceManager.RM.GetString(this.HRef));

			base.Render (writer);
		}
	}

	/// <summary>
	///	HtmlImage Implementation
	/// </summary>
	public class CHtmlImage: System.Web.UI.HtmlControls.HtmlImage
	{
		
		private string sCulture;

		/// <summary>
		/// Constructor
		/// </summary>
		public CHtmlImage() { }
		
		
		/// <summary>
		/// Image rollover
		/// </summary>
		private string sRollover;
		public string RolloverSrc 
		{
			set { sRollover = value; }
		}

		/// <summary>
		/// Renders the control
		/// </summary>
		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
			
			// For example, es-CO maps to its parent es; a neutral culture such as en, whose parent
			// is the invariant culture, keeps en; the invariant culture gives an empty name.
			sCulture = MapCulture(System.Threading.Thread.CurrentThread.CurrentUICulture);

			if (sRollover != null)
			{
				// Set only when RolloverSrc was assigned: the rollover path is rewritten the same
				// way as Src and passed with the control ID to MM_swapImage on mouseover, and
				// mouseout calls MM_swapImgRestore.
				this.Attributes["onmouseover"] = "MM_swapImage('"+this.ID+"', '', '"+
					sRollover.Replace("img", "img/img" + (sCulture == string.Empty ? "" : "_" +sCulture)) +"', 1)";
				this.Attributes["onmouseout"] = "MM_swapImgRestore()";
			}

			// Every "img" in the path is replaced. With culture es, "../img/logo.gif" becomes
			// "../img/img_es/logo.gif"; with an empty culture it becomes "../img/img/logo.gif".
			this.Src = this.Src.Replace("img", "img/img" + (sCulture == string.Empty ? "" : "_" +sCulture));
			base.Render (writer);
		}

		/// <summary>
		/// Maps the UI culture to the name of its parent culture,
		/// or to its own name when the parent is the invariant culture.
		///</summary>
		private static string MapCulture(System.Globalization.CultureInfo c)
		{
			return (c.Parent.Name == string.Empty ? c : c.Parent).Name;
		}
	}
	
    public class CButtonColumn: System.Web.UI.WebControls.ButtonColumn
	{
		private string sLocText;

		public override string Text
		{
			get 
			{
				// The getter returns the encoded lookup of the stored key, while the setter also
				// hands the raw key to the base column.
				return 	HttpUtility.HtmlEncode(CResourceManager.RM.GetString(sLocText));
			}

			set 
			{
				this.sLocText = value;
				base.Text = value;
			}
		}
    }
}
