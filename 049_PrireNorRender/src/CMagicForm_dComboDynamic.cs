/*
 * Renders a field whose related entity belongs to a parent chain, either as cascading drop-down
 * lists or as read-only text of the whole chain. GetALEEntitiesForDisplay returns the chain with
 * the field's own entity at index 0 and the topmost ancestor last. The editable branch walks that
 * chain from the top down and writes one label and one select per level into a nested table
 * through H. Each select's onChange clears every lower select and, above level 0, calls the client
 * function changeCD for the next level down. A select is filled with data only at the top level or
 * when the field already has a value; the others start empty.
 */
using System;
using System.Collections;
using System.Data;
using System.Resources;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.Render.Util;
using Prirenor.Interfaces.Entities;
using Prirenor.UtilCommon;
using Prirenor.Injection;

using Prirenor.DA.Defs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render
{
    #region CMagicForm

    public partial class CMagicForm
    {

        /// <summary>
        /// sFilterValueCombo is a fixed filter expression that only narrows the level-0 list; it is
        /// cleared together with sPF.sFilterAttrib when the latter is null.
        /// </summary>
        protected virtual void dComboDynamic(SPropertyForm sPF, string sFilterValueCombo)
        {
            // A missing Colspan entry, or a value of 0, yields " colspan=100", which spans the
            // row; Colspan 3 gives " colspan=3".
            int nColspan = sPF.RenderEx.ContainsKey("Colspan") ? System.Convert.ToInt32(sPF.RenderEx["Colspan"]) : 0;
            string strColSpan = nColspan == 0 ? " colspan=100" : " colspan=" + nColspan;

            if(IsNull(sPF.sFilterAttrib))
                sPF.sFilterAttrib = sFilterValueCombo = "";
            
            // oAttId holds the field's current value and is the key used to load the chain
            // entities; IsNull(oAttId) later decides whether the lower levels are filled.
            object oAttId = GetAttId(ref sPF);

            if (sPF.isEditable)
            {
                // Index 0 is the field's entity and each next index is its parent, so the last
                // element is the root of the chain.
                ArrayList lEntityParentList = GetALEEntitiesForDisplay(sPF, oAttId);

                // bIsHorizontal is true unless RenderEx holds Horizontal read as true; when true
                // each level gets its own table row, otherwise no row tags are written.
                bool bIsHorizontal = !sPF.RenderEx.Contains("Horizontal") || !UtilCommons.ReadBoolean(sPF.RenderEx["Horizontal"].ToString());
                //This line is very important for backwards compatibility
                if (sPF.RenderEx.Contains("ScriptFile"))
                {
                    UtilCommons.ReadBoolean(sPF.RenderEx["ScriptFile"].ToString());
                }
                bool bIsRequired = sPF.isRequired;

                //Obtengo el Usuario
                IScopeable p = getScope();
                // With no scope, the organisation id passed to changeCD and to the XPath query is
                // 0.
                long lUserOrg = (null != p) ? p.Id : 0;

                //'FOCUS
                if (ControlFocus == sPF.idRender && !m_bIsSetFocus)
                {
                    // The anchor is written only for the first focused control of the form;
                    // m_bIsSetFocus stops any later control from adding a second BAFocus anchor.
                    H.W("<a name=\"BAFocus\" href=\"#\"></a>");
                    m_bIsSetFocus = true;
                }

                bCDRendered = true;

                if (lEntityParentList.Count > 0)
                {
                    // The nested table is opened only for a non-empty chain, which matches the
                    // same test before it is closed after the loop.
                    H.W("<td" + strColSpan + "><table width=\"100%\" border=\"0\">");
                }

                // Walks from the root (i = Count - 1) down to the field's own entity (i = 0), so
                // parents appear on the page before their children.
                for (int i = lEntityParentList.Count - 1; i >= 0; --i)
                {
                    // oEntityParentRelation is the level above (null at the root) and oEntityPR
                    // the level below (null at level 0); with a chain City, Region, Country, at i
                    // = 1 (Region) they are Country and City.
                    CEntity oEntityParentRelation = (i == lEntityParentList.Count - 1) ? null : (CEntity)lEntityParentList[i + 1];
                    CEntity oEntityRelation = (CEntity)lEntityParentList[i];
                    CEntity oEntityPR = (i == 0) ? null : (CEntity)lEntityParentList[i - 1];

                    //RENDER DE LABEL -->
                    string sLabelAlign = "";
                    // Width comes first, then alignment; Default adds no align attribute.
                    sLabelAlign += this.GetLabelWidth(sPF);
                    switch (sPF.iLabelAlign)
                    {
                        case (byte)EGridColumnAlign.Left:
                            sLabelAlign += " align=\"left\"";
                            break;
                        case (byte)EGridColumnAlign.Center :
                            sLabelAlign += " align=\"center\"";
                            break;
                        case (byte)EGridColumnAlign.Right:
                            sLabelAlign += " align=\"right\"";
                            break;
                        case (byte)EGridColumnAlign.Justify :
                            sLabelAlign += " align=\"justify\"";
                            break;
                        case (byte)EGridColumnAlign.Default :
                            break;
                    }

                    H.W(bIsHorizontal ? "<tr>" : "");
                    H.W("<td " + sLabelAlign + " id=\"RR_" + sPF.sNamePrefix + sPF.sName + "\" name=\"RR_" + sPF.sNamePrefix + sPF.sName + "\">");
                    H.W(bIsRequired ? "<b>" : "");

                    // Levels above 0 are labelled with the localized display name of their entity,
                    // with DisplayName as fallback; level 0 uses the field's own label.
                    if (i > 0)
                    {
                        string sLngEntName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(
                            eMetadataType.ENTITY,
                            "entDisplayName",
                            oEntityRelation.Id,
                            oEntityRelation.DisplayName);
                        H.W(sLngEntName + ":");
                    }
                    else
                    {
                        H.W(GetFieldLabel(sPF));
                    }
                    H.W(bIsRequired ? "</b>" : "");
                    H.W("");
                    if (m_isQueryForm)
                    {
                        H.W("");
                    }
                    //RENDER DE LABEL <--

                    //RENDER DE VALUE -->
                    string sValueAlign = "";
                    sValueAlign += this.GetValueWidth(sPF);
                    switch (sPF.iValueAlign)
                    {
                        case (byte)EGridColumnAlign.Left:
                            sValueAlign += " align=\"left\"";
                            break;
                        case (byte)EGridColumnAlign.Center:
                            sValueAlign += " align=\"center\"";
                            break;
                        case (byte)EGridColumnAlign.Right:
                            sValueAlign += " align=\"right\"";
                            break;
                        case (byte)EGridColumnAlign.Justify:
                            sValueAlign += " align=\"justify\"";
                            break;
                        case (byte)EGridColumnAlign.Default:
                            break;
                    }
                    H.W("<td " + sValueAlign + " id=\"RR_" + sPF.sNamePrefix + sPF.sName + "\" name=\"RR_" + sPF.sNamePrefix + sPF.sName + "\">");
                    
                    // Level 0 shows the field's configured display attribute; ancestor levels show
                    // their entity's default display attribute.
                    string sDisplayAttrib = (i == 0) ? GetDisplayAttribute(sPF, sPF.idDisplayAttrib) : oEntityRelation.DisplayAttrib;

                    //Generate the javascript function activated on change
                    string sOnChange = "";

                    // Cuts every lower select back to its first option and selects it; at i = 2,
                    // the selects of levels 1 and 0 are both reset, so no stale child choice
                    // survives a new parent choice.
                    for (int j = i - 1; j >= 0; --j)
                    {
                        sOnChange += "document.frm." + GetALEFieldName(lEntityParentList, j, sPF) + ".options.length=1;document.frm." + GetALEFieldName(lEntityParentList, j, sPF) + ".options.selectedIndex=0;";
                    }
                    if (i > 0)
                    {
                        // This is the display attribute the child list needs: the field's own at
                        // level 1, because the child is then level 0, and the child entity's
                        // default otherwise.
                        string sOnChangeDA = i == 1 ? GetDisplayAttribute(sPF, sPF.idDisplayAttrib) : ((CEntity)lEntityParentList[i - 1]).DisplayAttrib;
                        // changeCD receives the child entity id, this select's name, the child
                        // select's name, the fixed filter only when the child is level 0, the
                        // child display attribute and the organisation id; both quote kinds in the
                        // filter become \' so the JS string literal stays intact.
                        sOnChange += "changeCD(" + oEntityPR.Id + ",'" + GetALEFieldName(lEntityParentList, i, sPF) + "','" + GetALEFieldName(lEntityParentList, i - 1, sPF) + "', '" + (i == 1 ? sFilterValueCombo.Replace("'", "\\'").Replace("\"", "\\'") : "") + "', '" + sOnChangeDA + "', " + lUserOrg + " );";
                    }

                    // Execute script after call the on click event
                    if (i == 0 && sPF.iSubmitOnChange == 1)
                        sOnChange += "BASubmitOnChance(" + sPF.idRender + "); ";

                    // The root is always filled because it depends on no other level; lower levels
                    // are filled only when a current value exists, since their rows depend on the
                    // key chosen above them.
                    if (i == lEntityParentList.Count - 1 || !IsNull(oAttId))
                    {
                        DataTable dtTmp;
                        int surrogateIndex, displayIndex;
                        if (i == lEntityParentList.Count - 1)
                        {
                            // The root list comes from GetComboDataTable, with the root's current
                            // surrogate key as the selected value.
                            dtTmp = GetComboDataTable(oEntityRelation, 0, oEntityRelation.Attributes[sDisplayAttrib].Id, "", oEntityRelation.SurrogateKeyValue, sPF);
                        }
                        else
                        {
                            if (i > 0)
                            {
                                // Middle levels load only the rows whose parent attribute equals
                                // the current key of the level above, then localize the display
                                // column.
                                dtTmp = oEntityRelation.GetLocalizedDataTable(
                                    oEntityRelation.GetDataTable(sDisplayAttrib, oEntityRelation.ParentEntityAttribute, oEntityParentRelation.SurrogateKeyValue, oEntityRelation.DisplayAttrib, ""),
                                    oEntityRelation.DisplayAttrib);
                            }
                            else
                            {
                                // Level 0 goes through an XPath query so the fixed filter applies
                                // as well; filter "Active = 1", parent attribute Region and parent
                                // key 7 give "(Active = 1) AND Region.id = 7".
                                string filter = oEntityRelation.ParentEntityAttribute + ".id" + " = " + oEntityParentRelation.SurrogateKeyValue;
                                string filterWithFS = (sFilterValueCombo.Length > 0) ? "(" + sFilterValueCombo + ") AND " + filter : filter;
                                dtTmp = oEntityRelation.GetLocalizedDataTable(
                                    m_PageContext.oBLEntity.GetComboDataTableUsingXPath(oEntityRelation.Id, filterWithFS, oEntityRelation.Attributes[sDisplayAttrib].Id, lUserOrg),
                                    sDisplayAttrib);
                            }
                        }

                        // IndexOf returns -1 for a missing column; only a missing display column
                        // is rejected below.
                        surrogateIndex = dtTmp.Columns.IndexOf(oEntityRelation.SurrogateKey);
                        displayIndex = dtTmp.Columns.IndexOf(sDisplayAttrib);

                        if (displayIndex == -1)
                        {
                            CEntity oEnt = (CEntity)lEntityParentList[i];

                            string LngEntityName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(
                                     eMetadataType.ENTITY,
                                     "entDisplayName",
                                     oEnt.Id,
                                     oEnt.DisplayName);

                            // The message names the entity by its localized display name.
                            throw new ApplicationException(string.Format(CResourceManager.RM.GetString("EntityNoDisplayAttrib"), LngEntityName));
                        }

                        // A copy is added because DataTableCollection.Add raises ArgumentException
                        // when a table already belongs to another DataSet.
                        DataSet dsTmp = new DataSet();
                        dsTmp.Tables.Add(dtTmp.Copy());

                        // The selected value is this level's current surrogate key, or none when
                        // the field has no value.
                        H.DSListBox(
                            true,
                            GetALEFieldName(lEntityParentList, i, sPF),
                            0,
                            IsNull(oAttId) ? "" : ((CEntity)lEntityParentList[i]).SurrogateKeyValue.ToString(),                           
                            dsTmp,
                            surrogateIndex,
                            displayIndex,
                            0,
                            true,
                            "",
                            "",
                            0,
                            " onChange=\"" + sOnChange + "\"",
                            dtTmp.TableName);

                        // Removing the copy by table name leaves the temporary DataSet empty once
                        // the list has been written.
                        dsTmp.Tables.Remove(dtTmp.TableName);
                    }
                    else
                    {
                        // An unfilled level is an empty select holding a single dashed placeholder
                        // option, waiting for the parent select's onChange to call changeCD.
                        H.W("<select name=\"" + GetALEFieldName(lEntityParentList, i, sPF) + "\" onChange=\"" + sOnChange + "\"" + GetJSPropChangeCtrl(sPF) + "><option value=\"\">--------------------</select>");
                    }
                    H.W("");

                    H.W(bIsHorizontal ? "</tr>" : "");
                }
                if (lEntityParentList.Count > 0)
                {
                    H.W(@"</table></td>");
                }
                //RENDER DE VALUE <--
            }
            else
            {
                #region Read Only

                // Read-only mode shows the chain as text and still passes the value to dHidden
                // under the field's name.
                RenderFieldLabel(sPF, "");
                H.W("<td" + GetRenderColspan(sPF, 0) + ">");

                CEntity oEntity;

                // Resolves the entity to display the same way GetALEEntitiesForDisplay does. A
                // display attribute that is a relation switches to the related entity, and the
                // entity is loaded with the current value when one exists.
                if (!IsNull(sPF.idDisplayAttrib))
                {
                    oEntity = CEntityManager.GetEntity(System.Convert.ToInt32(sPF.idEntRelated));
                    CAttribute oAtt = oEntity.AttributesID[System.Convert.ToInt32(sPF.idDisplayAttrib)];
                    if (oAtt.IdRelatedEntity > 0)
                    {
                        if (IsNull(oAttId))
                            oEntity = CEntityManager.GetEntity(oAtt.IdRelatedEntity);
                        else
                            oEntity = CEntityManager.GetEntity(oAtt.IdRelatedEntity, oAttId);
                    }
                    else
                    {
                        if (!IsNull(oAttId))
                            oEntity = CEntityManager.GetEntity(System.Convert.ToInt32(sPF.idEntRelated), oAttId);
                    }
                }
                else
                {
                    if (IsNull(oAttId))
                        oEntity = CEntityManager.GetEntity(System.Convert.ToInt32(sPF.idEntRelated));
                    else
                        oEntity = CEntityManager.GetEntity(System.Convert.ToInt32(sPF.idEntRelated), oAttId);
                }

                ArrayList lEntityParentList = new ArrayList();
                lEntityParentList.Add(oEntity);
                //Recorro lista de padres
                while (((CEntity)lEntityParentList[lEntityParentList.Count - 1]).IdParentEntity > 0)
                {
                    lEntityParentList.Add(((CEntity)lEntityParentList[lEntityParentList.Count - 1]).ParentEntity);
                }

                // Prints the root first and joins the levels with " - ", so a chain of three
                // levels reads like "A - B - C".
                for (int i = lEntityParentList.Count - 1; i >= 0; --i)
                {
                    CEntity oEntTmp = (CEntity)lEntityParentList[i];
                    string attValue = oEntTmp.Attributes[oEntTmp.DisplayAttrib].Value.ToString();

                    // If the attribute is parameter, then get its value from the resource data
                    if (oEntTmp.Type == EntityType.Parameter)
                    {
                        // Parameter entities take their display text from the resource catalog,
                        // keyed by attribute id and the row's surrogate key, with the stored value
                        // as fallback.
                        attValue = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringEntity(
                            oEntTmp.Attributes[oEntTmp.DisplayAttrib].Id,
                            oEntTmp.SurrogateKeyValue,
                            oEntTmp.Attributes[oEntTmp.DisplayAttrib].Value.ToString());
                    }

                    // The text is HTML-encoded because it is entity data written straight into the
                    // page.
                    H.W(System.Web.HttpUtility.HtmlEncode(attValue));

                    if (i > 0)
                        H.W(" - ");
                }

                dHidden(sPF.sNamePrefix + sPF.sName, oAttId, GetJSPropChangeCtrl(sPF));
                H.W("");
                #endregion
            }
        }
    }

    #endregion
}
