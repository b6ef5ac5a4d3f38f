/*
 * Turns localization grid cells into editors. The "Edit" column links to the metadata page for the
 * row. Each value column gets a text box plus a hidden sIdInputs entry that carries the box's key.
 */
using System.Data;
using System.Text;

using PrireNor.Defs;
using PrireNor.Render;

namespace PrireNor.UI.WFBiz
{
	public class CLocRenderEntity : CMagicForm
	{
		protected ISite	pageContext;
		
		public CLocRenderEntity(	ISite pageContext): base(pageContext)
		{
			this.pageContext = pageContext;
		}
		
		//Hooks
		public override void FieldRenderGrid(object sender, CFieldRenderHookArgs e)
		{
			if (e.GridColumn == null)
				return;
			if (e.GridColumn.ColumnName == PrireNor.Render.Util.CResourceManager.RM.GetString("Edit"))
			{
				H.W("<a href='AdminEntityMetadata.aspx?idEnt="+e.drData[0]+"&idAttrib="+e.drData[1]+ "&idEntMD=" + e.drData[2] + "'>"+e.GridColumn.ColumnName+"</a>");
				e.bFieldRendered = true;
			}
			else if (!e.GridColumn.ShowCheckBox && e.GridColumn.ID > 2 && e.GridColumn.ID % 2 == 0)
			{
				// Value columns have even IDs above 2, and each follows its own id column. For ID
				// 4 the key uses cell 3 and the box shows cell 4.
				string key = HtmlText(e.drData[0] + "|" + e.dcData.Table.Columns[e.dcData.Ordinal-1].ColumnName + "|" + e.drData[1] + "|" + e.drData[e.GridColumn.ID-1]);
				H.W("<input type=\"hidden\" name=\"sIdInputs\" value=\"" + key + "\">");
				H.W("<input name='" + key + "' id='" + key + "' type='text' maxlength='254' value='" + HtmlText(e.drData[e.GridColumn.ID]) + "' width='100%'>");
				e.bFieldRendered = true;
			}
		}
	}
}
