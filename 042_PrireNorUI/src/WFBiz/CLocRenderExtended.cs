/*
 * Works like the entity localization hook, but builds a three-part key. Odd columns above 1 each
 * get a text box and a hidden sIdInputs entry.
 */
using PrireNor.Defs;
using PrireNor.Render;

namespace PrireNor.UI.WFBiz
{
	public class CLocRenderExtended : CMagicForm
	{
		protected ISite	pageContext;
		
		public CLocRenderExtended(	ISite pageContext): base(pageContext)
		{
			this.pageContext = pageContext;
		}
		
		//Hooks
		public virtual void  FieldRenderExtended(object sender, CFieldRenderHookArgs e)
		{
			if (e.GridColumn == null)
				return;
			// Odd IDs 3, 5 and so on hold the values. For ID 3 the key reads cell 2 and the box
			// shows cell 3.
			if (e.GridColumn.ID > 1 && e.GridColumn.ID % 2 > 0)
			{
				string key = HtmlText(e.drData[0] + "|" + e.dcData.Table.Columns[e.dcData.Ordinal-1].ColumnName + "|" + e.drData[e.GridColumn.ID-1]);
				H.W("<input type=\"hidden\" name=\"sIdInputs\" value=\"" + key + "\">");
				H.W("<input name='" + key + "' id='" + key + "' type='text' maxlength='254' value='" + HtmlText(e.drData[e.GridColumn.ID]) + "' width='100%'>");
				e.bFieldRendered = true;
			}

		}
	}
}
