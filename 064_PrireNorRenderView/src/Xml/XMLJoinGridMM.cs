using PrireNor.Render.Controls;
using System.Xml;
namespace PrireNor.Render.View.Xml
{
	/// <summary>
	/// This class represents an XMLJoinGridMM
	/// </summary>
	public class XMLJoinGridMM : XMLJoinGrid
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="control">Control to render</param>
		public XMLJoinGridMM(JoinGrid control) : base(control)
		{
		}
		/// <summary>
		/// Renders the control as an XML element
		/// </summary>
		/// <param name="context">Render context</param>
		public override void Render(RenderContext context)
		{
			XMLRenderContext xmlContext = (XMLRenderContext) context;
			xmlContext.StartElement("GridMM");
			// The base render writes its content inside the GridMM element.
			base.Render(context);
			xmlContext.EndElement();
		}
		/// <summary>
		/// This method renders the render attributes.
		/// </summary>
		/// <param name="context">Render context</param>
		public override void RenderAttributes(RenderContext context)
		{
			// RelationDisplayName and XPath come from the base.
			base.RenderAttributes(context);
			XMLRenderContext xmlContext = (XMLRenderContext) context;
			JoinGridMM control = (JoinGridMM) Control;
			// RenderId carries the control Id as text.
			xmlContext.WriteAttribute("RenderId", System.Convert.ToString(control.Id));
			xmlContext.WriteAttribute("XPath", System.Convert.ToString(control.Xpath));
		}
	}
}
