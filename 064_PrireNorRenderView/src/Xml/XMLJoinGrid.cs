using PrireNor.Render.Controls;
using System.Xml;
using PrireNor.Render.Model;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager;
namespace PrireNor.Render.View.Xml
{
	/// <summary>
	/// This class represents an XMLJoinGrid
	/// </summary>
	public class XMLJoinGrid : XMLControl
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="control">Control to render</param>
		public XMLJoinGrid(JoinGrid control) : base(control)
		{
		}
		/// <summary>
		/// This method renders the render attributes.
		/// </summary>
		/// <param name="context">Render context</param>
		public override void RenderAttributes(RenderContext context)
		{
			XMLRenderContext xmlContext = (XMLRenderContext) context;
			JoinGrid control = (JoinGrid) Control;
			// A null display name is written as an empty string.
			xmlContext.WriteAttribute("RelationDisplayName", System.Convert.ToString(control.RelationDisplayName));
			// Subclasses call this first and then add their own attributes.
			xmlContext.WriteAttribute("XPath", control.Xpath);
		}
	}
}
