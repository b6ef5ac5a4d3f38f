/*
 * Renders upload fields of a form as HTML strings, in two ways. dUpload draws a server-built list
 * of file links with delete links, an upload button, hidden file counters and an optional
 * send-documents link. dUploadECM writes shared hidden resources once per form, then a script that
 * turns a JSON description of each file into a client-side row, then the counters and an upload
 * button from dUploadECM_WriteUploadButton. Both first rewrite sPF's name and prefix for fields on
 * a related entity, and both pass their markup to RenderLabelAndControl. The two GetComboDataTable
 * overloads only fill default arguments and forward to a fuller overload.
 */
#region

using System;
using System.Collections;
using System.Data;
using System.Text;
using PrireNor.ContentManager;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL.Util;
using PrireNor.Render.Util;
using PrireNor.UI.Util.ContentManagement;
using Prirenor.UtilCommon;

#endregion

namespace PrireNor.Render
{
    /// <summary>
    /// Summary description for CMagicForm.
    /// </summary>	
    public partial class CMagicForm : IMagicForm, IDisposable
    {
        #region Upload
        /// <summary>
        /// Builds all of its markup inside the DisplayValue check. When the field is not displayed,
        /// an empty builder still reaches RenderLabelAndControl together with oValue.
        /// </summary>
        protected virtual void dUpload(SPropertyForm sPF)
        {
            // Read before the related-entity block below rewrites sPF.sNamePrefix and sPF.sName,
            // so GetAttValue sees the original names; dUploadECM calls it only after that rewrite.
            object oValue = GetAttValue(ref sPF);

            StringBuilder sbHTMLValue = new StringBuilder();

            if(DisplayValue(sPF))
            {
                //File Number uploaded, to hide Upload Icon 
                int FilesUploaded = 0;

                // Per-field RenderEx entries override the form-level defaults m_iUploadMaxFiles
                // and m_bSendDocsButton. AllowDelete falls back to false and ValidExtensions to an
                // empty string. Convert.ToInt32 throws if MaxFiles is not numeric.
                int iMaxFiles = (sPF.RenderEx.Contains("MaxFiles")) ? Convert.ToInt32(sPF.RenderEx["MaxFiles"]) : m_iUploadMaxFiles;
                bool bSendDocsButtons = (sPF.RenderEx.Contains("SendDocsButton")) ? UtilCommons.ReadBoolean(sPF.RenderEx["SendDocsButton"].ToString()) : m_bSendDocsButton;
                bool bAllowDelete = (sPF.RenderEx.Contains("AllowDelete")) ? UtilCommons.ReadBoolean(sPF.RenderEx["AllowDelete"].ToString()) : false;
                string sValidExtensions = (sPF.RenderEx.Contains("ValidExtensions")) ? sPF.RenderEx["ValidExtensions"].ToString() : string.Empty;
                string strXpath;
                string strXpathRoute;
                ArrayList records;
                // For a field on a related entity, the path moves one level down: the old name
                // joins the prefix with a "__" separator and the displayed attribute becomes the
                // name. For example, prefix "Order__" and name "Client" with display attribute
                // "Name" become prefix "Order__Client__" and name "Name". Every XPath and element
                // id below uses the rewritten values.
                if(!IsEmpty(sPF.idEntRelated))
                {
                    string namePrefix = sPF.sNamePrefix == null ? "" : sPF.sNamePrefix;
                    string DisplayedAttribute = GetDisplayAttribute(sPF, sPF.idDisplayAttrib);
                    sPF.sNamePrefix = namePrefix + sPF.sName + "__";
                    sPF.sName = DisplayedAttribute;
                }

                // Two XPaths are built from the same name: the one built with false is used to
                // read the records, and the default one is sent in every URL below.
                strXpath = BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix + sPF.sName, false);
                strXpathRoute = BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix + sPF.sName);

                // With a scope, the records come from m_Scope and are cast to ArrayList; otherwise
                // they come from GetFiles. A null result just means no file rows are drawn.
                if(GetScopeEnabled())
                {
                    records = (ArrayList) m_Scope.getXPath(strXpath);
                }
                else
                {
                    records = GetFiles(strXpath, sPF);
                }

                //Retrieve Id and Surrogate Key value from parent entity
                int idEnt = 0;
                object keyValue = null;
                // idEnt and keyValue identify the owning entity in every URL. When the entity has
                // no surrogate key and the field is not fixed, they stay 0 and null, and string
                // concatenation then writes "idEnt=0&idKey=" with an empty key.
                if(!IsNull(oEntity.SurrogateKeyValue))
                {
                    idEnt = oEntity.Id;
                    keyValue = oEntity.SurrogateKeyValue;
                }
                else if(sPF.isFixedValue)
                {
                    //In any circunstance is a ent or has a definitive value, puss it
                    idEnt = oEntity.Id;
                    // For a fixed-value field, the field's own value is used as the key in place
                    // of the missing surrogate key.
                    keyValue = sPF.oValue;
                }

