/*
 * Renders internal user and position fields of a dynamic form as HTML, resolves built-in case and
 * task values for query render fields, and supplies helpers for labels, help and change handlers,
 * return URLs, form validation and entity attribute paths. The render methods build markup in a
 * StringBuilder and end by passing it, with the resolved value, to RenderLabelAndControl.
 * GetInternalFieldValue first reads its path from RenderEx through GetRenderQueryParamInfo.
 * BaseRenderPropertyDesc renders the property table for the current mode and then rewrites the
 * command and validation scripts gathered while rendering, replacing ###path### markers by way of
 * htRenderPropertyForms and htRenderPaths. getAttrib and setAttrib walk attribute paths across
 * related entities, and GetScopeEnabled computes its flag once and keeps it in the operation
 * cache.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.Resources;

using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.Render.Util;
using PrireNor.WFES;
using PrireNor.BL.Item;
using PrireNor.BL.User;
using PrireNor.Organization;
using PrireNor.PAL;
using PrireNor.PAL.Util;

using Prirenor.Injection;
using Prirenor.UtilCommon;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render {
	public partial class CMagicForm:IMagicForm, IDisposable {

		/// <summary>
		///  Render Property Desc Internal Users
		/// </summary>
		/// <param name="sPF">SPropertyForm </param>
		/// <param name="oItemVal"></param>
		protected virtual void dInternalUser(ref SPropertyForm sPF,object oItemVal)
		{
			StringBuilder sb=new StringBuilder();
			// Se toma el valor por defecto de la propiedad definida en el diseño
			if (UtilCommons.IsNull(oItemVal)) {
				object oDefVal = GetDefaultValue(ref sPF);
				if (!UtilCommons.IsNull(oDefVal)) {
                    oItemVal = oDefVal;
				}
			}

			// Editable mode emits three controls: a hidden input that holds the user id under the
			// property name, a visible text box that shows the full name, and a search button
			// whose script opens the search dialog.
			if (sPF.isEditable)
			{
				string sUserName="";
                // Only an id that NullToInt turns into a positive number is looked up in the
                // WFUSER entity; anything else gives an empty name. For example, a value of 15
                // loads user 15 and shows its fullName attribute.
                if (UtilCommons.NullToInt(oItemVal, 0) > 0)
					sUserName=CEntityManager.GetEntity("WFUSER",Convert.ToInt32(oItemVal)).Attributes["fullName"].Value.ToString();

				sb.Append("<input Type=\"hidden\" id=\"" + sPF.sNamePrefix +sPF.sName+"\" name=\"" + sPF.sNamePrefix +sPF.sName+"\" value=\"" + oItemVal + "\" " + GetJSPropChangeCtrl(sPF) + ">");
				// The visible box is named from the hidden prefix, "Search" and the property name,
				// so the client script below can find it by that same composite name.
				sb.Append("<input id=\"" + MagicFormDefs.pfxHidden + "Search" + sPF.sNamePrefix + sPF.sName + "\" name=\"" + MagicFormDefs.pfxHidden + "Search" + sPF.sNamePrefix + sPF.sName + "\" value=\"" + HttpUtility.HtmlEncode(sUserName) + "\"" + GetJSHelpCtrl(sPF)+" size=40>&nbsp;&nbsp;");
				// The dialog URL carries the display form id, the WFUSER entity id, the text in
				// the search box, the fullName search attribute, and an AllowFullLike flag. The
				// search text is read in the browser at click time, because the C# string is
				// closed and reopened around a script expression. AllowFullLike is true only when
				// RenderEx has that key.
				string url; url= "../../App/JoinSearch/JoinSearchDialog.aspx?idJoinSearchForm="+sPF.idDisplayForm+"&idEnt="+PrireNor.EntityManager.CEntityManager.GetEntity("WFUSER").Id +
					"&sSearch=\" + escape(encodeURI(document.frm." + MagicFormDefs.pfxHidden + "Search" + sPF.sNamePrefix + sPF.sName + ".value.toString())) + \"" +
					"&sSearchAttrib=fullName"+
					"&AllowFullLike="+((sPF.RenderEx.ContainsKey("AllowFullLike"))?"true":"false")+"\"";

				sb.Append("<INPUT id=btn"+sPF.sNamePrefix+sPF.sName+"  TYPE=BUTTON value="+CResourceManager.RM.GetString("BtnSearch")+" name=btn"+sPF.sNamePrefix+sPF.sName+" LANGUAGE=javascript  onclick=\"return btn_"+sPF.sNamePrefix+sPF.sName+"_onclick()\">\r");
				sb.Append("<SCRIPT >\r");
				
				// Dialog callback: it takes the first returned option and, when its value is not
				// empty, copies the value into the hidden id input and the text into the visible
				// name box. A null result leaves both inputs unchanged.
				sb.Append("function btn_"+sPF.sNamePrefix+sPF.sName+"CallBack_onclick(oValue) {\r");
				sb.Append("\tif(oValue != null){\r");
				sb.Append("\t\tvar oOption = oValue[0];\r");
				sb.Append("\t\tif (oOption.value.length > 0){\r");
				sb.Append("\t\t\tdocument.frm."+ sPF.sNamePrefix+sPF.sName+ ".value = oOption.value;\r");
				sb.Append("\t\t\tdocument.frm."+ MagicFormDefs.pfxHidden + "Search" + sPF.sNamePrefix+sPF.sName+ ".value = oOption.text;\r");
				sb.Append("\t\t}\r");
				sb.Append("\t}\r");
				sb.Append("}\r");

				// Click handler: it passes an empty OPTION and a blank string in BAWindowParam,
				// then opens a 600 by 400 modal dialog with the URL above and the callback defined
				// just before.
				sb.Append("function btn_"+sPF.sNamePrefix+sPF.sName+"_onclick() {\r");
				sb.Append("\tvar oOption = document.createElement(\"OPTION\");\r");
				sb.Append("\tBAWindowParam = new Array();\r");
				sb.Append("\tBAWindowParam.push(oOption);\r");
				sb.Append("\tBAWindowParam.push(\" \");\r");
				sb.Append("\tShowBAWindowModal(\"Prirenor\",600,400,\""+url+",btn_"+sPF.sNamePrefix+sPF.sName+"CallBack_onclick);");
				sb.Append("}\r");
				sb.Append("</SCRIPT>\r");

			}
			else
			{
				// Read-only mode shows the HTML-encoded full name and keeps the id in a hidden
				// input, so the id still posts with the form; a null id posts as 0.
				string sUserName="";
                if (UtilCommons.NullToInt(oItemVal, 0) > 0)
					sUserName=CEntityManager.GetEntity("WFUSER",Convert.ToInt32(oItemVal)).Attributes["fullName"].Value.ToString();
		        sb.Append(HttpUtility.HtmlEncode(sUserName));
				sb.AppendFormat("<input type='hidden' name='{0}' value='{1}'>",sPF.sNamePrefix+sPF.sName, Prirenor.UtilCommon.UtilCommons.NullToInt(oItemVal,0));
			}
			RenderLabelAndControl (sPF, sb, oItemVal);
		}

		/// <summary>
		/// Render Property Desc Position
		/// </summary>
		/// <param name="sPF"></param>
		/// <param name="oItemVal"></param>
		protected virtual void dInternalPosition(ref SPropertyForm sPF,object oItemVal)
		{
			StringBuilder sb=new StringBuilder();
            // Se toma el valor por defecto de la propiedad definida en el diseño
            if (UtilCommons.IsNull(oItemVal))
            {
                object oDefVal = GetDefaultValue(ref sPF);
                if (!UtilCommons.IsNull(oDefVal))
                {
                    int optionId;
                    if (Int32.TryParse(oDefVal.ToString(), out optionId))
                        oItemVal = optionId;
                    else
                        oItemVal = null;
                }
            }

			// The full position list from the user manager feeds both the drop-down and the
			// read-only name lookup.
			ArrayList oPositions=m_PageContext.oBasicUserManager.getPositions();
			if (sPF.isEditable)
			{
				sb.Append("<select name=\"" + sPF.sNamePrefix + sPF.sName +"\"");
                sb.Append(GetJSHelpCtrl(sPF));
				sb.Append(GetJSPropChangeCtrl(sPF));
				// A first option with an empty value lets the user leave the position unset.
				sb.Append("><option value=\"\">--------------------\r");
				foreach (CPosition pos in oPositions)
				{
					sb.Append("<option value=");
					sb.Append(pos.Id);
					// An option is marked SELECTED only when its id equals the current value; with
					// a null value nothing is marked, so the blank first option shows.
					if (!IsNull(oItemVal))
						if (Convert.ToInt32(oItemVal) == pos.Id)
							sb.Append(" SELECTED");
					sb.Append(">");
					// Se agregan metadatos a estas opciones del lookup
					string sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.ORGPOSITION, "posDisplayName", pos.Id, pos.DisplayName);
					sb.Append(sDisplayName);
				}
				sb.Append("</select>");
			}
			else
			{
				string sDisplayItemval="";
				// Read-only mode stops at the first position whose id matches and shows its
				// DisplayName directly. If none matches, the text is empty, but the hidden input
				// still carries the id, or 0 when the value is null.
				if (!IsNull(oItemVal))
				{
					foreach (CPosition pos in oPositions)
					{
						if (Convert.ToInt32(oItemVal) == pos.Id)
						{
							sDisplayItemval=pos.DisplayName;
							break;
						}
					}
				}
				sb.Append(sDisplayItemval);
				sb.AppendFormat("<input type='hidden' name='{0}' value='{1}'>",sPF.sNamePrefix + sPF.sName, Prirenor.UtilCommon.UtilCommons.NullToInt(oItemVal,0));
			}
            RenderLabelAndControl(sPF, sb, oItemVal);
		}

		/// <summary>
		/// Get Info for BA_QUERY_RENDER fields 
		/// </summary>
		/// <param name="sPF"></param>
		/// <param name="bThrowException"></param>
		/// <returns></returns>
		protected virtual PrireNor.WFES.Query.QueryParamInfo GetRenderQueryParamInfo(SPropertyForm sPF, bool bThrowException)
		{
			// Path, range type and search type are read from RenderEx and upper-cased. Missing
			// keys give an empty path, "NONE" and "EXACT".
			PrireNor.WFES.Query.QueryParamInfo qpiParameters = new PrireNor.WFES.Query.QueryParamInfo();
			try
			{
				qpiParameters.sPath = sPF.RenderEx.Contains("InternalName") ? sPF.RenderEx["InternalName"].ToString().ToUpper() : string.Empty;
				qpiParameters.sRangeType = sPF.RenderEx.Contains("RangeType") ? sPF.RenderEx["RangeType"].ToString().ToUpper() : "NONE";
				qpiParameters.sSearchType = sPF.RenderEx.Contains("SearchType") ? sPF.RenderEx["SearchType"].ToString().ToUpper() : "EXACT";
			}
			catch (Exception exx)
			{
				// When reading RenderEx fails, bThrowException chooses between two outcomes: it
				// raises a form exception that names the render id, or it falls back to the
				// property name as path with the default range and search types.
				if (bThrowException)
					throw new PrireNor.Render.ExceptionManagement.CMagicFormException(BaseApplicationException.ENumberError.UnDefinedFrm, "RENDEREX field invalid for idRender " + sPF.idRender + " - " + exx.Message, exx, this.getParameters());
				else
				{
					qpiParameters.sPath = sPF.sName;
					qpiParameters.sRangeType = "NONE";
					qpiParameters.sSearchType = "EXACT";
				}
			}
			return qpiParameters;
		}

		/// <summary>
		/// Get internal field value
		/// </summary>
		/// <param name="sPF"></param>
		/// <returns></returns>
		protected virtual object GetInternalFieldValue(ref SPropertyForm sPF)
		{
			// Passing true makes a malformed RenderEx raise an exception here instead of falling
			// back to the property name.
			PrireNor.WFES.Query.QueryParamInfo qpiParameters = this.GetRenderQueryParamInfo(sPF, true);
			StringBuilder sb;
			// The upper-cased path chooses the value to return; case-level values come straight
			// from m_pInfo.
			switch (qpiParameters.sPath)
			{
				case "IDCASE":
					{
						return m_pInfo.Id;
					}
				case "RADNUMBER":
					{
						return m_pInfo.RadicationNumber;
					}
				case "PROCESSSTATE":
					{
						return m_pInfo.ProcessState;
					}
				case "CREATIONDATE":
					{
						return m_pInfo.CreationDate;
					}
				case "IDTASK":
				case "EXPIRYDATE":
				case "TASKSTATE":
					{
						// With a current task id, only that work item is read. The result is its
						// task display name, its time state, or its estimated solution date as a
						// short date string.
						if (m_idTask > 0)
						{
							CWorkItem workitem = m_pInfo.getWorkItem(m_idTask);
							if (qpiParameters.sPath == "IDTASK")
								return workitem.Task.DisplayName;
							else if (qpiParameters.sPath == "TASKSTATE")
								return GetTimeStateString(workitem.EstimatedSolutionDate, workitem.WorkItemState);
							else
								return workitem.EstimatedSolutionDate.ToShortDateString();
						}
						else
						{
							// Without a task id, the result is an HTML list of the current work
							// items of user-interaction or event type, each entry ending in <br>.
							// An entry is the task name, followed by the long date for EXPIRYDATE
							// or by the time state for TASKSTATE; for IDTASK it is the name alone.
							sb = new StringBuilder();
							foreach (CWorkItem workitem in m_pInfo.CurrentWorkItems)
							{
								if (workitem.Task.TaskType == ETaskType.UserInteraction || workitem.Task.TaskType == ETaskType.Event)
								{
									sb.Append(workitem.Task.DisplayName);
									switch (qpiParameters.sPath)
									{
										case "EXPIRYDATE":
											{
												sb.Append(m_PageContext.LongDate(workitem.EstimatedSolutionDate, true));
												break;
											}
										case "TASKSTATE":
											{
												sb.Append(GetTimeStateString(workitem.EstimatedSolutionDate, workitem.WorkItemState));
												break;
											}
									}
									sb.Append("<br>");
								}
							}
							return sb.ToString();
						}
					}
				case "SOLUTIONDATE":
					{
						return m_pInfo.SolutionDate;
					}
				case "IDAPPLICATION":
					{
						return m_pInfo.ProcessDefinition.Category.Application.DisplayName;
					}
				// The process definition's display name goes through WFCLASS metadata keyed by its
				// class id, with the plain name as the fallback.
				case "IDWFCLASS":
					{
						// Se agregan metadatos a DisplayName de la clase de flujo
						string sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", m_pInfo.ProcessDefinition.ProcDefClassId, m_pInfo.ProcessDefinition.DisplayName);
						return sDisplayName;
					}
				case "IDUSER":
				case "USERLOGINNAME":
				case "USERFULLNAME":
				case "USERPOSITION":
					{
						// Each current user-interaction or event work item gives one line ending
						// in <br>, listing every assignee as "task - value" with no separator
						// between assignees. For example, two assignees of task Review, looked up
						// by login name, give "Review - u1Review - u2<br>".
						sb = new StringBuilder();
						foreach (CWorkItem workitem in m_pInfo.CurrentWorkItems)
						{
							if (workitem.Task.TaskType == ETaskType.UserInteraction || workitem.Task.TaskType == ETaskType.Event)
							{
								foreach (PrireNor.Organization.CUser user in workitem.Assignees)
								{
									switch (qpiParameters.sPath)
									{
										case "IDUSER":
											{
												sb.Append(workitem.Task.DisplayName + " - " + user.Id);
												break;
											}
										case "USERLOGINNAME":
											{
												sb.Append(workitem.Task.DisplayName + " - " + user.UserName);
												break;
											}
										case "USERFULLNAME":
											{
												sb.Append(workitem.Task.DisplayName + " - " + user.FullName);
												break;
											}
										case "USERPOSITION":
											{
												sb.Append(workitem.Task.DisplayName + " - " + user.Position.Name);
												break;
											}
									}
								}
								sb.Append("<br>");
							}
						}
						return sb.ToString();
					}
				case "IDCREATOR":
					{
						return m_pInfo.Creator.Id;
					}
				case "CREATORLOGINNAME":
					{
						return m_pInfo.Creator.UserName;
					}
				case "CREATORFULLNAME":
					{
						return m_pInfo.Creator.FullName;
					}
				case "CREATORPOSITION":
					{
						return m_pInfo.Creator.Position.Name;
					}
				// These paths are recognized, but they always raise an exception that names the
				// render id.
				case "IDCATEGORY":
				case "IDPREVTASK":
				case "IDPREVASSIGNED":
				case "PREVASSIGNEDLOGINNAME":
				case "PREVASSIGNEDFULLNAME":
				case "PREVASSIGNEDPOSITION":
					{
						throw new System.ApplicationException("RENDEREX internal render not implemented for Query Render Id " + sPF.idRender);
					}
			}
			// Any other path, including the empty path that a missing InternalName gives, raises
			// an exception.
			throw new System.ApplicationException("RENDEREX internal render unknown for Query Render Id " + sPF.idRender);
		}

		/// <summary>
		/// Render a user field
		/// </summary>
		/// <param name="sPF"></param>
		/// <param name="drPD"></param>
		/// <param name="drItem"></param>
		/// <param name="dcItem"></param>
		protected virtual void RenderUserField(SPropertyForm sPF, DataRow drPD, DataRow drItem, DataColumn dcItem)
		{
			// The markup passed here is an empty table cell whose only content is an HTML comment
			// naming the render id.
			H.W("<td><!-- System or User Field not Found:" + sPF.idRender + " --></td>");
		}

		/// <summary>
		///  Gets the field label
		/// </summary>
		/// <param name="sPF"></param>
		/// <returns></returns>
		protected virtual string GetFieldLabel(SPropertyForm sPF)
		{
			// Se agregan metadatos a DisplayName de la propiedad
			string sRenderLabel = System.Web.HttpUtility.HtmlDecode(GetFormattedName(ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDER, "rdrDisplayName", sPF.idRender, sPF.sDisplayName)));
			// The label is the RENDER metadata display name, with the design name as fallback; it
			// is formatted and then HTML-decoded. A non-empty label gets a trailing colon, and
			// required fields are wrapped in bold tags. For example, "Amount" on a required field
			// becomes "<b>Amount:</b>", while an empty label stays empty with no colon.
			if (sPF.isRequired)
				return "<b>" + sRenderLabel + ((sRenderLabel.Length != 0) ? ":" : string.Empty) + "</b>";
            return sRenderLabel + ((sRenderLabel.Length != 0) ? ":" : string.Empty);
		}


		/// <summary>
		/// Gets the time state
		/// </summary>
		/// <param name="dtCheck"></param>
		/// <param name="eState"></param>
		/// <returns></returns>
		protected virtual string GetTimeStateString(DateTime dtCheck, EWorkItemState eState)
		{
			// A completed work item reports "already done" whatever its date. Otherwise
			// TaskUtility.GetTaskState classes the date as expired, due today or due later, and
			// any other result maps to the unknown-state text.
			if (eState == EWorkItemState.Completed)
			{
				return CResourceManager.RM.GetString("AltAlreadyDone");
			}
			switch (PrireNor.WFES.Util.TaskUtility.GetTaskState(dtCheck))
			{
				case ETaskState.Expired:
					{
						return CResourceManager.RM.GetString("AltExpired");
					}
				case ETaskState.ExpiresToday:
					{
						return CResourceManager.RM.GetString("AltTodayExpiration");
					}
				case ETaskState.ExpiresInTheFuture:
					{
						return CResourceManager.RM.GetString("AltFutureExpiration");
					}
				default:
					{
						return CResourceManager.RM.GetString("AltUnknownState");
					}
			}
		}

		protected virtual string GetJSHelpCtrl(SPropertyForm sPF)
		{
			// Without help text no handler is added. Single and double quotes in both texts become
			// escaped single quotes, because the texts sit inside single-quoted JavaScript strings
			// within a double-quoted attribute.
			if (sPF.sHelpText==null)
				return "";
			string sAux=sPF.sHelpText;
			sAux=sAux.Replace("'","\\'");
			sAux=sAux.Replace("\"","\\'");
			string sAux2=sPF.sDisplayName;
			sAux2=sAux2.Replace("'","\\'");
			sAux2=sAux2.Replace("\"","\\'");		
			return  " onFocus=\"setHelp('"+sAux2+"', '"+sAux+"', 1);\" ";
		}

		protected virtual string GetJSPropChangeCtrl(SPropertyForm sPF)
		{
			// Every control that uses this gets the same two hooks, so both property changes and
			// typed input reach the page-level change functions.
			return " onpropertychange=\"BARenderValueChanged();\" oninput=\"BAInputValueChanged();\" ";
		}

		protected virtual string BuildReturnURL(int idRender)
		{
			Hashtable htQS = new Hashtable();
			return this.BuildReturnURL(idRender, htQS);
		}
		/// <summary>
		/// Fills htQS, which is changed in place. It sets focus to the render id, adds idCase for a
		/// new case, and keeps the work item id while the process is open; once the process is
		/// completed, idWorkItem and idTask are reset to 0.
		/// </summary>
		protected virtual string BuildReturnURL(int idRender, Hashtable htQS)
		{
			if (m_bNewCase)
				htQS["idCase"] = idCase.ToString();
			//we add the 'focus' parameter
			htQS["focus"] = idRender;

			if (m_pInfo == null || m_pInfo.ProcessState != EProcessState.Completed)
			{
				htQS["idWorkItem"] = m_idWorkItem;
			}
			else
			{
				htQS["idWorkItem"] = 0;
				htQS["idTask"] = 0;
			}

			string sURL = "";
			// A ReturnURL of the form "BAReprocessReturnURL_target" yields the text after its
			// first underscore as is, and htQS is not used. For example,
			// "BAReprocessReturnURL_page.aspx?x=1" gives "page.aspx?x=1".
			if (ReturnURL.StartsWith("BAReprocessReturnURL"))
			{
				sURL = ReturnURL.Substring(ReturnURL.IndexOf("_") + 1);
			}
			else
			{
				// Otherwise the URL is the current script path plus the built query string.
				// ReturnURL is added, encoded, only when A.ReadQFString gives no ReturnURL value
				// and ReturnURL itself is not empty.
				string sReturnURL = A.ReadQFString("ReturnURL", "", MagicFormDefs.pfxHidden + "ReturnURL");
				if (sReturnURL.Length == 0 && ReturnURL != String.Empty)
				{
					htQS["ReturnURL"] = m_PageContext.BuildBAURLEncoded(ReturnURL);
				}
				sURL = m_PageContext.Request.ServerVariables["SCRIPT_NAME"] + A.BuildQueryString(htQS);
			}

			// A URL longer than the CharsToSaveReturnURLInDB setting, or longer than 1500
			// characters when that setting is absent, is replaced by what m_oItem.SaveReturnURL
			// returns. The result is then encoded and checked, and ValidateURL throws if the check
			// fails.
			if (sURL.Length > (Prirenor.Settings.CSettingsFactory.Settings["CharsToSaveReturnURLInDB"] != null ? Convert.ToInt32(Prirenor.Settings.CSettingsFactory.Settings["CharsToSaveReturnURLInDB"]) : 1500))
			{
				sURL = m_oItem.SaveReturnURL(sURL).ToString();
			}
			sURL = m_PageContext.BuildBAURLEncoded(sURL);
			ValidateURL(sURL);
			return sURL;
		}

		protected virtual string GetPictureSeparator(string sTagContent)
		{
			// Only the "Tareas" and "TareasRealizadas" sections get the collapse image; every
			// other tag content gets the expand image.
			if (sTagContent == "Tareas"
				|| sTagContent == "TareasRealizadas")
			{
				return "collapse.gif";
			}
			return "expand.gif";
		}

		protected virtual void BaseRenderPropertyDesc(DataTable dtPD, bool bEditable, string sEntityContext)
		{
			// A null table falls back to the PD table of the case data set. Render modes other
			// than Add and Edit render nothing here, but the scripts below are still parsed.
			if (dtPD == null)
			{
				dtPD = this.dsCase.Tables["PD"];
			}
			switch (this.RenderMode)
			{
				case ERenderMode.Add:
				{
					this.RenderPropertyDescAdd(dtPD, bEditable, sEntityContext);
					break;
				}
				case ERenderMode.Edit:
				{
					this.RenderPropertyDescEdit(dtPD, bEditable, sEntityContext);
					break;
				}
			}

			// A ###path### marker stands for an attribute path. It is resolved by
			// getMatchKeyForRenderJSOperations for the render that owns the script and replaced
			// with the matching htRenderPaths entry, so rendering must have filled those tables
			// first.
			Regex magicField = new Regex("###([^#]*)###");

			Dictionary<string, string> arrsRenderCommandScriptParsed = new Dictionary<string, string>();
			foreach (string key in this.m_arrsRenderCommandScripts.Keys)
			{
				string sScript = this.m_arrsRenderCommandScripts[key];
				string sScriptParsed = sScript;
				foreach (Match matchMagicField in magicField.Matches(sScript))
				{
					string sAttribPath = matchMagicField.Groups[1].Value;
					string matchKey = getMatchKeyForRenderJSOperations(sAttribPath, this.htRenderPropertyForms[key]);
					if (matchKey != null)
					{
						string sLabel = this.htRenderPaths[matchKey];
						sScriptParsed = sScriptParsed.Replace(matchMagicField.Value, sLabel);
					}
				}
				// A command script that still holds an unresolved marker is blanked so that no
				// partly parsed script remains; validation scripts below keep unresolved markers
				// as they are.
				if (magicField.Matches(sScriptParsed).Count > 0)
				{
					sScriptParsed = "";
				}
				arrsRenderCommandScriptParsed.Add(key, sScriptParsed);
			}
			// The parsed dictionaries replace the originals, so any later pass works on text that
			// has already been substituted.
			this.m_arrsRenderCommandScripts = arrsRenderCommandScriptParsed;

			Dictionary<string, string> arrsRenderValidationScriptParsed = new Dictionary<string, string>();
			foreach (string key in this.m_arrsRenderValidationScripts.Keys)
			{
				string sScript = this.m_arrsRenderValidationScripts[key];
				string sScriptParsed = sScript;
				foreach (Match matchMagicField in magicField.Matches(sScript))
				{
					string sAttribPath = matchMagicField.Groups[1].Value;
					string matchKey = getMatchKeyForRenderJSOperations(sAttribPath, this.htRenderPropertyForms[key]);
					if (matchKey != null)
					{
						string sLabel = this.htRenderPaths[matchKey];
						sScriptParsed = sScriptParsed.Replace(matchMagicField.Value, sLabel);
					}
				}
				arrsRenderValidationScriptParsed.Add(key, sScriptParsed);
			}
			this.m_arrsRenderValidationScripts = arrsRenderValidationScriptParsed;
		}

		protected bool ValidateForm()
		{
			return this.ValidateForm("");
		}

		/// <summary>
		/// When the vr value holds a non-empty Guid, that online rule runs first. Then, when
		/// A.ReadQFInt gives a form id other than -1, the form validator checks the entity;
		/// scope-aware validation is used only when GetScopeEnabled is true.
		/// </summary>
		protected bool ValidateForm(string sXPathBase)
		{
			bool bRes = true;
			Guid idValidationRuleOnLine = A.ReadQFGuid("vr", Guid.Empty);
			if (idValidationRuleOnLine != Guid.Empty)
			{
				String sXpathTarget = BAUtil.BuildXPath(this.sXpathPrefix, false);

				ProcessRule(idValidationRuleOnLine, true, sXpathTarget);
			}
			int idForm = A.ReadQFInt(MagicFormDefs.pfxHidden + "idForm", -1);
			if (idForm != -1)
			{
				string sVisibleGridsValidate = A.ReadQFString(MagicFormDefs.pfxHidden + "BAVisibleGrids", "");
				CFormValidator fValidator = new CFormValidator(idForm, sVisibleGridsValidate);

				if (GetScopeEnabled())
				{
					bRes = fValidator.Validate(getApiWorkItem(sXPathBase), getScope(), this.oEntity, sXPathBase, m_oUser.Credential);
				} else {
					bRes = fValidator.Validate(this.oEntity, m_oUser.Credential);
				}
				
				// A failed check records the failing render id for focus and throws a validation
				// exception carrying the RENDERVALIDATION metadata message. As a result, the
				// method never returns false.
				if (!bRes)
				{
					m_iControlFocus = fValidator.idRenderError;
					string sErrorMessage = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDERVALIDATION, "rdrValMessage", fValidator.idRenderValidationError, fValidator.sErrorMessage);
					throw new PrireNor.Defs.CValidationException(PrireNor.Defs.BaseApplicationException.ENumberError.VALIDATION_ERROR, sErrorMessage, false);
				}
			}
			return bRes;
		}

		protected static CEntity GetEntityInstance(int idEntity, object oKeyValue)
		{
			// A null or empty key gives a keyless entity; any other key loads the entity for that
			// key.
			if (IsNull(oKeyValue) || oKeyValue.ToString().Equals(string.Empty))
				return CEntityManager.GetEntity(idEntity);
			return CEntityManager.GetEntity(idEntity, oKeyValue);
		}

		protected static string[] GetAttribPathArray(string sAttribPath)
		{
			string[] sEntityAttribs;
			// A path with a dot after its first character is split on dots; any other path is
			// split on "__". In both cases each "[" starts its own segment. For example,
			// "Customer.Address[2]" gives Customer, Address and [2], and "Items[1]" gives Items
			// and [1].
			if (sAttribPath.IndexOf(".") > 0)
			{
				sAttribPath = sAttribPath.Replace("[", ".[");
				sEntityAttribs = sAttribPath.Split(new char[] { '.' });
			}
			else
			{
				sAttribPath = sAttribPath.Replace("[", "__[");
				sEntityAttribs = Vision.Util.CString.Split(sAttribPath, "__");
			}
			return sEntityAttribs;
		}

		protected static object getAttrib(int idEnt, object oEntityKey, string sAttribName)
		{
			CEntity oEntity;
			CAttribute att = null;

			// A null or DBNull key returns null without loading any entity.
			if (oEntityKey == null || oEntityKey == DBNull.Value)
				return null;

			oEntity = GetEntityInstance(idEnt, oEntityKey);

			string[] EntityAttribs = GetAttribPathArray(sAttribName);
			// Each segment except the last follows a related-entity attribute to the next entity,
			// using the attribute value as key; a segment that is not a relation keeps the current
			// entity. The value of the last attribute is returned.
			for (int i = 0; i < EntityAttribs.Length; i++)
			{
				att = oEntity.Attributes[EntityAttribs[i]];
				if (i < EntityAttribs.Length - 1 && att.IdRelatedEntity > 0)
				{
					oEntity = GetEntityInstance(Convert.ToInt32(att.IdRelatedEntity), att.Value);
				}
			}
			return att.Value;
		}

		protected static bool setAttrib(string sEntityName, object oEntityKey,
			string sAttribName, object oAttribValue)
		{
			CEntity oEntity;
			CAttribute att = null;
			// Returns false for a null or DBNull key. Otherwise it walks the path as getAttrib
			// does and returns true after saving.
			if (oEntityKey == null || oEntityKey == DBNull.Value)
				return false;
			oEntity = CEntityManager.GetEntity(sEntityName, oEntityKey);
			string[] EntityAttribs = GetAttribPathArray(sAttribName);
			for (int i = 0; i < EntityAttribs.Length; i++)
			{
				att = oEntity.Attributes[EntityAttribs[i]];
				if (i < EntityAttribs.Length - 1 && att.IdRelatedEntity > 0)
				{
					// An empty relation on the way is filled with a new related entity: its
					// display attribute is cleared, the entity is added, its key is stored on the
					// parent, the parent is saved, and the walk continues into the new entity.
					if (!(IsNull(att.Value)))
						oEntity = CEntityManager.GetEntity(Convert.ToInt32(att.IdRelatedEntity), att.Value);
					else
					{
						CEntity oEntityTemp = CEntityManager.GetEntity(Convert.ToInt32(att.IdRelatedEntity));
						if (oEntityTemp.DisplayAttrib.Length > 0)
							oEntityTemp.Attributes[oEntityTemp.DisplayAttrib].Value = DBNull.Value;
						att.Value = oEntityTemp.Add(true);
						oEntity.Update();
						oEntity = oEntityTemp;
					}
				}
			}
			// Only the last entity reached receives the value and is updated.
			att.Value = oAttribValue;
			oEntity.Update();
			return true;
		}

		protected static bool IsNull(object value)
		{
			return UtilCommons.IsNull(value);
		}

		protected static bool IsEmpty(object value)
		{
			return Prirenor.DA.CDAUtil.IsEmptyDB(value);
		}

		protected static DataTable CreateTableFromDataView(DataView obDataView)
		{
			// A null view gives null. Otherwise the rows the view exposes, in view order, are
			// copied into a new table with the schema of the view's source table.
			if (obDataView == null)
			{
				return null;
			}
			DataTable obTable = obDataView.Table.Clone();

			int index = 0;
			string[] ColumnNames = new string[obTable.Columns.Count];
			foreach (DataColumn column in obTable.Columns)
			{
				ColumnNames[index++] = column.ColumnName;
			}

			IEnumerator enumerator = obDataView.GetEnumerator();
			while (enumerator.MoveNext())
			{
				DataRowView dvRow = (DataRowView)enumerator.Current;
				DataRow drNewRow = obTable.NewRow();
				foreach (string columnName in ColumnNames)
				{
					drNewRow[columnName] = dvRow[columnName];
				}
				obTable.Rows.Add(drNewRow);
			}
			
			return obTable;
		}

		private void ValidateURL(string Url)
		{
			Uri urlObtained;
			// Throws when the text is neither a relative nor an absolute URI, or when it contains
			// any of ( ) * ; < > |.
			if (!Uri.TryCreate(Url, UriKind.RelativeOrAbsolute, out urlObtained))
			{
				throw new ApplicationException("The Return Url is not Valid: " + Url);
			}

			Regex restrictedChars = new Regex("([\\(\\)\\*\\;\\<\\>\\|])");
			if (restrictedChars.IsMatch(Url))
			{
				throw new ApplicationException("The Return Url is not Valid: " + Url);
			}
		}

		protected bool GetScopeEnabled()
		{
			// The flag is computed once and stored in the operation cache under SPE and
			// ScopeEnabled, and later calls return the cached value. With process info the flag is
			// the process definition's SupportsScopes; without it, the flag is true when
			// A.ReadQFInt for h_isScopeEnabled gives a positive number.
			object oRes = PrireNor.Cache.CCacheManager.OperationCache.GetData("SPE", "ScopeEnabled");

			if (oRes == null)
			{
				bool processScopeEnabled = true;
				if (m_pInfo != null)
				{
					processScopeEnabled = m_pInfo.ProcessDefinition.SupportsScopes;
				} 
				else 
				{
					processScopeEnabled = A.ReadQFInt("h_isScopeEnabled", 0, "isScopeEnabled") > 0;
				}

				PrireNor.Cache.CCacheManager.OperationCache.Add("SPE", "ScopeEnabled", processScopeEnabled);
				oRes = processScopeEnabled;
			}

			return (bool)oRes;

		}
	}
}
