/*
 * Writes the HTML for each cell of a join grid as a render hook, choosing by column what to emit:
 * an edit or delete link, a checkbox for the restrict column, an embedded field editor for dynamic
 * columns, a view link on the surrogate key, or the display text of a related entity for a foreign
 * key. The grid settings come from the JoinGridParam in e.oUserParam. The edit, delete and
 * restrict columns first check whether the row belongs to the current set, using
 * dtMultipleMultiple when scope is enabled and the fact's ChildEntities otherwise. Edit and delete
 * links store a URL to Entity.aspx in hidden fields and submit the form. Setting e.bFieldRendered
 * tells the caller this cell is handled. RenderField picks a cell value and passes it to a
 * six-argument overload.
 */
using System;
using System.Collections;
using System.Data;
using System.Resources;
using System.Web;
using System.Linq;

using PrireNor.EntityManager;

using PrireNor.Render.Util;
using PrireNor.PAL.Util;

using PrireNor.Defs;

using PrireNor.PAL;
using Prirenor.Metadata.BusinessRules.Rules;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Metadata.BusinessRules;

using Util = PrireNor.Render.Util;

namespace PrireNor.Render
{
    public partial class CMagicForm : IMagicForm, IDisposable
    {
        #region Methods

        /// <summary>
        /// Returns at once if an earlier handler already rendered the cell. Every branch except the
        /// foreign-key fallback sets e.bFieldRendered. That fallback sets it only when the related
        /// entity lookup succeeds.
        /// </summary>
        public virtual void FieldRenderGrid(Object sender, CFieldRenderHookArgs e)
        {
            // Reads the isSummary query-string value, defaulting to 0. Any positive value makes
            // dynamic fields read-only.
            bool isSummary = (A.ReadQFInt("isSummary", 0) > 0);
            // don't write anything for 'select'
            if (e.bFieldRendered)
                return;

            // e.oUserParam must be a JoinGridParam, because its members are read below without a
            // null check.
            JoinGridParam oJoinGridParam = (JoinGridParam)e.oUserParam;

            // surrogate key
            string sSurrogateKey;
            // A result column named "id" takes priority for building URLs and names. The
            // membership tests below still read the right entity's own SurrogateKey column.
            if (e.drData.Row.Table.Columns.Contains("id"))
                sSurrogateKey = "id";
            else
                sSurrogateKey = oJoinGridParam.oRightEntity.SurrogateKey;

            // Entity-context prefix made from the form's XPath prefix plus the grid's context. It
            // is reused in URLs, row XPaths and input names.
            string sPrefixEC = BAUtil.BuildXPath(sXpathPrefix + oJoinGridParam.sEntityContext, false);

            if ((e.GridColumn != null) && (e.GridColumn.ID == MagicFormDefs.iGridColumnId_Edit))
            {
                // add edit link if necessary
                bool bAddEditLink = (oJoinGridParam.dtMultipleMultiple == null);
                // With no dtMultipleMultiple the link is always added. Otherwise the row must be
                // found in the set.
                if (oJoinGridParam.dtMultipleMultiple != null)
                {
                    if (GetScopeEnabled())
                    {
                        foreach (DataRow drItem in oJoinGridParam.dtMultipleMultiple.Rows)
                        {
                            // Compares the string forms of the values, so a cell holding 42
                            // matches a first-column value of "42".
                            if (e.drData[oJoinGridParam.oRightEntity.SurrogateKey].ToString().Equals(drItem[0].ToString()))
                            {
                                bAddEditLink = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Without scope, membership is the raw key value passed to
                        // ChildEntities.Exists. A null ChildEntities means no link.
                        if ((oJoinGridParam.oFact.ChildEntities != null)
                            && (oJoinGridParam.oFact.ChildEntities.Exists(e.drData[oJoinGridParam.oRightEntity.SurrogateKey])))
                        {
                            bAddEditLink = true;
                        }
                    }

                }
                if (bAddEditLink)
                {
                    string extendedQuerystring = "";
                    string sRenderExtraQS = "";

                    // An optional validation rule from RenderEx is passed to the edit page as the
                    // vr parameter.
                    if ((oJoinGridParam.sPFJoinGrid.RenderEx != null)
                        && (oJoinGridParam.sPFJoinGrid.RenderEx.ContainsKey("JGEditValRule")))
                        sRenderExtraQS = "&vr=" + oJoinGridParam.sPFJoinGrid.RenderEx["JGEditValRule"].ToString();
                    string sFactName = "";
                    // The fact name is sent only for a positive case id and a known fact.
                    if(idCase>0 && oJoinGridParam.oFact != null)
                        sFactName = oJoinGridParam.oFact.Name;
                    // With scope disabled, sEntityContext is sent empty. A negative idCase is sent
                    // as 0, so idCase -1 gives "&idCase=0".
                    extendedQuerystring += "&sEntityContext=" + (GetScopeEnabled() == true ? sPrefixEC : "")
                        + "&isScopeEnabled=" + (GetScopeEnabled() == true ? "1" : "0")
                        + "&idWorkItem=" + m_idWorkItem + "&idCase=" + (idCase < 0 ? "0" : idCase.ToString())
                        + "&sFactName=" + sFactName;

                    // The ReturnURL comes from BuildReturnURL so the edit page can bring the user
                    // back to this render.
                    string sURL = "../Admin/Entity.aspx?idEntity=" + oJoinGridParam.oRightEntity.Id + "&idSurrogateKey=" + e.drData[sSurrogateKey] + "&idForm=" + oJoinGridParam.idEditForm + extendedQuerystring + "&Action=Edit" + (oJoinGridParam.bReadOnlyEdition ? "&ReadOnlyEdition=true" : "") + sRenderExtraQS
                        + "&ReturnURL=" + BuildReturnURL(oJoinGridParam.idRender, ExtendedQueryString());

                    string sLabel = string.Empty;

                    // A custom label is looked up in the resource catalog under the JGEditLabel
                    // key for this render id, using the RenderEx value as the fallback text.
                    if ((oJoinGridParam.sPFJoinGrid.RenderEx != null)
                        && (oJoinGridParam.sPFJoinGrid.RenderEx.ContainsKey("JGEditLabel")))
                        sLabel = CFormatUtil.getHTMLEncondedName(Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDEREX, "JGEditLabel", oJoinGridParam.idRender, oJoinGridParam.sPFJoinGrid.RenderEx["JGEditLabel"].ToString()));

                    // With no custom label the standard LnkView text is used and no Caption is
                    // sent. A custom label is sent as Caption with its ampersands removed, then
                    // HTML-encoded.
                    if (sLabel.Length == 0)
                        sLabel = (string)CResourceManager.RM.GetString("LnkView");
                    else
                        sURL = sURL + "&Caption=" + HttpUtility.HtmlEncode(sLabel.Replace("&", ""));

                    // The link does not navigate directly. It puts the URL and the save button
                    // name into hidden fields, calls BAonUnload, then posts the form named frm.
                    H.W("<a href=\"javascript:SetValue('" + MagicFormDefs.pfxHidden + "URL', '" + sURL + "');SetValue('" + MagicFormDefs.pfxHidden + "Button', '" + sBtnSave + "');BAonUnload();document.frm.submit();\">" + HttpUtility.HtmlEncode(sLabel) + "</a>");
                }
                // The cell is marked rendered even when no link was written, so rows outside the
                // set show an empty cell.
                e.bFieldRendered = true;
            }
            else if ((e.GridColumn != null) && (e.GridColumn.ID == MagicFormDefs.iGridColumnId_Delete))
            {
                // add delete link if necessary
                bool bAddDeleteLink = (oJoinGridParam.dtMultipleMultiple == null);
                // Uses the same membership test as the edit column.
                if (oJoinGridParam.dtMultipleMultiple != null)
                {
                    if (GetScopeEnabled())
                    {
                        foreach (DataRow drItem in oJoinGridParam.dtMultipleMultiple.Rows)
                        {
                            if (e.drData[oJoinGridParam.oRightEntity.SurrogateKey].ToString().Equals(drItem[0].ToString()))
                            {
                                bAddDeleteLink = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if ((oJoinGridParam.oFact.ChildEntities != null)
                            && (oJoinGridParam.oFact.ChildEntities.Exists(e.drData[oJoinGridParam.oRightEntity.SurrogateKey])))
                        {
                            bAddDeleteLink = true;
                        }
                    }
                }

                if (bAddDeleteLink)
                {
                    // make field name by appending the column name
                    string sRowXPath = "";
                    // Builds the row XPath as prefix, fact name and row key, each followed by
                    // "__". Prefix "A", fact "F" and key 7 give "A__F__7__" before BuildXPath.
                    if ((sPrefixEC != null) && (sPrefixEC.Length > 0))
                        sRowXPath = sPrefixEC + "__";

                    sRowXPath += (oJoinGridParam.oFact == null ? "" : oJoinGridParam.oFact.Name) + "__" + e.drData[sSurrogateKey] + "__";
                    // With no prefix and no fact, the row XPath is sent empty.
                    if ((sPrefixEC == null) || (sPrefixEC.Length == 0))
                        if (oJoinGridParam.oFact == null)
                            sRowXPath = "";

                    sRowXPath = BAUtil.BuildXPath(sRowXPath, false);

                    // Unlike the edit URL, sEntityContext is always sent here, whatever the scope
                    // setting.
                    string sURL = "../Admin/Entity.aspx?idEntity=" + oJoinGridParam.oRightEntity.Id + "&idSurrogateKey=" + e.drData[sSurrogateKey] + "&sEntityContext=" + sPrefixEC + "&Action=Delete&idWorkItem=" + m_idWorkItem + "&idCase=" + ((idCase < 0) ? "0" : idCase.ToString()) + "&isScopeEnabled=" + (GetScopeEnabled() == true ? "1" : "0") + "&sRowXPath=" + sRowXPath
                        + "&sFactName=" + (oJoinGridParam.oFact == null ? "" : oJoinGridParam.oFact.Name)
                        + "&ReturnURL=" + BuildReturnURL(oJoinGridParam.idRender, ExtendedQueryString());
                    string sLabel = string.Empty;

                    if ((oJoinGridParam.sPFJoinGrid.RenderEx != null)
                        && (oJoinGridParam.sPFJoinGrid.RenderEx.ContainsKey("JGDeleteLabel")))
                        sLabel = CFormatUtil.getHTMLEncondedName(Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDEREX, "JGDeleteLabel", oJoinGridParam.idRender, oJoinGridParam.sPFJoinGrid.RenderEx["JGDeleteLabel"].ToString()));

                    // Falls back to the standard LnkDelete text when no custom label resolves.
                    if (sLabel.Length == 0)
                        sLabel = (string)CResourceManager.RM.GetString("LnkDelete");
                    // The anchor name is built from the entity id and row key, so the script can
                    // find every anchor for this row by name.
                    string sId = "h_DL_" + oJoinGridParam.oRightEntity.Id + "_" + e.drData[sSurrogateKey];
                    // Double quotes in the confirmation text become &quot; because the script sits
                    // inside a double-quoted href attribute.
                    string _Script = "if (confirm('" + ((string)CResourceManager.RM.GetString("ConfirmDelete")).Replace("\"", "&quot;") + "')){";
                    _Script += "SetValue('" + MagicFormDefs.pfxHidden + "URL', '" + sURL + "'); SetValue('" + MagicFormDefs.pfxHidden + "Button', '" + sBtnSave + "'); ";
                    // After confirmation, sets bOnSubmit and hides all anchors with this name
                    // before submitting, so the link cannot be clicked again during the postback.
                    _Script += "bOnSubmit=true; var el = document.getElementsByName('" + sId + "'); if (el){for(i=0;i<el.length;i++) el[i].style.visibility='hidden';}; BAonUnload(); document.frm.submit();}";

                    H.W("<a name=\"" + sId + "\" href=\"javascript:" + _Script + "\">" + HttpUtility.HtmlEncode(sLabel) + "</a>");
                }
                e.bFieldRendered = true;
            }
            else if ((e.GridColumn != null) && (e.GridColumn.ID == MagicFormDefs.iGridColumnId_Restrict) && (oJoinGridParam.oFact != null))
            {
                // This branch runs only when a fact exists. The checkbox is checked when the row
                // is a member, using the same test as the edit and delete columns.
                bool bCheck = false;

                // if a multiple multiple, check if it found
                if (GetScopeEnabled())
                {
                    foreach (DataRow drItem in oJoinGridParam.dtMultipleMultiple.Rows)
                    {
                        if (e.drData[oJoinGridParam.oRightEntity.SurrogateKey].ToString().Equals(drItem[0].ToString()))
                        {
                            bCheck = true;
                            break;
                        }
                    }
                }
                else
                {
                    if ((oJoinGridParam.oFact.ChildEntities != null)
                        && (oJoinGridParam.oFact.ChildEntities.Exists(e.drData[oJoinGridParam.oRightEntity.SurrogateKey])))
                    {
                        bCheck = true;
                    }
                }

                // add hidden input																
                H.W("<table align=center><tr><td align=center>");

                string sInputName = "";

                // The input name is pfxFact, then the optional prefix and "__", then the fact
                // name, "__" and the row key. The form post is read back by these names.
                sInputName = MagicFormDefs.pfxFact;

                if ((sPrefixEC != null) && (sPrefixEC.Length > 0))
                    sInputName += sPrefixEC + "__";

                sInputName += oJoinGridParam.oFact.Name + "__" + e.drData[oJoinGridParam.oRightEntity.SurrogateKey];

                // Writes the checkbox with its checked state inside a centred one-cell table.
                H.W(GetInputCheck(sInputName, bCheck, null));
                H.W("</td></tr></table>");
                e.bFieldRendered = true;
            }
            else if ((e.GridColumn != null) && (e.GridColumn.UserData != null) && (e.GridColumn.UserData.GetType() == typeof(JoinGridFieldInfo)))
            {
                // render dynamic field	
                SPropertyForm sLocalPF = (SPropertyForm)GetPropertyFormFieldRenderGrid(e).Clone();

                // If the pagemode is a summary don't render the editor

                if (oJoinGridParam.bReadOnlyFields || isSummary)
                {
                    // Both editability flags are cleared on the cloned property form when the grid
                    // or the page is read-only.
                    sLocalPF.iEditable = SystemRule.FALSE_GUID;
                    sLocalPF.isEditable = false;
                }

                JoinGridFieldInfo oJGInfo = (JoinGridFieldInfo)e.GridColumn.UserData;
                // Joins the field's context and the column's own context with "__". An empty
                // column context takes the field's context as it is.
                if (oJGInfo.sPF.sEntityContext.Length > 0)
                    oJGInfo.sPF.sEntityContext = sLocalPF.sEntityContext + "__" + oJGInfo.sPF.sEntityContext;
                else
                    oJGInfo.sPF.sEntityContext = sLocalPF.sEntityContext;

                // TextEx fields get a full-width table so the editor can stretch across the cell.
                if (sLocalPF.iType == (int)Prirenor.BusinessEntities.Forms.RenderType.TextEx)
                    H.W("<table style=\"width: 100%\">");
                else
                    H.W("<table>");
                // render field


                if (sLocalPF.isFixedValue)
                {
                    // For fixed values, TableMetadata fields take the row's first column, and
                    // every other type takes the current column's cell.
                    if (sLocalPF.iType == (int)Prirenor.BusinessEntities.Forms.RenderType.TableMetadata)
                        sLocalPF.oValue = e.drData[0];
                    else
                        sLocalPF.oValue = e.drData[e.dcData.Ordinal];

                    // The six-argument RenderField receives the cell value together with the
                    // combined entity context.
                    RenderField(ref sLocalPF, oJGInfo.drPD, null, e.dcData, e.drData[e.dcData.Ordinal], oJGInfo.sPF.sEntityContext);
                }
                else
                    RenderField(ref sLocalPF, oJGInfo.drPD, null, e.dcData, null, oJGInfo.sPF.sEntityContext);

                // Closes the table opened for the field. The verification script is appended after
                // it.
                H.W("</table>");

                // add processing way to script verification
                AppendVerifyScript(ref sLocalPF);

                // Marks the dynamic field as rendered.
                e.bFieldRendered = true;
            }
            else if (!IsNull(e.dcData) && (e.dcData.ColumnName == oJoinGridParam.oRightEntity.SurrogateKey))
            {
                // add view link for surrogate key isSummary
                H.A("Entity.aspx", "", "", "",
                    "?idEntity=" + oJoinGridParam.oRightEntity.Id + "&idSurrogateKey=" + e.drData[e.dcData.Ordinal] + "&ReturnURL=" + m_PageContext.URLEncoded,
                    (string)CResourceManager.RM.GetString("LnkView"));

                // The surrogate-key column shows a view link whose ReturnURL is the current page
                // URL.
                e.bFieldRendered = true;
            }
            else
            {
                // verify if it is a foreing key
                if (!IsNull(oJoinGridParam) && !IsNull(e.dcData))
                {
                    // Looks for an attribute of the right entity matching this column. Any
                    // exception during the lookup is ignored, leaving attribute null.
                    CAttribute attribute = null;
                    try
                    {
                        // don't process isSummary the disable column in isSummary status columns

                        if ((string.Compare(oJoinGridParam.oRightEntity.DisabledColumnName, e.dcData.ColumnName, true) != 0
                            || oJoinGridParam.oRightEntity.Type != Prirenor.Interfaces.Entities.EntityType.StatusEntityType))
                        {
                            // Matches on the data column name first, then the grid column name,
                            // case-insensitively. The first attribute in enumeration order that
                            // matches either name wins.
                            foreach (DictionaryEntry oEntry in oJoinGridParam.oRightEntity.Attributes)
                            {
                                CAttribute oAttribTemp = (CAttribute)oEntry.Value;
                                if (string.Compare(oAttribTemp.Name, e.dcData.ColumnName, true) == 0)
                                {
                                    attribute = oJoinGridParam.oRightEntity.Attributes[oAttribTemp.Name];
                                    break;
                                }
                                if (string.Compare(oAttribTemp.Name, e.GridColumn.ColumnName, true) == 0)
                                {
                                    attribute = oJoinGridParam.oRightEntity.Attributes[oAttribTemp.Name];
                                    break;
                                }
                            }
                        }
                    }
                    catch { }

                    // Only attributes that point to a related entity with a positive id are shown
                    // by display value.
                    if (attribute != null && attribute.IdRelatedEntity > 0)
                    {
                        // Draw field value from its related entity DisplayAttribute
                        try
                        {
                            // The cell must parse as an integer id. A non-numeric or empty cell
                            // throws, the exception is caught, and the cell stays unrendered.
                            var relatedEntity = CEntityManager.GetEntity(
                                attribute.IdRelatedEntity,
                                Convert.ToInt32(e.drData[e.dcData.Ordinal].ToString()));

                            // If the related entity has no display attribute, nothing is written
                            // but the cell is still marked rendered.
                            if (relatedEntity.DisplayAttrib.Length > 0)
                            {
                                H.W(HttpUtility.HtmlEncode(Convert.ToString(relatedEntity.Attributes[relatedEntity.DisplayAttrib].Value)));
                            }

                            e.bFieldRendered = true;
                        }
                        catch (Exception) { }
                        // Returns whether or not the lookup succeeded.
                        return;
                    }
                }
                // Columns that match nothing here stay unrendered and are left to the caller.
                return;
            }
        }

        /// <summary>
        /// Hidden fields produce no output. When both a row and a column are given, InternalField
        /// types take their value from GetInternalFieldValue and all others from the cell. If
        /// either is null, a null value is passed on.
        /// </summary>
        public virtual void RenderField(ref SPropertyForm sPF, DataRow drPD, DataRow drItem, DataColumn dcItem, string sEntityContext)
        {
            if (!sPF.isVisible)
            {
                return;
            }

            if (drItem != null && dcItem != null)
                // Get value form sPF object instead of drItem. 
                RenderField(ref sPF, drPD, drItem, dcItem, sPF.iType == (int)Prirenor.BusinessEntities.Forms.RenderType.InternalField ? GetInternalFieldValue(ref sPF) : drItem[dcItem], sEntityContext);
            else
                // Get value form sPF object instead of drItem.
                RenderField(ref sPF, drPD, drItem, dcItem, null, sEntityContext);
        }

        #endregion
    }
}