                // Square foreach Delete File
                StringBuilder sbDeleteFile = new StringBuilder();
                // Builds one delete-link template, with BA_TODELETEFILENAME standing for the file
                // name, and substitutes each file's name into it in the loop below. On
                // confirmation it lowers the hidden file counter by one, opens formaupload.aspx
                // with Del=1 in a small window, and hides the file's entry by walking four parents
                // up from the link.
                sbDeleteFile.Append("&nbsp;&nbsp;<a href=\"javascript:void(0)\" ");
                sbDeleteFile.Append("onclick=\"if (confirm('");
                // The localized confirmation text gets the placeholder as its {0}, so after
                // substitution the prompt shows the URL-encoded file name.
                sbDeleteFile.AppendFormat(CResourceManager.RM.GetString("DeleteUploadFileConfirmation"), "BA_TODELETEFILENAME");
                sbDeleteFile.Append("')){");

                // Decrementing h_BAC_ keeps the hidden count written further down in step with the
                // files that are still shown after a delete.
                sbDeleteFile.AppendFormat("SetValue('h_BAC_{0}{1}', GetValue('h_BAC_{0}{1}')-1);", sPF.sNamePrefix, sPF.sName);

                // When m_pInfo is null, idCase is sent empty instead of failing.
                string sQueryString = "?idCase=" + ((IsNull(m_pInfo) ? "" : m_pInfo.Id.ToString())) + "&idWorkitem=" + m_idWorkItem;
                sQueryString += "&idEnt=" + idEnt + "&idKey=" + keyValue;

                sQueryString += "&isScopeEnabled=";
                if(GetScopeEnabled())
                    sQueryString += "1&idScope=" + m_Scope.Id;
                else
                    sQueryString += "0";
                // The placeholder appears both here and in the confirmation text. The single
                // Replace in the loop fills both places.
                sQueryString += "&xPath=" + strXpathRoute + "&field=" + sPF.sNamePrefix + sPF.sName + "&filename=BA_TODELETEFILENAME&Del=1";

                sbDeleteFile.Append("openWindow('../Upload/formaupload.aspx" + sQueryString + "',10,10,false,false,false);");
                sbDeleteFile.Append("this.parentNode.parentNode.parentNode.parentNode.style.display='none';");
                sbDeleteFile.Append("}\">");
                sbDeleteFile.Append(CResourceManager.RM.GetString("DeleteUploadFile"));
                sbDeleteFile.Append("</a>");

                //Save delete line into file row in a div container
                sbHTMLValue.AppendFormat("<div style=\"display:none\" id=uplDel{0}{1}>{2}</div>", sPF.sNamePrefix, sPF.sName, sbDeleteFile.ToString());

                if(records != null)
                {
                    // Each record becomes its own one-cell table holding a link to GetFile.aspx,
                    // and FilesUploaded counts the rows. The file name is URL-encoded for the
                    // query string and the delete placeholder, and HTML-encoded for the visible
                    // link text.
                    foreach(FileUploadRecord record in records)
                    {
                        FilesUploaded++;
                        string sFile = record.getFileName();
                        sFile = System.Web.HttpUtility.UrlEncode(sFile);

                        // Same case, work item, entity and scope parameters as the delete URL, but
                        // the key is sent as key rather than idKey.
                        string url = "../Upload/GetFile.aspx?idCase=" + ((IsNull(m_pInfo) ? "" : m_pInfo.Id.ToString())) + "&idWorkItem=" + m_idWorkItem + "&xPath=" + strXpathRoute + "&FileName=" + sFile + "&idEnt=" + idEnt + "&key=" + keyValue;
                        url += "&isScopeEnabled=";
                        if(GetScopeEnabled())
                            url += "1&idScope=" + m_Scope.Id;
                        else
                            url += "0";

                        sbHTMLValue.Append("<table><tr><td><a href=\"" + url + "\" target=\"_blank\">" + System.Web.HttpUtility.HtmlEncode(record.getFileName()) + "</a>");
                            
                        //Show delete script only if widget is editable
                        if(sPF.isEditable && bAllowDelete)                                                        
                            sbHTMLValue.Append(sbDeleteFile.ToString().Replace("BA_TODELETEFILENAME", sFile));

                        sbHTMLValue.Append("</td></tr></table>");
                    }
                }

