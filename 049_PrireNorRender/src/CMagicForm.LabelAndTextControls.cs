using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Prirenor.UtilCommon;

namespace PrireNor.Render
{
	public partial class CMagicForm : PrireNor.Defs.IMagicForm, System.IDisposable
	{
		protected virtual void drawCurrentAssignees(bool bEvents)
		{
			string firstUser = string.Empty;
			Hashtable foundUsers = new Hashtable();

			String sLabel = (bEvents ? Util.CResourceManager.RM.GetString("CurrentEventAssignee") : Util.CResourceManager.RM.GetString("CurrentAssignee"));

			H.W("<tr><td>" + sLabel + "</td>");
			H.W("<td>");
			foreach (PrireNor.WFES.CWorkItem oWorkitem in m_pInfo.CurrentWorkItems)
			{
				if (oWorkitem.Assignees.Count > 0)
				{
					foreach (PrireNor.Organization.CUser oUser in oWorkitem.Assignees)
					{
						string userName = oUser.UserName;
						if (!foundUsers.Contains(userName))
						{
							if (bEvents)
							{
								// Search for the tasks that receives an event
								if (oWorkitem.Task.TaskType  == PrireNor.Defs.ETaskType.SendTask)
								{
									firstUser = oUser.FullName;
									foundUsers.Add(userName, firstUser);
								}
							}
							else
							{
								// Has to search for tasks that don't receives an event
								if (oWorkitem.Task.TaskType  != PrireNor.Defs.ETaskType.SendTask)
								{
									firstUser = oUser.FullName;
									foundUsers.Add(userName, firstUser);
								}
							}
						}
					}
				}
			}

			if (foundUsers.Count > 1)
			{
				string sDiv = bEvents ? "BE_CA" : "BA_CA";

				H.W("<a href=\"javascript:void(0)\" onclick=\"document.getElementById('" + sDiv + "').style.display=document.getElementById('" + sDiv + "').style.display.length>0?'':'none';\">");
				H.W(Util.CResourceManager.RM.GetString("CurrentAssignedUsers"));
				H.W("</a>");
				H.W("<table id=" + sDiv + " style=\"display='none'\">");
				IEnumerator oEnum = foundUsers.GetEnumerator();
				while(oEnum.MoveNext())
				{
					// Assigned users are shown in div element
					string currentUser = ((DictionaryEntry)oEnum.Current).Value.ToString();
					H.W(String.Format("<tr><td>{0}</td></tr>", HttpUtility.HtmlEncode(currentUser)));
				}
				H.W("</table>");
			}
			else
			{
				// Show current assigned user directly
				H.WEnc(firstUser);
			}

			H.W("</td></tr>");
		}

