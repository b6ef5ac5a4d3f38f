/*
 * Pairs a label element with an XPath field element.
 */
namespace Prirenor.Interfaces.Templates.Model
{
	public class TemplateRepeater
	{
		public TemplateElementLabel Label { get; set; }
		public TemplateElementXpath Field { get; set; }
	}
}