                //Write the upload button only it's editable
                if(sPF.isEditable)
                {
                    string sScopeQueryString = "&isScopeEnabled=" + (GetScopeEnabled() ? "1" : "0");
                    if(GetScopeEnabled())
                        sScopeQueryString += "&idScope=" + m_Scope.Id;
                    //Generates the upload windows for the keys control
                    string sOnClick;

                    // With no surrogate key, the button does not open the upload window. It sets
                    // the hidden URL, Button and Focus fields (Focus set to this field's idRender)
                    // and submits the form. The focus check below then opens the window
                    // automatically when ControlFocus matches idRender.
                    if(IsNull(oEntity.SurrogateKeyValue))
                    {
                        sOnClick = "SetValue('" + MagicFormDefs.pfxHidden + "URL', 'self');SetValue('" + MagicFormDefs.pfxHidden + "Button', '" + sBtnSave + "');SetValue('" + MagicFormDefs.pfxHidden + "Focus'," + sPF.idRender + ");document.frm.submit();";
                    }
                    else
                    {
                        // With a key, the button opens formaupload.aspx in a 400 by 250 modal. It
                        // passes case, work item, scope, XPath, allowed extensions, field, entity
                        // and key, and registers this field's generated callback.
                        sOnClick = "ShowBAWindowModal('Upload',400,250,'../Upload/formaupload.aspx?idCase=" + ((IsNull(m_pInfo) ? "" : m_pInfo.Id.ToString())) + "&idWorkitem=" + m_idWorkItem + sScopeQueryString +
                        "&xPath=" + strXpathRoute + "&validExtensions=" + sValidExtensions + "&field=" + sPF.sNamePrefix + sPF.sName + "&idEnt=" + idEnt + "&key=" + keyValue + "',upload" + sPF.sNamePrefix + sPF.sName + "Callback_OnClick);";
                    }
                    //Generates the upload results area with upload button
                    sbHTMLValue.AppendFormat("<div id=upl{0}{1}></div>", sPF.sNamePrefix, sPF.sName);
                    // The button is hidden once FilesUploaded reaches iMaxFiles. For example, with
                    // MaxFiles 3, two files leave it visible and three hide it; a MaxFiles of 0
                    // always hides it.
                    sbHTMLValue.AppendFormat("<a{0} id=\"h_BAUC_{1}{2}\" name=\"h_BAUC_{1}{2}\"",
                        (FilesUploaded < iMaxFiles) ? "" : " style=\"visibility: hidden; display: none;\"", sPF.sNamePrefix, sPF.sName);
                    sbHTMLValue.AppendFormat(" onClick=\"{0}\">", sOnClick);
                    sbHTMLValue.Append("<img src=\"../../img/tools/drive.gif\" align=absMiddle border=0  style=\"cursor:pointer\"></a>");

                    // Runs only for a positive idRender equal to ControlFocus. The script goes
                    // straight to the output through H.W, not into sbHTMLValue, and replays
                    // sOnClick after 300 ms.
                    if(sPF.idRender > 0 && ControlFocus == sPF.idRender)
                    {
                        H.W("<script language=javascript>");
                        H.W("setTimeout(showUploadWindow, 300); function showUploadWindow(){" + sOnClick + "}");
                        H.W("</script>");
                    }

                    // The generated callback moves focus after the upload window. It scans the
                    // form's elements for the first text or textarea that comes after this field's
                    // hidden counter h_BAC_ and focuses it. If none follows, it focuses the first
                    // text input in the form. If the form has no text inputs, firstIndex stays 0,
                    // so element 0 gets focus.
                    sbHTMLValue.Append("\r<script language=\"JavaScript\">\r");
                    sbHTMLValue.Append("function upload" + sPF.sNamePrefix + sPF.sName + "Callback_OnClick()\r");
                    sbHTMLValue.Append("{\r");
                    sbHTMLValue.Append("    var foundElement = 0;\r");
                    sbHTMLValue.Append("    var focused = 0;\r");
                    sbHTMLValue.Append("    var foundFirstElement = 0;\r");
                    sbHTMLValue.Append("    var firstIndex = 0;\r");
                    sbHTMLValue.Append("    for(i=0;i<document.forms[0].elements.length;i++)\r");
                    sbHTMLValue.Append("    {\r");
                    sbHTMLValue.Append("        if(frm.elements[i].type == \"text\" || frm.elements[i].type == \"textarea\")\r");
                    sbHTMLValue.Append("        {\r");
                    sbHTMLValue.Append("            if(foundFirstElement == 0)\r");
                    sbHTMLValue.Append("            {\r");
                    sbHTMLValue.Append("                firstIndex = i;\r");
                    sbHTMLValue.Append("                foundFirstElement = 1;\r");
                    sbHTMLValue.Append("            }\r");
                    sbHTMLValue.Append("            if(foundElement == 1)\r");
                    sbHTMLValue.Append("            {\r");
                    sbHTMLValue.Append("                frm.elements[i].focus();\r");
                    sbHTMLValue.Append("                focused = 1;\r");
                    sbHTMLValue.Append("                break;\r");
                    sbHTMLValue.Append("            }\r");
                    sbHTMLValue.Append("        }\r");
                    // The counter test comes after the text test in the same iteration, so the
                    // element matched here is never focused itself; the next text input found
                    // later is.
                    sbHTMLValue.Append("        if(foundElement == 0 && frm.elements[i].id == \"h_BAC_" + sPF.sNamePrefix + sPF.sName + "\")\r");
                    sbHTMLValue.Append("        {\r");
                    sbHTMLValue.Append("            foundElement = 1;\r");
                    sbHTMLValue.Append("        }\r");
                    sbHTMLValue.Append("    }\r");
                    sbHTMLValue.Append("    if(focused == 0)\r");
                    sbHTMLValue.Append("        frm.elements[firstIndex].focus();\r");
                    sbHTMLValue.Append("}\r");
                    sbHTMLValue.Append("</script>\r");
                }

