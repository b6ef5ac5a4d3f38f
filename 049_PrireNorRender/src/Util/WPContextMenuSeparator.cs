/*
 * Context-menu item with no display text that renders a horizontal rule inside menuItem link and
 * MenuDisplayName span markup.
 */
using System.Text;
namespace PrireNor.Render.Util
{
	/// <summary> 
    /// Clase para manejo de contextmenu
	/// </summary>
    public class WPContextMenuSeparator : WPContextMenuItem
	{
		#region Constructors
		/// <summary>
        /// Clase para manejo de contextmenu
		/// </summary>
        public WPContextMenuSeparator() : base(string.Empty) { }
		#endregion
		#region Methods
		/// <summary>
        /// Pasa a html el contextmenu
		/// </summary>
		/// <returns></returns>
		public override string GetHTML()
		{
            StringBuilder sbBuilder = new StringBuilder();
			// The link points to javascript: void(0), so clicking the separator does nothing.
			sbBuilder.Append("<a class=\"menuItem\" href=\"javascript: void(0)\"");

			sbBuilder.Append(">");

			sbBuilder.Append("<span class=\"MenuDisplayName\">");

            sbBuilder.Append("<hr/>");

			sbBuilder.Append("</span>");

			sbBuilder.Append("</a>");
			
			sbBuilder.Append("\n");
			
			return sbBuilder.ToString();
		}
		#endregion
	}
}
