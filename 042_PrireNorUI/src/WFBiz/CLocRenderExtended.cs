using System;
using System.Net;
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
		private static string Enc(object o)
		{
			return WebUtility.HtmlEncode(Convert.ToString(o));
		}

		public virtual void  FieldRenderExtended(object sender, CFieldRenderHookArgs e)
		{
			if (e.GridColumn == null)
				return;
			if (e.GridColumn.ID > 1 && e.GridColumn.ID % 2 > 0)
			{
				H.W("<input type=\"hidden\" name=\"sIdInputs\" value=\"" + Enc(e.drData[0] + "|" + e.dcData.Table.Columns[e.dcData.Ordinal-1].ColumnName + "|" + e.drData[e.GridColumn.ID-1]) + "\">");	
				H.W("<input name='" + Enc(e.drData[0] + "|" + e.dcData.Table.Columns[e.dcData.Ordinal-1].ColumnName + "|" + e.drData[e.GridColumn.ID-1]) + "' id='" + Enc(e.drData[0] + "|"+ e.dcData.Table.Columns[e.dcData.Ordinal-1].ColumnName + "|" + e.drData[e.GridColumn.ID-1]) + "' type='text' maxlength='254' value='" + Enc(e.drData[e.GridColumn.ID]) + "' width='100%'>");	
				e.bFieldRendered = true;
			}

		}
	}
}
