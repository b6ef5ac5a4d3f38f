/*
 * Renders custom cells for localization and metadata admin grids. FieldRenderGrid shows the part
 * of the row key before the first '|' in column 0. It turns every even column after the second
 * into a text box, and each box's name encodes the row key, the neighbouring column's name and
 * that column's value. FieldRenderMetadata writes an edit link for checkbox columns. Both handlers
 * set bFieldRendered whenever they write markup.
 */
namespace PrireNor.UI.WFBiz
{
	using System;
	using System.Data;
	using PrireNor.UI.WFBase;
	using PrireNor.UI.WFBiz.WorkPortal;
	using PrireNor.Defs;
	using PrireNor.UI.Util;
	using PrireNor.EntityManager;
	
	/// <summary>
	/// Metadata and Localization extensions
	/// </summary>
	public class CLocRender : CMagicForm
	{
		protected ISite pageContext;

		public CLocRender(ISite pageContext):base(pageContext)
		{
			this.pageContext = pageContext;
		}

		/// <summary>
		/// Renders the grid - overriden it for inline edition.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PrireNor.Defs.CFieldRenderHookArgs"/> instance containing the event data.</param>
		public override void FieldRenderGrid(object sender, CFieldRenderHookArgs e)
		{
			// Just has sense for data fields
			if (e.GridColumn == null)
			{
				return;
			}

			if (e.GridColumn.ID==0)
			{
				// Column 0 shows only the text before the first '|' of the row key, so that value
				// must contain a '|'. For example, "Title|42" is shown as "Title".
				H.W("<span>"+e.drData[0].ToString().Substring(0,e.drData[0].ToString().IndexOf("|"))+"</span>");
				e.bFieldRendered = true;
			}

			// Only even IDs from 4 upward are editable. The column just before each one supplies
			// the name and value for the key. For ID 4 the key is row[0] + "|" + the name of the
			// column at ordinal dcData.Ordinal-1 + "|" + row[3], and the box's value is row[4].
			if (e.GridColumn.ID > 2 && e.GridColumn.ID%2 ==0)
			{
				string key = HtmlText(e.drData[0] + "|" + e.dcData.Table.Columns[e.dcData.Ordinal - 1].ColumnName + "|" + e.drData[e.GridColumn.ID - 1]);
				// Each key is also written to a hidden sIdInputs field, so the posted form carries
				// the list of edited box names along with their values.
				H.W("<input type=\"hidden\" name=\"sIdInputs\" value=\"" + key + "\">");
				H.W("<input name='" + key + "' id='" + key + "' type='text' maxlength='254' value='" + HtmlText(e.drData[e.GridColumn.ID]) + "' width='100%'>");
				e.bFieldRendered = true;
			}
		}

		public void FieldRenderMetadata(object sender, CFieldRenderHookArgs e)
		{
			// Just has sense for data fields
			if (e.GridColumn == null)
			{
				return;
			}

			if (e.GridColumn.ShowCheckBox)
			{
				// The link carries the row's idPrirenorTables, tableName and displayNameTable, and
				// its text is the localized "Edit" resource.
				H.W("<a href='AdminMetadata.aspx?idTable=" + e.drData["idPrirenorTables"].ToString() + "&tableName=" + e.drData["tableName"].ToString() + "&displayNameTable=" + e.drData["displayNameTable"].ToString() + "'>" + PrireNor.Render.Util.CResourceManager.RM.GetString("Edit") + "</a>");
				e.bFieldRendered = true;
			}
		}
	}
}