		protected virtual void dLogs()
		{
			if (m_oBLAuthorization.HasAccessToPage(m_oUser.Credential, Prirenor.MD.BusinessEntities.Security.AuthorizationPages.StateLog))
			{
				m_PageContext.RespWrite("<a href=\"../Log/log.aspx?idCase=" + idCase + "&logtype=s&ReturnURL=");
				m_PageContext.RespWrite(BuildReturnURL(0));
				m_PageContext.RespWrite("\">");
				m_PageContext.RespWrite("<img src=\"../../img/WorkPortal/StateLogIcon.png\" border=\"0\" alt=\"" + Util.CResourceManager.RM.GetString("StateLog") + "\">");
				m_PageContext.RespWrite("</a>&nbsp;&nbsp;");
			}
		}
		protected virtual void dHelpURL()
		{
			//WorkItem help
			if (m_sTaskHelpURL.Trim() != "")
			{
				m_PageContext.RespWrite("<a href=\"" +(m_sTaskHelpURL.StartsWith("http://")?m_sTaskHelpURL:"http://"+m_sTaskHelpURL)+"\" target=\"_blank\">");
				m_PageContext.RespWrite("<img src=\"../../img/WorkPortal/HelpPage.png\" border=\"0\" alt=\"" + Util.CResourceManager.RM.GetString("TaskHelpURL") + "\">");
				m_PageContext.RespWrite("</a>&nbsp;&nbsp;");

			}
			// Work flow class help
			if(m_pInfo!=null && m_pInfo.ProcessDefinition.HelpURL.Length>0)
			{
				m_PageContext.RespWrite("<a href=\"" + (m_pInfo.ProcessDefinition.HelpURL.StartsWith("http://") ? m_pInfo.ProcessDefinition.HelpURL : "http://"+m_pInfo.ProcessDefinition.HelpURL)+"\" target=\"_blank\">");
				m_PageContext.RespWrite("<img src=\"../../img/WorkPortal/WFClassHelpPage.png\" border=\"0\" alt=\"" + Util.CResourceManager.RM.GetString("WFClassHelpURL") + "\">");
				m_PageContext.RespWrite("</a>&nbsp;&nbsp;");
			}
		}
		protected virtual void dPrintableVersion()
		{
			if (m_oBLAuthorization.HasAccessToPage(m_oUser.Credential, Prirenor.MD.BusinessEntities.Security.AuthorizationPages.CaseSearch))
			{
				m_PageContext.RespWrite("<a href=\"javascript:void(0)\" onClick=\"openWindow('../ListaDetalle/PrintVersion.aspx" + A.BuildQueryStringFromCollection(m_PageContext.Request.QueryString) + "',800, 600 ,1 ,1 ,0 ,0 ,1 ,10 ,10 );\">");
				m_PageContext.RespWrite("<img src=\"../../img/WorkPortal/PrintableIcon.png\" border=\"0\" alt=\"" + Util.CResourceManager.RM.GetString("PrintableVersion") + "\">");
				m_PageContext.RespWrite("</a>&nbsp;&nbsp;");
			}
		}

		protected virtual void dTasks()
		{
			H.W("<tr><td colspan=\"100\"><br>");
			dActivities();
			H.W("</td></tr>");
			H.W("<tr><td colspan=\"100\"><br>");
			dEvents();
			H.W("</td></tr>");
		}


		protected virtual void dPowerbyPrireNor()
		{
		}


		#region Implementation of IMagicForm

		public void ConfigWorkItemQuery(PrireNor.Web.Interfaces.QueryEngine.Model.IWorkItemQuery oWIQuery)
		{
			oWIQuery.OpenCases = oWIQuery.ClosedCases = true;
			oWIQuery.idCase.SortOrder = 1;
			oWIQuery.AllAppsSearch = true;
			oWIQuery.IsSubProcess = true;
			oWIQuery.Page = UtilCommons.IsEmpty(m_PageContext.Request.QueryString["pag"]) ? oWIQuery.Page :
			  Convert.ToInt32(m_PageContext.Request.QueryString["pag"]); ;
		}

		protected virtual void RenderSubProcesses(Util.CGrid oGridSP, DataTable dtSubProcesses)
		{
			oGridSP.Draw(dtSubProcesses);
		}


		/// <summary>
		/// Builds the HTML for a common labeled control. Not add any values because value are gets on Render process.
		/// THe label is added according to the Style value. See Enum eDisplayType for more details.
		/// </summary>
		protected virtual void RenderLabelAndControl(PrireNor.Defs.SPropertyForm sPF, StringBuilder sbHTMLValue)
		{
			RenderLabelAndControl(sPF, sbHTMLValue, null);
		}


		/// <summary>
		/// Builds the HTML for a common labeled control. Not add any values because value are gets on Render process.
		/// THe label is added according to the Style value. See Enum eDisplayType for more details.
		/// </summary>
		/// <remarks>
		/// !Warning! The oValue parameter is not used for render. This parameter is only used for Hidden fields use. 
		/// This feature create a new Hidden that preserve values in readonly mode
		/// </remarks>
		protected virtual void RenderLabelAndControl(PrireNor.Defs.SPropertyForm sPF, StringBuilder sbHTMLValue, object oValue)
		{
			RenderLabelAndControl(sPF, sbHTMLValue, oValue, true);
		}

