using PrireNor.Render.Controls;
namespace PrireNor.Render.View.Xml
{
	/// <summary>
	/// This class represents an XMLForm
	/// </summary>
	public class XMLForm : XMLContainer
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="control">Control to render</param>
		public XMLForm(FormControl control) : base(control)
		{
		}
	}
}
