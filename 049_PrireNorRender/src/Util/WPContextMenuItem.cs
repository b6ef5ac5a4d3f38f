/*
 * Renders one context-menu entry as an anchor with a javascript:void(0) href, an icon span and a
 * display-name span. The onclick attribute and the image are written only when javascriptCode or
 * imagePath is non-empty, while the icon span is always present. GetHTML reads the Length of both
 * fields, so the shorter constructors fill omitted ones with empty strings. GetHTML is virtual, so
 * a subclass can supply different markup.
 */
using System.Text;

namespace PrireNor.Render.Util {
	/// <summary>
	/// Summary description for WPContextMenuItem.
	/// </summary>
	public class WPContextMenuItem {
		
		public string displayName;
		public string imagePath;
		public string javascriptCode;

		public WPContextMenuItem(string displayName){
			this.displayName = displayName;
			
			this.imagePath = string.Empty;
			this.javascriptCode = string.Empty;
		}		

		public WPContextMenuItem(string displayName, string imagePath){
			this.displayName = displayName;
			this.imagePath = imagePath;

			this.javascriptCode = string.Empty;
		}

		public WPContextMenuItem(string displayName, string imagePath, string javascriptCode){
			this.displayName = displayName;
			this.imagePath = imagePath;
			this.javascriptCode = javascriptCode;
		}

		public virtual string GetHTML(){
			StringBuilder returnValue = new StringBuilder();					
            
			returnValue.Append("<a class=\"menuItem\" href=\"javascript: void(0)\"");			

            if (javascriptCode.Length > 0)
            {
				returnValue.AppendFormat(" onclick=\"{0}\"",javascriptCode);
            }		
            
            returnValue.Append(">");		
            
            returnValue.Append("<span class=\"menuIcon\">");    
            
            if (imagePath.Length > 0)
            {
                returnValue.AppendFormat("<img src=\"{0}\">", imagePath);
            }

            returnValue.Append("</span>");    
            
            returnValue.Append("<span class=\"MenuDisplayName\">");    
            
            // The display name is written as given, without HTML encoding.
            returnValue.Append(displayName);
            
            returnValue.Append("</span>");
            
            returnValue.Append("</a>");
            
            returnValue.Append("\n");				

			return returnValue.ToString();
		}
	}
}
