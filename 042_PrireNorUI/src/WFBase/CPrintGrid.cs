/*
 * A grid variant whose header row writes column names as plain text in header cells. It uses the
 * configured grid columns when there are any, and otherwise the DataTable's own columns. In both
 * cases it skips the column whose position equals m_iGroupingFields.
 */
using System.Data;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Resources;
using System.ComponentModel;
using PrireNor.Defs;
using ISite = PrireNor.Defs.ISite;

namespace PrireNor.UI.WFBase
{
	public class CPrintGrid : CGrid
	{

		#region Public Methods

		public CPrintGrid (ISite PageContext) : base ( PageContext)	{}

		/// <summary>
		/// Renders the grid header row
		/// </summary>
		/// <param name="dtData"></param>
		public override void RenderHeader (DataTable dtData, Hashtable htQS)
		{
			H.W ("<tr>");
			if (this.m_GridColumns.Count>0)
			{
				for (int i=0; i<this.m_GridColumns.Count; i++)
				{
					if (i != this.m_iGroupingFields)
					{
						CGridColumn oColumn = (CGridColumn)this.m_GridColumns[i];
					
						H.W ("<td class=\"headerlinks\" valign=\"top\">");

						if (oColumn.GridDataColumn!=null)
						{
							// The query-string table is cloned, so setting "orden" for one column
							// leaves the caller's table unchanged.
							Hashtable ht = (Hashtable)htQS.Clone();
							ht["orden"] = oColumn.GridDataColumn.ColumnName;
							this.AddWIQueryOrderParam(ht, oColumn.GridDataColumn);

							H.W(oColumn.ColumnDisplayName);
						}
						else
						{
							H.W(oColumn.ColumnDisplayName+"&nbsp;");
						}

						H.W ("");
					}
				}
			}
			else
			{
				foreach(DataColumn oColumn in dtData.Columns)
				{
					if (oColumn.Ordinal != this.m_iGroupingFields)
					{
						// Columns whose first two characters equal sHiddenToken are left out;
						// names shorter than two characters are always shown.
						if (oColumn.ColumnName.Length < 2 || oColumn.ColumnName.Substring(0, 2) != this.sHiddenToken)
						{
							H.W ("<td class=\"headerlinks\" valign=\"top\">");
							H.W(oColumn.ColumnName);

							H.W ("");
						}
					}
				}
			}
			H.W ("");
		}
		#endregion
	}
}
