/*
 * Writes a single-line text input for a content field through CHTML.W, choosing between an
 * editable form and a read-only one according to Editable. The read-only form adds readonly and
 * disabled and removes the border. Both forms HTML-attribute-encode the value and share the id,
 * name, CSS classes and the displayName, preset and re attributes built from IdControl and Label.
 */
using System;
using System.Web;

namespace PrireNor.UI.WFBiz.ContentManager
{
	/// <summary>
	/// This class defines the normal text input control
	/// </summary>
	public class CHTMLSimpleText : CHTMLSimpleLabelControl
	{
		public override void Render(PrireNor.UI.Util.CHTML context)
		{
			if(Editable)
			{
				this.RenderEditable(context);
			}
			else
			{
				this.RenderReadOnly(context);
			}
		}

		private void RenderEditable(PrireNor.UI.Util.CHTML context)
		{
			// Convert.ToString turns a null Value into an empty string, so the value attribute is
			// then empty.
			context.W("<input type=text " + 
				"id=" + this.IdControl + 
				" name=" + this.IdControl +
				" CLASS=\"mask BgInput\" " +
				"value='" + HttpUtility.HtmlAttributeEncode(Convert.ToString(this.Value)) + "' " +
				"size=30 " +
				"displayName=\"" + this.Label + "\" " +
				"preset=\"texto\" " +
				"re=" + this.Label + " " +
				"helpText=\"\"/>");
		}

		/// <summary>
		/// Being disabled, the input is not submitted with the form, so this field posts no value
		/// back.
		/// </summary>
		private void RenderReadOnly(PrireNor.UI.Util.CHTML context)
		{
			string complement = "";
			string valor;
			if (Value!=null)
				valor = Convert.ToString(this.Value);
			else
				valor = "";
			complement = "<input type=text " + 
				"id=" + this.IdControl + 
				" name=" + this.IdControl +
				" CLASS=\"mask BgInput\" " +
				"value='" + HttpUtility.HtmlAttributeEncode(valor) + "' " +
				"size=30 " +
				"displayName=\"" + this.Label + "\" " +
				"preset=\"texto\" " +
				"readonly=\"readonly\" " + 
				"disabled=\"disabled\" " +
				"style=\"border:0px\" " +
				"re=" + this.Label + " " +
				"helpText=\"\"/>";
			context.W(complement);
		}
	}
}
