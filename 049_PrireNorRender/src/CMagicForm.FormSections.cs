/*
 * Renders the HTML and script around a case form: a header with task help and wizard progress,
 * hidden state fields and action buttons, the client-side submit and validation functions, side
 * lists of activities, events and users with access, and a footer that closes the table and form.
 * Everything is written in sequence to one response through H.W or m_PageContext.RespWrite, so
 * Header must run first to open the form and table, and Footer must run last to close them. Header
 * sets m_iWStep and Buttons reads it to build the wizard buttons. iValFunctionIdx is the number of
 * vf0…vfN validation functions that both the wizard script and VerifyForm loop over. The field
 * names Button, URL and Focus are the contract between the hidden inputs written in Buttons and
 * the SetValue calls in the generated script.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Web.UI;
using System.Xml.XPath;
using System.Resources;

using PrireNor.Render.Util;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.BL.Item;
using PrireNor.BL.User;
using PrireNor.Cache;
using PrireNor.WFES;
using PrireNor.Log.Extended;
using PrireNor.Organization.UserDelegate;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.Render
{
	public partial class CMagicForm : IMagicForm, IDisposable
	{
		/// <summary>
		/// Clears m_bLineBreakTagTable only when a line-break table is open and isLastRender holds;
		/// if the previous render had a line break, iLineBreak must also be 0. The &lt;/table&gt;
		/// tag is written only when iLineBreak is 0, so with no previous break and iLineBreak 1 the
		/// flag is cleared but no tag is emitted.
		/// </summary>
		private void CloseLineBreakTagTable(DataRow drPD, int iLineBreak, string sEntityContext)
		{
			if ((!m_bPreviousLineBreak && m_bLineBreakTagTable && isLastRender(drPD, sEntityContext)) ||
				(m_bPreviousLineBreak && m_bLineBreakTagTable && iLineBreak == 0 && isLastRender(drPD, sEntityContext)))
			{
				if (iLineBreak == 0) H.W("</table>");
				m_bLineBreakTagTable = false;
			}
		}
		#region VIRTUAL methods

		protected virtual void Header()
		{
			// isSummary defaults to 0 when absent; any positive value hides both the task help
			// balloon and the wizard strip, while the form tag below is still written.
			if (A.ReadQFInt("isSummary", 0) <= 0)
			{
				// Show task subtitle
				if (m_idTask > 0)
				{
					// The help text is looked up in the resource catalog by task id, with the
					// task's own HelpText also passed in; the help URL is stored for use by later
					// output.
					Ballon("", ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskHelpText", Convert.ToInt32(m_idTask), ((CTask)m_oItem.GetTaskInfo(m_idTask)).HelpText));
					m_sTaskHelpURL = ((CTask)m_oItem.GetTaskInfo(m_idTask)).HelpURL;
				}
				// Show Wizard
				if (dsCase != null && dsCase.Tables.Contains("WIZARD"))
				{
					// -1 marks the first arrival and forces step 0; on later requests the step
					// comes from the WStep value that the wizard Back and Next buttons put in the
					// URL.
					if (m_iWStep == -1)
						m_iWStep = 0;
					else
						m_iWStep = A.ReadQFInt("WStep");
					// The step is shown 1-based: m_iWStep 1 with three PDWIZARD rows prints "Step
					// 2 of 3". The check above tests WIZARD but rows are read from PDWIZARD, so
					// both tables must be present.
					H.W(String.Format("<b>Wizard:</b> Step {0} of {1}&nbsp;&nbsp;&nbsp;&nbsp;", m_iWStep + 1, dsCase.Tables["PDWIZARD"].Rows.Count));
					int i = 0;
					foreach (DataRow dr in dsCase.Tables["PDWIZARD"].Rows)
					{
						if (i > 0) H.W(" -> ");
						if (i == m_iWStep) H.W("<b>");
						H.W(ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDER, "rdrDisplayName", Convert.ToInt32(dr["idRender"]), dr["rdrDisplayName"].ToString()));
						if (i == m_iWStep) H.W("</b>");
						i++;
					}

					// m_iWStep is used directly as a row index, so a WStep at or beyond the number
					// of PDWIZARD rows throws here.
					DataRow drWiz = dsCase.Tables["PDWIZARD"].Rows[m_iWStep];
					if (!IsEmpty(drWiz["rdrDescription"]))
					{
						string sRdrDesc = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDER, "rdrDescription", Convert.ToInt32(drWiz["idRender"]), drWiz["rdrDescription"].ToString());
						H.W("<br>" + sRdrDesc);
					}
				}
			}
			if (!m_bPrinterFriendly)
			{
				// For a newly created case the case id is appended to the post-back URL, so the
				// submit reaches the created case.
				if (m_bNewCase) sPagUp += "&idCase=" + idCase;
				// The form is named frm because every generated script reaches it as document.frm.
				H.W("<form action=\"" + sPagUp + "\" method=\"post\" NAME=\"frm\"><table border=\"0\" width=\"100%\" cellspacing=\"2\" cellpadding=\"2\">\r");
			}
			else
			{
				// Printer-friendly output opens only the layout table, with no form to post back.
				H.W("<table border=\"0\" width=\"100%\" cellspacing=\"2\" cellpadding=\"2\">\r");
			}
		}

		/// <summary>
		/// Writes the confirmation rows shown after a case is radicated: a case number linked to
		/// its detail page by process id, the solution date and a success balloon. It needs m_pInfo
		/// to be loaded.
		/// </summary>
		protected virtual void dRadicatedItem()
		{
			H.W("<tr><td class=\"header\" colspan=100>" + CResourceManager.RM.GetString("RadicatedCase") + "</td></tr>");
			H.W("<tr>");
			H.W("<td width=\"30%\"><b>" + CResourceManager.RM.GetString("CaseNumber") + "</b></td>");
			H.W("<td><a href=\"../ListaDetalle/Detalle.aspx?idCase=" + m_pInfo.Id + "\">" + m_pInfo.RadicationNumber + "</a></td>");
			H.W("</tr>");
			H.W("<tr>");
			H.W("<td width=\"30%\"><b>" + CResourceManager.RM.GetString("SolutionDate") + "</b></td>");
			H.W("<td>");
			H.LongDate(m_pInfo.SolutionDate.ToString());
			H.W("</td>");
			H.W("</tr>");
			H.W("<tr><td colspan=100>");
			m_PageContext.Ballon(CResourceManager.RM.GetString("CaseRadicatedSuccesfullyMessage1"), CResourceManager.RM.GetString("CaseRadicatedSuccesfullyMessage2"), "merlin4.gif", 2);
			H.W("</td></tr>");
		}

		protected virtual void Buttons(bool bDefaultForm)
		{
			bool bIsSummary = A.ReadQFInt("isSummary", 0) > 0;
			// The hidden fields below carry page state through the post; the empty ones are
			// placeholders that the generated script fills with SetValue just before submitting.
			H.W("<tr><td colspan=\"100\">");//El colspan se cambio de 2 a 100, por los boodes generales del BADataPanels

			// Show internal variables
			dHidden("idCase", idCase);
			dHidden("idLoggedUser", m_oUser.idUser);
			dHidden("LoggedUserName", m_oUser.sSAMAccountName);
			dHidden("idTask", m_idTask);
			dHidden("idWorkItem", m_idWorkItem);
			dHidden("isScopeEnabled", GetScopeEnabled() ? "1" : "0");
			if (GetScopeEnabled())
			{
				IScopeable oScope = getScope();
				if (oScope != null)
					dHidden("idScope", oScope.Id);
			}
			dHidden("Button", "");
			dHidden("JoinSearchData", "");
			dHidden("JoinSearchRenderex", "");
			dHidden("URL", "");
			dHidden("Focus", "");
			dHidden("ReturnURL", "");
			dHidden("BAFocusTab", FocusTab);
			dHidden("idRuleToExecute", "");
			dHidden("idInterfaceToExecute", "");
			dHidden("isDefaultForm", Convert.ToInt32(bDefaultForm));
			// If the PD table is missing or empty, the exception is swallowed and the idForm field
			// is simply left out.
			try { dHidden("idForm", dsCase.Tables["PD"].Rows[0]["idForm"]); }
			catch { }
			// A second, invisible text input stops browsers from submitting the form on Enter,
			// which they do when a form has only one text field.
			H.W("<input name=\"h_BADummyToPreventFormSubmit\" type=\"text\" tabindex=\"-1\" style=\"width: 0px;height: 0px;border: none\">");

			//---Vistas dinamicas ---
			string sVistasVisibles = string.Empty;
			// The ids of visible grids come from the operation cache and are joined with commas,
			// so values 3 and 7 become "3,7"; no cache entry gives an empty string. The values
			// must be ints, and Hashtable order is not fixed.
			object oListaVistas = CCacheManager.OperationCache.GetData("UEDGR", "VisibleGrids");
			if (oListaVistas != null)
			{
				foreach (int vista in ((Hashtable)oListaVistas).Values)
				{
					if (sVistasVisibles.Length > 0) sVistasVisibles += ",";
					sVistasVisibles += vista;
				}
			}
			dHidden("BAVisibleGrids", sVistasVisibles);
			
			H.W("");

			if (!bIsSummary)
			{
				displayFreeRouting();

				H.W("<tr><td colspan=\"2\" align=\"" + m_PageContext.ButtonsAlignment + "\">");
				H.W("<table  cellpadding=\"0\" cellspacing=\"0\" border=\"0\">");
				H.W("<tr>");

				// Navigation buttons appear only for a loaded, open case that is not the default
				// form.
				if (m_pInfo != null && !bDefaultForm && CaseOpen)
				{
					if (!IsNull(idCase) && idCase>0)
					{
						// A process that has not started offers only Back, and only if allowed; a
						// running process gets Reassign, when the task permits it, plus Save.
						if (m_pInfo.ProcessState == EProcessState.NotInitiated)
						{
							if (m_pInfo.AllowsBack)
							{
								H.WPButtonCell("button", "btnBack", m_PageContext.Server.HtmlEncode(sBtnBack), "", "sbttn", "onclick=\"VerifyForm(this);\"");
							}
						}
						else
						{
							// Workitem reassign button
							CTask oTask = m_oItem.GetTaskInfo(m_idTask);
							if (oTask.AllowsReassign)
							{
								// Starts from the current work item and switches to the first
								// current work item of the process that belongs to the same task.
								long idWorkItemToReasing = m_idWorkItem;

								//AHORA SOLO REASIGNA SUS PROPIOS CASOS
								if (m_pInfo != null)
								{
									foreach (CWorkItem wi in m_pInfo.CurrentWorkItems)
									{
										if (wi.Task.Id == m_idTask)
										{
											idWorkItemToReasing = wi.Id;
											break;
										}
									}
								}

								string OrganizationRequestPart = string.Empty;
								// In multi-organization installations the reassign URL also
								// carries the case's organization id.
								if (PrireNor.Organization.COrganizationManager.GetInstance().isMultiOrganization())
								{
									if (m_pInfo != null)
										OrganizationRequestPart = "&I_ORGANIZATION=" + m_pInfo.Organization.Id;
									else
										OrganizationRequestPart = "&I_ORGANIZATION=" + ((PrireNor.Organization.COrganization)m_oUser.Credential.Organizations[0]).Id;
								}

								// WorkItemAdmin packs the case id, work item id and task name
								// separated by "|", and the user admin action is sent as its int
								// value.
								H.WPButtonCell("button", "btnReassign", m_PageContext.Server.HtmlEncode(sBtnReassign), "", "sbttn", "onclick='location.href=\"../Admin/ListUsers.aspx?WorkItemAdmin=" + idCase + "|" + idWorkItemToReasing + "|" + oTask.Name + "&UserAdminAction=" + (int)(UserAdminAction.Reassign) + OrganizationRequestPart + "\"'");
							}
							// Save button
							H.WPButtonCell("button", "btnGuardar", m_PageContext.Server.HtmlEncode(sBtnSave), "", "sbttn", "onclick='VerifyForm(this);'");
						}
					}
					// Wizard buttons: Back on every step after the first, Next while more steps
					// remain, and Finish on the last step. With three steps and m_iWStep 2, Back
					// points to step 1 and Finish is shown.
					if (dsCase.Tables.Contains("WIZARD"))
					{
						// One query-string table serves both buttons; Next overwrites the WStep
						// that Back set.
						int iWStep = m_iWStep;
						Hashtable arrQueryString = new Hashtable();
						if (iWStep > 0)
						{
							arrQueryString["WStep"] = iWStep - 1;
							string sURL = m_PageContext.Request.ServerVariables["SCRIPT_NAME"] + A.BuildQueryString(arrQueryString);
							// Back stores the target URL and the save button's label, then submits
							// directly without running validation.
							H.WPButtonCell("button", "btnBack", m_PageContext.Server.HtmlEncode(sBtnBack), "", "sbttn", "onclick=\"SetValue('" + MagicFormDefs.pfxHidden + "URL', '" + sURL + "');SetValue('" + MagicFormDefs.pfxHidden + "Button', '" + sBtnSave + "');document.frm.submit();\"");
						}
						if (iWStep + 1 < dsCase.Tables["PDWIZARD"].Rows.Count)
						{
							arrQueryString["WStep"] = iWStep + 1;
							string sURL = m_PageContext.Request.ServerVariables["SCRIPT_NAME"] + A.BuildQueryString(arrQueryString);
							H.W("\r" +
								"\r<script language=\"JavaScript\">\r");
							// VerifyWizard calls vf0 through vf(iValFunctionIdx-1) and stops at
							// the first one that returns false; it does not set the bOnSubmit
							// guard used by VerifyForm.
							H.W("function VerifyWizard() { var bOK; for (i=0;i<" + iValFunctionIdx + ";i++) { bOK = false; eval(\"bOK = vf\" + i + \"();\".toString()); if (!bOK) { return false; } \r} \r" +
								"document.frm.submit();\r" +
								"} \r");
							H.W("</script>\r");
							H.WPButtonCell("button", "btnNext", m_PageContext.Server.HtmlEncode(sBtnNext), "", "sbttn", "onclick=\"SetValue('" + MagicFormDefs.pfxHidden + "URL', '" + sURL + "');SetValue('" + MagicFormDefs.pfxHidden + "Button', '" + sBtnSave + "');VerifyWizard();\"");
						}
						else
						{
							// The Finish button is named btnSiguiente because VerifyForm runs
							// validation only for a button with that name.
							H.WPButtonCell("button", "btnSiguiente", m_PageContext.Server.HtmlEncode(sBtnFinish), "", "sbttn", "onclick=\"VerifyForm(this);\"");
						}
					}
					else
					{
						// Without a wizard, Next is likewise btnSiguiente, so it is validated.
						H.WPButtonCell("button", "btnSiguiente", m_PageContext.Server.HtmlEncode(sBtnNext), "", "sbttn", "onclick=\"VerifyForm(this);\"");
					}
				}

				//Show Return button for HISTORICAL
				if (m_pInfo.isRollBackEnabled(m_idWorkItem) && ReturnURL!=string.Empty)
				{
					// ReturnURL is encoded for a JavaScript string first and then for the HTML
					// attribute, matching how the string sits inside the onclick attribute.
					H.WPButtonCell("button", "btnReturn", m_PageContext.Server.HtmlEncode(sBtnReturn), "", "sbttn", "onclick=\"location.href='" + HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(ReturnURL)) + "';\"");
				}
				H.W("</tr></table>");
				H.W("");
			}
		}
		#endregion VIRTUAL methods

		/// <summary>
		/// An empty text falls back to the PleaseFillForm resource message.
		/// </summary>
		protected virtual void Ballon(string sBallonTitle, string sBallonText)
		{
			if (A.HasValue(sBallonText)) sBallonText = sBallonText;
			else sBallonText = CResourceManager.RM.GetString("PleaseFillForm");
			m_PageContext.Ballon(sBallonTitle, sBallonText, "merlin1.gif", 1);
		}

		/// <summary>
		/// Links to the user's other non-event work items on this case, each reopening the same
		/// page with idCase, idTask and idWorkitem. The heading is written once, before the first
		/// link, and nothing is written when there are no items or the case is not editable.
		/// </summary>
		protected virtual void dActivities()
		{
			bool bTitle = false;
			if (m_aUserWorkItem != null && CaseEditable)
			{
				foreach (CWorkItem wi in m_aUserWorkItem)
				{
					// This compares work item ids, so other work items of the current task are
					// still listed.
					if ((wi.Task.TaskType != ETaskType.Event) && wi.Id != m_idWorkItem)
					{
						if (!bTitle)
						{
							H.W("<b>" + CResourceManager.RM.GetString("UpperActivities") + "</b><BR>");
							bTitle = true;
						}
						string sTaskName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskDisplayName", wi.Task.Id, wi.Task.DisplayName);
						H.W("&nbsp;&nbsp;<a href=\"" + m_PageContext.Request.ServerVariables["SCRIPT_NAME"] + "?idCase=" + idCase.ToString() +
							"&idTask=" + wi.Task.Id.ToString() + "&idWorkitem=" + wi.Id.ToString() + "\">" + sTaskName + "</a>");
						H.W("<BR>");
					}
				}
			}
		}

		/// <summary>
		/// Lists the user's event work items as links, leaving out the event whose task is the
		/// current one. Unlike dActivities it does not check CaseEditable.
		/// </summary>
		protected virtual void dEvents()
		{
			if (m_aUserWorkItem == null) return;

			// idCase stays fixed while idTask and idWorkitem are overwritten on each loop, so
			// every link gets a complete query string.
			Hashtable arrQueryString = new Hashtable();
			arrQueryString["idCase"] = idCase;
			bool bTitle = false;
			foreach (CWorkItem wi in m_aUserWorkItem)
			{
				if ((wi.Task.TaskType == ETaskType.Event) && wi.Task.Id != m_idTask)
				{
					if (!bTitle)
					{
						H.W("<b>" + CResourceManager.RM.GetString("UpperEvents") + "</b><BR>");
						bTitle = true;
					}
					string sEventName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskDisplayName", wi.Task.Id, wi.Task.DisplayName);
					arrQueryString["idTask"] = wi.Task.Id;
					arrQueryString["idWorkitem"] = wi.Id;
					H.W("&nbsp;&nbsp;<a href=\"" + m_PageContext.Request.ServerVariables["SCRIPT_NAME"] + A.BuildQueryString(arrQueryString) + "\">" + sEventName + "</a>");
					H.W("<BR>");
				}
			}
		}

		/// <summary>
		/// Adds user defined script
		/// </summary>
		protected virtual void UserScript()
		{
			// Writes the form's frmJS verbatim inside a script block. Nothing is written when
			// there is no FORM table, no row, or an empty frmJS.
			if (!dsCase.Tables.Contains("FORM")) return;
			DataTable dtForm = dsCase.Tables["FORM"];
			if (dtForm.Rows.Count == 0 || IsEmpty(dtForm.Rows[0]["frmJS"])) return;
			m_PageContext.RespWrite("\r" +
				"\r<script language=\"JavaScript\">\r");
            m_PageContext.RespWrite(dtForm.Rows[0]["frmJS"].ToString());
			m_PageContext.RespWrite("\r</script>\r");
		}

		/// <summary>
		/// Implementa info de Usuarios con Acceso
		/// </summary>
		protected virtual void UsersWithAccess()
		{
			// Only the setting value "0" hides the panel.
			if (Prirenor.Settings.CSettingsFactory.Settings["ShowUsersWithAccess"] != "0")
			{
				// The link toggles the BAT_UWA table's display between '' and 'none'.
				H.W("<tr><td><a href=\"javascript:void(0)\" onclick=\"document.getElementById('BAT_UWA').style.display=document.getElementById('BAT_UWA').style.display.length>0?'':'none';\">");
				H.W(CResourceManager.RM.GetString("UsersWithAccess") + "</a>");
				H.W("");
				
				H.W("<table id=BAT_UWA style=\"display='none'\">");

				// Assignees are tracked by UserName across all current work items, so a user
				// assigned to several tasks is listed once.
				Hashtable arrUsers = new Hashtable();
				foreach (CWorkItem WI in m_pInfo.CurrentWorkItems)
				{
					foreach (PrireNor.Organization.CUser item in WI.Assignees)
					{

						if (!arrUsers.Contains(item.UserName))
						{
							H.W("");

							// Writes one line for each user returned by the delegation lookup for
							// this assignee, limited to the process's workflow class.
							List<int> lstusers = _userDelegationManager.GetUsersWhoDelegateToUser(item.Id, WI.Process.ProcessDefinition.WorkflowClassId);
							foreach (int delegaterid in lstusers)
							{
								// A user manager is created and disposed for each delegating user.
								PrireNor.Organization.CUserManager oUserManager = new PrireNor.Organization.CUserManager();
								PrireNor.Organization.CUser oUser = oUserManager.getUser(delegaterid);

								// A disabled assignee's name and user name are wrapped in
								// strike-through tags.
								string sDisabled = item.Enabled ? string.Empty : "<s>";
								string sDisabled2 = item.Enabled ? string.Empty : "</s>";
								H.W("<B>[" + sDisabled + HttpUtility.HtmlEncode(item.FullName) + sDisabled2 + "</B></td><td>"
									+ sDisabled + HttpUtility.HtmlEncode(item.UserName) + sDisabled2 + "<B>]</B></td>");
								H.W("<td>&nbsp;" + CResourceManager.RM.GetString("DelegatesTo") + "<B>" + HttpUtility.HtmlEncode(oUser.FullName) + "</B></td>" +
									"<td>" + HttpUtility.HtmlEncode(oUser.UserName));

								oUserManager.Dispose();
							}
							// When there are no delegations, only the assignee's name and user
							// name are written.
							if (lstusers.Count == 0)
							{
								H.W("<B>" + HttpUtility.HtmlEncode(item.FullName) + "</B></td><td>" + HttpUtility.HtmlEncode(item.UserName));
							}

							H.W("");
							arrUsers.Add(item.UserName, null);
						}
					}
				}
				H.W("</table></td></tr>");
			}
		}

		/// <summary>
		/// Emits the client-side submit functions. The bOnSubmit flag blocks a second submit and
		/// shows ProcessingPleaseWait instead.
		/// </summary>
		protected virtual void VerifyForm()
		{
			H.W("\r" +
				"\r<script language=\"JavaScript\">\r");

            //Agregar fecha de hoy
            H.W("var dtToday = new Date(); if (document.frm." + MagicFormDefs.pfxHidden + "CreationDate) { var dtCreacion = new Date(GetValue(\"" + MagicFormDefs.pfxHidden + "CreationDate\")); }" +
                "var bOnSubmit = false;\r");
			
			H.W("function VerifyForm(sBtn) { \r");
			H.W("    BAonUnload();\r");
			H.W("\tif (bOnSubmit) { alert(\"" + CResourceManager.RM.GetString("ProcessingPleaseWait") + "\"); return false; } bValidar = false;\r");
			// Only a button named btnSiguiente turns on validation; Save and Back post without it.
			H.W("\tif (sBtn!=null && document.frm." + MagicFormDefs.pfxHidden + "Button) { SetValue(\"" + MagicFormDefs.pfxHidden + "Button\", sBtn.value); if (sBtn.name==\"btnSiguiente\")bValidar = true; } \r");
			// Validation runs vf0 through vf(iValFunctionIdx-1) through eval and returns on the
			// first failure; once all pass, the focus field is reset to 0.
			H.W("\tif (bValidar) { var bOK; for (i=0;i<" + iValFunctionIdx + ";i++) { bOK = false; eval(\"bOK = vf\" + i + \"();\".toString()); if (!bOK) { return false; } } SetValue(\"h_Focus\", 0); } EnableWizzard(false);\r");
			// Newlines in the confirm text are escaped so the JavaScript string literal stays on
			// one line.
			if (bPromptUserConfirmation) H.W("\tif (bValidar && !confirm(\"" + CResourceManager.RM.GetString("ConfirmMessage").Replace("\n", "\\n") + "\")) { return false; }\r");
			H.W("\tbOnSubmit = true; document.frm.submit(); document.body.style.cursor=\"wait\"; return true;\r");
			H.W("}\r");

			// BASubmitOnChance posts the form with URL set to "noredirect", records the changed
			// render id in Focus, and uses the save label. Because it passes a null button, no
			// validation runs.
			H.W("function BASubmitOnChance(idRender) { \r");
			H.W(string.Format("\tSetValue(\"{0}URL\", \"noredirect\"); SetValue(\"{0}Focus\", idRender); SetValue(\"{0}Button\", \"{1}\"); VerifyForm(null);\r", MagicFormDefs.pfxHidden, sBtnSave));
			H.W("}\r");

			//Add script for OnLoad-Action and behaviours of those renders
			H.W("function BAExecuteBehavioursAndActions() { \r");
			// Each render's command script is wrapped in its own try/catch so one failing script
			// does not stop the others.
			foreach(string sCommandScript in m_arrsRenderCommandScripts.Values)
			{
				H.W("try {" + sCommandScript + " }catch(e){}");
			}
			H.W("}\r");

			//Verifies cache data
			if (!m_bPrinterFriendly) H.W("var cache = new PageCache();\r");

			H.W("</script>\r");
		}

		/// <summary>
		/// Dibuja el footer de la forma
		/// </summary>
		/// <param name="bDisplayForm">blanco si se presenta la información del caso</param>
		protected virtual void FooterCase(bool bDisplayForm)
		{
			// In jQuery mode all case panels are skipped but Footer still runs, so the table and
			// form are closed in both modes.
			if (!_isJQuery)
			{
				// Case panels appear when no process is loaded or the process has already started.
				if ((m_pInfo == null) || (m_pInfo != null && m_pInfo.ProcessState != EProcessState.NotInitiated))
				{
					dCaseInformation();
					// Logs, the printable version (only when bDisplayForm is true) and the help
					// link are hidden only when the setting is "0".
					if (Prirenor.Settings.CSettingsFactory.Settings["ShowExtraCaseInformation"] != "0")
					{
						H.W("<tr><td colspan=\"100\"><br>");
						dLogs();
						if (bDisplayForm)
						{
							dPrintableVersion();
						}
						dHelpURL();
						H.W("");
					}
					dTasks();
					dSubProcesses();
					dPowerbyPrireNor();
				}
			}
			Footer();
		}

		protected virtual void Footer()
		{
			// The CD loader frame is added only when bCDRendered is set.
			if (bCDRendered)
			{
				H.W("");
				H.W("<nolayer><iframe id=\"frcdload\" width=\"1\" height=\"1\" z-index=\"0\" src=\"../ListaDetalle/Forms/CDLoad.htm\" frameborder=\"1\"></iframe></nolayer>");
				H.W("<noframe><ILAYER id=\"lycdload\" style=\"position:relative\" src=\"../ListaDetalle/Forms/CDLoad.htm\"></ILAYER></noframe>");
				H.W("");
			}

			// Closes the layout table opened in Header.
			H.W("</table>");

			H.W("\r" +
				"<script language=\"javascript\">\r<!--\r");

			// Per-render validation scripts, the accumulated sbJSValCode and the validation
			// exception message are all emitted in one script block.
			foreach(string sValidationScript in m_arrsRenderValidationScripts.Values)
			{
				H.W(sValidationScript);
			}

			H.W("\r" + sbJSValCode +
				"\r" + m_sShowValidationExceptionMessage +
				"\r-->\r</script>");

			// Puts focus on the first focusable render after a 600 ms delay unless
			// DisableFirstRenderFocus is "1"; errors are swallowed if the element is missing.
			if (m_sFirstFocableRender.Length > 0 && Prirenor.Settings.CSettingsFactory.Settings["DisableFirstRenderFocus"] != "1")
			{
				H.W("\r<script language=\"javascript\">\r<!--\r" +
					" setTimeout(setAutoFocus, 600); function setAutoFocus(){try{GetObject('" + m_sFirstFocableRender + "').focus();}catch(e){}}" +
					"\r-->\r</script>");
			}

			H.W("</form>");
			H.W("");
		}

		/// <summary>
		/// Writes a case summary: number, solution date, creator, state-specific rows, parent case
		/// and workflow path. It is shown only when a process is loaded and ShowCaseInformation is
		/// not false (it defaults to true).
		/// </summary>
		protected virtual void dCaseInformation()
		{
			if (m_pInfo != null && Prirenor.Settings.CSettingsFactory.GetBoolean("ShowCaseInformation", true))
			{
				H.W("<tr><td colspan=\"100\"><br>");
				H.W("<table class=\"BACaseInformation\" cellpadding=10>");
				H.W("");
				H.W("<table cellspacing=\"0\" cellpadding=\"0\">");
				H.W("<tr><td>" + CResourceManager.RM.GetString("CaseNumber") + ":</td>");
				H.W("<td>" + m_pInfo.RadicationNumber + "</td></tr>");
				H.W("<tr><td>" + CResourceManager.RM.GetString("SolutionDate") + ":</td>");
				H.W("<td>");
				// The solution date uses the short date pattern of the current UI culture.
				H.W(Convert.ToDateTime(m_pInfo.SolutionDate).ToString(m_PageContext.CurrentUICulture.DateTimeFormat.ShortDatePattern));
				H.W("</td></tr>");
				H.W("<tr><td>" + CResourceManager.RM.GetString("RadicatedBy") + ":</td>");
				H.W("<td>" + HttpUtility.HtmlEncode(m_pInfo.Creator.FullName) + "</td></tr>");

				// Completed and aborted cases show a status line, the aborted one with its reason;
				// open cases list task assignees, plus event assignees unless ShowEventAssignees
				// is false.
				if (m_pInfo.ProcessState == EProcessState.Completed)
				{
					H.W("<tr><td colspan=100>" + CResourceManager.RM.GetString("ClosedCase") + "</td></tr>");
				}
				else if (m_pInfo.ProcessState == EProcessState.Aborted)
				{
					H.W("<tr><td>" + CResourceManager.RM.GetString("AbortedCase") + ", " + CResourceManager.RM.GetString("AbortCasesReason") + ":</td>");
					H.W("<td>" + HttpUtility.HtmlEncode(m_pInfo.AbortReason) + "</td></tr>");
				}
				else
				{
					//Mostrar los usuarios asignados de las tareas
					drawCurrentAssignees(false);

					if (Prirenor.Settings.CSettingsFactory.GetBoolean("ShowEventAssignees", true))
					{
						//Mostrar los usuarios asignados de los eventos
						drawCurrentAssignees(true);
					}
				}

				if (m_pInfo.ParentProcessId > 0)
				{
					// The parent process is loaded only for its number and class name, then
					// disposed; DisableParentCaseLink writes the number as plain text instead of a
					// link.
					CProcess pParentInfo = m_oItem.GetProcessInfo(m_oUser, m_pInfo.ParentProcessId);
					H.W("<tr><td>" + CResourceManager.RM.GetString("ParentProcess") + ":</td>");
					string sClassParent = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", pParentInfo.ProcessDefinition.ProcDefClassId, pParentInfo.ProcessDefinition.DisplayName);
					if (!Prirenor.Settings.CSettingsFactory.GetBoolean("DisableParentCaseLink", false))
						H.W("<td><a href=\"../ListaDetalle/Detalle.aspx?idCase=" + m_pInfo.ParentProcessId + "\">" + pParentInfo.RadicationNumber + "</a>&nbsp;&nbsp;" + sClassParent + "</td></tr>");
					else
						H.W("<td>" + pParentInfo.RadicationNumber + "&nbsp;&nbsp;" + sClassParent + "</td></tr>");
					pParentInfo.Dispose();
				}
				H.W("<tr><td>" + CResourceManager.RM.GetString("ColHeader_BAWORKFLOWPATH") + ":</td>");
				string sClass = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName);
				int idWorkItem = 0;
				string sState = string.Empty;
				// When SelectCurrentWorkitem finds no work item, the state is empty and the path
				// ends with "/".
				CWorkItem wiInfo = SelectCurrentWorkitem(ref idWorkItem);
				if (wiInfo != null)
				{
					sState = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskDisplayName", wiInfo.Task.Id, wiInfo.Task.DisplayName);
				}
				// The path is the workflow class element path, then the class display name, "/"
				// and the current task's display name.
				H.W("<td>" + CApplicationUtils.GetElementPath(m_pInfo.ProcessDefinition.WorkflowClassVO.WorkflowClassId, true) + sClass + "/" + sState + "</td></tr>");
				H.W("");
				H.W("</table>");
				H.W("</table>");
				H.W("");
			}
		}
	}
}
