using PrireNor.Render.Controls;
using System.Xml;
namespace PrireNor.Render.View.Xml
{
	/// <summary>
	/// This class represents an XMLHidden
	/// </summary>
	public class XMLHidden : XMLControl
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="control">Control to render</param>
		public XMLHidden(Hidden control) : base(control)
		{
		}
		/// <summary>
		/// Renders the control as an XML element
		/// </summary>
		/// <param name="context">Render context</param>
		public override void Render(RenderContext context)
		{
			XMLRenderContext xmlContext = (XMLRenderContext) context;
			Hidden control = (Hidden) Control;
			xmlContext.StartElement("Hidden");
			RenderAttributes(context);
			// Null is skipped because ValidateEmbeddedXML calls ToString on the value.
			if (control.Value != null)
			{
				// The unescaped value is stored back on the control, so later reads of
				// control.Value see it.
				control.Value = ValidateEmbeddedXML(control.Value);
			}
			// Convert.ToString turns a null value into an empty string.
			xmlContext.WriteAttribute("Value", System.Convert.ToString(control.Value));
			RenderActions(xmlContext);
			RenderBehaviours(xmlContext);
			RenderValidations(xmlContext);
			xmlContext.EndElement();
		}
		/// <summary>
		/// Validate if exist an Embedded Xml
		/// </summary>
		/// <param name="oValue">Value to check</param>
		/// <returns>The value with the embedded Xml unescaped</returns>
		private object ValidateEmbeddedXML(object oValue)
		{
			var result = oValue;
			// Unescapes only when both "&lt;" and "&gt;" occur, so "&lt;b&gt;" becomes "<b>" but
			// "a &lt; b" is unchanged. "&quot;" is replaced only inside this branch.
			if (result.ToString().Contains("&lt;") && result.ToString().Contains("&gt;"))
			{
				result = result.ToString().Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"");
			}
			return result;
		}
	}
}
