namespace PrireNor.UI.WFBiz.ContentManager
{
	/// <summary>
	/// Base of the simple content manager input controls (CHTMLSimpleText): the control's id, label,
	/// value and whether it is editable; each control renders itself into the page.
	/// </summary>
	public abstract class CHTMLSimpleLabelControl
	{
		public string IdControl { get; set; }

		public string Label { get; set; }

		public object Value { get; set; }

		public bool Editable { get; set; }

		public abstract void Render(PrireNor.UI.Util.CHTML context);
	}
}
