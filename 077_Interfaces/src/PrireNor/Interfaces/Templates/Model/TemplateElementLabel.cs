/*
 * Label element holding display text; its element type is always Label.
 */
namespace Prirenor.Interfaces.Templates.Model
{
	public class TemplateElementLabel : TemplateElement
	{
		public string DisplayName { get; set; }

		public TemplateElementLabel(string displayName) : base(EElementType.Label)
		{
			DisplayName = displayName;
		}
	}
}