		/// <summary>
		/// Builds the HTML for a common labeled control. Not add any values because value are gets on Render process.
		/// THe label is added according to the Style value. See Enum eDisplayType for more details.
		/// </summary>
		/// <remarks>
		/// !Warning! The oValue parameter is not used for render. This parameter is only used for Hidden fields use. 
		/// This feature create a new Hidden that preserve values in readonly mode
		/// </remarks>
		protected virtual void RenderLabelAndControl(PrireNor.Defs.SPropertyForm sPF, StringBuilder sbHTMLValue, object oValue, bool bFocusEnabled)
		{
			// Colspan
			int colspan = (sPF.RenderEx.ContainsKey("Colspan")) ? Convert.ToInt32(sPF.RenderEx["Colspan"]) : 0;
			string colspanS = (colspan == 0) ? "" : " colspan=" + colspan;

			// LabelField style and ValueField style
			string sLabelAlign = "";
			sLabelAlign += this.GetLabelWidth(sPF);
			switch (sPF.iLabelAlign)
			{
				case (int)PrireNor.Defs.EGridColumnAlign.Default:
					break;
				case (int)PrireNor.Defs.EGridColumnAlign.Left:
					sLabelAlign += " align=\"left\"";
					break;
				case (int)PrireNor.Defs.EGridColumnAlign.Center:
					sLabelAlign += " align=\"center\"";
					break;
				case (int)PrireNor.Defs.EGridColumnAlign.Right:
					sLabelAlign += " align=\"right\"";
					break;
				case (int)PrireNor.Defs.EGridColumnAlign.Justify:
					sLabelAlign += " align=\"justify\"";
					break;
			}
			string sValueAlign = "";
			sValueAlign += this.GetValueWidth(sPF);
			switch (sPF.iValueAlign)
			{
				case (int)PrireNor.Defs.EGridColumnAlign.Default:
					break;
				case (int)PrireNor.Defs.EGridColumnAlign.Left:
					sValueAlign += " align=\"left\"";
					break;
				case (int)PrireNor.Defs.EGridColumnAlign.Center:
					sValueAlign += " align=\"center\"";
					break;
				case (int)PrireNor.Defs.EGridColumnAlign.Right:
					sValueAlign += " align=\"right\"";
					break;
				case (int)PrireNor.Defs.EGridColumnAlign.Justify:
					sValueAlign += " align=\"justify\"";
					break;
			}

			// If the HTMLRenderer 2 is available
			if (this.m_bLineBreakTagTable)
			{
				sLabelAlign += " id=\"RR_" + this.GetElementIDForRender(sPF) + "\"" + " name=\"RR_" + GetElementIDForRender(sPF) + "\"";
				sValueAlign += " id=\"RR_" + this.GetElementIDForRender(sPF) + "\"" + " name=\"RR_" + GetElementIDForRender(sPF) + "\"";
			}

			sValueAlign += colspanS;

			// Adding focus anchor
			if (bFocusEnabled)
			{
				if (sPF.isEditable && ControlFocus == sPF.idRender && !m_bIsSetFocus)
				{
					sbHTMLValue.Append("<a name=\"BAFocus\" href=\"javascript:void(0);\" style=\"text-decoration:none\">&nbsp;</a>");
					m_bIsSetFocus = true;
				}
			}

			switch (sPF.iTypeDisplayField)
			{
				case (int)Prirenor.BusinessEntities.Forms.DisplayType.Both:
					this.RenderFieldLabel(sPF, sLabelAlign);
					H.W("<td" + sValueAlign + ">" + sbHTMLValue + "");
					break;
				case (int)Prirenor.BusinessEntities.Forms.DisplayType.Label:
					H.W("<td" + sLabelAlign + ">" + this.GetFieldLabel(sPF));
					break;
				case (int)Prirenor.BusinessEntities.Forms.DisplayType.Value:
					// Line break table
					if (!m_bLineBreakTagTable)
					{
						if (colspan == 0) sValueAlign += " colspan=2";
					}
					// Printer Friendly
					if (m_bPrinterFriendly && sPF.iType == (int)Prirenor.BusinessEntities.Forms.RenderType.Check)
					{
						H.W("<td" + sValueAlign + ">" + (sPF.isVisible ? sbHTMLValue.ToString().Replace(" ", "") : null) + "");
					}
					else
					{
						H.W("<td" + sValueAlign + ">" + (sPF.isVisible ? sbHTMLValue : null) + "");
					}
					break;
				case (int)Prirenor.BusinessEntities.Forms.DisplayType.Reversed:
					H.W("<td" + sValueAlign + ">" + sbHTMLValue.ToString() + "</td>");
					H.W("<td" + sLabelAlign + ">" + this.GetFieldLabel(sPF));
					break;
				case (int)Prirenor.BusinessEntities.Forms.DisplayType.Vertical:
					H.W("<td" + sLabelAlign + colspanS + "  ><table>");
					H.W("<tr><td" + sLabelAlign + ">" + GetFieldLabel(sPF) + "</td></tr>");
					H.W("<tr><td" + sValueAlign + ">" + sbHTMLValue + "</td></tr></table>");
					break;
			}

			// Creating hidden for editable fields in view mode
			if (this.CaseOpen && !sPF.isEditable)
			{
				if (sPF.iType == 13) dHiddenDate(sPF.sNamePrefix + sPF.sName, oValue, GetJSPropChangeCtrl(sPF), true);
				else if (sPF.iType == 6) dHiddenDate(sPF.sNamePrefix + sPF.sName, oValue, GetJSPropChangeCtrl(sPF), false);
				else dHidden(sPF.sNamePrefix + sPF.sName, oValue, GetJSPropChangeCtrl(sPF));
			}

			H.W("</td>");
		}


