/*
 * Renders four kinds of form field as HTML: hyperlinks, letter (document template) buttons and
 * links, a join-search dialog picker, and text or number join-search boxes. Each method reads the
 * field's current value through GetAttValue or GetAttId, checks DisplayValue, and builds markup in
 * a StringBuilder. The markup has an editable branch and a read-only branch, and the method then
 * passes it to RenderLabelAndControl. The emitted scripts rely on page-level helpers (SetValue,
 * cache.Add, NullField, ShowBAWindowModal) and on a form named frm. They set hidden inputs that
 * tell the postback which field and button caused the submit. Scope state, idCase, m_idWorkItem
 * and the m_htFormFields registry are shared with the rest of the class.
 */
using System;
using System.Web;
using System.Resources;
using System.Security.Principal;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI;

using PrireNor.Defs;
using PrireNor.Log;
using PrireNor.Util;
using PrireNor.Web.Interfaces;
using PrireNor.UI.Util;
using PrireNor.BL;
using PrireNor.PAL;
using DA = Prirenor.DA;
using Defs = Prirenor.DA.Defs;
using DEF = Prirenor.DA.Defs;
using Trace = Prirenor.Trace;
using PrireNor.PALII;
using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.Render;
using PrireNor.Render.Util;
using PrireNor.EntityManager;

using PrireNor.EntityManager.Entities;

using Prirenor.UtilCommon;
using Prirenor.Trace;
using Prirenor.Settings;

using BAUtil = PrireNor.PAL.Util.BAUtil;

using Prirenor.Util;
using System.Diagnostics;
using PrireNor.Defs;
using Prirenor.DataServices;
using Aspose.Cells;


namespace PrireNor.Render
{
#pragma warning disable 1591

    public partial class CMagicForm : IMagicForm, IDisposable
    {
        #region Methods

        /// <summary>
        /// Render a link
        /// </summary>
        /// <param name="sPF"></param>
        /// <param name="sEntityContext"></param>
        protected virtual void dLink(SPropertyForm sPF, string sEntityContext)
        {
            // sDefaultValue stays null throughout, so RenderLabelAndControl always receives null
            // as the value for link fields.
            StringBuilder html = new StringBuilder();
            object sDefaultValue = null;

            if (DisplayValue(sPF))
            {
                // With a display form configured, the link comes from getLinkHTML instead of from
                // the attribute value.
                if (!IsNull(sPF.idDisplayForm))
                {
                    //RenderLink
                    string linkURIPrefix = "";

                    // The field's own prefixed name takes priority, and the entity context is used
                    // only when both parts are empty. Double underscores become dots, so
                    // "ent__Customer" turns into "ent.Customer" before it reaches getLinkHTML.
                    if ((sPF.sNamePrefix + sPF.sName).Length > 0)
                    {
                        linkURIPrefix = sPF.sNamePrefix + sPF.sName;
                    }
                    else
                    {
                        linkURIPrefix = sEntityContext;
                    }

                    // getLinkHTML also receives m_idWorkItem, so the generated link depends on the
                    // current work item.
                    html.Append(getLinkHTML(sPF, m_idWorkItem, linkURIPrefix.Replace("__", ".")));
                }
                else
                {
                    // The anchor built at the end of this branch reads sValue. Each case below
                    // rewrites sValue into a finished href, or sets specialProtocol so that the
                    // anchor is written by the network-path branch instead.
                    string sValue = "";

                    bool specialProtocol = false;

                    // GetAttValue takes sPF by reference, so any changes it makes to the form
                    // descriptor carry into the rest of this method.
                    object oValue = GetAttValue(ref sPF);
                    if (oValue != null)
                        sValue = oValue.ToString();
                    // An empty or null value still renders an anchor, with the do-nothing script
                    // URL as its href.
                    if (UtilCommons.IsEmpty(sValue))
                    {
                        sValue = "javascript:void(0)";
                    }
                    else
                    {
                        if (sValue.StartsWith("'") && sValue.EndsWith("'"))
                        {
                            sValue = sValue.Substring(1, sValue.Length - 2);
                        }

                        // A value that starts with a backslash or "//" is treated as a network
                        // share path. The anchor is written without an href, and the inline script
                        // fills it in on the client.
                        if (sValue.StartsWith("\\") || sValue.StartsWith("//"))
                        {
                            specialProtocol = true;
                            //Special protocol
                            html.Append("<a id=\"" + sPF.sNamePrefix + sPF.sName + "\">" + ((sPF.sDisplayName.Length > 0) ? sPF.sDisplayName : CResourceManager.RM.GetString("SeeInformation")) + "</a>");
                            // The script chooses between two file-URL forms at page load,
                            // depending on whether the browser reports its name as Netscape.
                            html.Append("<script type=\"text/javascript\">\r");
                            html.Append("var oLink = document.getElementById(\"" + sPF.sNamePrefix + sPF.sName + "\");\r");
                            html.Append("var linkValue;");
                            html.Append("if(navigator.appName == \"Netscape\"){");

                            // Backslashes become forward slashes, then the loop removes leading
                            // slashes one at a time. It walks a snapshot of the original
                            // characters and stops at the first character that is not a slash.
                            // Example: "\\srv\share\a.pdf" becomes "//srv/share/a.pdf" and then
                            // "srv/share/a.pdf".
                            string linkValue = sValue.Replace("\\", "/");

                            foreach (char character in linkValue.ToCharArray())
                            {
                                if (character != '/')
                                {
                                    break;
                                }

                                linkValue = linkValue.Remove(0, 1);
                            }

                            // The path is JavaScript-string encoded, because it is placed inside a
                            // double-quoted script literal.
                            linkValue = HttpUtility.JavaScriptStringEncode(linkValue);

                            string NAValue = "\"file://///" + linkValue;
                            html.Append("linkValue = " + NAValue + "\";}");

                            html.Append("else{");

                            string nonNayValue = "\"file://" + linkValue;
                            html.Append("linkValue = " + nonNayValue + "\";}");

                            html.Append("oLink.href = linkValue;\r");
                            html.Append("oLink.target = \"_blank\";\r");

                            html.Append("</script>\r");
                        }
                        else if (IsScriptLinkValue(sValue))
                        {
                            // Values whose scheme IsScriptLinkValue recognises are replaced by the
                            // same do-nothing URL used for empty values.
                            sValue = "javascript:void(0)";
                        }
                        else
                        {
                            sValue = HttpUtility.HtmlAttributeEncode(sValue) + "\" target=\"_blank";
                        }
                    }

                    if (!specialProtocol)
                    {
                        html.Append("<a href=\"" + sValue + "\">" + ((sPF.sDisplayName.Length > 0) ? sPF.sDisplayName : CResourceManager.RM.GetString("SeeInformation")) +  "</a>");
                    }
                }
            }

            // This is set only after the HTML has been built, so the earlier DisplayValue check
            // saw the field's original display mode, while RenderLabelAndControl sees mode 3.
            sPF.iTypeDisplayField = 3; //Always read
            RenderLabelAndControl(sPF, html, sDefaultValue);
        }

