/*
 * Renders, for the user named by idUser in the request, a breakdown of running cases by
 * application and process, with counts grouped by deadline state. DrawDetailedData loads counter
 * rows from the query object and localizes their application and class names. For each distinct
 * application it writes a header row holding the total and a status strip from
 * WriteCaseStatusTable, then a grid with one row per process class. Every count is a SUM over the
 * Cases column filtered by application, class and CasesState. Each count is wrapped by
 * GetSearchLink in a clickable span that hands search parameters to the parent window. The
 * EnableExtendedDuration setting decides whether "EXT EXPIRED" counts get their own column or are
 * added into the expired count.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

using PrireNor.Commons;
using PrireNor.BL;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.BL;
using PrireNor.UI.Util;
using PrireNor.UI.WFBase;
using Prirenor.Settings;



namespace PrireNor.UI.WFBiz
{
	public class CCasesMonitorDetail:CSite
	{
		/// <summary>
		/// Backing field for the query object, created on first use by the property below and
		/// disposed and set to null in OnUnload.
		/// </summary>
		protected IBLCasesMonitorQuery m_oBLCasesMonitorQuery = null;
		/// <summary>
		/// Lazy getter: builds a CBLCasesMonitor only while the field is null, so a derived page
		/// can assign its own instance to the field or override this property.
		/// </summary>
		public virtual IBLCasesMonitorQuery oBLCasesMonitorQuery
		{
			get
			{
				if (m_oBLCasesMonitorQuery == null)
				{
                    m_oBLCasesMonitorQuery = new CBLCasesMonitor();
				}
				return m_oBLCasesMonitorQuery;
			}
		}

		#region Web Form Designer generated code

		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Wires Page_Load to the Load event before the base initialization runs.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion

		/// <summary>
		/// True only when the setting is exactly "1"; a missing key or any other value, such as
		/// "true", leaves extended-duration columns off.
		/// </summary>
		protected bool ExtendedDurationEnabled
		{
			get 
			{
				return CSettingsFactory.Settings["EnableExtendedDuration"] != null && 
					CSettingsFactory.Settings["EnableExtendedDuration"] == "1";
			}
		}

		/// <summary>
		/// Sums the Cases column over the rows that match the DataTable filter expression. Compute
		/// returns DBNull when no row matches, which is why the result then stays 0. Example: two
		/// matching rows with Cases 3 and 4 give 7.
		/// </summary>
		private int GetCaseCounter(DataTable dtData,string sFilter)
		{
			int iCases = 0;
			object oData = dtData.Compute("SUM(Cases)",sFilter);
			if(oData != DBNull.Value)
				iCases = Convert.ToInt32(oData);
			return iCases;
		}

		/// <summary>
		/// Builds the filter prefix, where -1 means no restriction on that id, and counts each
		/// deadline state with it. Example: idApplication 5 and idWfClass -1 give " idApplication =
		/// 5 AND ", so the expired query becomes " idApplication = 5 AND CasesState = 'EXPIRED'".
		/// If both ids are -1, the prefix stays empty and only the state condition is used.
		/// </summary>
		private string WriteCaseStatusTable(int idApplication,int idWfClass,DataTable dtData,string sClassName)
		{
			string sFilter = string.Empty;
			if (idApplication != -1)
				sFilter += " idApplication = " + idApplication.ToString();
			if (idWfClass != -1)
			{
				sFilter += (sFilter != string.Empty ? " AND " : "");
				sFilter += " idWfClass = " + idWfClass.ToString();
			}

           
			// The trailing AND is needed because each state condition below is appended straight
			// onto the prefix.
			sFilter+= (sFilter != string.Empty ? " AND " : "");
			int iExpired = GetCaseCounter(dtData,sFilter + "CasesState = 'EXPIRED'");
			int iExtended = GetCaseCounter(dtData, sFilter + "CasesState = 'EXT EXPIRED'");
			int iToday = GetCaseCounter(dtData,sFilter + "CasesState = 'TODAY'");
			int iWeek = GetCaseCounter(dtData,sFilter + "CasesState = 'WEEK'");
			return WriteCaseStatusTable(idApplication,idWfClass,iExpired,iToday,iWeek,iExtended,sClassName);
		}

		/// <summary>
		/// Returns an HTML span whose onclick passes a query string to the parent window's
		/// h_redirect value and then closes this window. I_processState is always Running. Ids of
		/// -1 and an empty state are left out. Example: (5, -1, "Expired", "3") gives
		/// "I_Users=&lt;idUser&gt;&amp;I_processState=Running&amp;I_IDAPPLICATION=5&amp;I_TASKSTATE=Expired",
		/// with "3" underlined as the visible text.
		/// </summary>
		private string GetSearchLink(int idApplication, int idWfClass, string sProcessState,string sText)
		{	
			// The user id is read again from the request instead of being passed in, so it matches
			// the id used in DrawDetailedData.
			int idUser = A.ReadQFInt("idUser",-1,"");

			System.Text.StringBuilder searchLink = new System.Text.StringBuilder();
			searchLink.Append("<span style='cursor:hand' ");
			searchLink.Append("onclick=\"");
			searchLink.Append("SetParentWindowValue('h_redirect','");
			searchLink.Append("I_Users=");
			searchLink.Append(idUser);
			searchLink.Append("&I_processState=Running");

			if(idApplication != -1)
			{
				searchLink.Append("&I_IDAPPLICATION=");
				searchLink.Append(idApplication);
			}
			if(idWfClass != -1)
			{
				searchLink.Append("&I_IDWFCLASS=");
				searchLink.Append(idWfClass);
			}
			if(sProcessState != string.Empty)
			{
				searchLink.Append("&I_TASKSTATE=");
				searchLink.Append(sProcessState);
			}
			

			searchLink.Append("');window.close();\">");
			searchLink.Append("<u> ");
			searchLink.Append(sText);
			searchLink.Append("</u></span>");

			return searchLink.ToString();
		}

		/// <summary>
		/// Writes a one-row table of icon-and-link cells: extended expired (only when enabled),
		/// then expired, today and week, each linking to a search for that state.
		/// </summary>
		private string WriteCaseStatusTable(int idApplication,int idWfClass,int iExpired,int iToday,int iWeek,int iExtended,string sClassName)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			
			stringBuilder.Append("<table width=\"100%\" border=0 cellpadding=0 cellspacing=0>");
		   
			stringBuilder.Append("<tr>");

			if (ExtendedDurationEnabled)
			{
				// Vencidos con ampliación
				stringBuilder.Append("<td valign=\"center\" class=\"" + sClassName + "\"><img src=\"../../img/lista/BombilloNegrot.gif\" alt=\"" + CResourceManager.RM.GetString("AltExtendedExpired") + "\" border=\"0\" align=\"top\"> " + GetSearchLink(idApplication,idWfClass,"ExtendedExpired",iExtended.ToString()) + "</td>");
			}
			else
			{
				// With extended duration off there is no separate cell, so those cases are counted
				// as expired. Example: 2 expired and 1 extended expired show as 3.
				iExpired += iExtended;
			}

			// Vencidos
			stringBuilder.Append("<td valign=\"center\" class=\"" + sClassName + "\"><img src=\"../../img/lista/BombilloRojot.gif\" alt=\"" + CResourceManager.RM.GetString("AltExpired") + "\" border=\"0\" align=\"top\"> " + GetSearchLink(idApplication,idWfClass,"Expired",iExpired.ToString()) + "</td>");

			// Hoy
			stringBuilder.Append("<td valign=\"center\" class=\"" + sClassName + "\"><img src=\"../../img/lista/BombilloAmarillot.gif\" alt=\"" + CResourceManager.RM.GetString("AltExpired") + "\" border=\"0\" align=\"top\"> " + GetSearchLink(idApplication,idWfClass,"ExpiresToday",iToday.ToString()) + "</td>");

			// En la semana
			stringBuilder.Append("<td valign=\"center\" class=\"" + sClassName + "\"><img src=\"../../img/lista/BombilloVerdet.gif\" alt=\"" + CResourceManager.RM.GetString("AltExpired") + "\" border=\"0\" align=\"top\"> " + GetSearchLink(idApplication,idWfClass,"ExpiresInTheFuture",iWeek.ToString()) + "</td>");
		
			stringBuilder.Append("</tr>");
		
			stringBuilder.Append("</table>");
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Emits table rows only, so the caller must supply the enclosing table. With no counter
		/// rows it writes a "no detailed data" message instead.
		/// </summary>
		public void DrawDetailedData()
		{
			int iUser = A.ReadQFInt("idUser",-1,"");
			DataTable dtCounters = oBLCasesMonitorQuery.GetDetailedData(iUser);
			ArrayList alResult = new ArrayList();
			alResult.Add("appDisplayName");
			// Localizes the application display name via guidApplication. The same list is then
			// cleared and reused for the class display name via guidWfClass.
			dtCounters = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.LocalizeDataTable(dtCounters,"guidApplication",alResult,"DisplayName",true);
			alResult.Clear();
			alResult.Add("wfClsDisplayName");
			dtCounters = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.LocalizeDataTable(dtCounters,"guidWfClass",alResult,"DisplayName",true);
			if(dtCounters.Rows.Count > 0)
			{
				ArrayList alApplications = new ArrayList();
                
				// Collects the distinct application ids in the order they first appear, which sets
				// the order of the sections.
				foreach(DataRow drData in dtCounters.Rows)
				{
					int idApplication = Convert.ToInt32(drData["idApplication"]);
					if(!alApplications.Contains(idApplication))
						alApplications.Add(idApplication);
				}
				// These grid settings are set once and shared by the grid drawn for each
				// application.
				GDI.bShowFooter = false;
				GDI.iSize = 200;
				GDI.iWidth = 100;
				// Largest single Cases value across the whole table. It is passed to every
				// application's bar column, so bars share one scale.
				int iMax = Convert.ToInt32(dtCounters.Compute("MAX(Cases)",string.Empty));
				foreach(int idApp in alApplications)
				{
					// Rows of one application sorted by class display name. Index 0 exists because
					// idApp was taken from this same table.
					DataRow[] drDataCounters = dtCounters.Select("idApplication = " + idApp.ToString(),"wfClsDisplayName");
					int iTotalCounter = Convert.ToInt32(dtCounters.Compute("SUM(Cases)","idApplication = " + idApp.ToString()));
					H.W("<tr><td class=\"header\">" + drDataCounters[0]["appDisplayName"].ToString()
						+ "(" + iTotalCounter.ToString() + ")</td>");
					H.W("<td width=\"60%\" class=\"header\">");
					H.W(WriteCaseStatusTable(idApp,-1,dtCounters,"header")); // write with application counter
					//Write process detail
					H.W("</td></tr>");
					H.W("");
					
					// A new grid table is built for each application. The Extended column is added
					// only when enabled, matching the grid column added further down.
					DataTable dtGridData = new DataTable("GRIDDATA");
					dtGridData.Columns.Add(new DataColumn("Proccess",typeof(string)));
					dtGridData.Columns.Add(new DataColumn("Cases",typeof(int)));
					dtGridData.Columns.Add(new DataColumn("PercentageColumn",typeof(Int32)));
					dtGridData.Columns.Add(new DataColumn("idApplication",typeof(int)));
					dtGridData.Columns.Add(new DataColumn("idWfClass",typeof(int)));
					
					if (ExtendedDurationEnabled)
						dtGridData.Columns.Add(new DataColumn("Extended",typeof(string)));
					dtGridData.Columns.Add(new DataColumn("Expired",typeof(string)));
					dtGridData.Columns.Add(new DataColumn("Today",typeof(string)));
					dtGridData.Columns.Add(new DataColumn("Week",typeof(string)));
					
					DataRow actualRow = null;
					// Joins consecutive rows for the same application and class (one row per
					// state) into one grid row whose Cases is their sum, so it relies on the sort
					// above to place them next to each other. Example: a class with 2 EXPIRED and
					// 5 TODAY becomes one row with Cases 7. PercentageColumn is left DBNull, and
					// the bar column gets iMax and the "Cases" column name.
					foreach(DataRow drData in drDataCounters)
					{
						string sClassDisplayName = drData["wfClsDisplayName"].ToString();						
						int iCases = Convert.ToInt32(drData["Cases"]);						
						if (actualRow!=null && Convert.ToInt32(actualRow["idApplication"]) == Convert.ToInt32(drData["idApplication"]) && Convert.ToInt32(actualRow["idWfClass"]) == Convert.ToInt32(drData["idWfClass"]))
							actualRow["Cases"] = (Convert.ToInt32(actualRow["Cases"]) + iCases);
						else 						
							actualRow = dtGridData.Rows.Add(new object[] {sClassDisplayName								
								,iCases
								,System.DBNull.Value
								,drData["idApplication"]
								,drData["idWfClass"]
							}); 						
					}

					// Fills the status link columns for each class row, using the same counting
					// and extended-to-expired folding as WriteCaseStatusTable.
					foreach(DataRow actualData in dtGridData.Rows)
					{
						int iExtended = this.GetCaseCounter(dtCounters,"idApplication=" + actualData["idApplication"].ToString() + " AND idWfClass = " + actualData["idWfClass"].ToString() + " AND CasesState = 'EXT EXPIRED'");
						int iExpired = this.GetCaseCounter(dtCounters,"idApplication=" + actualData["idApplication"].ToString() + " AND idWfClass = " + actualData["idWfClass"].ToString() + " AND CasesState = 'EXPIRED'");
						// Extended Duration
						if (ExtendedDurationEnabled)
						{
							actualData["Extended"] = GetSearchLink(idApp,Convert.ToInt32(actualData["idWfClass"]),"ExtendedExpired",iExtended.ToString());
						}
						else
						{
							iExpired += iExtended;
						}
						actualData["Expired"] = GetSearchLink(idApp,Convert.ToInt32(actualData["idWfClass"]),"Expired",iExpired.ToString());

						

						int iActualCounter = this.GetCaseCounter(dtCounters,"idApplication="+actualData["idApplication"].ToString()+" AND idWfClass = " + actualData["idWfClass"].ToString() + " AND CasesState = 'TODAY'");
						actualData["Today"] = GetSearchLink(idApp,Convert.ToInt32(actualData["idWfClass"]),"ExpiresToday",iActualCounter.ToString());

						iActualCounter = this.GetCaseCounter(dtCounters,"idApplication="+actualData["idApplication"].ToString()+" AND idWfClass = " + actualData["idWfClass"].ToString() + " AND CasesState = 'WEEK'");
						actualData["Week"] = GetSearchLink(idApp,Convert.ToInt32(actualData["idWfClass"]),"ExpiresInTheFuture",iActualCounter.ToString());
					}
					H.W("<tr><td align=\"center\" colspan=\"2\">");
					// The shared grid's columns are cleared because GDI is reused for every
					// application.
					GDI.m_GridColumns.Clear();
					CGridColumn gridcol = new CGridColumn(0,"Proccess",CResourceManager.RM.GetString("CasesMonitorProcess"),dtGridData.Columns["Proccess"]);
					gridcol.AllowOrdering = false;
					GDI.m_GridColumns.Add(gridcol);
					gridcol = new CGridColumn(0,"Cases",CResourceManager.RM.GetString("AssignedCases"),dtGridData.Columns["Cases"]);
					gridcol.AllowOrdering = false;
					GDI.m_GridColumns.Add(gridcol);
					// Bar-graph column scaled against iMax using the Cases column.
					gridcol = new CGridColumn(0,"PercentageColumn",string.Empty,dtGridData.Columns["PercentageColumn"], new CPercentageColumnArgs(iMax,"Cases"));
					gridcol.AllowOrdering = false;
					gridcol.GridColumnType = EGridColumnType.BARGRAPHICS;
					GDI.m_GridColumns.Add(gridcol);

					if (ExtendedDurationEnabled)
					{
						gridcol = new CGridColumn(0,"ExtendedExpired","<img src=\"../../img/lista/BombilloNegrot.gif\" alt=\"" + CResourceManager.RM.GetString("AltExtendedExpired") + "\" border=\"0\" align=\"top\"> "
							,dtGridData.Columns["Extended"]);
						gridcol.AllowOrdering = false;
						GDI.m_GridColumns.Add(gridcol);
					}
					gridcol = new CGridColumn(0,"Expired","<img src=\"../../img/lista/BombilloRojot.gif\" alt=\"" + CResourceManager.RM.GetString("AltExpired") + "\" border=\"0\" align=\"top\"> "
						,dtGridData.Columns["Expired"]);
					gridcol.AllowOrdering = false;
					GDI.m_GridColumns.Add(gridcol);
					gridcol = new CGridColumn(0,"Today","<img src=\"../../img/lista/BombilloAmarillot.gif\" alt=\"" + CResourceManager.RM.GetString("AltExpired") + "\" border=\"0\" align=\"top\"> "
						,dtGridData.Columns["Today"]);
					gridcol.AllowOrdering = false;
					GDI.m_GridColumns.Add(gridcol);
					gridcol = new CGridColumn(0,"Week","<img src=\"../../img/lista/BombilloVerdet.gif\" alt=\"" + CResourceManager.RM.GetString("AltExpired") + "\" border=\"0\" align=\"top\"> "
						,dtGridData.Columns["Week"]);
					gridcol.AllowOrdering = false;
					GDI.m_GridColumns.Add(gridcol);
					GDI.Draw(dtGridData);
					H.W("</td></tr>");
				}
			}
			else
			{
				H.W("<tr><td class=\"header\">" + PrireNor.UI.WFBase.CResourceManager.RM.GetString("DetailedData") + "</td></tr>");
				H.W("<tr><td>" + PrireNor.UI.WFBase.CResourceManager.RM.GetString("NoDetailedData") + "</td></tr>");
			}
		}
		/// <summary>
		/// Disposes the query object only if it was created, and nulls it so a later access builds
		/// a new one.
		/// </summary>
		protected override void OnUnload(EventArgs e)
		{
			if(m_oBLCasesMonitorQuery != null)
			{
				m_oBLCasesMonitorQuery.Dispose();
				m_oBLCasesMonitorQuery = null;
			}
			base.OnUnload (e);
		}
		private void Page_Load(object sender, System.EventArgs e)
		{

		}
	}
}