		protected virtual string GetLabelWidth(PrireNor.Defs.SPropertyForm sPF)
		{
			string sLabelAlign = " width=\"30%\"";
			if (sPF.RenderEx.ContainsKey("labelWidth"))
			{
				sLabelAlign = sPF.RenderEx["labelWidth"].ToString().Trim();
				if (sLabelAlign.Length > 0)
					sLabelAlign = " width=\"" + sLabelAlign + "\"";
			}
			return sLabelAlign;
		}

		protected virtual string GetValueWidth(PrireNor.Defs.SPropertyForm sPF)
		{
			string sValueAlign = "";
			if (sPF.RenderEx.ContainsKey("valueWidth"))
			{
				sValueAlign = sPF.RenderEx["valueWidth"].ToString().Trim();
				if (sValueAlign.Length > 0)
					sValueAlign = " width=\"" + sValueAlign + "\"";
			}
			return sValueAlign;
		}


		/// <summary>
		/// Renders the field label. This is only used for TDIS_FIELDWITHLABEL and TDIS_FIELDWITHOUTLABEL render styles
		/// </summary>
		/// <param name="sPF">Form</param>
		/// <param name="sLabelTDProp">Label html properties</param>
		protected virtual void RenderFieldLabel(PrireNor.Defs.SPropertyForm sPF, string sLabelTDProp)
		{
			if (sPF.iTypeDisplayField == (int)Prirenor.BusinessEntities.Forms.DisplayType.Both ||
				sPF.iTypeDisplayField == (int)Prirenor.BusinessEntities.Forms.DisplayType.Label)
			{
				H.W("<td" + sLabelTDProp + ">" + GetFieldLabel(sPF) + "</td>");
			}
		}


		/// <summary>
		/// Check if the element value is going to be rendered. This method work for the fields when the render type is set 
		/// to Label only. In this case return false becouse not need to call to DataAccess
		/// </summary>
		/// <param name="sPF">Form</param>
		/// <returns>Wether the value is going to be rendered</returns>
		protected virtual bool DisplayValue(PrireNor.Defs.SPropertyForm sPF)
		{
			return (sPF.iTypeDisplayField != (int)Prirenor.BusinessEntities.Forms.DisplayType.Label);
		}


		/// <summary>
		/// Gets the ID used for the HTML element of the field
		/// </summary>
		/// <param name="sPF">Field definition</param>
		/// <returns>ID if the HTML element</returns>
		protected virtual string GetElementIDForRender(PrireNor.Defs.SPropertyForm sPF)
		{
			if (sPF.sName.Length > 0)
				return sPF.sNamePrefix + sPF.sName;
			else if (sPF.idFact > 0)
				return PrireNor.Defs.MagicFormDefs.pfxFact + sPF.idFact + sPF.idRender;
			else return sPF.idRender.ToString();
		}


