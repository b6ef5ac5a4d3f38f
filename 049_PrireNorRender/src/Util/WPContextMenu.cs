/*
 * Collects menu entries in insertion order and renders them inside one div carrying the given id
 * and a pixel width, which is 100 unless the constructor sets it. GetHTML treats each stored entry
 * as a WPContextMenuItem and appends its markup in that order. AddSeparator puts a
 * WPContextMenuSeparator into the same list.
 */
using System.Collections;
using System.Text;

namespace PrireNor.Render.Util {
	/// <summary>
	/// Summary description for WPContextMenu.
	/// </summary>
	public class WPContextMenu {

		protected ArrayList items = new ArrayList();
		protected string sId = string.Empty;
		protected int width = 100;

		public WPContextMenu(string sId){
			this.sId = sId;
		}
		public WPContextMenu(string sId, int width){
			this.sId = sId;
			this.width = width;
		}

		public void AddItem(WPContextMenuItem item){
			this.items.Add(item);
		}

		public void AddSeparator()
        {
			this.items.Add(new WPContextMenuSeparator());			
		}

		/// <summary>
		/// Returns the context menu as an html code
		/// </summary>
		public string GetHTML(){
			StringBuilder returnValue = new StringBuilder();
			
			returnValue.AppendFormat("<div class='WPContextMenu BizBgColor1' id=\"{0}\" style=\"width:{1}px\">\n",sId, width);

			foreach(WPContextMenuItem item in items){
				returnValue.Append(item.GetHTML());
			}
            returnValue.Append("</div>\n");
			return returnValue.ToString();
		}
	}
}
