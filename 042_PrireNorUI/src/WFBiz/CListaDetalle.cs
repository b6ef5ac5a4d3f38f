/*
 * Base case-list page. DrawGrid gets a list from the overridable GetCaseListInstance and draws it
 * with the two checkbox flags and the events-as-tasks setting. The value that drawing returns is
 * stored in casesCounter.
 */
using PrireNor.Cache;
using Prirenor.Settings;
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PrireNor.WFES.Query;
using Prirenor.Diagnostics.Collector;
using PrireNor.Defs;
using PrireNor.PALII;

namespace PrireNor.UI.WFBiz {
	public class CListaDetalle : CSite {
		protected bool m_bCheckBoxItem;
		protected bool m_bCheckBoxWorkItem;
		public int casesCounter;
		/// <summary>
		/// Read once per page instance from the ShowEventsAsTasks setting; false when the setting
		/// is absent.
		/// </summary>
		protected bool m_bGetEventsAsTasks = CSettingsFactory.GetBoolean("ShowEventsAsTasks", false);

		public CListaDetalle() {
			Load += new EventHandler(this.Page_Load);
		}

		protected virtual void Page_Load(object sender, System.EventArgs e) {
		}

		public virtual ICaseList GetCaseListInstance() {
            return PrireNor.Render.CaseList.CCaseListFactory.getCaseListFactory().getCaseList(EQueryClass.CASES, this);
		}

		public virtual void DrawGrid() {
			try{
				// The operation cache is registered only for the draw, and the finally block
				// unregisters it even when drawing throws.
				CCacheManager.RegisterOperationCache();
				ICaseList oCaseList = GetCaseListInstance();
				casesCounter = oCaseList.DrawGrid(m_bCheckBoxItem, m_bCheckBoxWorkItem, m_bGetEventsAsTasks);
			}finally{
				CCacheManager.UnregisterOperationCache();
			}
		}

		protected override void OnUnload(EventArgs e){
			base.OnUnload(e);
		}
	}
}