		/// <summary>
		/// Render a text control
		/// </summary>
		protected virtual void dText(PrireNor.Defs.SPropertyForm sPF)
		{
			bool isRel = false;
			object oValue = this.GetAttValue(ref sPF, ref isRel);
			if (IsNull(oValue)) oValue = "";
			bool bRetype = (sPF.RenderEx.ContainsKey("ReType")) ? UtilCommons.ReadBoolean(sPF.RenderEx["ReType"].ToString()) : false;
			oValue = oValue.ToString().Trim();
			StringBuilder sb = new StringBuilder();
			if (sPF.isEditable)
			{
				// Control ATexto
				string sPattern = "texto";
				string sRegExp = "";
				if (sPF.RenderEx.ContainsKey("RegExp") && sPF.RenderEx["RegExp"].ToString().Length > 0)
				{
					sPattern = "regExp";
					sRegExp = "regExp=" + sPF.RenderEx["RegExp"].ToString();
				}

				int iSize = (sPF.RenderEx.Contains("Size")) ? Convert.ToInt32(sPF.RenderEx["Size"]) : sPF.iMaxLength;
				//Text area
				if (iSize >= 60 || iSize == 0)
				{
					sb.AppendFormat("<textarea cols=50 rows=3 name=\"{0}\" class=\"mask BgInput\" maxlength={2} size={3} title=\"{4}\" {5} {6} ReType={8} preset=\"a{9}\" {10}>{7}</textarea>",
					   sPF.sNamePrefix + sPF.sName, HttpUtility.HtmlEncode(oValue.ToString()), sPF.iMaxLength, sPF.iMaxLength,
					   sPF.sDescription, this.GetJSHelpCtrl(sPF), GetJSPropChangeCtrl(sPF), HttpUtility.HtmlEncode(oValue.ToString()), bRetype ? "true" : "false", sPattern, sRegExp);
				}
				//Text box
				else if (iSize < 60)
				{
					sb.AppendFormat("<input name=\"{0}\" class=\"mask BgInput\" value=\"{1}\" maxlength={2} size={3} title=\"{4}\" {5} {6} ReType={7} preset=\"{8}\" {9}>",
					   sPF.sNamePrefix + sPF.sName, HttpUtility.HtmlEncode(oValue.ToString()), sPF.iMaxLength, iSize,
					   sPF.sDescription, this.GetJSHelpCtrl(sPF), GetJSPropChangeCtrl(sPF), bRetype ? "true" : "false", sPattern, sRegExp);
				}

				SetFirstFocableRender(sPF.sNamePrefix + sPF.sName, sPF.idRender);

				if (!GetScopeEnabled()) sb.Append(AppendOVScript(sPF.sNamePrefix + sPF.sName, (!IsNull(oValue) ? oValue.ToString() : ""), Prirenor.BusinessEntities.Forms.RenderType.Text));
			}
			else
			{
				// Wrap long texts
                if (oValue.ToString().Length > 400)
                {
					string sAlign = "";
					switch( sPF.iValueAlign )
					{
						case (int)PrireNor.Defs.EGridColumnAlign.Center:
							sAlign = "text-align: center";
							break;
						case (int)PrireNor.Defs.EGridColumnAlign.Right:
							sAlign = "text-align: right";
							break;
						case (int)PrireNor.Defs.EGridColumnAlign.Justify:
							sAlign = "text-align: justify";
							break;
						default:
							sAlign = "text-align: left";
							break;
					}
                    sb.AppendFormat("<div style=\"{0};overflow:auto;width:100%;height:auto;white-space:normal\">{1}</div>", sAlign, HttpUtility.HtmlEncode(oValue.ToString()));
                }
                else
                {
                    sb.Append(HttpUtility.HtmlEncode(oValue.ToString()));
                }

				if (isRel)
				{
					sb.Append("<input type=hidden name=\"");
					sb.Append(sPF.sNamePrefix);
					sb.Append(sPF.sName);
					sb.AppendFormat("\" value=\"{0}\">", HttpUtility.HtmlEncode(oValue.ToString()));
				}
			}
			// Rendering
			this.RenderLabelAndControl(sPF, sb, oValue);

			// Storing first focusable tab name
			if (sPF.idRender > 0 && ControlFocus == sPF.idRender && sPF.idRenderTab != 0)
				m_sFocusTab = "t" + sPF.idRenderTab;
		}