        /// <summary>
        /// Every whitespace and control character is removed before the prefix test, so spaced or
        /// split forms such as " java script :" or "java\tscript:" still match. The comparison
        /// ignores case, so "JavaScript:" and "DATA:" also return true. Any other text returns
        /// false.
        /// </summary>
        private static bool IsScriptLinkValue(string url)
        {
            string compact = new string(url.Where(c => !char.IsWhiteSpace(c) && !char.IsControl(c)).ToArray());
            return compact.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)
                || compact.StartsWith("vbscript:", StringComparison.OrdinalIgnoreCase)
                || compact.StartsWith("data:", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Render a letter
        /// </summary>
        /// <param name="sPF"></param>
        /// <param name="idAttrib"></param>
        /// <param name="sEntityContext"></param>
        protected virtual void dLetter(SPropertyForm sPF, int idAttrib, string sEntityContext)
        {
            // Delegates to the four-argument overload, using the instance default
            // m_bLetterEditable for the editable flag.
            this.dLetter(sPF, idAttrib, sEntityContext, m_bLetterEditable);
        }

        /// <summary>
        /// Render a letter
        /// </summary>
        /// <param name="sPF"></param>
        /// <param name="idAttrib"></param>
        /// <param name="sEntityContext"></param>
        /// <param name="bLetterEditable"></param>
        protected virtual void dLetter(SPropertyForm sPF, int idAttrib, string sEntityContext, bool bLetterEditable)
        {
            // iTypeDisplayField is forced to 2 in three cases: the value is null, the value parses
            // as an integer of zero or less, or it is an upload record whose template id is 0. For
            // example, "0" and "-3" both switch the mode, while "15" or a non-numeric string leave
            // it unchanged. DisplayValue then decides from the adjusted mode.
            StringBuilder html = new StringBuilder();
            int idValue = 0;

            object oValue = GetAttValue(ref sPF);
            if (IsNull(oValue))
                sPF.iTypeDisplayField = (byte)2;
            else if (int.TryParse(oValue.ToString(), out idValue) && idValue <= 0)
            {
                sPF.iTypeDisplayField = (byte)2;
            }

            if (oValue is LetterUploadRecord && ((LetterUploadRecord)oValue).idTemplate == 0)
                sPF.iTypeDisplayField = (byte)2;

            if (DisplayValue(sPF))
            {
                // attName is the field's full XPath under this form's prefix. It is used both to
                // locate the owning entity and as the xPath query parameter in the generated URLs.
                string attName = BAUtil.BuildXPath(this.sXpathPrefix + sPF.sNamePrefix + sPF.sName);
                //Obtain Entity
                CEntity ent;
                // The owning entity is resolved one of three ways. If the name prefix's first two
                // characters equal the entity prefix, the entity comes from the entity manager by
                // name and surrogate key. If scope is enabled, the XPath is first converted to
                // metadata form. Otherwise the raw XPath is used directly.
                if (!IsEmpty(sPF.sNamePrefix) && sPF.sNamePrefix.Length >= 2 && sPF.sNamePrefix.Substring(0, 2) == MagicFormDefs.pfxEntity)
                {
                    EntityInf theEntity = GetEntityInf(sPF.sNamePrefix + sPF.sName, "");
                    ent = CEntityManager.GetEntity(theEntity.sEntity, theEntity.idSurrogateKey);
                }
                else if (GetScopeEnabled())
                {
                    ent = this.GetEMEntityXPath(PrireNor.PAL.Util.BACEntityManagerUtil.convertXPathToMetadata(attName));
                }
                else
                {
                    ent = this.GetEMEntityXPath(attName);
                }

                //Render hidden field
                if (sPF.isRequired)
                {
                    // The required-letter hidden input starts at 0. The edit button or view link
                    // sets it to 1 on click, so the form can tell whether the letter was opened.
                    html.Append("<input type=\"hidden\" id=\"" + MagicFormDefs.pfxHidden + sPF.sNamePrefix + sPF.sName + "_RequiredLetter\" name=\"" + MagicFormDefs.pfxHidden + sPF.sNamePrefix + sPF.sName + "_RequiredLetter\" value=\"0\">");
                }

                //Obtain Entity Id and Entity Name.
                string entityXpath = BAUtil.BuildXPath(this.sXpathPrefix + sPF.sNamePrefix, false);
                // idKey is the key of the record that holds the letter attribute. With scope
                // enabled and no entity path, it is the case id. Otherwise it is read from the
                // ".id" node under the entity path. The cast expects that node to hold a boxed
                // int.
                int idKey;
                if (GetScopeEnabled())
                {
                    if (entityXpath.Length == 0)
                    {
                        idKey = this.idCase;
                    }
                    else
                    {
                        // When the entity node is missing from the scope, the letter value is
                        // written under entityXpath.name first, and only then is the ".id" node
                        // read.
                        if (this.getScope().getXPath(entityXpath) == null)
                        {
                            this.getScope().setXPath(entityXpath + "." + sPF.sName, oValue);
                        }
                        idKey = (int)this.getScope().getXPath(entityXpath + ".id");
                    }
                }
                else
                {
                    // Without scope, the key comes from the entity manager entity at the prefix
                    // path, via SurrogateKeyValue.
                    idKey = (int)GetEMEntityXPath(entityXpath).SurrogateKeyValue;
                }

                //Always generate flag
                int idGenerateAlways = sPF.RenderEx.Contains("GenerateAlways") ? Convert.ToInt32(UtilCommons.ReadBoolean(sPF.RenderEx["GenerateAlways"].ToString())) : Convert.ToInt32(m_bLetterGenerateAlways);

                // A per-render GenerateAlways option is read as a boolean and converted to 1 or 0,
                // falling back to m_bLetterGenerateAlways. For example, "true" gives 1. The value
                // is passed to both the editor and the download page.
                if (sPF.isEditable)
                {
                    // The editable branch builds an onClick attribute. It opens the letter editor
                    // in a popup with the case, class, attribute, template, entity, XPath, scope,
                    // key and work item as query parameters, then marks h_LP_<field> as 1 both
                    // through SetValue and in the client cache.
                    StringBuilder onClick = new StringBuilder();
                    onClick.Append("onClick=\"window.open('../Cartas/EditarCarta.aspx?idCase=");
                    onClick.Append(idCase);
                    onClick.Append("&idWFClass=");
                    onClick.Append(idWFClass);
                    onClick.Append("&idAttrib=");
                    onClick.Append(idAttrib);
                    onClick.Append("&idLetter=");

                    // For an upload record, the template id is sent as idLetter. Any other value
                    // is appended through its string form.
                    if (oValue is LetterUploadRecord)
                        onClick.Append(((LetterUploadRecord)oValue).getIdTemplate());
                    else
                        onClick.Append(oValue);

                    onClick.Append("&idEntity=");
                    onClick.Append(ent.Id);
                    onClick.Append("&xPath=" + attName);
                    onClick.Append("&isScopeEnabled=");
                    // idScope is added only when scope is enabled, and isScopeEnabled tells the
                    // target page which parameter set to expect.
                    if (GetScopeEnabled())
                    {
                        onClick.Append("1");
                        onClick.Append("&idScope=");
                        onClick.Append(this.m_Scope.Id);
                    }
                    else
                    {
                        onClick.Append("0");
                    }
                    onClick.Append("&idKey=" + idKey);

                    onClick.Append("&idWorkItem=" + this.m_idWorkItem);

                    onClick.Append("&GenerateAlways=" + idGenerateAlways);

                    onClick.Append("&GetTemplate=true','mywindow','width=760,height=540,resizable=yes,scrollbars=yes'); SetValue(\'h_LP_");

                    onClick.Append(sPF.sNamePrefix + sPF.sName);
                    onClick.Append("', 1);");

                    onClick.Append(" cache.Add('h_LP_" + sPF.sNamePrefix + sPF.sName + "', 1);");



                    if (sPF.isRequired)
                    {
                        onClick.Append("SetValue(\'" + MagicFormDefs.pfxHidden + sPF.sNamePrefix + sPF.sName + "_RequiredLetter', 1);");
                        onClick.Append(" cache.Add('" + MagicFormDefs.pfxHidden + sPF.sNamePrefix + sPF.sName + "_RequiredLetter', 1);");
                    }

                    // Closes the onClick attribute quote opened at the start. Every statement
                    // appended in between therefore uses only single quotes, so the attribute
                    // value stays intact.
                    onClick.Append("\"");

                    html.Append(this.H.WPButtonCode("button", sPF.sNamePrefix + sPF.sName,
                            CResourceManager.RM.GetString("EditLetter"),
                            CResourceManager.RM.GetString("EditLetter"),
                            "sbttn", onClick.ToString()));

                    // The h_LP_ hidden input is rendered with value 0 right after the button. The
                    // button's click script then flips it to 1.
                    html.Append("<input type=\"hidden\" name=\"h_LP_");
                    html.Append(sPF.sNamePrefix + sPF.sName);
                    html.Append("\" value=0><br>");
                }
                else
                {
                    // Read-only letters render a download link only when a value exists. With no
                    // value, html stays empty, and the field still reaches RenderLabelAndControl
                    // below.
                    if (!IsNull(oValue))
                    {
                        //Render html code to get the file
                        bool renderDisplayLetterLink = sPF.RenderEx.Contains("AlwaysDisplayLink") ? Convert.ToInt32(sPF.RenderEx["AlwaysDisplayLink"]) == 1 : this.m_bDisplayAlwaysLetterLink;
                        string uploadPath = Prirenor.Settings.CSettingsFactory.Settings["UploadPath"];

                        if (uploadPath.IndexOf('/') > -1)
                        { // absolute path (interface dll), convert to virtual path (page path)
                            uploadPath = this.m_PageContext.MapPath(uploadPath);
                        }

                        // When generation is not forced, the link is not forced, and letters are
                        // editable, the method returns at this point. RenderLabelAndControl is
                        // then never called, so neither the label nor the control is emitted for
                        // this field.
                        if (idGenerateAlways != 1 && !renderDisplayLetterLink && bLetterEditable)
                        {
                            return;
                        }

                        html.Append("<a href=\"");

                        // These extra parameters are concatenated onto the format string itself.
                        // Any braces that reach them through attName would therefore be read as
                        // format placeholders by AppendFormat.
                        StringBuilder urlParameters = new StringBuilder();
                        urlParameters.Append("&xPath=" + attName);
                        urlParameters.Append("&isScopeEnabled=");
                        if (GetScopeEnabled())
                        {
                            urlParameters.Append("1");
                            urlParameters.Append("&idScope=");
                            urlParameters.Append(this.m_Scope.Id);
                        }
                        else
                        {
                            urlParameters.Append("0");
                        }
                        urlParameters.Append("&idWorkItem=" + this.m_idWorkItem);

                        // The upload record is replaced by its template id, so Convert.ToInt32
                        // below and RenderLabelAndControl both receive the plain id instead of the
                        // record.
                        if (oValue is LetterUploadRecord)
                            oValue = ((LetterUploadRecord)oValue).getIdTemplate();

                        html.AppendFormat("../../App/Upload/GetFile.aspx?idCase={0}&idWFClass={1}&idAttrib={2}&idLetter={3}&idEntity={4}&idKey={5}&GenerateAlways={6}" + urlParameters.ToString(), 
                                                idCase, 
                                                idWFClass, 
                                                idAttrib, 
                                                Convert.ToInt32(oValue),
                                                ent.Id, 
                                                idKey, 
                                                idGenerateAlways);
                        html.Append("\" target=\"_blank\"");

                        //Render javascript code
                        string jsScript = "SetValue('h_LP_" + sPF.sNamePrefix + sPF.sName + "', 1);";
                        jsScript += " cache.Add('h_LP_" + sPF.sNamePrefix + sPF.sName + "', 1);";

                        if (sPF.isRequired)
                        {
                            jsScript += " SetValue('" + MagicFormDefs.pfxHidden + sPF.sNamePrefix + sPF.sName + "_RequiredLetter', 1);";
                            jsScript += " cache.Add('" + MagicFormDefs.pfxHidden + sPF.sNamePrefix + sPF.sName + "_RequiredLetter', 1);";
                        }

                        // Behaviours and actions run after the click only if the page has defined
                        // BAExecuteBehavioursAndActions. Pages without it just set the flags.
                        jsScript += " if (window.BAExecuteBehavioursAndActions) { BAExecuteBehavioursAndActions(); };";
                        html.Append(" onclick=\"" + jsScript + "\"");
                        html.Append(">");

                        html.Append(CResourceManager.RM.GetString("LnkViewLetter"));

                        html.Append("</a>");

                        html.Append("<input type=\"hidden\" name=\"h_LP_");
                        html.Append(sPF.sNamePrefix + sPF.sName);
                        html.Append("\" value='0' >");
                    }
                }
            }

            // Receives oValue, which for upload records in the read-only branch has already become
            // the template id.
            RenderLabelAndControl(sPF, html, oValue);
        }

        /// <summary>
        /// dJoinSearchDialog
        /// </summary>
        protected virtual void dJoinSearchDialog(SPropertyForm sPF)
        {
            //Check if render has a entity related
            if (Convert.ToString(sPF.idEntRelated).Length == 0)
            {
                // A join-search dialog needs a related entity to search in. If idEntRelated has no
                // text form, an exception is thrown that names the render id.
                throw new ApplicationException(string.Format(CResourceManager.RM.GetString("JoinSearchDialogNoRelatedEntity"), sPF.idRender));
            }

            // idValue is the stored key of the selected related record, and defaultValue is the
            // text shown for it.
            object idValue = GetAttId(ref sPF);
            string defaultValue = string.Empty;

            //Obtain the render value
            if (!IsEmpty(idValue))
            {
                //Determine DisplayAttribute from the entity or from the form's render
                string displayAttribute = GetDisplayAttribute(sPF, sPF.idDisplayAttrib, true);

                //Get display attribute value
                object oDialogFieldValue;
                string sXpath = BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix + sPF.sName + "__" + displayAttribute);
                // Si el campo existe en el Scope es preferible utilizar ese valor antes que el valor en el (BL) ya que esto podria generar problemas
                // con registros tipo completo.
                if (GetScopeEnabled())
                {
                    // Obtener el valor en el Scope
                    oDialogFieldValue = this.m_Scope.getXPath(sXpath);
                    if (sPF.idScopeItemDef == 0)
                    {
                        // No tiene un ScopeItemDef asociado, por lo que el campo es Virtual y por consiguiente debe asignarse
                        // el valor correspondiente de la entidad;  
                        oDialogFieldValue = GetLocalizedEntityValueFromXPath(oDialogFieldValue, sXpath);
                    }
                }
                else
                {
                    // Obtener en el EntityManager
                    oDialogFieldValue = GetEMValueXPath(sXpath);
                    oDialogFieldValue = GetLocalizedEntityValueFromEM(oDialogFieldValue, sXpath);
                }
                defaultValue = (oDialogFieldValue != null) ? oDialogFieldValue.ToString() : string.Empty;
            }
            else
            {
                // With no selected id, both the key and the text become empty strings, so the
                // hidden id input and the visible box render empty.
                idValue = defaultValue = string.Empty;
            }

            //Render field
            StringBuilder html = new StringBuilder();
            if (this.DisplayValue(sPF))
            {
                if (sPF.isEditable)
                {
                    string prefixId = sPF.sNamePrefix + sPF.sName;

                    //Get entity related


                    CEntity entRelated = null;
                    // Without a scope item definition, the related entity is found from the
                    // field's own XPath in metadata form. Otherwise a fresh instance of the
                    // related entity type is created from idEntRelated.
                    if (sPF.idScopeItemDef == 0)
                    {
                        entRelated = GetEMEntityXPath(PrireNor.PAL.Util.BACEntityManagerUtil.convertXPathToMetadata(BAUtil.BuildXPath(this.GetSPFXPath(sPF))));
                    }
                    else
                    {
                        entRelated = GetEntityInstance(Convert.ToInt32(sPF.idEntRelated), null);
                    }

                    string attName = "";
                    string attValue = "";

                    //Get display attribute name
                    if (Prirenor.UtilCommon.UtilCommons.IsNull(sPF.idDisplayAttrib) == false)
                    {
                        CAttribute attRelated = entRelated.AttributesID[sPF.idDisplayAttrib];
                        attName = attRelated.Name;

                        if (attRelated.RelatedEntity != null && attRelated.RelatedEntity.DisplayAttrib.Length > 0)
                        {
                            attValue = attName + "__" + attRelated.RelatedEntity.DisplayAttrib;
                        }
                        else
                        {
                            attValue = attName;
                        }
                    }
                    else
                    {
                        attName = entRelated.DisplayAttrib;
                        attValue = attName;
                    }

                    // Throws when no display attribute name was found here and the related entity
                    // referenced by sPF.idAttrib has no display attribute either.
                    if (attName.Length == 0 && entRelated.AttributesID[sPF.idAttrib].RelatedEntity.DisplayAttrib.Length == 0)
                    {
                        throw new Exception("Please specify a Display Attrib for Render=" + sPF.idRender + " or a Display attrib for entity=" + entRelated.AttributesID[sPF.idAttrib].RelatedEntity.Name);
                    }

                    // attDisplayAttribNamePrefix (<field>__<attName>) is used as the
                    // duplicate-field key and as the base for the button ids and script function
                    // names. hdnJSDialogName is the id of the visible text box, built from
                    // attValue.
                    string attNamePrefix = prefixId;
                    string attDisplayAttribNamePrefix = attNamePrefix + "__" + attName;
                    string hdnJSDialogName = MagicFormDefs.pfxHidden + "JSDD_" + attNamePrefix + "__" + attValue;

                    // Single quotes in the filter become double quotes, and a non-empty filter is
                    // wrapped in parentheses. For example, "a='x'" becomes (a="x"). The result is
                    // URL-encoded when it is passed to the dialog.
                    string filterAttrib = sPF.sFilterAttrib != null ? sPF.sFilterAttrib.ToString().Replace("'", "\"") : string.Empty;
                    filterAttrib = filterAttrib.Trim().Length > 0 ? "(" + filterAttrib.Trim() + ")" : string.Empty;

                    //see if it has already been used
                    if (this.m_htFormFields.Contains(attDisplayAttribNamePrefix))
                    {
                        if (!this.bAllowDuplicatedFields)
                            throw new ApplicationException(CResourceManager.RM.GetString("FieldDuplicated") + ": " + prefixId);
                    }
                    else
                        this.m_htFormFields.Add(attDisplayAttribNamePrefix, null);

                    // The hidden JSDD_<field> input carries the selected record's id, which the
                    // dialog callback overwrites before submitting.
                    html.Append("<input Type=Hidden id=\"" + MagicFormDefs.pfxHidden + "JSDD_" + attNamePrefix + "\" name=\"" + MagicFormDefs.pfxHidden + "JSDD_" + attNamePrefix + "\" value=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(idValue)) + "\" " + GetJSPropChangeCtrl(sPF) + ">");
                    html.Append("<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\"><tr><td>");

                    string size = sPF.RenderEx.Contains("Size") ? " size=" + sPF.RenderEx["Size"] : "";
                    string readOnly = sPF.RenderEx.Contains("ReadOnly") ? " READONLY" : "";

                    //Add preset attrib
                    SetFirstFocableRender(hdnJSDialogName, sPF.idRender);

                    // The display attribute's data type chooses the text box form. Date, date-time
                    // and text attributes are always rendered read-only, whatever the ReadOnly
                    // option says.
                    Prirenor.DA.Defs.EDataType attTtype = GetAttType(this.sXpathMetadataPrefix + attNamePrefix + "__" + attValue);
                    switch (attTtype)
                    {
                        case DEF.EDataType.DateTimeWithOutTime:
                        case DEF.EDataType.DateTime:
                        case DEF.EDataType.Text:
                            readOnly = " READONLY";
                            break;
                    }

                    if (attTtype == DEF.EDataType.Int ||
                        attTtype == DEF.EDataType.BigInt ||
                        attTtype == DEF.EDataType.SmallInt ||
                        attTtype == DEF.EDataType.TinyInt ||
                        attTtype == DEF.EDataType.Numeric)
                    {
                        // For integer types, the preset falls back to "number" when GetAttPreset
                        // throws, because the catch leaves the initial value in place.
                        string sPreset = "number";
                        try
                        {
                            //when can't find the preset, the default value will be returned:
                            //'number'
                            sPreset = GetAttPreset(ref sPF);
                        }
                        catch { }

                        html.Append("<input" + readOnly + " id=\"" + hdnJSDialogName + "\" name=\"" + hdnJSDialogName + "\" Value=\"" + HttpUtility.HtmlAttributeEncode(defaultValue) + "\"" + GetJSHelpCtrl(sPF) + size + " CLASS=\"mask BgInput jsf" + sPF.sDisplayName + "\" preset=\"" + sPreset + "\" " + GetJSPropChangeCtrl(sPF) + ">&nbsp;&nbsp;");
                    }
                    else if (attTtype == DEF.EDataType.Float ||
                             attTtype == DEF.EDataType.Money ||
                             attTtype == DEF.EDataType.Real ||
                             attTtype == DEF.EDataType.Decimal)
                    {
                        // For currency presets, the value is reformatted with RenderEx Decimals,
                        // where -1 is passed when the option is absent. Other non-empty decimal
                        // values are parsed and re-rendered in the page's UI culture.
                        string sPreset = GetAttPreset(ref sPF);
                        if (sPreset == "currency")
                        {
                            int iNumberOfDecimals = sPF.RenderEx.Contains("Decimals") ? Convert.ToInt32(sPF.RenderEx["Decimals"]) : -1;
                            defaultValue = GetFormattedCurrencyValue(defaultValue, false, iNumberOfDecimals);
                        }
                        else if (!IsEmpty(defaultValue))
                        {
                            defaultValue = Convert.ToDecimal(defaultValue).ToString(this.m_PageContext.CurrentUICulture);
                        }

                        html.Append("<input" + readOnly + " id=\"" + hdnJSDialogName + "\" name=\"" + hdnJSDialogName + "\" Value=\"" + HttpUtility.HtmlAttributeEncode(defaultValue) + "\"" + GetJSHelpCtrl(sPF) + size + " CLASS=\"mask BgInput jsf" + sPF.sDisplayName + "\" preset=\"" + sPreset + "\" " + GetJSPropChangeCtrl(sPF) + ">&nbsp;&nbsp;");
                    }
                    else
                    {
                        // Carriage returns and line feeds become spaces, because the value is
                        // shown in a single-line input.
                        defaultValue = defaultValue.Replace("\r", " ").Replace("\n", " ");
                        html.Append("<input" + readOnly + " id=\"" + hdnJSDialogName + "\" name=\"" + hdnJSDialogName + "\" Value=\"" + HttpUtility.HtmlAttributeEncode(defaultValue) + "\"" + GetJSHelpCtrl(sPF) + size + " class=\"BgInput jsf" + sPF.sDisplayName + "\" " + GetJSPropChangeCtrl(sPF) + ">&nbsp;&nbsp;");
                    }


                    // TopNRecords stays -1 unless RenderEx gives a non-empty value for it.
                    int iTopNRecords = -1;
                    if (sPF.RenderEx.ContainsKey("TopNRecords") && sPF.RenderEx["TopNRecords"].ToString() != string.Empty)
                    {
                        iTopNRecords = Convert.ToInt32(sPF.RenderEx["TopNRecords"]);
                    }

                    bool createNew = sPF.RenderEx.ContainsKey("AllowNew") ? Prirenor.UtilCommon.UtilCommons.ReadBoolean(sPF.RenderEx["AllowNew"].ToString()) : false;
                    // The URI is a fragment of a JavaScript string literal. The sSearch segment
                    // closes the literal, concatenates escape(encodeURI(...)) of the text box's
                    // value at click time, and reopens it. The quote that opens the literal is
                    // written in the ShowBAWindowModal call, and the quote that closes it is added
                    // after the parameters.
                    string uri = "../../App/JoinSearch/JoinSearchDialog.aspx?" +
                        "idJoinSearchForm=" + sPF.idDisplayForm +
                        "&idEnt=" + sPF.idEntRelated +
                        "&sSearch=" + "\" + escape(encodeURI(document.getElementById(\"" + hdnJSDialogName + "\").value.toString())) + \"" +
                        "&sSearchAttrib=" + attValue +
                        "&orden=" + sPF.idOrderByAttrib +
                        "&AllowFullLike=" + (sPF.RenderEx.ContainsKey("AllowFullLike") ? "true" : "false") +
                        "&iTopNRecords=" + iTopNRecords +
                        "&MinCharsForSearch=" + (sPF.RenderEx.ContainsKey("MinCharsForSearch") ? Convert.ToInt32(sPF.RenderEx["MinCharsForSearch"]) : 0) +
                        "&PadLength=" + (sPF.RenderEx.ContainsKey("PadLength") ? Convert.ToInt32(sPF.RenderEx["PadLength"]) : 0) +
                        "&PadChar=" + (sPF.RenderEx.ContainsKey("PadChar") ? sPF.RenderEx["PadChar"].ToString() : "") +
                        "&AllowNew=" + (createNew ? "1" : "0") +
                        "&AllowNewForm=" + (sPF.RenderEx.ContainsKey("AllowNewForm") ? sPF.RenderEx["AllowNewForm"] : "0") +
                        "&Caption=" + (sPF.RenderEx.ContainsKey("Caption") ? HttpUtility.UrlEncode(sPF.RenderEx["Caption"].ToString()) : "") +
                        "&idScope=" + (this.getScope() != null ? this.getScope().Id : 0);
                    // idCase is sent only when it is positive, while idScope falls back to 0 when
                    // there is no scope.
                    if (this.idCase > 0)
                    {
                        uri += "&idCase=" + this.idCase;
                    }
                    uri += "\"";

                    html.Append("</td><td>");
                    // The search button calls btn_<key>_onclick, which is defined in the script
                    // block below with the same key.
                    html.Append(this.H.WPButtonCode("button", "btn" + attDisplayAttribNamePrefix, CResourceManager.RM.GetString("BtnSearch"), "", "sbttn", "onclick=\"return btn_" + attDisplayAttribNamePrefix + "_onclick()\""));

                    //Show clear button
                    if (sPF.RenderEx.ContainsKey("AllowClear"))
                    {
                        html.Append("</td><td>");
                        html.Append(this.H.WPButtonCode("button", "btn" + attDisplayAttribNamePrefix, CResourceManager.RM.GetString("BtnClear"), "", "sbttn", "onclick=\"return btn_" + attDisplayAttribNamePrefix + "_Clear_onclick()\""));
                    }

                    html.Append("<SCRIPT >\r");
                    // The dialog callback takes the first selected option. If its value is not
                    // empty, the callback stores it in the hidden id input, records that input's
                    // name as JoinSearchData, sets Button and Focus, and submits frm. An empty or
                    // cancelled selection submits nothing.
                    html.Append("function btn_" + attDisplayAttribNamePrefix + "CallBack_onclick(oValue) {\r");
                    html.Append("\tif(oValue != null){\r");
                    html.Append("\t\tvar oOption = oValue[0];\r");
                    html.Append("\t\tif (oOption.value.length > 0){\r");
                    html.Append("\t\t\tdocument.getElementById(\"" + MagicFormDefs.pfxHidden + "JSDD_" + attNamePrefix + "\").value = oOption.value;\r");
                    html.Append("\t\t\tSetValue(\"" + MagicFormDefs.pfxHidden + "JoinSearchData\", \"" + MagicFormDefs.pfxHidden + "JSDD_" + attNamePrefix + "\");\r");
                    html.Append("\t\t\tSetValue(\"" + MagicFormDefs.pfxHidden + "Button\", \"" + sBtnJoinSearch + "\");\r");
                    html.Append("\t\t\tSetValue(\"" + MagicFormDefs.pfxHidden + "Focus\", \"" + sPF.idRender + "\");\r");
                    html.Append("\t\t\tdocument.frm.submit();\r");
                    html.Append("\t\t}\r");
                    html.Append("\t}\r");
                    html.Append("}\r");

                    // The search click places a new empty OPTION and the encoded filter in the
                    // global BAWindowParam array before opening a 600 by 400 modal, with the
                    // callback above as its handler.
                    html.Append("function btn_" + attDisplayAttribNamePrefix + "_onclick() {\r");
                    html.Append("\tvar oOption = document.createElement(\"OPTION\");\r");
                    html.Append("\tBAWindowParam = new Array();\r");
                    html.Append("\tBAWindowParam.push(oOption);\r");
                    html.Append("\tBAWindowParam.push(\"" + HttpUtility.UrlEncode(filterAttrib) + "\");\r");
                    html.Append("\tShowBAWindowModal(\"Prirenor\"" + ",600" + ",400" + ",\"" + uri + ",btn_" + attDisplayAttribNamePrefix + "CallBack_onclick" + ");");
                    html.Append("}\r");

                    if (sPF.RenderEx.ContainsKey("AllowClear"))
                    {
                        // The clear function empties the hidden id and then submits through the
                        // same JoinSearchData, Button and Focus path as a selection.
                        html.Append("function btn_" + attDisplayAttribNamePrefix + "_Clear_onclick() {\r");
                        html.Append("\tdocument.frm." + MagicFormDefs.pfxHidden + "JSDD_" + attNamePrefix + ".value = '';\r");
                        html.Append("\tSetValue(\"" + MagicFormDefs.pfxHidden + "JoinSearchData\", \"" + MagicFormDefs.pfxHidden + "JSDD_" + attNamePrefix + "\");\r");
                        html.Append("\tSetValue(\"" + MagicFormDefs.pfxHidden + "Button\", \"" + sBtnJoinSearch + "\");\r");
                        html.Append("\tSetValue(\"" + MagicFormDefs.pfxHidden + "Focus\", \"" + sPF.idRender + "\");\r");
                        html.Append("\tdocument.frm.submit();\r");
                        html.Append("}\r");
                    }
                    html.Append("</SCRIPT>\r");
                    html.Append("</table>");
                }
                else
                {
                    // Read-only mode shows only the HTML-encoded display text.
                    html.Append(HttpUtility.HtmlEncode(defaultValue));
                }
            }

            // RenderLabelAndControl receives the record id, not the display text.
            RenderLabelAndControl(sPF, html, idValue);
        }

