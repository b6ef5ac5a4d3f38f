using Prirenor.DA.Defs;
using PrireNor.Render.Controls;
namespace PrireNor.Render.View.Xml
{
	/// <summary>
	/// This class represents an XMLDate
	/// </summary>
	public class XMLDate : XMLInput
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="control">Control to render</param>
		public XMLDate(Date control) : base(control)
		{
		}
		/// <summary>
		/// Renders the control as an XML element
		/// </summary>
		/// <param name="context">Render context</param>
		public override void Render(RenderContext context)
		{
			XMLRenderContext xmlContext = (XMLRenderContext) context;
			Date control = (Date) Control;
			// XMLDateTime replaces this method only to change the element name; the attribute
			// order is the same.
			xmlContext.StartElement("Date");
			RenderAttributes(context);
			xmlContext.WriteAttribute("DateFormat", control.DateFormat);
			RenderActions(xmlContext);
			RenderBehaviours(xmlContext);
			RenderValidations(xmlContext);
			xmlContext.EndElement();
		}
		/// <summary>
		/// This method returns value formatted like in the Control DateTime
		/// </summary>
		/// <param name="valueToFormat">Value to format</param>
		/// <returns>value formatted</returns>
		public override string FormatValue(object valueToFormat)
		{
			// XMLInput uses this for Value, MinValue and MaxValue. XMLDateTime inherits it, so
			// date-time values are formatted as EDataType.DateTime too.
			return XMLUtil.FormatToXML(valueToFormat, EDataType.DateTime);
		}
	}
}
