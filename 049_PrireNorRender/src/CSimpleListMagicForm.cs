/*
 * Builds a dialog form for picking several entity instances into a simple list and handing them
 * back to the window that opened it. Selected ids come from the request as a comma list plus one
 * freshly picked key, and are cached in oSelectedItemsIds. GetAuxiliarFieldValue turns them into a
 * "key$$text;key$$text" chain, and GetItemsHTML parses that chain into item divs and a comma id
 * list. ProcessButton writes the divs and id list into parent.parent.BAWindowParam[0] when Finish
 * is pressed. The grid's select link fills the hidden instance field and resubmits, so each pick
 * adds one id on the following request.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;
using Prirenor.DA;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.Render.Util;
using Prirenor.BusinessEntities.Forms;
using Prirenor.UtilCommon;
using Prirenor.Metadata.BusinessRules.Rules;

namespace PrireNor.Render
{
	public class CSimpleListMagicForm : PrireNor.Render.CJSDialogMagicForm
	{
		protected System.Collections.ArrayList m_oSelectedItemsIds;
		/// <summary>
		/// Built once per instance from three sources: the comma list in the search-list field, the
		/// OriginalValues field on the first request, and the hidden instance field. Empty pieces
		/// are dropped, and only the hidden value is checked for duplicates. Example: list "3,7"
		/// and hidden "9" give [3, 7, 9].
		/// </summary>
		protected System.Collections.ArrayList oSelectedItemsIds
		{
			get
			{
				if(m_oSelectedItemsIds == null)
				{
					m_oSelectedItemsIds = new ArrayList();
					string sItems = A.ReadQFString(PrireNor.Defs.MagicFormDefs.pfxSearchList + sSelectedItemsText);
					if (bFirstTime)
						sItems = sItems + ","+A.ReadQFString("OriginalValues");
					
					foreach (string sItem in sItems.Split(','))
						if (sItem != string.Empty)
							m_oSelectedItemsIds.Add(sItem);

					string sSelected = A.ReadQFString(PrireNor.Defs.MagicFormDefs.pfxHidden + sSelectedInstance, string.Empty);
					if (sSelected != string.Empty && !m_oSelectedItemsIds.Contains(sSelected))
						m_oSelectedItemsIds.Add(sSelected);

					
				}
				return m_oSelectedItemsIds;
			}
		}

		protected string sSelectedItemsText = "BASelectedItems";
		protected string sSelectedInstance = "BASelectedInstance";

		public CSimpleListMagicForm(ISite PageContext)
			: base(PageContext)
		{
			this.sSelectLabel = CResourceManager.RM.GetString("LnkSelectSimpleList");
		}

		/// <summary>
		/// Returns false for every key; a picked row is instead merged into oSelectedItemsIds when
		/// the next request reads the hidden instance field.
		/// </summary>
		protected override bool ProcessSelectedInstance(object oSelectedInstanceKey)
		{
			return false;	
		}

		/// <summary>
		/// Both the prefixed and the bare name of the selected-items field count as auxiliary.
		/// </summary>
		protected override bool IsAuxiliarField(string sField)
		{
			if (sField == PrireNor.Defs.MagicFormDefs.pfxSearchList + sSelectedItemsText ||
				sField == sSelectedItemsText)
				return true;

			return false;
		}

		protected string GetSelectedItemsString()
		{
			StringBuilder oBuilder = new StringBuilder();
			foreach (string sKey in oSelectedItemsIds)
			{
				if (oBuilder.Length != 0)
					oBuilder.Append(",");
				oBuilder.Append(sKey);
			}
			
			return oBuilder.ToString();
		}

		protected override void AdditionalHiddenFields(bool bDefaultForm)
		{
			// The hidden instance field starts empty on each render, so it carries a key only
			// after the grid link sets it.
			dHidden(sSelectedInstance, string.Empty);
		}

		protected override void ProcessButton(string sButton, Hashtable htItem, int idTask)
		{
			if (sButton == sBtnFinish)
			{
				H.W("<SCRIPT LANGUAGE=\"javascript\">");

				// The chain has the form key$$text;key$$text, as produced by
				// GetAuxiliarFieldValue.
				string sItemsChain = GetAuxiliarFieldValue(sSelectedItemsText).ToString();
				H.W("var oOption = document.createElement(\"OPTION\");\r");

				StringBuilder oIdLists = new StringBuilder();
				string sinnerHTML = GetItemsHTML(sItemsChain, ref oIdLists, true);
				// Both strings are JavaScript-encoded because they are embedded in double-quoted
				// script literals.
				sinnerHTML = HttpUtility.JavaScriptStringEncode(sinnerHTML);
				
				H.W(string.Format("parent.parent.BAWindowParam[0].text  = \"{0}\";", sinnerHTML));
				H.W(string.Format("parent.parent.BAWindowParam[0].value = \"{0}\";", HttpUtility.JavaScriptStringEncode(oIdLists.ToString())));
				H.W("parent.parent.BAWindowParam[0].Done ='1';\r");
				H.W("parent.parent.CloseCurrentWindow(parent.parent.BAWindowParam)");

				H.W("</SCRIPT>");
				// Returns without calling the base, so Finish is handled only here.
				closingWindow = true;
				return;
			}
			base.ProcessButton(sButton, htItem, idTask);
		}

		/// <summary>
		/// Parses a key$$text;key$$text chain and skips pieces that do not split into exactly two
		/// parts. Ids are added to sIdLists comma-separated, after any content it already holds.
		/// Example: "5$$Ann;9$$Bob" yields two divs, the first with a leading &amp;nbsp;, and
		/// sIdLists "5,9".
		/// </summary>
		static public string GetItemsHTML(string sItems, ref StringBuilder sIdLists, bool bEditable)
		{
			StringBuilder sbOut = new StringBuilder();
			bool bIsFirst = true; 
			if (sItems != string.Empty)
			{
				foreach (string sItem in sItems.Split(';'))
					if (sItem != string.Empty)
					{
						string[] arrPair = sItem.Split(new string[1] { "$$" }, StringSplitOptions.None );
						if (arrPair.Length == 2)
						{
							sbOut.Append("<div class=\"BASimpleListItem\" ");
							if (bEditable)
								sbOut.Append("oncontextmenu=\"showSearchListCMenu(event)\" ");
							
							sbOut.AppendFormat("idSelectedItem=\"{0}\">{2}{1}; &nbsp;</div> ", HttpUtility.HtmlAttributeEncode(arrPair[0]), HttpUtility.HtmlEncode(arrPair[1]), bIsFirst ? "&nbsp;" : string.Empty);
							bIsFirst = false;

							if (sIdLists.Length != 0)
								sIdLists.Append(",");
							sIdLists.Append(arrPair[0]);
						}
					}
			}
			return sbOut.ToString();
		}

		protected override object GetAuxiliarFieldValue(string sField)
		{
			object oRtn = null;

			if (sField == sSelectedItemsText)
			{
				StringBuilder oRtnBuilder = new StringBuilder();
				
				string sItems = GetSelectedItemsString();
				if (sItems != string.Empty)
				{
					// The attribute shown for each item is read from the request on every call and
					// kept in sSearchAttrib, which AddAditionalData also reads.
					sSearchAttrib = A.ReadQFString("sSearchAttrib");
					string sOrden = A.ReadQFString("orden");
					if (!string.IsNullOrEmpty(sOrden))
					{
						sOrden = oEntity.AttributesID[System.Convert.ToInt32(sOrden)].Name; 
					}
					else
					{
						sOrden = string.Empty;
					}

					// Each id is loaded as an entity and written as its surrogate key, then $$,
					// then its search attribute value, with items separated by ';'. A DBNull value
					// becomes five spaces so the pair still has text. Example: ids "5,9" with
					// values Ann and DBNull give "5$$Ann;9$$     ".
					string[] sItemToAdds = sItems.Split(',');

					for(int i = 0 ; i < sItemToAdds.Length;i++)
					{
						CEntity oEntity = CEntityManager.GetEntity(m_oEntity.Name, sItemToAdds[i]);
						if (oRtnBuilder.Length != 0)
							oRtnBuilder.Append(";");
						oRtnBuilder.Append(oEntity.SurrogateKeyValue);
						oRtnBuilder.Append("$$");
						
						// If related attribute value == DBNull.Value to avoid exceptions
						if (oEntity.Attributes[sSearchAttrib].Value != System.DBNull.Value)
						{
							oRtnBuilder.Append(oEntity.Attributes[sSearchAttrib].Value);
						}
						else
						{
							oRtnBuilder.Append("     ");
						}
					}
				}
				oRtn = oRtnBuilder.ToString();
			}
			return oRtn;
		}

		protected override void AddAditionalData(System.Data.DataSet dsData)
		{
			// Adds one extra field row to the PD table: the selected-items field, rendered as a
			// SimpleListSelector, optional, editable and visible, and tied to oEntJsDialog's
			// search attribute.
			DataRow drRow = dsData.Tables["PD"].NewRow();
			PrireNor.EntityManager.CAttribute oAttrib = oEntJsDialog.Attributes[sSearchAttrib];
			drRow["idRender"] =  0;
			drRow["idAttrib"] = oAttrib.Id;
			drRow["attribName"] = sSelectedItemsText;
			drRow["attribSrc"] =	 sSelectedItemsText;	
			drRow["rdrDisplayName"] = CResourceManager.RM.GetString("ItemsSimpleList");
			drRow["rdrDescription"] = CResourceManager.RM.GetString("ItemsSimpleList");
			drRow["rdrHelpText"] =	 String.Empty;			
			drRow["rdrType"] =		 Convert.ToInt32(RenderType.SimpleListSelector);
			drRow["guidRdrRequired"] = SystemRule.FALSE_GUID;
			drRow["guidRdrEditable"] = SystemRule.TRUE_GUID;
			drRow["guidRdrVisible"] = SystemRule.TRUE_GUID;

			drRow["rdrTypeDisplayField"] = 1;
			drRow["rdrSubmitOnChange"] = 0;
			drRow["rdrLineBreak"] = 1;
			drRow["rdrLabelAlign"] = (byte) 1;
			drRow["rdrValueAlign"] = (byte) 1;
			dsData.Tables["PD"].Rows.Add(drRow);
		}

		protected override void RenderButtons()
		{
			H.W("<table  cellpadding=\"0\" cellspacing=\"0\" border=\"0\">");
			H.W("<tr>");
			// Finish and Search both go through VerifyForm; ProcessButton compares the pressed
			// button with sBtnFinish.
			H.WPButtonCell("button","btnFinish",m_PageContext.Server.HtmlEncode(sBtnFinish),"", "sbttn", "onclick='VerifyForm(this);'");
			H.WPButtonCell("button","btnSearch",m_PageContext.Server.HtmlEncode(sBtnSearch),"", "sbttn", "onclick='VerifyForm(this);'");
			H.W("</tr></table>");
		}

		public override void FieldRenderGrid(object sender, CFieldRenderHookArgs e)
		{			
			// Column -4 gets the select link, which stores the row key in the hidden instance
			// field and resubmits with BASubmitOnChance(-1).
			if (e.GridColumn != null && e.GridColumn.ID == -4)
			{
				System.Text.StringBuilder sbJavaScriptLink = new System.Text.StringBuilder("javascript:");
				sbJavaScriptLink.AppendFormat("SetValue('h_{0}',{1})", sSelectedInstance,e.drData[oEntJsDialog.SurrogateKey]);
				sbJavaScriptLink.AppendFormat(";BASubmitOnChance(-1)");

				H.A(sbJavaScriptLink.ToString(), string.Empty, string.Empty, string.Empty, string.Empty, sSelectLabel);
				e.bFieldRendered = true;
				return;
			}

			// For attributes pointing at a related entity, the shown value is the related entity's
			// attribute named by idDisplayAttrib, or its default display attribute when that is
			// null. The row's first column is used as the owning entity's key.
			object oUserData = (e.GridColumn != null) ? e.GridColumn.UserData : null;
			if (!CMagicForm.IsNull(e.dcData) && oUserData is JSDGridParam oParams)
				if (oParams.oAttribute.IdRelatedEntity > 0)
				{
					object vDisplayAttribID = oParams.oDataRow["idDisplayAttrib"];
					if (!CMagicForm.IsEmpty(e.drData[e.dcData.Ordinal]))
					{
						// Any failure is swallowed and bFieldRendered stays false.
						try
						{
							CAttribute oAttribRef = CEntityManager.GetEntity(oParams.oAttribute.IdEnt, e.drData[0]).AttributesID[oParams.oAttribute.Id];
							CAttribute oAttrib = (Prirenor.UtilCommon.UtilCommons.IsNull(vDisplayAttribID))? oAttribRef.RelatedEntity.Attributes[oAttribRef.RelatedEntity.DisplayAttrib]:oAttribRef.RelatedEntity.AttributesID[Convert.ToInt32(vDisplayAttribID)];
							H.W(HttpUtility.HtmlEncode(Convert.ToString(oAttrib.Value)));
							e.bFieldRendered = true;

						}
						catch
						{
						}
					}
				}
		}
	}
}
