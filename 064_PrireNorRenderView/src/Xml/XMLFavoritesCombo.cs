using PrireNor.Render.Controls;
namespace PrireNor.Render.View.Xml
{
	/// <summary>
	/// This class is the one in charge to render an XML FavoritesCombo.
	/// </summary>
	public class XMLFavoritesCombo : XMLComboBox
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="control">Control to render</param>
		public XMLFavoritesCombo(FavoritesCombo control) : base(control)
		{
		}
		/// <summary>
		/// Renders the control as an XML element
		/// </summary>
		/// <param name="context">Render context</param>
		public override void Render(RenderContext context)
		{
			XMLRenderContext xmlContext = (XMLRenderContext) context;
			// Only the element name differs from the base; the content comes from RenderCombo.
			xmlContext.StartElement("FavoritesCombo");
			RenderCombo(context);
			xmlContext.EndElement();
		}
	}
}