        /// <summary>
        /// dJoinSearchText
        /// </summary>
        /// <param name="sPF"></param>
        protected virtual void dJoinSearchText(SPropertyForm sPF)
        {
            // Renders a free-text search box with a search button that posts the form back for a
            // server-side join search.
            StringBuilder html = new StringBuilder();
            object sValue = GetAttValue(ref sPF);

            if (DisplayValue(sPF))
            {
                if (sPF.isEditable)
                {
                    // The hidden JoinSearchField_ input keeps the value as it was loaded, next to
                    // the editable JSF_ box.
                    string pHidden = MagicFormDefs.pfxHidden + "JoinSearchField_" + sPF.sNamePrefix + sPF.sName;
                    // ReType is read as a boolean and lowercased, so the attribute is always
                    // "true" or "false" whatever form the option used. Size defaults to 20.
                    string sReType = sPF.RenderEx.ContainsKey("ReType") ? UtilCommons.ReadBoolean(sPF.RenderEx["ReType"].ToString()).ToString() : "false";
                    sReType = sReType.ToLower();
                    string sSize = sPF.RenderEx.Contains("Size") ? sPF.RenderEx["Size"].ToString() : "20";

                    html.Append("<table cellpadding=0 cellspacing=0 border=0><tr><td>");
                    html.Append("<input name=\"" + MagicFormDefs.pfxHidden + "JSF_" + sPF.sNamePrefix + sPF.sName + "\" CLASS=\"mask jsf" + sPF.sDisplayName + "\" preset=\"texto\" Value=\"" + HttpUtility.HtmlAttributeEncode(UtilCommons.NullToString(sValue, "")) + "\""
                                + " maxlength=" + sPF.iMaxLength.ToString() + " Size=" + sSize + " title=\"" + sPF.sDescription + "\" ReType=\"" + sReType + "\"" + GetJSHelpCtrl(sPF)
                                + GetJSPropChangeCtrl(sPF) + ">&nbsp;&nbsp;");
                    html.Append("</td><td>");
                    // The button first runs NullField on the JSF_ box. If the box is empty, the
                    // message formatted with the display name is used, with double quotes escaped
                    // for the script. Otherwise the button sets JoinSearchData to the box name,
                    // Button to the join-search caption and Focus to the render id, then submits
                    // frm.
                    html.Append(this.H.WPButtonCode("button", "btnJoinSearch", CResourceManager.RM.GetString("BtnSearch2").Trim(), "", "sbttn",
                            "onclick='if (!NullField(\"" + MagicFormDefs.pfxHidden + "JSF_" + sPF.sNamePrefix + sPF.sName + "\", \"" + String.Format(CResourceManager.RM.GetString("JoinSearchRequiredField"), sPF.sDisplayName.Replace("\"", "\\\"")) + "\")){SetValue(\"" + MagicFormDefs.pfxHidden + "JoinSearchData\", \"" + MagicFormDefs.pfxHidden + "JSF_" + sPF.sNamePrefix + sPF.sName + "\");SetValue(\"" + MagicFormDefs.pfxHidden + "Button\", \"" + CResourceManager.RM.GetString("BtnJoinSearch") + "\");SetValue(\"" + MagicFormDefs.pfxHidden + "Focus\"," + sPF.idRender + ");document.frm.submit();}'"));
                    html.Append("<input type=\"hidden\" name=\"" + pHidden + "\" Value=\"" + HttpUtility.HtmlAttributeEncode(UtilCommons.NullToString(sValue, "")) + "\">");
                    html.Append("</td></tr></table>");
                    SetFirstFocableRender(MagicFormDefs.pfxHidden + sPF.sNamePrefix + sPF.sName, sPF.idRender);
                }
                else
                {
                    html.Append(HttpUtility.HtmlEncode(Convert.ToString(sValue)));
                }
            }

            RenderLabelAndControl(sPF, html, sValue);
        }

