using System.Data;
using PrireNor.BL.Item;

namespace PrireNor.Render
{
	public partial class CMagicForm
	{
		/// <summary>
		/// User parameter of the grid of a case's sub-processes: its rows are cases, so the case render
		/// hooks (CCaseRenderHelper) draw their state icons without the case summary link.
		/// </summary>
		public class ProcessGridParam
		{
		}

		/// <summary>
		/// Renders the grid of the current case's sub-processes, when it has any.
		/// </summary>
		protected virtual void dSubProcesses()
		{
			DataTable dtSubProcesses;
			using (CItemWFBiz oItemWfBiz = new CItemWFBiz())
			{
				dtSubProcesses = oItemWfBiz.GetSubProcesses(idCase, m_oUser.Credential);
			}
			if (dtSubProcesses == null || dtSubProcesses.Rows.Count == 0) return;

			Util.CGrid oGridSP = new Util.CGrid(m_PageContext);
			oGridSP.oUserParam = new ProcessGridParam();
			H.W("<tr><td colspan=\"100\"><br>");
			RenderSubProcesses(oGridSP, dtSubProcesses);
			H.W("</td></tr>");
		}
	}
}