                //Internal count of files (count = uploaded files, max = max allowed files)
                sbHTMLValue.AppendFormat("<input Type=hidden id=\"h_BAC_{0}{1}\" name=\"h_BAC_{0}{1}\" value=\"{2}\">", sPF.sNamePrefix, sPF.sName, FilesUploaded, sPF.idRender);
                sbHTMLValue.AppendFormat("<input Type=hidden id=\"h_BAM_{0}{1}\" name=\"h_BAM_{0}{1}\" value=\"{2}\">", sPF.sNamePrefix, sPF.sName, iMaxFiles);

                //Extra buttons
                if(bSendDocsButtons && !IsNull(m_pInfo))
                {
                    //Send Attached Files
                    sbHTMLValue.Append("<a name=\"");
                    sbHTMLValue.Append(MagicFormDefs.pfxHidden + "_BASDB_");
                    sbHTMLValue.Append(sPF.sNamePrefix);
                    sbHTMLValue.Append(sPF.sName);
                    sbHTMLValue.Append("\" onClick=\"openWindow('../Upload/SendAttachedDocs.aspx?idCase=" + m_pInfo.Id + "&idWorkitem=" + m_idWorkItem + "&xPath=" + BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix + sPF.sName));
                    sbHTMLValue.Append("&field=");
                    // Both single and double quotes in the display name become \' so the name
                    // cannot end the JavaScript string literal inside onClick.
                    sbHTMLValue.Append(sPF.sDisplayName.Replace("'", @"\'").Replace("\"", @"\'"));
                    sbHTMLValue.Append("&radNumber=");
                    sbHTMLValue.Append((IsNull(m_pInfo)) ? "" : m_pInfo.RadicationNumber);
                    sbHTMLValue.Append("', 450, 400, 1, 0 ,0);\" href=\"javascript:void(0)\"><img src=\"../../img/tools/mail.gif\" align=absMiddle border=0></a>");
                }
            }

            // Always reached, so the label is rendered even for a hidden field, with empty control
            // markup.
            RenderLabelAndControl(sPF, sbHTMLValue, oValue);
        }

        /// <summary>
        /// Renders an uploader control based in a ECM v3.0
        /// </summary>
        /// <param name="sPF">Definition for the current field</param>
        protected virtual void dUploadECM(SPropertyForm sPF)
        {
            // Unlike dUpload, a field that is not displayed returns here and renders nothing at
            // all, not even its label.
            if(!DisplayValue(sPF))
                return;
            int iMaxFiles = (sPF.RenderEx.Contains("MaxFiles")) ? Convert.ToInt32(sPF.RenderEx["MaxFiles"]) : m_iUploadMaxFiles;
            bool bSendDocsButtons = (sPF.RenderEx.Contains("SendDocsButton")) ? UtilCommons.ReadBoolean(sPF.RenderEx["SendDocsButton"].ToString()) : m_bSendDocsButton;
            bool bAllowDelete = (sPF.RenderEx.Contains("AllowDelete")) ? UtilCommons.ReadBoolean(sPF.RenderEx["AllowDelete"].ToString()) : false;
            StringBuilder sbHTMLValue = new StringBuilder();
            // Same related-entity rewrite as in dUpload: the old name moves into the prefix with
            // "__", and the display attribute becomes the name.
            if(!IsEmpty(sPF.idEntRelated))
            {
                string namePrefix = sPF.sNamePrefix == null ? "" : sPF.sNamePrefix;
                string DisplayedAttribute = GetDisplayAttribute(sPF, sPF.idDisplayAttrib);
                sPF.sNamePrefix = namePrefix + sPF.sName + "__";
                sPF.sName = DisplayedAttribute;
            }

            //Retrieves the properties to render
            string sFullAttXpath = BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix + sPF.sName, false);
            int indexMetadataXPath = sFullAttXpath.LastIndexOf(sPF.sXPath);
            string sMetadataXPath = sFullAttXpath.Substring(0, indexMetadataXPath);

            if(sMetadataXPath.EndsWith("."))
            {
                sMetadataXPath = sMetadataXPath.Substring(0, sMetadataXPath.Length - 1);
            }

            // Taken after the rewrite, so every element id, and the JSON sent to the client, uses
            // the related-entity name.
            string renderName = sPF.sNamePrefix + sPF.sName;
            int idRender = sPF.idRender;

            // Records always come from m_Scope here. If the read throws, a localized message is
            // added, records stays null, no file rows are scripted and the counter becomes 0.
            ArrayList records = null;
            try
            {
                records = (ArrayList) m_Scope.getXPath(sFullAttXpath);
            }
            catch(Exception)
            {
                sbHTMLValue.AppendFormat(CResourceManager.RM.GetString("UnableGetFileContentECM"));
            }

            //Write ui messages and style
            dUploadECM_WriteUploadMessages(sbHTMLValue);

            //Write the file container
            dUploadECM_WriteFileList(sPF, records, sFullAttXpath, sMetadataXPath, renderName, sbHTMLValue, bAllowDelete);
            //Count state

            int FilesUploaded = 0;
            // The count uses every record returned, which matches the number of BAProcessFileRow
            // calls written for them.
            if(records != null)
                FilesUploaded = records.Count;

            // Same h_BAC_/h_BAM_ counter pair as dUpload, plus h_sendMail_. A C# bool is formatted
            // as "True" or "False".
            sbHTMLValue.AppendFormat("<input Type=hidden id=\"h_BAC_{0}\" name=\"h_BAC_{0}\" value=\"{1}\">", renderName, FilesUploaded);
            //Render max files information 
            sbHTMLValue.AppendFormat("<input Type=hidden id=\"h_BAM_{0}\" name=\"h_BAM_{0}\" value=\"{1}\">", renderName, iMaxFiles);
            //Render send mail, update if is editable
            sbHTMLValue.AppendFormat("<input Type=hidden id=\"h_sendMail_{0}\" name=\"h_sendMail_{0}\" value=\"{1}\">", renderName, bSendDocsButtons);

            //Hide button if max files was reached or if the field is not editable 
            bool hidden = false;
            // Either a reached limit or a read-only field hides the upload control. For example, 2
            // of 2 files or a non-editable field both set hidden.
            if(FilesUploaded >= iMaxFiles)
            {
                hidden = true;
            }
            if(!sPF.isEditable)
            {
                hidden = true;
            }

            //Write upload button
            dUploadECM_WriteUploadButton(sPF.idAttrib, sPF.idContentType, sFullAttXpath, sMetadataXPath, renderName, sbHTMLValue, idRender, bSendDocsButtons, sPF, hidden);

            //Write the standard label
            object oValue = GetAttValue(ref sPF);
            RenderLabelAndControl(sPF, sbHTMLValue, oValue);
        }

        /// <summary>
        /// Write ui messages and style
        /// </summary>
        protected virtual void dUploadECM_WriteUploadMessages(StringBuilder sbHTMLValue)
        {
            // m_bUploadMessagesWritten is instance state shared by all ECM fields of this form.
            // The first field writes the inputs and later fields skip them, so their ids appear
            // once. Nothing here resets it.
            if(m_bUploadMessagesWritten)
                return;

            m_bUploadMessagesWritten = true;
            //Write local resources handled by js
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"CDeleteConfirm\" value = \"{0}\" />", CResourceManager.RM.GetString("DeleteConfirm"));
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"CTextShowAdded \" value = \"{0}\" />", CResourceManager.RM.GetString("TextShowAdded "));
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"CTextShowPersistedLocked\" value = \"{0}\" />", CResourceManager.RM.GetString("TextShowPersistedLocked"));
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"CTextShowPersistedUnLocked\" value = \"{0}\" />", CResourceManager.RM.GetString("TextShowPersistedUnLocked"));
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"CUpdateMetadataToolTip\" value = \"{0}\" />", CResourceManager.RM.GetString("UpdateMetadataToolTip"));
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"CDeleteToolTip\" value = \"{0}\" />", CResourceManager.RM.GetString("DeleteToolTip"));
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"CEditToolTip\" value = \"{0}\" />", CResourceManager.RM.GetString("EditToolTip"));
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"CUpdateFileToolTip\" value = \"{0}\" />", CResourceManager.RM.GetString("UpdateFileToolTip"));
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"CCheckOutToolTip\" value = \"{0}\" />", CResourceManager.RM.GetString("CheckOutToolTip"));
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"CCancelCheckOutToolTip\" value = \"{0}\" />", CResourceManager.RM.GetString("CancelCheckOutToolTip"));

            //Write action status
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"A_CancelCheckOut\" value = \"{0}\" />", ((int) (CECMOperations.ECMOperations.CancelCheckout)).ToString());
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"A_CheckOut\" value = \"{0}\" />", ((int) (CECMOperations.ECMOperations.Checkout)).ToString());

            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"A_UpdateContent\" value = \"{0}\" />", ((int) (CECMOperations.ECMOperations.UploadContent)).ToString());
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"A_Edit\" value = \"{0}\" />", ((int) (CECMOperations.ECMOperations.Edit)).ToString());
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"A_Delete\" value = \"{0}\" />", ((int) (CECMOperations.ECMOperations.Delete)).ToString());
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"A_UpdateMetadata\" value = \"{0}\" />", ((int) (CECMOperations.ECMOperations.ShowEditMetadataForm)).ToString());
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"A_ViewFile\" value = \"{0}\" />", ((int) (CECMOperations.ECMOperations.ViewFile)).ToString());
            sbHTMLValue.AppendFormat("<input type = \"hidden\" id = \"A_UploadFile\" value = \"{0}\" />", ((int) (CECMOperations.ECMOperations.Upload)).ToString());
        }

        /// <summary>
        /// Write the file list widget 
        /// </summary>
        protected virtual void dUploadECM_WriteFileList(SPropertyForm sPF, ArrayList records, string fullAttXpath, string metadataXpath, string renderName, StringBuilder sbHTMLValue, bool allowDelete)
        {
            // The list table is written empty; its rows come from the BAProcessFileRow calls
            // scripted below. allowDelete is written as "True" or "False", both as an attribute
            // and as a global script variable.
            sbHTMLValue.AppendFormat("<table id=\"UploadList__{0}\" AllowPrireNorDelete=\"{1}\"></table>", renderName, allowDelete);

            // Pre Load of JavaScript Function
            sbHTMLValue.Append(@"<script language=JavaScript>");
            sbHTMLValue.AppendFormat(@"var AllowPrireNorDelete = '{0}';", allowDelete);
            String varValidExtensions = "";
            // A missing or empty ValidExtensions setting ends up as the empty JavaScript string
            // ''.
            if(sPF.RenderEx["ValidExtensions"] != null)
            {
                varValidExtensions = sPF.RenderEx["ValidExtensions"].ToString();
            }
            if(varValidExtensions == "")
            {
                varValidExtensions = null;
            }

            sbHTMLValue.Append(@"var varValidExtensions = '" + varValidExtensions + "';");
            sbHTMLValue.Append(@"</script>");
            if(records != null)
            {
                sbHTMLValue.Append(@"<script language=JavaScript>");
                // For each record, RenderUtil.getActionResponse receives the status by ref
                // together with the checkout owner and the current work item. It returns the
                // allowed actions and may change the status, which is then stored back on the
                // record.
                foreach(ECMFileUploadRecord record in records)
                {
                    record.getFileName();
                    CContentManagerActionResponse actionResponse = null;
                    CECMStatus.ECMStatus status = CECMStatus.ECMStatus.UNDEFINED;
                    status = record.getEcmStatus();
                    long? idOwner = record.getIdCheckoutWorkitem();
                    // Chooses the overload: a null owner when the record has no checkout work
                    // item, otherwise the owner's value.
                    if(!idOwner.HasValue)
                    {
                        idOwner = null;
                        actionResponse = RenderUtil.getActionResponse(ref status, idOwner, m_idWorkItem);
                    }
                    else
                    {
                        idOwner = record.getIdCheckoutWorkitem();
                        actionResponse = RenderUtil.getActionResponse(ref status, idOwner.Value, m_idWorkItem);
                    }

                    record.setEcmStatus(status);
                    var tempActionResponse = new CContentManagerActionResponse();

                    //Calculates allowDelete state
                    bool allowDeleteLocal = false;
                    // Deleting needs all three: an editable field, RenderEx AllowDelete, and
                    // permission from the action response.
                    if(sPF.isEditable && allowDelete)
                    {
                        allowDeleteLocal = actionResponse.isAllowDelete();
                    }

                    // Editing needs WebDAV enabled in the content manager and a file that is not
                    // currently checked out.
                    bool allowEdit = m_oBLContentManager.isWebDavEnabled()
                                && (status != CECMStatus.ECMStatus.CHECKEDOUT);

                    //Readonly logic
                    tempActionResponse.setVisible(true);
                    tempActionResponse.setAllowUpdateMetadata(false);
                    tempActionResponse.setAllowView(true);
                    tempActionResponse.setAllowDelete(false);
                    tempActionResponse.setAllowEdit(false);
                    tempActionResponse.setAllowUpdateData(false);
                    tempActionResponse.setAllowCheckout(false);
                    tempActionResponse.setAllowCancelCheckOut(false);
                    //In readonly mode is not enable any action
                    if(sPF.isEditable)
                    {
                        tempActionResponse.setVisible(actionResponse.isVisible());
                        tempActionResponse.setAllowUpdateMetadata(actionResponse.isAllowUpdateMetadata());
                        tempActionResponse.setAllowView(actionResponse.isAllowView());
                        tempActionResponse.setAllowDelete(allowDeleteLocal);
                        tempActionResponse.setAllowEdit(allowEdit);
                        tempActionResponse.setAllowUpdateData(actionResponse.isAllowUpdateData());
                        tempActionResponse.setAllowCheckout(actionResponse.isAllowCheckout());
                        tempActionResponse.setAllowCancelCheckOut(actionResponse.isAllowCancelCheckOut());
                    }

                    // A work item id of zero or below is sent as null.
                    long? workItemId = null;
                    if(m_idWorkItem > 0)
                        workItemId = m_idWorkItem;

                    // Combines the operation, both XPaths, render name, record, filtered actions,
                    // scope and work item into the object that is serialized for the client.
                    FileUploadConfiguration newFile = RenderUtil.GetFileUploadConfiguration
                       (CECMOperations.ECMOperations.Upload, fullAttXpath, metadataXpath,
                       renderName, sPF.idRender, record, tempActionResponse, m_Scope.Id, workItemId);

                    // Read-only fields always report PERSISTED to the client, whatever the
                    // record's real status. Editable fields report the status as updated above.
                    int tempStatus = (int) CECMStatus.ECMStatus.PERSISTED;
                    if(sPF.isEditable)
                    {
                        tempStatus = (int) record.getEcmStatus();
                    }
                    newFile.setECMStatus(tempStatus);

                    // The JSON is inlined as the argument of BAEval, and the result is passed to
                    // BAProcessFileRow, one call per record inside a single script block.
                    string slJsonResponse = RenderUtil.getStringJSONResponse(newFile);
                    sbHTMLValue.AppendFormat(@"BAProcessFileRow(BAEval({0}));", slJsonResponse);
                }
                sbHTMLValue.Append(@"</script>");
            }
        }

        /// <summary>
        /// Write the upload button
        /// </summary>
        protected virtual void dUploadECM_WriteUploadButton(int sEntAttrib, Guid? idContentType, string sFullAttXpath, string sMetadataXPath, string renderName, StringBuilder sbHTMLValue, int idRender, bool bSendDocsButtons, SPropertyForm sPF, bool isHidden)
        {
            //ECM 
            string metadata = string.Format("ShowBAWindowModal('PrireNor',500,350,'../Upload/FrmUploadECM.aspx?{0}={1}&{2}={3}&{4}={5}&{6}={7}&{8}={9}&{10}={11}&{12}={13}&{14}={15}', null);",
                /* '{0}' = */"h_action", /* '{1}' = */CECMOperations.ECMOperations.ShowUploadForm,
                /* '{2}' = */"h_idattrib", /* '{3}' = */sEntAttrib,
                /* '{4}' = */"h_idScope", /* '{5}' = */m_Scope.Id,
                /* '{6}' = */"h_attribXpath", /* '{7}' = */sFullAttXpath,
                /* '{8}' = */"h_idRender", /* '{9}' = */idRender,
                /* '{10}' = */"h_xpathContext", /* '{11}' = */sMetadataXPath,
                /* '{12}' = */"h_renderName", /* '{13}' = */renderName,
                /* '{14}' = */"h_ecmStatus", /* '{15}' = */(int) CECMStatus.ECMStatus.PERSISTED);

            // The onclick built above opens FrmUploadECM.aspx in a 500 by 350 modal. string.Format
            // writes h_action as the ShowUploadForm enum name, while h_ecmStatus is cast to int
            // and sent as a number.
            string toolTipText = CResourceManager.RM.GetString("ECMUpload_AltAdd");

            // The repository configuration for the field's content type supplies the name shown
            // beside the clip icon and the URL shown as that cell's tooltip.
            CECMConfiguration config = m_oBLContentManager.GetRepositoryFolderByIdContentType(idContentType);
            String sReplName = config.Parameters.DisplayName;
            String sUrl = config.Parameters.Url;
            //if the plus button must be hidden add a style property that hides it

            if(isHidden && !bSendDocsButtons)
            {
                // The whole table is hidden only when the upload is hidden and there is no
                // send-documents link. With the link, the table stays visible and only the two
                // upload cells are hidden below.
                sbHTMLValue.AppendFormat("<table id=\"h_BAUC_{0}\" style=\"visibility: hidden\"><tr>", renderName);
            }
            else
            {
                sbHTMLValue.AppendFormat("<table id=\"h_BAUC_{0}\"><tr>", renderName);
            }

            // Both the clip-icon cell and the repository-name cell get hidden visibility, and the
            // ids tdh_BAUC_ and tdMh_BAUC_ stay in place.
            if(isHidden)
            {
                sbHTMLValue.AppendFormat("<td id=\"tdh_BAUC_{2}\" style=\"visibility: hidden\"><a href = \"javascript:void(0)\" onclick =\"{0}\"><img alt=\"{1}\" src=\"../../img/ECM/PaperClip.png\" ></a></td>",
                   metadata, toolTipText, renderName);
                sbHTMLValue.AppendFormat("<td id=\"tdMh_BAUC_{2}\" style=\"visibility: hidden\" title = \"{0}\"  >{1}</td>",
                   sUrl, sReplName, renderName);
            }
            else
            {
                sbHTMLValue.AppendFormat("<td id=\"tdh_BAUC_{2}\"><a href = \"javascript:void(0)\" onclick =\"{0}\"><img alt=\"{1}\" src=\"../../img/ECM/PaperClip.png\" ></a></td>",
                   metadata, toolTipText, renderName);
                sbHTMLValue.AppendFormat("<td id=\"tdMh_BAUC_{2}\" title = \"{0}\"  >{1}</td>", sUrl, sReplName, renderName);
            }

            //Sends mail button
            if(bSendDocsButtons && !IsNull(m_pInfo))
            {
                            //Send Attached Files
                sbHTMLValue.Append("<td><a name=\"");
                // Same send-documents link as dUpload, placed in its own cell of this table.
                // Quotes in the display name become \' and the radication number falls back to
                // empty.
                sbHTMLValue.Append(MagicFormDefs.pfxHidden + "_BASDB_");
                sbHTMLValue.Append(sPF.sNamePrefix);
                sbHTMLValue.Append(sPF.sName);
                sbHTMLValue.Append("\" onClick=\"openWindow('../Upload/SendAttachedDocs.aspx?idCase=" + m_pInfo.Id + "&idWorkitem=" + m_idWorkItem + "&xPath=" + BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix + sPF.sName));
                sbHTMLValue.Append("&field=");
                sbHTMLValue.Append(sPF.sDisplayName.Replace("'", @"\'").Replace("\"", @"\'"));
                sbHTMLValue.Append("&radNumber=");
                sbHTMLValue.Append((IsNull(m_pInfo)) ? "" : m_pInfo.RadicationNumber);
                sbHTMLValue.Append("', 450, 400, 1, 0 ,0);\" href=\"javascript:void(0)\"><img src=\"../../img/tools/mail.gif\" align=absMiddle border=0></a></td>");
            }

            sbHTMLValue.Append("</tr></table>");
        }
        #endregion

        /// <summary>
        /// Passes throwaway ref variables (an empty display column and None data types) so callers
        /// that don't need those outputs can ignore them.
        /// </summary>
        protected virtual DataTable GetComboDataTable(EntityManager.CEntity oEnt, object idDisplayAttrib, object idOrderAttrib, string sFilterValueCombo, Object oValue, bool bSelectValuesFromFirst, SPropertyForm sPF)
        {
            string sDisplayColumn = string.Empty;
            Prirenor.DA.Defs.EDataType DisplayAttribType = Prirenor.DA.Defs.EDataType.None;
            Prirenor.DA.Defs.EDataType AdditionalDisplayAttribType = Prirenor.DA.Defs.EDataType.None;
            return GetComboDataTable(oEnt, idDisplayAttrib, idOrderAttrib, sFilterValueCombo, oValue, bSelectValuesFromFirst, ref sDisplayColumn, sPF, ref DisplayAttribType, ref AdditionalDisplayAttribType);
        }

        /// <summary>
        /// Forwards every argument unchanged and adds false as the final argument of the full
        /// overload.
        /// </summary>
        protected virtual DataTable GetComboDataTable(EntityManager.CEntity oEnt, object idDisplayAttrib, object idOrderAttrib, string sFilterValueCombo, Object oValue, bool bSelectValuesFromFirst, ref string sDisplayColumn, SPropertyForm sPF, ref Prirenor.DA.Defs.EDataType DisplayAttribType, ref Prirenor.DA.Defs.EDataType AdditionalDisplayAttribType)
        {
            return GetComboDataTable(oEnt, idDisplayAttrib, idOrderAttrib, sFilterValueCombo, oValue, bSelectValuesFromFirst, ref sDisplayColumn, sPF, ref DisplayAttribType, ref AdditionalDisplayAttribType, false);
        }
    }
}
