/*
 * Renders the button row and the client-side validation script for an editable entity form.
 * Buttons writes the hidden fields that the script fills in, then a return button and a save
 * button, and only when a case id is present. VerifyForm emits the JavaScript: VerifyForm(sBtn)
 * blocks repeat submits with bOnSubmit, stores the pressed button's value, runs the generated
 * validators and an optional confirm for the save button, and then hands off to VerifyBusinessKeys
 * or submits directly. BASubmitOnChance reuses VerifyForm with no button.
 */
using System;
using System.Resources;
using System.Text;
using System.Web;
using PrireNor.Defs;
using PrireNor.PAL.Util;
using PrireNor.Render.Util;

namespace PrireNor.Render {

    public class CJSEntityMagicForm : CEntityMagicForm
    {
        public CJSEntityMagicForm(ISite PageContext)
            : base(PageContext) { sBtnSubmit = sBtnSave; }


        protected override void Buttons(bool bDefaultForm)
        {
            H.W("<tr><td colspan=\"2\">");
            dHidden("Button", "");
            dHidden("JoinSearchData", "");
            dHidden("JoinSearchRenderex", "");
            dHidden("URL", "");
            dHidden("Focus", "");
            H.W("");
            H.W("<tr><td colspan=\"2\" align='" + m_PageContext.ButtonsAlignment + "'>");
            
            H.W("<table  cellpadding=\"0\" cellspacing=\"0\" border=\"0\">");
            H.W("<tr>");
            // Buttons
            if (!IsNull(idCase) && idCase.ToString() != "")
            {

                if (ReturnURL != string.Empty)
                {
                    var url = "";
                    var parameterScopeEnabled = "&isScopeEnabled=0";

                    // The return URL is filled in only for a new record with a surrogate key,
                    // pointing at a Delete action; otherwise it stays empty.
                    if (m_idSurrogateKey != -1 && A.ReadQFString("Action") == "New")
                    {
                        url = "../Admin/Entity.aspx?idEntity=" + oEntity.Id + "&idSurrogateKey=" + m_idSurrogateKey + "&sEntityContext=" + m_sEntityContext + "&sRowXPath=" + BAUtil.BuildXPath(sXpathPrefix, false) + "&referer=joinsearch&Action=Delete" + parameterScopeEnabled + "&sFactName=" + m_sFactName + "&idWorkItem=" + m_idWorkItem + "&idCase=" + idCase + "&ReturnURL=" + m_PageContext.BuildBAURLEncoded(ReturnURL);
                    }
                    H.WPButtonCell("button", "btnReturn", m_PageContext.Server.HtmlEncode(sBtnReturn), "", "sbttn", "onclick=\" bOnSubmit = true; ToggleMainWindow(); location.href='" + url + "'; \"");

                }
                if (m_bEditable)
                {
					H.W("<span style=\"float:left\">&nbsp;&nbsp;</span>");
                    // The button's name "btnSave" is what the script checks to decide whether to
                    // validate.
                    H.WPButtonCell("button", "btnSave", m_PageContext.Server.HtmlEncode(sBtnSave), "", "sbttn", "onclick='VerifyForm(this);'");

                }
                
            }
            H.W("</tr></table>");
            H.W("");
        }

        protected override void VerifyForm() {
    		if ( ! m_bInsertRowOnRender )
    			H.W("\r\r<script language=\"JavaScript\" src=\"../../js/BusinessKeys.js\"></script>\r");
    		H.W("\r\r<script language=\"JavaScript\">\r");
            H.W("var cache = new PageCache();\r");
    		H.W("var dtToday = new Date(); if (document.frm." + MagicFormDefs.pfxHidden + "CreationDate) { var dtCreacion = new Date(GetValue(\"" + MagicFormDefs.pfxHidden + "CreationDate\")); }"+
                                                "var bOnSubmit = false;\r");

    		H.W("function VerifyForm(sBtn) { \r");
            H.W("    BAonUnload();\r");
    		H.W("\tif (bOnSubmit) { alert(\"" + CResourceManager.RM.GetString("ProcessingPleaseWait") + "\"); return false; } bValidar = false;\r");
    		// bValidar becomes true only when a button with name btnSave is passed; a null sBtn
    		// skips validation and confirmation.
    		H.W("\tif (sBtn!=null && document.frm." + MagicFormDefs.pfxHidden + "Button) { SetValue(\"" + MagicFormDefs.pfxHidden + "Button\", sBtn.value); if (sBtn.name==\"btnSave\")bValidar = true; } \r");
    		// Validators are named vf0 up to vf(iValFunctionIdx-1); for example, with
    		// iValFunctionIdx 3 it runs vf0, vf1 and vf2 and stops at the first one that returns
    		// false.
    		H.W("\tif (bValidar) { var bOK; for (i=0;i<" + iValFunctionIdx + ";i++) { bOK = false; eval(\"bOK = vf\" + i + \"();\".toString()); if (!bOK) { return false; } } SetValue(\"h_Focus\", 0); } "); 
    		if (bPromptUserConfirmation)
    			H.W("\tif (bValidar && !confirm(\"" + CResourceManager.RM.GetString("ConfirmMessage").Replace("\n", "\\n") + "\")) { return false; }\r");
    		if ( ! m_bInsertRowOnRender) {
    			H.W("\tbOnSubmit = true;");
    			H.W("\tVerifyBusinessKeys( sBtn != null );\r");
    		}
    		else
    		    H.W("\tbOnSubmit = true; document.frm.submit(); document.body.style.cursor=\"wait\"; return true;\r");
    		H.W("}\r");
    		H.W("function BASubmitOnChance(idRender) { \r");
    		// It sets URL to "noredirect", records the render as focus and the save text as the
    		// button, then calls VerifyForm(null), so no validators run.
    		H.W(String.Format("\tSetValue(\"{0}URL\", \"noredirect\"); SetValue(\"{0}Focus\", idRender); SetValue(\"{0}Button\", \"{1}\"); VerifyForm(null);\r", MagicFormDefs.pfxHidden, sBtnSave));
    		H.W("}\r");


			H.W("function BAExecuteBehavioursAndActions() { \r");
			// Every stored render command script is concatenated into this one function body.
			foreach(string sScript in m_arrsRenderCommandScripts.Values)
				H.W(sScript);
			H.W("}\r");




    		H.W("</script>\r");
    	}
    }
}
