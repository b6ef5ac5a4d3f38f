using PrireNor.Render.Controls;
namespace PrireNor.Render.View.Xml
{
	/// <summary>
	/// This class represents an XMLGroup
	/// </summary>
	public class XMLGroup : XMLContainer
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="control">Control to render</param>
		public XMLGroup(Container control) : base(control)
		{
		}
	}
}
