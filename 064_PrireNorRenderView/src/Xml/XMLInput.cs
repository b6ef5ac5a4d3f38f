using PrireNor.Render.Controls;
using System.Xml;
namespace PrireNor.Render.View.Xml
{
	/// <summary>
	/// This class represents an XMLInput
	/// </summary>
	public abstract class XMLInput : XMLControl
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="control">Control to render</param>
		public XMLInput(InputControl control) : base(control)
		{
		}
		/// <summary>
		/// This method renders the render attributes.
		/// </summary>
		/// <param name="context">Render context</param>
		public override void RenderAttributes(RenderContext context)
		{
			XMLRenderContext xmlContext = (XMLRenderContext) context;
			InputControl control = (InputControl) Control;
			// The base attributes come first; the input-specific ones follow.
			base.RenderAttributes(context);
			xmlContext.WriteAttribute("Retype", System.Convert.ToString(control.Retype));
			// Zero or negative sizes omit the attribute.
			if (control.Size > 0)
			{
				xmlContext.WriteAttribute("Size", System.Convert.ToString(control.Size));
			}
			// Limits are written only for editable controls whose limit metadata is non-blank. The
			// value written is the resolved limit, formatted by the subclass.
			if (control.Editable)
			{
				if (control.MaxValueMetaData != null && control.MaxValueMetaData.Trim().Length > 0)
				{
					xmlContext.WriteAttribute("MaxValue", FormatValue(((InputControl) control).MaxValue));
				}
				if (control.MinValueMetaData != null && control.MinValueMetaData.Trim().Length > 0)
				{
					xmlContext.WriteAttribute("MinValue", FormatValue(((InputControl) control).MinValue));
				}
			}
			// Zero or negative lengths omit the attribute.
			if (control.MaxLength > 0)
			{
				xmlContext.WriteAttribute("MaxLength", System.Convert.ToString(control.MaxLength));
			}
			// Value is always written, formatted by the subclass.
			xmlContext.WriteAttribute("Value", FormatValue(control.Value));
		}
		/// <summary>
		/// This method returns value formatted.
		/// </summary>
		/// <param name="valueToFormat">Value to format</param>
		/// <returns>Value formatted</returns>
		public abstract string FormatValue(object valueToFormat);
	}
}