		/// <summary>
		/// Render a text box control for multiple document lines
		/// </summary>
		/// <remarks>This is the same as the TextBox but allowing display mulitlines</remarks>
		protected virtual void dTextEx(PrireNor.Defs.SPropertyForm sPF)
		{
			bool isRel = false;
			object oValue = this.GetAttValue(ref sPF, ref isRel);
			if (IsNull(oValue)) oValue = "";
			StringBuilder sb = new StringBuilder();
			int iColSize = (sPF.RenderEx.Contains("ColSize")) ? Convert.ToInt32(sPF.RenderEx["ColSize"]) : 50;
			int iRowSize = (sPF.RenderEx.Contains("RowSize")) ? Convert.ToInt32(sPF.RenderEx["RowSize"]) : 3;
			bool bRetype = (sPF.RenderEx.ContainsKey("ReType")) ? UtilCommons.ReadBoolean(sPF.RenderEx["ReType"].ToString()) : false;
			//Text box
			if (sPF.isEditable)
			{
				// Control ATexto
				string sPattern = "atexto";
				string sRegExp = "";
				if (sPF.RenderEx.ContainsKey("RegExp") && sPF.RenderEx["RegExp"].ToString().Length > 0)
				{
					sPattern = "aregExp";
					sRegExp = "regExp=" + sPF.RenderEx["RegExp"].ToString();

				}

				if (sPF.iMaxLength > 0)
				{
					sb.AppendFormat("<textarea cols={0} rows={1} name=\"{2}\" class=\"mask BgInput\" maxlength={3} title=\"{4}\" {5} {6} ReType={8} preset=\"{9}\" {10}>{7}</textarea>",
						iColSize, iRowSize, sPF.sNamePrefix + sPF.sName, sPF.iMaxLength,
						sPF.sDescription, this.GetJSHelpCtrl(sPF), GetJSPropChangeCtrl(sPF), HttpUtility.HtmlEncode(oValue.ToString()), bRetype ? "true" : "false", sPattern, sRegExp);
				}
				else
				{
					sb.AppendFormat("<textarea cols={0} rows={1} name=\"{2}\" class=\"mask BgInput\" title=\"{4}\" {5} {6} ReType={8} preset=\"{9}\" {10}>{7}</textarea>",
						iColSize, iRowSize, sPF.sNamePrefix + sPF.sName, null,
						sPF.sDescription, this.GetJSHelpCtrl(sPF), GetJSPropChangeCtrl(sPF), HttpUtility.HtmlEncode(oValue.ToString()), bRetype ? "true" : "false", sPattern, sRegExp);
				}
				SetFirstFocableRender(sPF.sNamePrefix + sPF.sName, sPF.idRender);

				if (!GetScopeEnabled()) sb.Append(AppendOVScript(sPF.sNamePrefix + sPF.sName, (!IsNull(oValue) ? oValue.ToString() : ""), Prirenor.BusinessEntities.Forms.RenderType.TextEx));
			}
			else
			{
				if (oValue.ToString().Length > 150)
				{
					sb.AppendFormat("<div style=\"overflow:visible;width:100%;height:100%\">{0}</div>", HttpUtility.HtmlEncode(oValue.ToString()).Replace("\r\n", "<BR>"));
				}
				else
				{
					sb.Append(HttpUtility.HtmlEncode(oValue.ToString()).Replace("\r\n", "<BR>"));
				}
				if (isRel)
				{
					sb.Append("<input type=hidden name=\"");
					sb.Append(sPF.sNamePrefix);
					sb.Append(sPF.sName);
					sb.AppendFormat("\" value=\"{0}\">", HttpUtility.HtmlEncode(oValue.ToString()));
				}
			}
			// Rendering
			this.RenderLabelAndControl(sPF, sb, oValue);
		}



