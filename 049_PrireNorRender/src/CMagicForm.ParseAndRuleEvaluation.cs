/*
 * Renders one configured form field and evaluates the rules that drive it. RenderField first
 * decides whether a read-only empty field is skipped. It then writes the tab and group wrapper
 * markup whenever the field's tab or group id changes, resolves the field's filter expression and
 * works out the name prefix that forms the field's path. After registering the field in the render
 * tables and parsing its validations, behaviours and actions, it dispatches to a renderer for its
 * type and closes the line. Tab, group and line-break state, together with the field tables, is
 * kept in members across calls, so fields must be rendered in display order. The EvalRule
 * overloads turn display tristate GUIDs or rule expressions into values, using the scope-based
 * engine when scope is enabled and otherwise the entity id and surrogate key; the remaining
 * methods parse extended-property XML and check work-item assignees.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Web;
using System.Text.RegularExpressions;
using System.Collections;
using System.Linq;
using System.Runtime.Remoting;
using System.ComponentModel;
using System.Web.UI;
using System.Security.Principal;
using PrireNor.EntityManager;
using PrireNor.Defs;
using PrireNor.UI.Util;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.WFES;
using PrireNor.Defs;
using PrireNor.Render.ExceptionManagement;
using Prirenor.BusinessEntities.Forms;
using PrireNor.Render;
using Prirenor.Metadata.BusinessRules.Rules;
using Prirenor.Injection;
using System.Runtime.InteropServices;

namespace PrireNor.Render
{
    /// <summary>
    /// This class renders a magic form.
    /// </summary>
    public partial class CMagicForm : IMagicForm, IDisposable
    {
        #region Parse Methods
        /// <summary>
        /// Renders a field definition.
        /// </summary>
        /// <param name="sPF"></param>
        /// <param name="drPD"></param>
        /// <param name="drItem"></param>
        /// <param name="dcItem"></param>
        /// <param name="oItemVal"></param>
        /// <param name="sEntityContext"></param>
        public virtual void RenderField(ref SPropertyForm sPF, DataRow drPD, DataRow drItem, DataColumn dcItem,
            object oItemVal, string sEntityContext)
        {
            // iType is stored as an int; cast here so the switch can match it. For join-search
            // fields it may be rewritten below.
            RenderType iRenderType = (RenderType)sPF.iType;

            String sFilterAttrib = string.Empty;
            // The length limit comes from the bound column. When no column is passed it falls back
            // to 50, and it is copied into sPF.iMaxLength further down.
            int iMaxLength = dcItem != null ? dcItem.MaxLength : 50;
            // Filled only for attributes rendered inside an entity context, and appended to the
            // name prefix after the Set Entity block.
            String sEntityPrefix = "";
            CEntity oCurrEntity = null;
            // Built only when a filter expression is present; it is passed to getApiWorkItem and
            // processRule.
            string xPath = "";

            // Control visibility on an empty value
            if (!m_bDisplayReadOnlyEmptyFields && !m_bLineBreakTagTable && !sPF.isEditable && IsNull(sPF.idDisplayForm))
            {
                // A read-only field with no value returns before any tab or group bookkeeping
                // runs, so a skipped field never opens or closes a tab or group.
                if (IsNull(oItemVal))
                {
                    return;
                }
                else if (!IsNull(sPF.idEntRelated))
                {
                    CEntity oEntDisplayAttrib;
                    // With a name prefix, the related entity is loaded from its entity id using
                    // the item value. Otherwise it is looked up by relation key: context "Order"
                    // and name "Client" give "Order__Client".
                    if (sPF.sNamePrefix.Length > 0)
                    {
                        oEntDisplayAttrib = GetEntityInstance(Convert.ToInt32(sPF.idEntRelated), oItemVal);
                    }
                    else
                    {
                        string sKey;
                        if (sEntityContext.Length == 0)
                            sKey = sPF.sName;
                        else
                            sKey = sEntityContext + "__" + sPF.sName;
                        oEntDisplayAttrib = this.GetEntityRelInstance(sKey);
                        // The item value becomes the related instance's surrogate key, so the
                        // later renderers see the key rather than the original value.
                        oItemVal = oEntDisplayAttrib.SurrogateKeyValue;
                    }

                    // The display attribute is chosen by its explicit id when one is set, and
                    // otherwise by the entity's default DisplayAttrib name. The field is hidden
                    // when that attribute's value is empty.
                    CAttribute oDisplayAttrib = !IsEmpty(sPF.idDisplayAttrib) ? oEntDisplayAttrib.AttributesID[Convert.ToInt32(sPF.idDisplayAttrib)] : (oEntDisplayAttrib.DisplayAttrib.Length > 0 ? oEntDisplayAttrib.Attributes[oEntDisplayAttrib.DisplayAttrib] : null);
                    object oDisplayValue = oDisplayAttrib.Value;
                    if (IsEmpty(oDisplayValue))
                        return;
                }
                else if ((sEntityContext != null) && (sEntityContext.Length > 0) && (sPF.idAttrib > 0))
                {
                    // Attribute inside a nested context: the entity is fetched by the
                    // "context__name" key, and the field is skipped when its own attribute value
                    // is null.
                    CEntity TmpEntity = this.GetEntityInstance(sEntityContext + "__" + sPF.sName);
                    if (IsNull(TmpEntity.Attributes[sPF.sName].Value))
                        return;
                }
            }

            // RENDER GROUP
            bool bFoundInternalTab = (drPD != null) ? !IsNull(drPD["IdRenderTab"]) && !drPD["IdRenderTab"].ToString().Equals("-1") : false;

            // Internal sub-tabs must not stop virtual property forms.
            if (bFoundInternalTab && !sPF.sNamePrefix.StartsWith(MagicFormDefs.pfxEntity) && m_iLastIdRenderTab != Convert.ToInt32(drPD["IdRenderTab"]))
            {
                // A tab change closes, in order, any open group, then the line-break table, then
                // the previous tab, so the closing tags mirror the order in which they were
                // opened.
                if (m_iLastIdRenderGroup > 0)
                {
                    if (m_bPrinterFriendly)
                        H.W("</table></td></tr></table><!--G" + m_iLastIdRenderGroup + "-->");
                    else
                    {
                        H.W("</table></div><!--G" + m_iLastIdRenderGroup + "-->");
                        if (m_iTabCount > 0)
                            H.W("");
                    }
                    // -1 marks "no group open", so the next grouped field opens its group from
                    // scratch.
                    m_iLastIdRenderGroup = -1;

                }

                // In printer-friendly mode the line-break table is left open at a tab change.
                if (!m_bPrinterFriendly)
                    CloseLineBreakTagTable(drPD, sPF.iLineBreak, sEntityContext);

                if (m_iLastIdRenderTab > 0)
                {
                    if (m_bPrinterFriendly)
                    {
                        H.W("");
                        H.W("<!--T" + m_iLastIdRenderTab + "-->");
                    }
                    else
                        H.W("</table></div><!--T" + m_iLastIdRenderTab + "-->");
                }

                // The count becomes 1-based after the increment. It names the div "xpTab"+count
                // and indexes m_alPrpTab at count-1 for the printed tab title.
                m_iTabCount++;
                m_iLastIdRenderTab = Convert.ToInt32(drPD["IdRenderTab"]);

                if (!m_bPrinterFriendly)
                {
                    H.W("<!--T" + m_iLastIdRenderTab + "-->");
                    H.W("<div id='xpTab" + m_iTabCount + "' class='BAXPTab'>");
                    H.W("<TABLE class='BAXPTabTable' ");
                    // A top border is added when the first property tab has prirenorTab set, so
                    // m_alPrpTab must hold at least one entry here.
                    if (((PropertyTab)m_alPrpTab[0]).prirenorTab)
                        H.W("style='BORDER-TOP: 1px solid;'");
                    H.W(" cellSpacing=0 cellPadding=4 width='100%' border=0 valign='top'>");
                }
                else
                {
                    // Render Tab Name
                    if (m_iLastIdRenderTab > 0)
                    {
                        H.W("<!--T" + m_iLastIdRenderTab + "-->");
                        H.W("<tr><td colspan=\"100\">");
                        // When printing, every tab after the first starts with a PageBreak
                        // paragraph; the first tab gets only a line break.
                        H.W(m_iTabCount > 1 ? "<P class=\"PageBreak\"></P><br>" : "<br>");
                        H.W("<table border=\"0\" width=\"100%\"><tr><td align=\"center\">" + "<font size=\"3\"><B>"
                            + GetFormattedName(((PropertyTab)m_alPrpTab[m_iTabCount - 1]).srdrTabDisplayName)
                            + "</B></font></td></tr></table>");
                    }
                }
            }

            // Internal sub-groups must not stop virtual property forms.
            if (drPD != null && (!IsNull(drPD["IdRenderGroup"]) && Convert.ToInt32(drPD["IdRenderGroup"]) != -1 && !sPF.sNamePrefix.StartsWith(MagicFormDefs.pfxEntity)))
            {
                // A group is opened only when its id differs from the last one, so consecutive
                // fields of the same group share one wrapper.
                if (m_iLastIdRenderGroup != Convert.ToInt32(drPD["IdRenderGroup"]))
                {
                    // The previous group's table is closed when a group was open, or when no tab
                    // has been opened yet.
                    if (m_iLastIdRenderGroup != -1 || m_iTabCount <= 0)
                    {
                        CloseLineBreakTagTable(drPD, sPF.iLineBreak, sEntityContext);

                        H.W("</table>");
                        // Read when the next field without a line break is rendered, at the end of
                        // this method.
                        m_bPreviousLineBreak = true;
                    }
                    if (m_iLastIdRenderGroup > 0 && !m_bPrinterFriendly)
                    {
                        H.W("</div><!--G" + m_iLastIdRenderGroup + "-->");
                        if (m_iTabCount > 0)
                            H.W("");
                    }
                    // The new id is recorded so the following fields of this group skip the
                    // opening block.
                    m_iLastIdRenderGroup = Convert.ToInt32(drPD["IdRenderGroup"]);

                    // Inside a tab, the group is placed in a row whose cell spans 10 columns.
                    if (m_iTabCount > 0 && !m_bPrinterFriendly)
                        H.W("<tr><td colspan=\"10\">");

                    // XP RENDER (together with the tab opening);
                    // or 4.1.3.XX render (when printing, after a previous tab was closed);
                    // or MDI render (in all cases) 
                    if ((m_bPrinterFriendly && dcItem == null) || !m_bPrinterFriendly)
                    {
                        // The separator title is the group display name taken from the row. It is
                        // passed, together with the group id, to the resource catalog, whose
                        // string becomes the title.
                        String sSeparatorKey = m_iLastIdRenderGroup.ToString();
                        String sSeparatorVal = drPD["rdrGrpdisplayName"].ToString();

                        var resourceCatalog = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service;
                        sSeparatorVal = resourceCatalog.GetStringMetadata(PrireNor.Defs.eMetadataType.RENDER, "rdrGrpDisplayName", m_iLastIdRenderGroup, sSeparatorVal);

                        // The formatted name is HTML-decoded before it is handed to
                        // GetItemSeparator.
                        H.W(GetItemSeparator(sSeparatorKey, HttpUtility.HtmlDecode(GetFormattedName(sSeparatorVal))));
                    }


                    if (!m_bPrinterFriendly)
                    {
                        // The marker comment and the "<id>Content" div are both keyed by group id,
                        // so each group's content container has a predictable id.
                        H.W("<" + "!--" + m_iLastIdRenderGroup + "-->");
                        H.W("<div id=\"" + m_iLastIdRenderGroup + "Content\">");
                        H.W("<table width='100%'>");
                    }
                    else
                    {
                        H.W("<!--G" + m_iLastIdRenderGroup + "-->");
                        // Without a column, the printed group gets its own bordered outer table;
                        // with a column it is only a row and cell inside the current table.
                        if (dcItem == null)
                        {
                            H.W("<table width='100%' border='1' "
                                + "cellspacing='0' cellpadding='0'><tr><td>"
                                + "<table width='100%' border='0' "
                                + "cellspacing='1' cellpadding='1'>");
                        }
                        else
                        {
                            H.W("<tr><td>"
                                + "<table width='100%' border='0' "
                                + "cellspacing='1' cellpadding='1'>");
                        }
                    }
                }
            }
            else
            {
                // A field with no group, or a virtual entity field, closes any open group, so
                // ungrouped fields render outside any group wrapper.
                if (m_iLastIdRenderGroup > 0)
                {
                    if (m_iLastIdRenderGroup != -1 || m_iTabCount <= 0)
                    {
                        CloseLineBreakTagTable(drPD, sPF.iLineBreak, sEntityContext);

                        H.W("</table>");
                        m_bPreviousLineBreak = true;
                    }
                    if (!m_bPrinterFriendly)
                    {
                        H.W("</div><!--G" + m_iLastIdRenderGroup + "-->");
                        if (m_iTabCount > 0)
                            H.W("");
                    }
                    m_iLastIdRenderGroup = -1;
                }
            }

            // The resolved filter is passed to the combo, radio, combo-input, favourites and list
            // renderers, and it is also written back into sPF.
            if (!IsEmpty(sPF.sFilterAttrib))
            {
                try
                {

                    // On first use, the filter context falls back to the main entity.
                    if (this.oContextEnt == null)
                        oContextEnt = this.oEntity;

                    xPath = PrireNor.PAL.Util.BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix, false);
                    string ruleXpath = xPath;
                    // Inside a context, the rule path is the field's xPath when non-empty and
                    // otherwise the context key, with "__" turned into dots: "Order__Client"
                    // becomes "Order.Client".
                    if (sEntityContext.Length > 0)
                    {
                        ruleXpath = xPath.Length > 0 ? xPath : sEntityContext;
                        ruleXpath = ruleXpath.Replace("__", ".");
                    }

                    // Only the "<RULE:" prefix check ignores case. The name is whatever follows
                    // the first colon once angle brackets are stripped: "<RULE:MyFilter>" gives
                    // "MyFilter".
                    if (sPF.sFilterAttrib.ToString().ToUpper().StartsWith("<RULE:"))
                    {
                        string sRuleName = sPF.sFilterAttrib.ToString().Replace("<", "").Replace(">", "").Split(':')[1];
                        PrireNor.Rules.IRule rule = Rules.CRuleManager.getRule(sRuleName);

                        // An unknown rule name fails the whole render with a message naming the
                        // render id.
                        if (rule == null)
                            throw new Exception(string.Format("Render {0}, uses a filter rule ({1}) that does not exist", sPF.idRender, sRuleName));

                        CAPIWorkItem wi = getApiWorkItem(xPath);
                        // With scope enabled, processRule gets both paths and the main entity id.
                        // Otherwise evalRule runs against the context entity's id and surrogate
                        // key.
                        if (this.GetScopeEnabled())
                            sFilterAttrib = m_oItem.processRule(rule.RuleGuid.Value, xPath, ruleXpath, m_oUser.Credential, true, wi, oEntity.Id).ToString();

                        else
                            sFilterAttrib = m_oItem.evalRule(rule.RuleGuid.Value, oContextEnt.Id, oContextEnt.SurrogateKeyValue, m_oUser.Credential, wi).ToString();
                    }
                    else
                    {
                        // Plain expressions in scope mode are substituted against the scope. If
                        // the path-aware call throws, it is retried with the simpler overload and
                        // an empty path.
                        if (GetScopeEnabled())
                        {
                            try
                            {
                                sFilterAttrib = PrireNor.Rules.CRule.replaceExpression(sPF.sFilterAttrib.ToString(), getScope(), (IXPathable)null, ruleXpath, true);
                            }
                            catch (Exception)
                            {
                                sFilterAttrib = PrireNor.Rules.CRule.replaceExpression(sPF.sFilterAttrib.ToString(), getScope(), "");
                            }
                        }

                        else
                        {
                            // Without scope, substitution uses the entity itself when it has a
                            // surrogate key and its data table otherwise. replaceFilterExpression
                            // is applied only in this branch.
                            if (oContextEnt.SurrogateKeyValue != null)
                                sFilterAttrib = PrireNor.Rules.CRule.replaceExpression(sPF.sFilterAttrib.ToString(), oContextEnt);
                            else
                                sFilterAttrib = PrireNor.Rules.CRule.replaceExpression(sPF.sFilterAttrib.ToString(), oContextEnt.GetDataTable());

                            sFilterAttrib = PrireNor.Rules.CRule.replaceFilterExpression(sFilterAttrib);
                        }

                    }

                    // sPF is passed by ref, so the caller sees the resolved filter instead of the
                    // original expression.
                    sPF.sFilterAttrib = sFilterAttrib;
                }
                catch (CEntityManagerException oEx)
                {
                    // Only CEntityManagerException is wrapped here, as INVALID_XPATH with the
                    // expression and entity name; other exceptions propagate unchanged.
                    string strError = string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CMagicForm_ErrorFilterExpresion", "Error validating filter expression \"{0}\" in Entity {1}, {2}"), sPF.sFilterAttrib, oEntity.Name, oEx.Message);
                    throw new CMagicFormException(BaseApplicationException.ENumberError.INVALID_XPATH, strError, oEx, getParameters());
                }
            }
            #region Set Entity
            // Fields tied to a related entity take the context prefix "context__" only for the
            // listed value-carrying types. All other types keep their existing prefix.
            if (!IsNull(sPF.idEntRelated))
            {
                switch (iRenderType)
                {
                    case RenderType.Text:
                    case RenderType.TextEx:
                    case RenderType.Combo:
                    case RenderType.Radio:
                    case RenderType.Check:
                    case RenderType.Date:
                    case RenderType.Hidden:
                    case RenderType.Numeric:
                    case RenderType.Money:
                    case RenderType.YesNo:
                    case RenderType.ComboInput:
                    case RenderType.Upload:
                    case RenderType.DateTime:
                    case RenderType.Link:
                    case RenderType.ComboFavorites:
                    case RenderType.List:
                    case RenderType.JoinSearchField:
                    case RenderType.JoinSearchNumber:
                    case RenderType.JoinSearchDialog:
                    case RenderType.UserField:

                        sPF.sNamePrefix = sEntityContext.Length == 0 ? "" : sEntityContext + "__";
                        break;
                }
            }
            else if (sPF.idAttrib > 0)
            {
                // For attributes inside a context, the prefix is cleared and the "context__" part
                // is moved into sEntityPrefix, to be appended after this block.
                if ((sEntityContext != null) && (sEntityContext.Length > 0))
                {
                    if (!IsEmpty(sPF.sNamePrefix) && (sPF.sNamePrefix.Length >= 2) && (sPF.sNamePrefix.Substring(0, 2) == MagicFormDefs.pfxEntity))
                    {
                        // When the prefix starts with pfxEntity, the entity is loaded from the
                        // info resolved for the combined key before the prefix is reset.
                        EntityInf oEntInf = GetEntityInf(sPF.sNamePrefix + sEntityContext + "__" + sPF.sName, "");
                        oCurrEntity = CEntityManager.GetEntity(oEntInf.sEntity, oEntInf.idSurrogateKey);
                        // A key that still contains "__" points to a nested relation, so the
                        // relation instance is resolved from the loaded entity.
                        if (oEntInf.sKey.IndexOf("__") != -1)
                            oCurrEntity = GetEntityRelInstance(oCurrEntity, oEntInf.sKey);
                        sEntityPrefix = (sEntityContext != null && sEntityContext.Length > 0) ? sEntityContext + "__" : string.Empty;
                        sPF.sNamePrefix = "";
                    }
                    else
                    {
                        sEntityPrefix = (sEntityContext != null && sEntityContext.Length > 0) ? sEntityContext + "__" : string.Empty;
                        sPF.sNamePrefix = "";
                    }

                }
                else if (sPF.sNamePrefix.Length <= 0)// Para Principal Entity
                {
                    // An attribute of the main entity with no prefix; in the other attribute cases
                    // without a context, oCurrEntity stays null.
                    oCurrEntity = this.m_oEntity;
                }
            }
            else if (sPF.idFact > 0)
            {
                // Facts and associations take the context prefix in the same way as related-entity
                // fields.
                sPF.sNamePrefix = sEntityContext.Length == 0 ? "" : sEntityContext + "__";
            }
            else if (iRenderType == RenderType.Association)
            {
                sPF.sNamePrefix = sEntityContext.Length == 0 ? "" : sEntityContext + "__";
            }

            #endregion

            sPF.iMaxLength = iMaxLength;
            // For an attribute in context "Order", this gives "" + "Order__" = "Order__".
            sPF.sNamePrefix = sPF.sNamePrefix + sEntityPrefix;

            #region Set Prefix


            // An explicit XPath overrides the prefix: dots become "__", the last segment is
            // dropped and the context is prepended. "Client.Address.City" in context "Order" gives
            // "Order__Client__Address__"; a single segment like "City" leaves the prefix
            // unchanged.
            if ((sPF.sXPath != null) && (sPF.sXPath.Length > 0))
            {
                string auxXpath = sPF.sXPath.Replace(".", "__");
                auxXpath = auxXpath.IndexOf("__") > 0 ? auxXpath.Substring(0, auxXpath.LastIndexOf("__")) : "";
                if (auxXpath.Length > 0 && sEntityContext.Length > 0)
                    auxXpath = sEntityContext + "__" + auxXpath;

                if (auxXpath.Length > 0)
                    sPF.sNamePrefix = auxXpath + "__";

            }
            #endregion
            // The join-search variant follows the related entity's display attribute: numeric
            // gives the number search, text gives the text search, and any other type keeps the
            // configured variant. The result is stored back in iType.
            if (iRenderType == RenderType.JoinSearchField || iRenderType == RenderType.JoinSearchNumber)
            {
                CAttribute oAtt = CEntityManager.GetEntity((Convert.ToInt32(sPF.idEntRelated))).Attributes[GetDisplayAttribute(sPF, sPF.idDisplayAttrib)];
                if (oAtt.AttributeType.IsNumeric)
                {
                    iRenderType = RenderType.JoinSearchNumber;
                }
                else if (oAtt.AttributeType.IsText)
                {
                    iRenderType = RenderType.JoinSearchField;
                }

                sPF.iType = (int)iRenderType;
            }

            // The display attribute is set before the line-break table opens and before the field
            // is registered, so the stored form already carries it.
            SetDisplayAttrib(ref sPF);

            OpenLineBreakTagTable(drPD, sPF, iRenderType);

            // ADD TO RENDER DATA LIST
            string sProperty = PrireNor.PAL.Util.BAUtil.BuildXPath(sPF.sNamePrefix + sPF.sName);
            // Maps the built xpath to the underscored field name; on duplicates the first
            // registration is kept.
            if (!htRenderPaths.ContainsKey(sProperty))
                htRenderPaths.Add(sProperty, sPF.sNamePrefix + sPF.sName);
            currentSPF = sPF;
            // drPD must not be null by this point, because its table name and DataSet are read for
            // the parse calls.
            this.ParseRenderValidation(ref sPF, drPD.Table.TableName, drPD.Table.DataSet);
            this.ParseRenderBehaviour(ref sPF, drPD.Table.TableName, drPD.Table.DataSet);
            this.ParseRenderAction(ref sPF, drPD.Table.TableName, drPD.Table.DataSet);

            // The flag is true when any action, behaviour or user-validation scripts were
            // collected, or when a pending JS operation exists for this property path.
            sPF.bHasActionBehavioursOrValidations = sPF.arrActScript.Count > 0 || sPF.arrBvrScript.Count > 0 || sPF.arrUserValScript.Count > 0;
            if (htPendingJSRenderOperations.ContainsKey(sProperty))
            {
                sPF.bHasActionBehavioursOrValidations = true;
            }

            // The field is stored after parsing, so the entry reflects the script lists gathered
            // above; later duplicates of the same path are not stored.
            if (!htRenderPropertyForms.ContainsKey(sProperty))
                htRenderPropertyForms.Add(sProperty, sPF);


            // Combo-style renders pass through the third-entity check, which takes sPF by ref and
            // can adjust it.
            if (isRenderCombo(iRenderType))
            {
                checkThirdEntityCombo(ref sPF);
            }

            // Value-carrying editable fields are tracked by full name. A second field with the
            // same key, other than a JoinSearchField, is made read-only unless duplicates are
            // allowed, so only the first one stays editable.
            if (sPF.isEditable && DisplayValue(sPF)
                && iRenderType != RenderType.Link
                && iRenderType != RenderType.RenderModal
                && iRenderType != RenderType.Label
                && iRenderType != RenderType.JoinGrid
                && iRenderType != RenderType.InternalField
                && iRenderType != RenderType.Hidden
                && iRenderType != RenderType.Button
                && iRenderType != RenderType.UserField
                && iRenderType != RenderType.SearchList
                && iRenderType != RenderType.Association)
            {
                string key = sPF.sNamePrefix + sPF.sName;
                if (m_htFormFields.Contains(key) && sPF.iType != Convert.ToInt32(RenderType.JoinSearchField))
                {
                    if (!bAllowDuplicatedFields)
                    {
                        sPF.iEditable = SystemRule.FALSE_GUID;
                        sPF.isEditable = false;
                    }
                }
                else
                {
                    m_htFormFields.Add(key, null);
                }
            }

            // Takes both the field and the item value by ref, so either can change before the type
            // renderer runs.
            PreRenderField(ref sPF, ref oItemVal, sEntityContext);

            // Types without a case here fall through to RenderUserField.
            switch (iRenderType)
            {
                case RenderType.Text:
                    dText(sPF);
                    break;

                case RenderType.TextEx:
                    dTextEx(sPF);
                    break;

                case RenderType.Combo:
                    dCombo(ref sPF, sFilterAttrib);
                    break;

                case RenderType.Radio:
                    dRadio(sPF, sFilterAttrib);
                    break;

                case RenderType.Check:
                    dCheck(sPF);
                    break;

                case RenderType.Date:
                    dDateTime(ref sPF, false);
                    break;

                case RenderType.Hidden:
                    H.W("<td>");
                    dHidden(sPF, GetAttValue(ref sPF));
                    H.W("");
                    break;

                case RenderType.Numeric:
                    dNumeric(ref sPF);
                    break;

                case RenderType.Money:
                    dMoney(ref sPF);
                    break;

                case RenderType.YesNo:
                    dYesNo(sPF);
                    break;

                case RenderType.ComboInput:
                    dComboInput(sPF, sFilterAttrib);
                    break;

                case RenderType.Upload:
                    dUpload_Main(sPF);
                    break;

                case RenderType.DateTime:
                    dDateTime(ref sPF, true);
                    break;

                case RenderType.Link:
                    dLink(sPF, sEntityContext);
                    break;

                case RenderType.Letter:
                    {

                        // Check if must render letterEditor (editable) or DropDownList				
                        m_bLetterEditable = true;
                        // A letter is editable by default. It turns read-only when guidRdrEditable
                        // is set and differs from EDisplayTristate.True compared as an int.
                        if (drPD != null && !IsNull(drPD["guidRdrEditable"]))
                            m_bLetterEditable = Convert.ToInt32(drPD["guidRdrEditable"]) == (int)EDisplayTristate.True;

                        dLetter(sPF, sPF.idAttrib, sEntityContext);
                    }
                    break;

                case RenderType.ComboFavorites:
                    dComboFavorites(sPF.idRender, sPF, sFilterAttrib);
                    break;

                // Dynamic combobox
                case RenderType.List:
                    dComboDynamic(sPF, sFilterAttrib);
                    break;

                //Nested Form
                case RenderType.RenderModal:
                    dNestedForm(sPF, sEntityContext);
                    break;

                case RenderType.JoinSearchField:
                    dJoinSearchText(sPF);
                    break;

                case RenderType.JoinSearchNumber:
                    dJoinSearchNumber(sPF);
                    break;

                case RenderType.Label:
                    dLabel(sPF);
                    break;

                case RenderType.Button:
                    dButton(sPF, sEntityContext);
                    break;

                case RenderType.UserField:
                    dUserField(sPF, dcItem, sEntityContext);
                    break;
                case RenderType.JoinSearchDialog:
                    dJoinSearchDialog(sPF);
                    break;

                case RenderType.JoinGrid:
                    this.dJoinGrid(sPF, sEntityContext);
                    break;

                case RenderType.SearchList:
                    this.dSearchList(sPF, oItemVal, sEntityContext);
                    break;
                case RenderType.InternalField:
                {
                    dInternalField(ref sPF, drPD, drItem, dcItem, oItemVal);
                    // dInternalField takes sPF by ref, so the type is set back to InternalField
                    // afterwards.
                    sPF.iType = (int)RenderType.InternalField;
                    break;
                }
                case RenderType.Association:
                    dAssociation(ref sPF);
                    break;
                default:
                    this.RenderUserField(sPF, drPD, drItem, dcItem);
                    break;

            }

            // The message is formatted only when info tracing is enabled.
            if (_oTrace.IsLevelEnabled(TraceLevel.Info))
                _oTrace.TraceInformation(string.Format("{1} name={0} attribId={2}", sPF.sName, iRenderType.ToString().ToUpper(), sPF.idAttrib));

            // Receives the item value as left by PreRenderField.
            PostRenderField(ref sPF, oItemVal, sEntityContext);

            // Nested forms and internal basic fields leave the row handling to their own
            // renderers.
            if (iRenderType != RenderType.RenderModal && !IsInternalBasicField(sPF))
            {
                if (sPF.iLineBreak == 1 || m_bLineBreakTagTable)
                {
                    // Case 1:
                    // If iLineBreak is "Yes", perform a normal LineBreak (it can be an Internal or Nested field!) render a </tr> the current TR
                    // Case 2:
                    // If iLineBreak is "No", check if this is a Nested field with ExpandPanelInfo.iLineBreak==1
                    // To that case, also render a </tr> to close the table, this situation happens
                    // because the rule will not be rendered due to a hidden behaviour.
                    // Before, we did not perform this last check, and the result was the open
                    // table element.
                    if (sPF.iLineBreak == 1)
                    {
                        H.W("");
                    }

                    CloseLineBreakTagTable(drPD, sPF.iLineBreak, sEntityContext);

                    // The flag stays set when this field forced a break or no line-break table is
                    // active; it is cleared while that table remains open without a break.
                    if (sPF.iLineBreak == 1 || !m_bLineBreakTagTable)
                        m_bPreviousLineBreak = true;
                    else
                        m_bPreviousLineBreak = false;
                }
                else
                {
                    // A field without a break that follows a break still writes the row markup,
                    // and the flag is kept set.
                    if (m_bPreviousLineBreak && sPF.iLineBreak == 0)
                    {
                        H.W("");
                        m_bPreviousLineBreak = true;
                    }
                }
            }
        }
        #endregion

        #region Protected members

        /// <summary>
        /// Render mode for default behavior
        /// </summary>
        protected virtual ERenderMode RenderMode
        {
            get
            {
                // idCase 0 or negative means Add; only a positive idCase means Edit.
                if (idCase == 0)
                    return ERenderMode.Add;
                else if (idCase > 0)
                    return ERenderMode.Edit;
                else
                    return ERenderMode.Add;
            }
        }

        /// <summary>
        /// Evalateds the rule.
        /// </summary>
        /// <param name="sPF">The sPF.</param>
        /// <param name="iDisplayTristate">The iDisplay tristate.</param>
        /// <returns></returns>
        protected virtual int EvalRule(SPropertyForm sPF, Guid iDisplayTristate)
        {
            // With no entity context, the rule paths use the form and field prefixes alone.
            return EvalRule("", sPF, iDisplayTristate);
        }

        /// <summary>
        /// Evalateds the rule.
        /// </summary>
        /// <param name="sEntityContext">The s entity context.</param>
        /// <param name="sPF">The sPF.</param>
        /// <param name="iDisplayTristate">The i display tristate.</param>
        /// <returns></returns>
        protected virtual int EvalRule(string sEntityContext, SPropertyForm sPF, Guid iDisplayTristate)
        {
            // The two fixed GUIDs short-circuit without a rule call or profiling: FALSE gives 0
            // and TRUE gives 1. Any other GUID is treated as a rule id.
            if (iDisplayTristate.Equals(SystemRule.FALSE_GUID))
                return 0;

            if (iDisplayTristate.Equals(SystemRule.TRUE_GUID))
                return 1;

            // Both branches of the try assign the result and failures rethrow, so -1 is never
            // returned.
            int iReturn = -1;
            DateTime dBefore = DateTime.Now;
            try
            {
                // The profiler logs "guid," before evaluation and "guid,min,sec,ms" in the finally
                // block, even when the rule throws.
                if (RuleProfilerEnabled)
                    UtilServer.TraceRule(iDisplayTristate + ",");

                // xPath is the form prefix and ruleXpath adds the field's name prefix. ruleXpath2
                // then appends the context in dotted form: "Order" plus context "Client__Address"
                // gives "Order.Client.Address".
                string xPath = BAUtil.BuildXPath(sXpathPrefix, false);
                string ruleXpath = BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix, false);
                var ruleXpath2 = ruleXpath;
                if (sEntityContext.Length > 0)
                {
                    ruleXpath2 = ruleXpath + (ruleXpath.Length > 0 ? "." : "") + sEntityContext;
                    ruleXpath2 = ruleXpath2.Replace("__", ".");
                }
                // The work item is looked up for the field-level path, not the bare form path.
                CAPIWorkItem wi = getApiWorkItem(ruleXpath);

                if (this.GetScopeEnabled())
                {
                    // The context entity defaults to the main entity. Under a metadata prefix, a
                    // fact found at that path supplies its right entity; otherwise the attribute
                    // at that path supplies its related entity.
                    int iContextEntity = oEntity.Id;
                    if (sXpathMetadataPrefix.Length > 0)
                    {

                        // Trailing dots and underscores are trimmed before the fact lookup,
                        // whereas the attribute fallback only cuts one trailing "__".
                        CFact oRelation = BACEntityManagerUtil.GetEMFactXPath(m_oEntity, BACEntityManagerUtil.convertXPathToMetadata(sXpathMetadataPrefix.TrimEnd('.', '_')));
                        if (oRelation != null)
                        {
                            iContextEntity = oRelation.IdRightEntity;
                        }
                        else
                        {
                            var att = sXpathMetadataPrefix.EndsWith("__") ? sXpathMetadataPrefix.Substring(0, sXpathMetadataPrefix.Length - 2) : sXpathMetadataPrefix;
                            iContextEntity = BACEntityManagerUtil.GetEMAttXPath(m_oEntity, att).IdRelatedEntity;
                        }
                    }

                    var ruleExecuter = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.BusinessRules.IRuleManager>.Service;
                    object result = ruleExecuter.EvalRule(iDisplayTristate, m_Scope, ruleXpath, m_oUser.Credential, wi, iContextEntity, ruleXpath2);
                    
                    // Result mapping: a bool gives 1 or 0, and null or "" gives 0. Anything else
                    // goes through Convert.ToInt32, so "2" gives 2, while a non-numeric string
                    // throws and is wrapped below.
                    if (result is bool)
                        iReturn = (bool)result ? 1 : 0;
                    else
                        iReturn = (result != null && !result.Equals("")) ? Convert.ToInt32(result) : 0;
                }
                else
                {
                    // Without scope, the entity at the form prefix path is evaluated by its id and
                    // surrogate key.
                    CEntity oEnt = GetEMEntityXPath(xPath);
                    var ruleExecuter = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.BusinessRules.IRuleManager>.Service;
                    object result = ruleExecuter.EvalRule(iDisplayTristate, oEnt.Id, oEnt.SurrogateKeyValue, m_oUser.Credential, wi);
                    if (result is bool)
                        iReturn = (bool)result ? 1 : 0;
                    else
                        iReturn = (result != null && !result.Equals("")) ? Convert.ToInt32(result) : 0;
                }
            }
            catch (Exception oEx)
            {
                // Every failure, including conversion errors, is rethrown as INVALID_RULE carrying
                // the render id.
                throw new CMagicFormException(BaseApplicationException.ENumberError.INVALID_RULE, "Error processing Rule on Render=" + sPF.idRender + "; Error: " + oEx.Message, oEx);
            }
            finally
            {
                if (RuleProfilerEnabled)
                {
                    TimeSpan oAfter = DateTime.Now - dBefore;
                    UtilServer.TraceRule(iDisplayTristate + "," + oAfter.Minutes + "," + oAfter.Seconds + "," + oAfter.Milliseconds);
                }
            }

            return iReturn;
        }

        #endregion

        #region EvalRule for renders

        /// <summary>
        /// Evals the rule.
        /// </summary>
        /// <param name="sRuleExp">The sRuleExp.</param>
        /// <param name="namePrefix">sNamePefix.</param>
        /// <returns></returns>
        protected virtual object EvalRule(string sRuleExp, string namePrefix)
        {
            string xPath;
            object result = null;

            try
            {
                // A non-empty namePrefix replaces the form prefix for the path; the
                // plain-expression branch below ignores it.
                xPath = BAUtil.BuildXPath(namePrefix != "" ? namePrefix : sXpathPrefix, false);
                CAPIWorkItem wi = getApiWorkItem(xPath);

                // Matches "<Rule:Name>" or "<rule:Name/>", where the name is letters, digits or
                // underscores; only the first letter of "rule" may vary in case. Only the first
                // match is used.
                Regex re = new Regex("<[Rr]ule:([_a-zA-Z0-9]*)/?>");
                Match m = re.Match(sRuleExp);
                if (m.Success)
                {
                    // getRule's result is dereferenced directly, so an unknown name throws and is
                    // wrapped as INVALID_RULE.
                    Guid ruleGuid = Rules.CRuleManager.getRule(m.Groups[1].Value).RuleGuid.Value;

                    if (GetScopeEnabled())
                    {
                        int iContextEntity = oEntity.Id;
                        // Unlike the tristate overload, the prefix is used untrimmed and there is
                        // no attribute fallback, so the main entity stays the context when no fact
                        // matches.
                        if (sXpathMetadataPrefix.Length > 0)
                        {
                            CFact oRelation = BACEntityManagerUtil.GetEMFactXPath(m_oEntity, sXpathMetadataPrefix);
                            if (oRelation != null)
                            {
                                iContextEntity = oRelation.IdRightEntity;
                            }
                        }

                        // The same path is passed both as the rule path and as the scope path.
                        result = m_oItem.evalRule(ruleGuid, m_Scope, xPath, xPath, m_oUser.Credential, wi, iContextEntity);
                    }
                    else
                    {
                        CEntity oEnt = GetEMEntityXPath(BAUtil.BuildXPath(sXpathPrefix, false));
                        result = m_oItem.evalRule(ruleGuid, oEnt.Id, oEnt.SurrogateKeyValue, m_oUser.Credential, wi);
                    }
                }
                else
                {
                    // Text without a rule tag is evaluated as an expression against the entity at
                    // the form prefix, and no work item is passed.
                    CEntity oEnt = GetEMEntityXPath(BAUtil.BuildXPath(sXpathPrefix, false));
                    result = m_oItem.evalRule(sRuleExp, oEnt.Id, oEnt.SurrogateKeyValue, m_oUser.Credential);
                }
            }
            catch (Exception oEx)
            {
                throw new CMagicFormException(BaseApplicationException.ENumberError.INVALID_RULE, "Error processing Rule =" + sRuleExp + "; Error: " + oEx.Message, oEx, getParameters());
            }

            return result;
        }

        /// <summary>
        /// Evaluates rules in the rule list defining filter expression for renders.
        /// </summary>
        /// <param name="sRuleExp">Lista de nombres de reglas del filter.</param>
        /// <returns></returns>
        protected virtual object EvalRule(string sRuleExp)
        {
            // Same as calling with an empty name prefix, so the form prefix is used.
            return EvalRule(sRuleExp, "");
        }
        #endregion

        /// <summary> 
        /// Reads the extended props.
        /// </summary>
        /// <param name="oXML">The oXML.</param>
        /// <returns></returns>
        public Hashtable ReadExtendedProp(object oXML)
        {
            Hashtable oReturn = new Hashtable();
            // Null or empty input yields an empty table instead of an error.
            if (IsNull(oXML) || oXML.ToString().Length == 0)
            {
                return oReturn;
            }
            DataSet ds = null;
            try
            {
                XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(oXML.ToString()));
                // With no resolver, no external resources are fetched while the XML is read.
                xmlTextReader.XmlResolver = null;
                ds = new DataSet();
                ds.ReadXml(xmlTextReader);
            }
            catch (Exception oException)
            {
                // Parse errors are wrapped together with the raw text that failed.
                throw new ApplicationException("Error parsing Extended Properties \"" + oXML.ToString() + "\"", oException);
            }

            // XML that infers no table or no rows also yields an empty table.
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                return oReturn;

            // Only the first row of the first table is read; each column name becomes a key
            // holding that row's value.
            foreach (System.Data.DataColumn dc in ds.Tables[0].Columns)
            {
                oReturn.Add(dc.ColumnName, ds.Tables[0].Rows[0][dc]);
            }
            return oReturn;
        }

        /// <summary>
        /// Gets a value indicating whether the specified user is assigned to the current work item
        /// </summary>
        /// <param name="idUser"></param>
        public virtual bool isAssignee(int idUser)
        {
            // True as soon as the id appears among the assignees of any current work item; false
            // when there are no work items.
            foreach (PrireNor.WFES.CWorkItem oWorkItem in m_pInfo.CurrentWorkItems)
            {
                foreach (PrireNor.Organization.CUser info in oWorkItem.Assignees)
                {
                    if (info.Id == idUser)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when any of the listed delegator ids is an assignee of a current work item; an
        /// empty list gives false.
        /// </summary>
        public virtual bool isDelegateOfCurrentAssignee(List<int> delegators)
        {
            foreach (int delegateUserID in delegators)
            {
                if (isAssignee(delegateUserID))
                    return true;
            }
            return false;
        }
    }
}
