/*
 * Writes an ExtendedText control as one ExtendedText element: the inherited attributes, then its
 * own attributes converted to strings, then its actions, behaviours and validations. Size and
 * MaxLength are written whatever their value.
 */
using System.Xml;
using PrireNor.Render.Controls;
namespace PrireNor.Render.View.Xml
{
	public class XMLExtendedText : XMLControl
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="control">Control to render</param>
		public XMLExtendedText(Text control) : base(control)
		{
		}
		/// <summary>
		/// Renders the control as an XML element
		/// </summary>
		/// <param name="context">Render context</param>
		public override void Render(RenderContext context)
		{
			XMLRenderContext xmlContext = (XMLRenderContext) context;
			// The constructor accepts any Text, but rendering requires an ExtendedText, which is
			// what the factory passes.
			ExtendedText control = (ExtendedText) Control;
			xmlContext.StartElement("ExtendedText");
			// The inherited attributes are written first, before the control's own attributes.
			RenderAttributes(context);
			xmlContext.WriteAttribute("Retype", System.Convert.ToString(control.Retype));
			xmlContext.WriteAttribute("Size", System.Convert.ToString(control.Size));
			xmlContext.WriteAttribute("Value", System.Convert.ToString(control.Value));
			xmlContext.WriteAttribute("MaxLength", System.Convert.ToString(control.MaxLength));
			xmlContext.WriteAttribute("RegExp", control.RegExp);
			xmlContext.WriteAttribute("ColSize", System.Convert.ToString(control.ColSize));
			// Actions, behaviours and validations are written after all the attributes.
			RenderActions(xmlContext);
			RenderBehaviours(xmlContext);
			RenderValidations(xmlContext);
			xmlContext.EndElement();
		}
	}
}
