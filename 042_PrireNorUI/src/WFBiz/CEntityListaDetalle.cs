/*
 * Entity variant of the case-list page: it keeps the base grid drawing and only swaps the query
 * class passed to the case-list factory for ENTITIES.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PrireNor.Render.CaseList;
using PrireNor.Defs;
using PrireNor.WFES.Query;
using Prirenor.UtilCommon;
using PrireNor.PALII;

namespace PrireNor.UI.WFBiz{
	public class CEntityListaDetalle : CListaDetalle
	{
		protected override void Page_Load(object sender, System.EventArgs e)
		{
		}
		public override ICaseList GetCaseListInstance()
		{
            return PrireNor.Render.CaseList.CCaseListFactory.getCaseListFactory().getCaseList(EQueryClass.ENTITIES, this);
		}
	}
}