		protected virtual ArrayList GetFiles(string sAttPath, PrireNor.Defs.SPropertyForm sPF)
		{
			PrireNor.EntityManager.CEntity oEntity;

			//First, resolve the entity instance of the attribute, this will create a new one if this page was rendered through an OV Save
			string sEntityPath = "";
			if (sAttPath.IndexOf(".") > -1)
				sEntityPath = sAttPath.Substring(0, sAttPath.LastIndexOf("."));

			//Get the correct entity using the renderName
			if (!IsEmpty(sPF.sNamePrefix) && sPF.sNamePrefix.Length >= 2 &&
				               ( sPF.sNamePrefix.Substring(0, 2) == Defs.MagicFormDefs.pfxEntity))
			{
				CMagicForm.EntityInf entityInf = GetEntityInf(sPF.sNamePrefix + sPF.sName, "");
				oEntity = EntityManager.CEntityManager.GetEntity(entityInf.sEntity , entityInf.idSurrogateKey);
			}
			else
			{
				oEntity = GetEntityRelInstance(sAttPath);
			}

			//Get Attribute Value: It id is rotated due to OV Save, we get it from the Dictionary, otherwise use the prop assignation, this make the record 
			//to work correctly with dynamic pupup which view is fixed
			object oSK = null;
			if (oEntity.SurrogateKeyValue != null)
			{
				oSK = oEntity.SurrogateKeyValue;
			}
			else if (sPF.isFixedValue)
			{
				oSK = sPF.oValue;
			}

			//If oSK is null, then the Master entity is not created yet, so get the current value is there is one (ex. Customer is selected in View) and then
			//Even if Customer change is not affected until save, when we render the control again we take the current customer to resolve any file related to the current customer
			if (IsNull(oSK) && !IsNull(this.oEntity.SurrogateKeyValue))
			{
				SetEMValueXPath(sAttPath, 0); //Set this so later it's used to create the entity
				oSK = GetEMEntityXPath(sEntityPath).SurrogateKeyValue;
			}

			string sReposPath = Prirenor.Settings.CSettingsFactory.Settings["UploadPath"];

			if (sReposPath.IndexOf('/') > -1)
				sReposPath = this.m_PageContext.MapPath(sReposPath);
			
			if (!sReposPath.EndsWith("\\"))
				sReposPath += "\\";
										
			//Check directory
			string sDirectory = sReposPath + oEntity.Id + "\\" + (Convert.ToInt32(oSK)/1000) + "\\" + oSK + "\\" + sPF.idAttrib.ToString();

			ArrayList oFiles = new ArrayList()  ;

			if (System.IO.Directory.Exists(sDirectory))
			{
				string[] files = System.IO.Directory.GetFiles(sDirectory);
				for (int i = 0; i < files.Length; i++)
				{
					PrireNor.EntityManager.Entities.FileUploadRecord record = new PrireNor.EntityManager.Entities.FileUploadRecord();
					// read in file.
					byte[] b = System.IO.File.ReadAllBytes(files[i]);

					sbyte[] bb = new sbyte[b.Length];
					// convert bytes to signed bytes.
					Buffer.BlockCopy(b, 0, bb, 0, bb.Length);

					record.setData(bb);
					record.setFileName(PrireNor.Util.CFileHelper.GetDocName(files[i]));

					oFiles.Add(record);
				}
			}

			return oFiles;	
		}
		#endregion

        protected void dUpload_Main(PrireNor.Defs.SPropertyForm sPF)
        {
            if (!IsEmpty(sPF.idEntRelated))
            {
                this.GetDisplayAttribute(sPF, sPF.idDisplayAttrib);
            }

            if (sPF.idContentType.HasValue && sPF.idContentType != Guid.Empty)
            {
                dUploadECM(sPF);
                return;
            }

            dUpload(sPF);
        }
    }
}
