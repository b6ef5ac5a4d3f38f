/*
 * Renders a grid of pending events for one task, with one row per case, a checkbox column and one
 * editor column per form attribute, and posts the submitted values back as events.
 * RenderUserEvents stores the given id in m_idTask and handles a posted button first. It then
 * draws the header, grid, buttons and verification script. FieldRenderEvent names each input with
 * the event prefix, the case id and "__". FormSetEvents splits posted keys on that "__" to group
 * values by case and sends each group through SetEvent. RequiredJS uses the part before "__" to
 * apply required checks only to cases whose checkbox is ticked.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Specialized;

using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.DA;
using Prirenor.DA.Defs;

using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.BL;
using PrireNor.PALII;
using PrireNor.Render;
using PrireNor.Render.Util;
using PrireNor.UI.Util;

using PrireNor.UI.WFBase;
using PrireNor.WFES;

namespace PrireNor.UI.WFBiz
{
	/// <summary>
	/// Summary description for CEventMagicForm.
	/// </summary>
	public class CEventMagicForm : CMagicForm, IEventMagicForm, IMagicForm
	{
		/// <summary>
		/// Holds the row of the case whose field is being rendered. It is loaded in
		/// FieldRenderEvent and set to null when the case row is not found.
		/// </summary>
		protected DataSet m_dsCaseCache = null;
		
		public CEventMagicForm(CSite PageContext):base(PageContext)
		{
		}
		/// <summary>
		/// An id of 0 or less is ignored. This covers the initial state of FormSetEvents and the
		/// reset after a mismatched field, so no event is sent without a case.
		/// </summary>
		protected void SetEvent(int idCase,Hashtable htItem)
		{
			// m_idTask is actually the event idPending
			if(idCase <= 0)
				return;
			CWorkflowManager.WfManager.setEvent(m_oUser.Credential,idCase,m_idTask,htItem);
		}

		/// <summary>
		/// Walks the posted fields in order. A key with no "__" starts a new case group: it flushes
		/// the previous group and takes the case id from the text after the two-character prefix.
		/// Keys carrying "__" add values to the current group. The last group is flushed after the
		/// loop. Keys must be at least two characters long or Substring throws.
		/// </summary>
		protected void FormSetEvents()
		{
			int idCase = 0;
			Hashtable htItem = null;
			NameValueCollection ncForm = m_PageContext.Request.Form;
			for (int icForm=0; icForm< ncForm.Count; icForm++)
			{
				string sFormKey = A.CleanString(ncForm.GetKey(icForm));
				string sPrefix = sFormKey.Substring(0,2);
				string sName = sFormKey.Substring(2,sFormKey.Length-2);
				string sValue = A.CleanString(ncForm[icForm]).Trim();
				if(sPrefix == "V_")
				{
					if (sFormKey.IndexOf("__")<0)
					{
						SetEvent(idCase,htItem);
						idCase = Convert.ToInt32(sName);
						htItem = new Hashtable();
						continue;
					}
					// Compares the case id written before "__" with the current group. On a match,
					// seven leading characters are removed from the key and the key is split again
					// into prefix and name. On a mismatch, the current group is flushed and idCase
					// is reset to 0.
					if (sName.Substring(0,sFormKey.IndexOf("__")-2) == idCase.ToString())
					{
						sFormKey = sFormKey.Substring(7,sFormKey.Length-7);
						sPrefix = sFormKey.Substring(0,2);
						sName = sFormKey.Substring(2,sFormKey.Length-2);
					}
					else
					{
						SetEvent(idCase,htItem);
						idCase = 0;
						continue;
					}
					// h_ and b_ fields are skipped and empty values are not stored. Hashtable.Add
					// throws on a duplicate key within one group.
					if(sPrefix == "J_")
						sPrefix = "J_";
					else if(sPrefix == "h_")
						continue;
					else if(sPrefix == "b_")
						continue;
					else if(A.HasValue(sValue))
					{
						// T_ values are stored under the short name. A value with a '.' after its
						// first character is stored as a double, and any other value has its
						// commas removed. Example: "1,234" becomes "1234" and "3.5" becomes 3.5.
						if(sPrefix == "T_")
							htItem.Add(sName,sValue);
						else if (sValue.IndexOf('.')>0)
							htItem.Add(sFormKey,Convert.ToDouble(sValue));
						else
							htItem.Add(sFormKey,sValue.Replace(",",""));
					}
				}
			}
			SetEvent(idCase,htItem);
		}

		/// <summary>
		/// Events are saved only for the Next button when it differs from the Return button. The
		/// single-argument Response.Redirect then ends the response, so the rest of the page is not
		/// rendered.
		/// </summary>
		public virtual void ProcessButton(string sButton)
		{
			if (sButton != sBtnReturn && sButton == sBtnNext)
			{
				FormSetEvents();
				m_PageContext.Response.Redirect(ReturnURL);
			}
		}
		public virtual void RenderUserEvents(int idTask)
		{
			// m_idTask is actually idPending, contains association info
			m_idTask = idTask;
			// A postback is handled before anything is drawn, so a successful save redirects away
			// before any output.
			if(m_PageContext.Request.Form.Count > 0)
				ProcessButton(A.ReadQFString("h_Button"));
			Header();
			
			DataTable dt = CWorkflowManager.WfManager.getEvents(m_oUser.Credential,idTask);
			PrireNor.UI.WFBase.CGrid gdi = new PrireNor.UI.WFBase.CGrid(m_PageContext);
			gdi.iSize = 100;
			gdi.bShowFooter = false;
			gdi.EFieldRenderHook += new PrireNor.Render.Util.CGrid.FieldRenderHook(FieldRenderEvent);
			DataSet dsItemInfo = m_oItem.GetFormInfo(m_oItem.GetTaskForm(m_idTask,idCase));
			// Column with ID 0 and caption "*", which FieldRenderEvent draws as each case's
			// checkbox.
			gdi.AddColumn(new CGridColumn(0,"","*", null));

			// One column per row of the PD table. The caption is the localized render display name
			// when set, otherwise the localized attribute display name.
			foreach(DataRow dr in dsItemInfo.Tables["PD"].Rows)
			{
				SPropertyForm PropertyFormVar = FillPropertyVars(dr,false,true,string.Empty);
				string sCaption;
				if(PrireNor.Render.CMagicForm.IsEmpty(dr["rdrDisplayName"]))
					sCaption = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.ATTRIB,"attribDisplayName",Convert.ToInt32(dr["idAttrib"]),dr["attribDisplayName"].ToString()); 
				else
					sCaption = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDER,"rdrDisplayName",Convert.ToInt32(dr["idRender"]),dr["rdrDisplayName"].ToString()); 
				gdi.AddColumn(new CGridColumn(Convert.ToInt32(dr["idAttrib"]),dr["attribName"].ToString(),sCaption,null,PropertyFormVar));
			}
			H.W("<table>");
			gdi.Draw(dt);
			H.W("</table>");
			Buttons(false);
			VerifyForm();
			Footer();
		}

		/// <summary>
		/// Adds hidden Button and ReturnURL fields. The Return button appears only when ReturnURL
		/// is not empty, and the Next button runs client-side VerifyForm.
		/// </summary>
		protected override void Buttons(bool bDefaultForm)
		{
			H.W("");
			dHidden("Button","");
			dHidden("ReturnURL",ReturnURL);
			H.W("");
			H.W("");
			if(ReturnURL != string.Empty)
			{
				H.Button("button","btnReturn",m_PageContext.Server.HtmlEncode(sBtnReturn),"","sbttn","onclick='location.href=\"" + ReturnURL + "\"'");
				H.W("");
			}
			H.Button("button","btnSiguiente",m_PageContext.Server.HtmlEncode(sBtnNext),"","sbttn","onclick='VerifyForm(this);'");
			H.W("");
		}

		/// <summary>
		/// Grid hook that draws every cell itself by setting bFieldRendered, unless another handler
		/// has already drawn it.
		/// </summary>
		private void FieldRenderEvent(object sender, CFieldRenderHookArgs e)
		{		
			// If rendered by other form, do not render yourself
			if (e.bFieldRendered)
				return;
			// Prevent control from rendering itself
			e.bFieldRendered = true;
			// Case add event column
			if (e.GridColumn.ID == 0)
			{
				// Checkbox named with the event prefix and the case id. Its name is what
				// RequiredJS recovers from the part before "__".
				this.m_PageContext.RespWrite("<input type=checkbox name=\"" + MagicFormDefs.pfxEvent + e.drData["idCase"] + "\" value=1>");
				return;
			}

			H.W("<table>");			
			SPropertyForm sPF = (SPropertyForm)e.GridColumn.UserData;
			sPF.iTypeDisplayField = 3;
			// The prefix ends in "__" so that FormSetEvents and RequiredJS can split the case id
			// from the field name. The script collections are replaced for each cell so scripts
			// from one cell do not carry into the next.
			sPF.sNamePrefix = MagicFormDefs.pfxEvent + e.drData["idCase"] + "__";
			sPF.oarrSysValScript = new StringCollection();
			sPF.oarrUserValScript = new StringCollection();
			sPF.oarrBvrScript = new StringCollection();
			sPF.oarrActScript = new StringCollection();
            
            if(m_dsCaseCache == null || e.drData["idCase"] != m_dsCaseCache.Tables[0].Rows[0]["idCase"])
            {	
                // Loads the case row from the "PV" view named after the case's application,
                // passing idCase as a parameter.
                IDataProvider cm = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                
                cm.AddParameter("@idCase",EDataType.Numeric,sizeof(int),e.drData["idCase"]);
				m_dsCaseCache = cm.RunQuery("Select * from PV" + m_oItem.GetCaseAppName(Convert.ToInt32(e.drData["idCase"])) + " where idCase = @idCase","Case",false);
            }

            // When the case row is not found, nothing is rendered and the cache is cleared so the
            // next cell queries again.
            if(m_dsCaseCache.Tables[0].Rows.Count > 0)
            {
				RenderField(ref sPF,null,m_dsCaseCache.Tables[0].Rows[0],m_dsCaseCache.Tables[0].Columns[sPF.sName],"");
            } else {
                m_dsCaseCache = null;
            }

			H.W("</table>");
			AppendVerifyScript(ref sPF);
		}

		/// <summary>
		/// Returns the client-side required-field check for one field. The check runs only while
		/// the case checkbox, whose name is the text before "__", is ticked. Text-like types must
		/// be non-empty and list-like types need selectedIndex above 0. Options need one radio
		/// checked, booleans must be checked and dates need one of two radios. Files and letters
		/// check a hidden h_ field. Other types get no check.
		/// </summary>
		public override string RequiredJS(SPropertyForm sPF)
		{
			string sNameOld = sPF.sNamePrefix + sPF.sName;
			string sNewName = sNameOld.Substring(0,sNameOld.IndexOf("__"));
			switch(sPF.iType)
			{
				case eMAttributeType.TEXT://Text
				case eMAttributeType.INTEGER://Integer
				case eMAttributeType.LONG://Long
				case eMAttributeType.MEMO://Memo
				case eMAttributeType.FLOAT://Float
				case eMAttributeType.GRID://Grid
					return "if (GetObject(\"" + sNewName + "\").checked == true && GetValue(\"" + sNameOld + "\").length == 0) { SetErrorMsg(\"" + string.Format(PrireNor.UI.WFBase.CResourceManager.RM.GetString("RequiredField"),sPF.sDisplayName) + "\"); BASetFocus(\"" + sNameOld + "\"); return false;\t} ";
				case eMAttributeType.CHECKBOX://CBox
				case eMAttributeType.COMBOBOX://Combo
				case eMAttributeType.LIST://List
				case eMAttributeType.MASK://Mask
					return "if (GetObject(\"" + sNewName + "\").checked == true && GetObject(\"" + sNameOld + "\").selectedIndex <= 0) { SetErrorMsg(\"" + string.Format(PrireNor.UI.WFBase.CResourceManager.RM.GetString("RequiredField"),sPF.sDisplayName) + "\"); BASetFocus(\"" + sNameOld + "\"); return false; }";
				case eMAttributeType.OPTION://Option
					// For options an unticked case returns true at once, skipping the rest of the
					// check.
					return "if (GetObject(\"" + sNewName + "\").checked == false) {return true}; bChecked = false; for (j=0;j<GetObject(\"" + sNameOld + "\").length;j++) { if (GetObject(\"" + sNameOld + "\")[j].checked == true) { bChecked = true; break; } } if (!bChecked) { SetErrorMsg(\"" + string.Format(PrireNor.UI.WFBase.CResourceManager.RM.GetString("RequiredField"),sPF.sDisplayName) + "\"); return false; }";
				case eMAttributeType.BOOLEAN://Bool
					return "if (GetObject(\"" + sNewName + "\").checked == true && GetObject(\"" + sNameOld + "\").checked == false) { SetErrorMsg(\"" + string.Format(PrireNor.UI.WFBase.CResourceManager.RM.GetString("RequiredField"),sPF.sDisplayName) + "\"); return false; }";
				case eMAttributeType.DATE://Date
					return "if (GetObject(\"" + sNewName + "\").checked == true && GetObject(\"" + sNameOld + "\")[0].checked == false && GetObject(\"" + sNameOld + "\")[1].checked == false) { SetErrorMsg(\"" + string.Format(PrireNor.UI.WFBase.CResourceManager.RM.GetString("RequiredRadioButton"),sPF.sDisplayName) + "\"); return false; }";
				case eMAttributeType.FILE://File
					return "if (GetObject(\"" + sNewName + "\").checked == true && GetValue(\"h_" + sNameOld + "\") == 0) { SetErrorMsg(\"" + string.Format(PrireNor.UI.WFBase.CResourceManager.RM.GetString("RequiredFile"),sPF.sDisplayName) + "\"); return false; }";
				case eMAttributeType.LETTER:// LETTER
					return "if (GetObject(\"" + sNewName + "\").checked == true && GetValue(\"h_" + sNameOld + "_RequiredLetter\") == 0) { SetErrorMsg(\"" + string.Format(PrireNor.UI.WFBase.CResourceManager.RM.GetString("RequiredLetter"),sPF.sDisplayName) + "\"); return false; }";
	            default:
					return "";
			}
		}
	}
}
