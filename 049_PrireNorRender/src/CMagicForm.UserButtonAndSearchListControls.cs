/*
 * Renders several kinds of form fields into the page: user-defined fields computed by a rule,
 * action buttons, section labels, nested sub-forms, and many-to-many "search list" pickers with
 * their client-side script, plus a filter hook that turns a grid column filter into a filter
 * expression. The render methods receive the field's properties and entity context, work out ids,
 * names and values from entity metadata or the scope, then hand the markup to H.W or
 * RenderLabelAndControl. Shared instance state carries across calls: lstNestedForms, checked for
 * repeated nested forms; m_bIsFirstSearchList, so the search-list context menu and scripts go out
 * once; and m_sFocusTab, set when a button holds the initial focus.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Text;

using Prirenor.Persistence;
using Prirenor.Injection;
using Prirenor.UtilCommon;
using Prirenor.BusinessEntities.Entities;

using PrireNor.EntityManager;

using PrireNor.Render.Util;

using PrireNor.Defs;

using PrireNor.PAL;
using PrireNor.BL.ExceptionManagement;
using PrireNor.Defs.AppDomains.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render
{
    public partial class CMagicForm : PrireNor.Defs.IMagicForm, System.IDisposable
    {
        #region Chuzo
        #region Koala
        /// <summary>
        /// dUserField
        /// </summary>
        /// <param name="sPF"></param>
        /// <param name="dcInfo"></param>
        /// <param name="sEntityContext"></param>
        protected virtual void dUserField(PrireNor.Defs.SPropertyForm sPF, DataColumn dcInfo, string sEntityContext)
        {
            // Stays null when the property has no name, so ProcessRule then gets a null value
            // instead of an attribute value.
            Object oValue = null;
            if (sPF.sName.Length > 0)
            {
                oValue = GetAttValue(ref sPF);
            }

            // A user field with no id is skipped entirely and produces no output.
            if (sPF.idUserField != System.DBNull.Value)
            {
                // Keeps the existing prefix when sXpathPrefix already starts with the entity
                // context, otherwise uses the context as the prefix; with an empty context
                // StartsWith always succeeds, so the prefix is kept.
                sPF.sNamePrefix = sXpathPrefix.StartsWith(sEntityContext) ? sPF.sNamePrefix : sEntityContext;

                int iIdUserField = System.Convert.ToInt32(sPF.idUserField);
                string sUserFieldName = string.Empty;

                // The code for a user field id is cached in the global cache under the "USFL"
                // group, keyed by the id as a string, so later renders skip the call to the work
                // portal.
                if (PrireNor.Cache.CCacheManager.GlobalCache.GetItem("USFL", iIdUserField.ToString()).Value != null)
                {
                    sUserFieldName = PrireNor.Cache.CCacheManager.GlobalCache.GetItem("USFL", iIdUserField.ToString()).Value.ToString();
                }
                else
                {
                    // On a cache miss the code is fetched and cached even when it comes back
                    // empty, so a later lookup finds the empty string and still renders nothing.
                    sUserFieldName = m_PageContext.oBLWorkPortal.GetUserFieldCode(iIdUserField);
                    PrireNor.Cache.CCacheManager.GlobalCache.Add("USFL", iIdUserField.ToString(), sUserFieldName);
                }

                if (sUserFieldName != string.Empty)
                {
                    // The rule is evaluated with the adjusted prefix, the attribute value and the
                    // column info, and its result is converted to text before being passed to H.W.
                    string sUserFieldValue = ProcessRule(sUserFieldName, sPF, oValue, dcInfo).ToString();

                    H.W(sUserFieldValue);
                }
            }
        }
        /// <summary>
        /// Build HTML for button render
        /// </summary>
        /// <param name="sPF"></param>
        protected virtual void dButton(PrireNor.Defs.SPropertyForm sPF, string sEntityContext)
        {
            // Collects the button markup so RenderLabelAndControl can place it together with the
            // field label.
            StringBuilder oSB = new StringBuilder();
            string sAction = "";

            //Render Button, depends of isEditable (if the render is enable or disable)
            if (sPF.isEditable)
            {
                // A button rule takes precedence over a button interface; an editable button with
                // neither gets no onClick at all.
                if (!IsNull(sPF.idButtonRule))
                {
                    // The entity id sent to the rule defaults to the form's entity and is replaced
                    // when the field sits under a metadata xpath.
                    int iIdEntity = oEntity.Id;
                    if (sXpathMetadataPrefix.Length > 0)
                    {
                        // If the prefix resolves to a relation, its right entity id is used;
                        // otherwise the prefix is treated as an attribute path and its related
                        // entity id is used.
                        CFact oFact = PrireNor.PAL.Util.BACEntityManagerUtil.GetEMFactXPath(m_oEntity, sXpathMetadataPrefix);
                        if (oFact != null)
                        {
                            iIdEntity = oFact.IdRightEntity;
                        }
                        else
                        {
                            // Drops a trailing "__" separator before the attribute lookup, e.g.
                            // "Client__" becomes "Client".
                            string sParent = sXpathMetadataPrefix.EndsWith("__") ? sXpathMetadataPrefix.Substring(0, sXpathMetadataPrefix.Length - 2) : sXpathMetadataPrefix;
                            iIdEntity = PrireNor.PAL.Util.BACEntityManagerUtil.GetEMAttXPath(m_oEntity, sParent).IdRelatedEntity;
                        }

                    }
                    String sNamePrefix = sEntityContext;
                    // The rule call packs three values into one ';'-separated argument, e.g. rule
                    // 12, context "Case" and entity 34 give "12;Case;34", followed by the render
                    // id as a second argument.
                    sAction = " onClick=\"BAExecuteRule('" + sPF.idButtonRule + ';' + sNamePrefix + ';' + iIdEntity + "','" + sPF.idRender + "')\"";
                }
                else if (!IsNull(sPF.idButtonInterface))
                {
                    // Interface buttons send only the interface id and the entity context, joined
                    // by ';', plus the render id.
                    sAction = " onClick=\"BAExecuteInterface('" + sPF.idButtonInterface.ToString() + ';' + sEntityContext + "','" + sPF.idRender + "')\"";
                }
            }
            else
            {
                // Non-editable buttons are emitted disabled and get no click handler.
                sAction = " disabled = true";
            }

            // The element id is the button prefix plus the render id; the caption and tooltip come
            // from the localized "ButtonTitle" render extension, or are empty when it is not set.
            oSB.Append(H.WPButtonCode("button",
                                      MagicFormDefs.pfxButton + sPF.idRender.ToString(),
                                      sPF.RenderEx.ContainsKey("ButtonTitle") ? ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDEREX, "ButtonTitle", (long)sPF.idRender, sPF.RenderEx["ButtonTitle"].ToString()) : string.Empty,
                                      sPF.RenderEx.ContainsKey("ButtonTitle") ? ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDEREX, "ButtonTitle", (long)sPF.idRender, sPF.RenderEx["ButtonTitle"].ToString()) : string.Empty,
                                      "sbttn",
                                      sAction));

            //Set related attribute disable
            RenderLabelAndControl(sPF, oSB, String.Empty);

            // When this button holds the initial focus and belongs to a tab, m_sFocusTab records
            // that tab, e.g. tab 3 gives "t3"; tab 0 leaves it unchanged.
            if (ControlFocus == (sPF.idRender))
            {
                if (sPF.idRenderTab != 0)
                {
                    m_sFocusTab = "t" + sPF.idRenderTab;
                }
            }
        }
        /// <summary>
        /// Build a html label
        /// </summary>
        /// <param name="sPF"></param>
        protected virtual void dLabel(PrireNor.Defs.SPropertyForm sPF)
        {
            // The label cell defaults to a span of two columns and is followed by an empty cell;
            // decoding turns HTML entities in the formatted display name into plain characters.
            H.W("<td" + GetRenderColspan(sPF, 2) + "><br><b><font size=2>" + HttpUtility.HtmlDecode(GetFormattedName(sPF.sDisplayName) + "</font></b></td><td>&nbsp;</td>"));
        }
        /// <summary>
        /// Nesteds a form.
        /// </summary>
        /// <param name="sPF"></param>
        /// <param name="sEntityContext"></param>
        protected virtual void dNestedForm(PrireNor.Defs.SPropertyForm sPF, string sEntityContext)
        {
            // A nested form field must name the form to embed, otherwise rendering stops with a
            // localized error.
            if (IsNull(sPF.idDisplayForm))
                throw new ApplicationException(string.Format(CResourceManager.RM.GetString("NoDisplayFormForForm"), sPF.idRender));

            ///Building the xPath to Check if the same form has been defined by each form in the xPath.
            string sFormNestedxPath = PrireNor.PAL.Util.BAUtil.BuildXPath(sPF.sNamePrefix + sPF.sName) + "-" + sPF.idDisplayForm;

            // The key joins the field's xpath and the form id, so the same form nested again at
            // the same path is reported as recursion rather than rendered without end.
            if (lstNestedForms.Contains(sFormNestedxPath))
            {
                throw new BLException(BaseApplicationException.ENumberError.eFormRecursiveFound, String.Format(CResourceManager.RM.GetString("DuplicatedFormFound"), sPF.idDisplayForm));
            }
            else
            {
                lstNestedForms.Add(sFormNestedxPath);
            }

            // A null context is treated as empty so the string checks below always work on a
            // string.
            string sEntityContext2 = sEntityContext != null ? sEntityContext : string.Empty;
            // Only a related-entity field other than "idCase" extends the context; for example
            // context "Case" with XPath "Client.Address" becomes "Case__Client__Address", and with
            // no XPath it becomes "Case__Client" from the field name.
            if ((!IsNull(sPF.idEntRelated) && sPF.sName != "idCase"))
            {
                if (sEntityContext2.Length > 0)
                {
                    sEntityContext2 += "__";
                }
                if (sPF.sXPath.Length == 0)
                {
                    sEntityContext2 += sPF.sName;
                }
                else
                {
                    sEntityContext2 += sPF.sXPath.Replace(".", "__");
                }
            }

            // Uses the form's field table already held in dsCase under "PF" plus the form id when
            // present, otherwise loads the "PD" table for the form; rows changed below are changed
            // in that table.
            DataTable dtPD = dsCase.Tables.Contains("PF" + sPF.idDisplayForm) ? dsCase.Tables["PF" + sPF.idDisplayForm] : m_oItem.GetFormInfo(System.Convert.ToInt32(sPF.idDisplayForm), null).Tables["PD"];

            if (dtPD.Rows.Count > 0)
            {
                // The running group starts from the parent field's positive group, or -1 for none.
                Int32 idRenderGroup = -1;
                if (sPF.idRenderGroup > 0)
                    idRenderGroup = sPF.idRenderGroup;

                //update row tab
                foreach (DataRow oRow in dtPD.Rows)
                {
                    // Every nested field inherits the parent's tab, or no tab when the parent has
                    // none.
                    if (sPF.idRenderTab > 0)
                        oRow["IdRenderTab"] = sPF.idRenderTab;
                    else
                        oRow["IdRenderTab"] = System.DBNull.Value;

                    // A row with its own positive group sets the running group for itself and the
                    // rows after it, so with parent group 4 and row groups null, 7, null the rows
                    // end as 4, 7, 7.
                    if (!IsNull(oRow["idRenderGroup"]) && System.Convert.ToInt32(oRow["idRenderGroup"]) > 0)
                        idRenderGroup = System.Convert.ToInt32(oRow["idRenderGroup"]);

                    if (idRenderGroup > 0)
                        oRow["idRenderGroup"] = idRenderGroup;
                }

                //Revisar las reglas de todas las columnas de la última hacia atrás
                for (int i = dtPD.Rows.Count - 1; i >= 0; i--)
                {
                    //Se usan solo los elementos necesarios del DataRow en la clase
                    SPropertyForm oProperties = new SPropertyForm();
                    // Only the render id and visibility rule are filled in, which is all EvalRule
                    // needs here.
                    oProperties.idRender = System.Convert.ToInt32(dtPD.Rows[i]["idRender"]);
                    oProperties.iVisible = new Guid(dtPD.Rows[i]["guidRdrVisible"].ToString());
                    string sNamePrefixTmp = string.Empty;
                    // Reuses the context as the rule prefix when it already ends with the field
                    // name, e.g. "Case__Client" for field "Client"; otherwise appends the name
                    // with a dot, e.g. "Case.Client", or uses the name alone when there is no
                    // context.
                    if ((sEntityContext2 == sPF.sName) || sEntityContext2.EndsWith("__" + sPF.sName))
                    {
                        sNamePrefixTmp = sEntityContext2;
                    }
                    else
                    {
                        sNamePrefixTmp = sEntityContext2.Length > 0 ? sEntityContext2 + "." + sPF.sName : sPF.sName;
                    }
                    // Walking backwards, the first row that is visible, or whose rule cannot be
                    // evaluated, gets a line break and ends the loop, so only the last displayed
                    // field of the nested form closes the line.
                    try
                    {
                        //Se revisan las reglas -- Si no existen (generaba un error) Se coloca un salto de línea
                        if (((eRuleVisible)EvalRule(sNamePrefixTmp, oProperties, oProperties.iVisible)) == eRuleVisible.RuleVisible_True)
                        {
                            dtPD.Rows[i]["rdrLineBreak"] = 1;        //Se pone un salto de línea y se rompe el ciclo
                            break;
                        }
                    }
                    catch (Exception) //El error se genera porque la regla no existe, y por lo tanto no se revisan
                    {
                        dtPD.Rows[i]["rdrLineBreak"] = 1;        //Se pone un salto de línea y se rompe el ciclo
                        break;
                    }
                }
                // The nested fields are rendered inside a full-width inner table in a single row
                // spanning all columns, marked by the NFT comments.
                H.W("<!--NFT--><tr><td colSpan=100><table width='100%' border='0' cellspacing='1' cellpadding='1'>");

                // Renders the nested rows with the parent field's editability and the extended
                // context, so their names carry the nested path.
                RenderPropertyDesc(dtPD, sPF.isEditable, sEntityContext2);

                H.W("</table></td></tr><!--/NFT-->");
            }
        }
        /// <summary>
        /// FilterColumn
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual string FilterColumn(object sender, CFilterHookArgs e)
        {
            // These may be rewritten below when the filter becomes an id list.
            object oValue = e.oValue;

            System.Type oDataType = (System.Type)e.oDataType;

            JoinGridFieldInfo oPF;

            string sName = "";
            // A missing or empty operation defaults to equality.
            string sOperation = (e.oFilterOperation == null || e.oFilterOperation.ToString() == string.Empty) ? "=" : e.oFilterOperation.ToString();
            string strFilterColumn = "";

            if (e.GridColumn.UserData is JoinGridFieldInfo)
            {
                oPF = (JoinGridFieldInfo)e.GridColumn.UserData;
                sName = oPF.sPF.sName;
                // The column name carries the entity context with a "__" separator, e.g. context
                // "Case" and name "Status" give "Case__Status".
                strFilterColumn = oPF.sPF.sEntityContext.Length == 0 ? sName : oPF.sPF.sEntityContext + "__" + sName;

                CEntity oEntity = null;
                string strGridFilter = string.Empty;
                // For a related entity the filter is built on its display attribute: the field's
                // explicit display attribute, else the entity's default, else the column name.
                if (oPF.sPF.idEntRelated != null && oPF.sPF.idEntRelated != System.DBNull.Value)
                {
                    CAttribute oAttribute = null;
                    oEntity = CEntityManager.GetEntity((int)oPF.sPF.idEntRelated);
                    string sDisplayAttribName = String.Empty;

                    if (oPF.sPF.idDisplayAttrib != null && oPF.sPF.idDisplayAttrib != System.DBNull.Value)
                    {
                        oAttribute = oEntity.AttributesID[(int)oPF.sPF.idDisplayAttrib];
                    }
                    else if (oEntity.DisplayAttrib != string.Empty)
                    {
                        oAttribute = oEntity.Attributes[oEntity.DisplayAttrib];
                    }

                    sDisplayAttribName = (oAttribute != null ? oAttribute.Name : strFilterColumn);

                    strGridFilter = PrireNor.Render.Util.CFilteredGrid.GetGridFilter(sOperation, e.oValue, oDataType, sDisplayAttribName, m_PageContext.CurrentUICulture);
                }
                else if (oPF.sPF.sXPath.Length > 0)
                {
                    // For an xpath field the query runs on the entity that owns the attribute.
                    oEntity = CEntityManager.GetEntity(CEntityManagerMD.GetAttributeMD(oPF.sPF.idAttrib).IdEntity);

                    if (oPF.sPF.sXPath.Contains("."))
                    {
                        string sXPath = oPF.sPF.sXPath;
                        // The filter column becomes the first xpath segment, e.g. "Client.Name"
                        // gives "Client"; an xpath without a dot filters on the owner's surrogate
                        // key.
                        sXPath = sXPath.Substring(0, sXPath.IndexOf("."));

                        if (sXPath.Contains("."))
                        {
                            sXPath = sXPath.Substring(sXPath.IndexOf(".") + 1);
                        }

                        strFilterColumn = sXPath;
                    }
                    else
                    {
                        strFilterColumn = oEntity.SurrogateKey;
                    }

                    strGridFilter = PrireNor.Render.Util.CFilteredGrid.GetGridFilter(sOperation, e.oValue, oDataType, sName, m_PageContext.CurrentUICulture);
                }

                if (strGridFilter.Length > 0)
                {
                    // The inner filter is run on the entity and the matches become an id list, so
                    // the grid is filtered by ids rather than by the displayed text.
                    DataTable dtSearchResult = oEntity.GetDataTable("*", string.Empty, "", string.Empty, strGridFilter);

                    sOperation = "IN";

                    // The list starts with -1 so it is never empty, e.g. matches 5 and 9 give
                    // "-1,5,9", and no matches give "-1".
                    StringBuilder sbResult = new StringBuilder("-1");

                    for (int iFoundRowIndex = 0; iFoundRowIndex < dtSearchResult.Rows.Count; iFoundRowIndex++)
                    {
                        sbResult.Append(",");
                        sbResult.Append(dtSearchResult.Rows[iFoundRowIndex][oEntity.SurrogateKey].ToString());
                    }

                    oValue = sbResult.ToString();
                    // The id list is handed on as an Int32 filter value.
                    oDataType = typeof(System.Int32);
                }
            }
            else
            {
                // Columns that are not join fields carry the attribute itself and filter on its
                // source column.
                CAttribute oAtt = (CAttribute)e.GridColumn.UserData;
                sName = oAtt.Name;
                strFilterColumn = oAtt.Source;

                oAtt.GetDisplayType();
            }

            // Builds the final filter with the original operation and value, or with "IN" and the
            // id list when a lookup was done.
            return CFilteredGrid.GetGridFilter(sOperation, oValue, oDataType, strFilterColumn, m_PageContext.CurrentUICulture);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sPF"></param>
        /// <param name="oValue"></param>
        protected virtual void dSearchList(PrireNor.Defs.SPropertyForm sPF, object oValue, string sEntityContext)
        {
            // Ends up as "id,display;" pairs, or the passed value as text when the field has no
            // render id.
            string sValue = String.Empty;
            CEntity oEntRelated = null;
            string sRelatedAttribFullName = sPF.sNamePrefix + sPF.sName;
            string sFilterColumn = sRelatedAttribFullName;
            if (sPF.idRender != 0)
            {
                // A search list render must be bound to a relation, otherwise a localized error is
                // raised.
                if (sPF.idFact <= 0)
                    throw new ApplicationException(string.Format(CResourceManager.RM.GetString("FactNotSet"), sPF.idRender));

                string sXpathExecutionPrefix = PrireNor.PAL.Util.BAUtil.BuildXPath(this.sXpathPrefix + sEntityContext, false);


                CFact oFactMD = null;
                if (GetScopeEnabled())//Mode scopes true b3
                {
                    // In scope mode the execution xpath is converted to its metadata form before
                    // the relation is looked up.
                    sXpathExecutionPrefix = PrireNor.PAL.Util.BACEntityManagerUtil.convertXPathToMetadata(sXpathExecutionPrefix);

                }
                oFactMD = PrireNor.PAL.Util.BACEntityManagerUtil.GetEMFactXPath(GetEMEntityXPath(sXpathExecutionPrefix), PrireNor.PAL.Util.BAUtil.BuildXPath(sRelatedAttribFullName));

                // Only many-to-many relations are accepted; any other kind stops rendering with an
                // error.
                if (oFactMD.RelationType == FactRelationType.Multiple_Multiple)
                {
                    oEntRelated = oFactMD.RightEntity;
                }
                else
                {
                    throw new ApplicationException(CResources.GetResourceString("CMagicForm_RelationTypeNotSupported", "Only many to many relations are supported by simple list renders"));
                }

                // Checks if there's a display name, if not use the factMD one
                if ((sPF.sDisplayName == null) || (sPF.sDisplayName == string.Empty))
                {
                    // An empty display name is filled with the relation's localized display name.
                    sPF.sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.FACT, "factDisplayName", oFactMD.Id, oFactMD.DisplayName);
                }

                //Sets the default display attribute if it's not defined
                sRelatedAttribFullName = (sPF.idDisplayAttrib != System.DBNull.Value) ? oEntRelated.AttributesID[sPF.idDisplayAttrib].Name : oEntRelated.DisplayAttrib;
                // From here the name refers to the related entity's display attribute, explicit or
                // default, and is the column read from each result row.
                sFilterColumn = (sEntityContext != string.Empty ? sEntityContext + "__" : string.Empty) + sFilterColumn + "__";

                // Since only many-to-many relations reach this point, the suffix is "Multiple",
                // e.g. context "Case" and field "Tags" give "Case__Tags__Multiple", which names
                // the button, script functions, div and hidden input below.
                sFilterColumn += oFactMD.RelationType == FactRelationType.Single_Multiple ? oFactMD.RightEntity.AttributesID[Convert.ToInt32(sPF.RenderEx["idRalationAttrib"])].Name : "Multiple";

                DataTable dtResult = null;
                string strSurrogateKey = null;

                if (!GetScopeEnabled())
                {
                    //Brings the database info
                    if (oFactMD.ChildEntities != null)
                    {
                        // Without scopes the related rows come from the relation's child entities,
                        // and stay null when it has none.
                        dtResult = oFactMD.ChildEntities.GetDataTable(-1, null, false);
                    }
                    strSurrogateKey = oFactMD.RightEntity.SurrogateKey;
                }
                else
                {
                    // With scopes the field's path is read from the scope first; only when it
                    // yields items is the table read through the parent path.
                    ArrayList arrDTs = (ArrayList)((PrireNor.PAL.IXPathable)m_Scope).getXPath(
                    PrireNor.PAL.Util.BAUtil.BuildXPath(
                        sXpathPrefix + sPF.sNamePrefix + sPF.sName

                        )
                    );

                    if (arrDTs != null && arrDTs.Count > 0)
                    {
                        string s = PrireNor.PAL.Util.BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix + sPF.sName);
                        string sParentXPath = "";
                        string sFilter = IsNull(sPF.sFilterAttrib) ? String.Empty : sPF.sFilterAttrib.ToString();
                        if (s.LastIndexOf(".") != -1)
                        {
                            // The parent path is everything before the last dot, or empty when the
                            // path has no dot.
                            sParentXPath = s.Substring(0, s.LastIndexOf("."));
                        }

                        dtResult = GetDataTable(sParentXPath, oFactMD.Name, sFilter, -1);
                    }
                    strSurrogateKey = oFactMD.RightEntity.SurrogateKey;
                }

                if (dtResult != null)
                {
                    try
                    {
                        // Resolving the order-by attribute inside the try means a bad attribute id
                        // is reported as a search-list filter error.
                        string sDisplaySortedBy = (!IsNull(sPF.idOrderByAttrib)) ? oEntRelated.AttributesID[Convert.ToInt32(sPF.idOrderByAttrib)].Name : string.Empty;

                        string sFilterAttrib = (!IsNull(sPF.sFilterAttrib)) ? sPF.sFilterAttrib.ToString() : string.Empty;

                        for (int i = 0; i < dtResult.Rows.Count; i++)
                        {
                            // Each row adds "id,display;", e.g. rows (3, Red) and (8, Blue) give
                            // "3,Red;8,Blue;".
                            sValue = sValue + dtResult.Rows[i][strSurrogateKey].ToString(); // ID
                            sValue = sValue + ",";
                            string sDisplayAttribute = dtResult.Rows[i][sRelatedAttribFullName].ToString();

                            sValue = sValue + sDisplayAttribute; // display attribute

                            sValue = sValue + ";";
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure while reading the rows is wrapped with a localized message,
                        // keeping the original exception as the inner one.
                        throw new ApplicationException(Prirenor.UtilCommon.CResources.GetResourceString("CMagicForm_SimpleListFilterError",
                            "An error occured while trying to set the search list filter."), e);
                    }
                }
            }
            else
            {
                // A field without a render id shows the passed value as it stands.
                sValue = oValue.ToString();
            }

            StringBuilder sbRender = new StringBuilder();

            #region Koala
            //Se define y renderiza un context menu
            if (m_bIsFirstSearchList && sPF.isEditable)
            {
                // The context menu with its delete item and the stylesheet and scripts are emitted
                // only for the first editable search list; the flag keeps later lists from
                // repeating them.
                WPContextMenu oContextMenu = new WPContextMenu("CtMenuSearchList");
                oContextMenu.AddItem(new WPContextMenuItem(("   " + CResourceManager.RM.GetString("ContextMenuSimpleList_Delete")), "", "BADeleteSimpleListItem(oBAContextMenuSelectedItem)"));
                H.W("<LINK href=\"../../css/WorkPortal/WPContextMenu.css\" type=\"text/css\" rel=\"stylesheet\">");
                H.W("<script language=\"JavaScript\" src=\"../../js/WorkPortal/WPContextMenu.js\"></script>");
                H.W("<script language=\"JavaScript\" src=\"../../js/SearchList.js\"></script>");
                H.W(oContextMenu.GetHTML());
                m_bIsFirstSearchList = false;
            }
            #endregion

            #region Koala
            //Se crea la forma simple list de la plataforma para que el renderizado sea el mismo
            sbRender.Append("<table width = \"100%\" border=\"0\" oncontextmenu=\"return false\">\r");
            sbRender.Append("<tr valign='top'>\r");
            //Render simple list only for enabled
            if (DisplayValue(sPF) && sPF.isEditable && sPF.idRender != 0)
            {
                // Uses the localized "ButtonTitle" render extension as the caption, falling back
                // to the localized "BtnSearch" text.
                string sTitle = (sPF.RenderEx.ContainsKey("ButtonTitle")) ? ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDEREX, "ButtonTitle", (long)sPF.idRender, sPF.RenderEx["ButtonTitle"].ToString()) : string.Empty;

                if (sTitle == string.Empty)
                {
                    sTitle = CResourceManager.RM.GetString("BtnSearch");
                }

                // The dialog gets the related entity, the join form (0 when none), the display
                // attribute and the order attribute in its query string; oEntRelated is set
                // whenever this branch runs because it needs a render id.
                string sPage = "../../App/SimpleListSearch/SimpleListSearchDialog.aspx?idEnt=" + oEntRelated.Id.ToString() + "&idJoinSearchForm=" + ((!IsNull(sPF.idDisplayForm)) ? sPF.idDisplayForm.ToString() : "0") + "&sSearchAttrib=" + sRelatedAttribFullName + "&orden=" + sPF.idOrderByAttrib;


                //Se crea el botón para mostrar el listado
                sbRender.Append("<td width='1%'>\r");
                // The button id and both script function names derive from the filter column, so
                // each search list on the page gets its own handlers.
                sbRender.Append(H.WPButtonCode("button", "btn" + sFilterColumn, sTitle, sTitle, "sbttn", "onclick=\"return btn_" + sFilterColumn + "_onclick()\""));
                sbRender.Append("<SCRIPT >\r");
                // The dialog callback, when the choice is marked done, replaces the visible items
                // and stores the chosen value in the hidden field.
                sbRender.Append("function btn_" + sFilterColumn + "CallBack_onclick(oValue) {\r");
                sbRender.Append("\tif(oValue != null){\r");
                sbRender.Append("\t\tvar oOption = oValue[0];\r");
                sbRender.Append("\t\tif (oOption.Done == \"1\"){\r");
                sbRender.AppendFormat("\t\t\tvar oSimpleListDiv = GetObject(\"divData_{0}\");\r", sFilterColumn);
                sbRender.Append("\t\t\toSimpleListDiv.innerHTML = oOption.text+\"<div class='BASimpleListItem'>&nbsp;</div>\";\r");
                sbRender.AppendFormat("\t\tvar oHiddenValues = GetObject(\"{0}{1}\");\r", MagicFormDefs.pfxSearchList, sFilterColumn);
                sbRender.Append("\t\t\toHiddenValues.value = oOption.value;\r");
                sbRender.Append("\t\t}\r");
                sbRender.Append("\t}\r");
                sbRender.Append("}\r");
                // The click handler passes the current hidden value as OriginalValues, plus a new
                // option and the URL-encoded filter attribute, then opens a 600 by 400 modal
                // dialog with the callback.
                sbRender.Append("function btn_" + sFilterColumn + "_onclick() {\r");
                sbRender.Append("\tvar oOption = document.createElement(\"OPTION\");\r");
                sbRender.AppendFormat("\t\tvar oHiddenValues = GetObject(\"{0}{1}\");\r", MagicFormDefs.pfxSearchList, sFilterColumn);
                sbRender.AppendFormat("\tvar sPage = \"{0}\";\r", sPage);
                sbRender.Append("\tif (oHiddenValues.value != \"\")\r");
                sbRender.Append("\t\tsPage+=\"&OriginalValues=\"+oHiddenValues.value; \r");
                sbRender.Append("\tBAWindowParam = new Array();\r");
                sbRender.Append("\tBAWindowParam.push(oOption);\r");
                sbRender.Append("\tBAWindowParam.push(\"" + (IsNull(sPF.sFilterAttrib) ? String.Empty : HttpUtility.UrlEncode(sPF.sFilterAttrib.ToString())) + "\");\r");
                sbRender.Append("\tShowBAWindowModal(\"Prirenor\",600,400,sPage,btn_" + sFilterColumn + "CallBack_onclick);");
                sbRender.Append("}\r");
                sbRender.Append("</SCRIPT></td>\r");
            }

            sbRender.Append("<td>\r");
            // The div links to its hidden field through the hiddenControl attribute, built from
            // the same prefix and filter column.
            sbRender.AppendFormat("<div id=\"divData_{0}\" class=\"BASimpleListItem\" name =\"divData_{0}\" hiddenControl=\"{1}\" style=\"border:1px solid navy;width:250px\">", sFilterColumn, MagicFormDefs.pfxSearchList + sFilterColumn);
            StringBuilder sbValue = new StringBuilder();
            // Turns the "id,display;" string into item markup and fills sbValue by ref with the
            // value the hidden field posts back.
            sbRender.Append(CSimpleListMagicForm.GetItemsHTML(sValue, ref sbValue, sPF.isEditable));
            sbRender.Append("<div class=\"BASimpleListItem\">&nbsp;</div>");
            sbRender.Append("</div>");

            //Define hidden field control
            if (sPF.isEditable)
            {
                // Only editable lists get the hidden input, so read-only lists post no value for
                // this field.
                sbRender.AppendFormat("<input type=\"hidden\" id=\"{0}{1}\" name=\"{0}{1}\" value = \"{2}\">", MagicFormDefs.pfxSearchList, sFilterColumn, sbValue.ToString());
            }

            sbRender.Append("</td>\r");

            sbRender.Append("</tr>\r");
            sbRender.Append("</table>");

            #endregion

            // The finished table is placed together with the field label like any other control.
            RenderLabelAndControl(sPF, sbRender, String.Empty);
        }
        #endregion

        #endregion
    }
}