        /// <summary>
        /// Render the Custom Form with jointSearchNumber
        /// </summary>
        /// <param name="sPF"></param>        
        protected virtual void dJoinSearchNumber(SPropertyForm sPF)
        {
            // Same layout and postback flow as the text variant, but the mask preset comes from
            // the attribute and the length limit is fixed.
            StringBuilder html = new StringBuilder();
            object sValue = GetAttValue(ref sPF);

            if (DisplayValue(sPF))
            {
                if (sPF.isEditable)
                {
                    string pHidden = MagicFormDefs.pfxHidden + "JoinSearchField_" + sPF.sNamePrefix + sPF.sName;
                    string sReType = sPF.RenderEx.ContainsKey("ReType") ? UtilCommons.ReadBoolean(sPF.RenderEx["ReType"].ToString()).ToString() : "false";
                    sReType = sReType.ToLower();
                    // maxlength is always 15 here. sPF.iMaxLength is not used.
                    int maxLength = 15;
                    string sPreset = GetAttPreset(ref sPF);
                    string sSize = sPF.RenderEx.Contains("Size") ? sPF.RenderEx["Size"].ToString() : "20";

                    html.Append("<table cellpadding=0 cellspacing=0 border=0><tr><td>");
                    html.Append("<input name=\"" + MagicFormDefs.pfxHidden + "JSF_" + sPF.sNamePrefix + sPF.sName + "\" CLASS=\"mask BgInput jsf" + sPF.sDisplayName + "\" preset=\"" + sPreset + "\" Value=\"" + HttpUtility.HtmlAttributeEncode(UtilCommons.NullToString(sValue, "")) + "\""
                                + " maxlength=" + maxLength.ToString() + " Size=" + sSize + " title=\"" + sPF.sDescription + "\" ReType=\"" + sReType + "\"" + GetJSHelpCtrl(sPF)
                                + GetJSPropChangeCtrl(sPF) + ">&nbsp;&nbsp;");
                    html.Append("</td><td>");
                    html.Append(this.H.WPButtonCode("button", "btnJoinSearch", CResourceManager.RM.GetString("BtnSearch2").Trim(), "", "sbttn",
                            "onclick='if (!NullField(\"" + MagicFormDefs.pfxHidden + "JSF_" + sPF.sNamePrefix + sPF.sName + "\", \"" + String.Format(CResourceManager.RM.GetString("JoinSearchRequiredField"), sPF.sDisplayName.Replace("\"", "\\\"")) + "\")){SetValue(\"" + MagicFormDefs.pfxHidden + "JoinSearchData\", \"" + MagicFormDefs.pfxHidden + "JSF_" + sPF.sNamePrefix + sPF.sName + "\");SetValue(\"" + MagicFormDefs.pfxHidden + "Button\", \"" + CResourceManager.RM.GetString("BtnJoinSearch") + "\");SetValue(\"" + MagicFormDefs.pfxHidden + "Focus\"," + sPF.idRender + ");document.frm.submit();}' "));
                    html.Append("<input type=\"hidden\" name=\"" + pHidden + "\" Value=\"" + HttpUtility.HtmlAttributeEncode(UtilCommons.NullToString(sValue, "")) + "\">");
                    html.Append("</td></tr></table>");
                    SetFirstFocableRender(sPF.sNamePrefix + sPF.sName, sPF.idRender);
                }
                else
                {
                    // Read-only mode appends the value's string form directly.
                    html.Append(sValue);
                }
            }

            // Passes the attribute value read at the start to RenderLabelAndControl.
            RenderLabelAndControl(sPF, html, sValue);
        }
        #endregion
    }

#pragma warning restore 1591

}
