using PrireNor.Render.Controls;
namespace PrireNor.Render.View.Xml
{
	/// <summary>
	/// This class represents an XMLDateTime
	/// </summary>
	public class XMLDateTime : XMLDate
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="control">Control to render</param>
		public XMLDateTime(PrireNor.Render.Controls.DateTime control) : base(control)
		{
		}
		/// <summary>
		/// Renders the control as an XML element
		/// </summary>
		/// <param name="context">Render context</param>
		public override void Render(RenderContext context)
		{
			XMLRenderContext xmlContext = (XMLRenderContext) context;
			PrireNor.Render.Controls.DateTime control = (PrireNor.Render.Controls.DateTime) Control;
			// Base Render is not called, so no Date element is written inside this one.
			xmlContext.StartElement("DateTime");
			RenderAttributes(context);
			// FormatValue is inherited from XMLDate.
			xmlContext.WriteAttribute("DateFormat", control.DateFormat);
			RenderActions(xmlContext);
			RenderBehaviours(xmlContext);
			RenderValidations(xmlContext);
			xmlContext.EndElement();
		}
	}
}
