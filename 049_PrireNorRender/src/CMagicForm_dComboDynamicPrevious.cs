/*
 * Helpers for CMagicForm controls that show related entities: a checkbox list of association
 * candidates, XPath builders for display and order attributes, the names of cascading selects, the
 * parent chain of a field's entity, and dComboDynamicPrevious, which renders that chain as
 * dependent lists. GetALEFieldName and GetALEEntitiesForDisplay are also used by dComboDynamic, so
 * both renderers agree on chain order (field entity first, root last) and on select names.
 * dComboDynamicPrevious loads every level's data and hands each level, with its parent column and
 * a shared script buffer, to H.DVDepListBox. The resulting script is written inline or cached in a
 * generated .js file.
 */
using System;
using System.Collections;
using System.Data;
using System.Resources;
using System.Text;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL.Util;
using PrireNor.Render.Util;
using Prirenor.Interfaces.Entities;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render
{
    public partial class CMagicForm
    {
        /// <summary>
        /// Builds the checkbox list of an association control, with one row per entity in
        /// rightEntities, checked when an entity with the same id is in relatedEntities. It returns
        /// the HTML instead of writing it. The div is at least 100 px high: size 80 gives 100 and
        /// size 250 gives 250.
        /// </summary>
        protected virtual string createRightEntitiesDiv(ref SPropertyForm sPF, ArrayList rightEntities, ArrayList relatedEntities, int size, AssociationFact rightFact)
        {
            string sAssocId = null;
            string sDisplay = null;
            string sChecked = null;
            string sDisabled = "";
            BaseEntity oBaseEntity = null;
            StringBuilder sbDiv = new StringBuilder();
            // Each click writes '1' into the hidden input mf_Asscn_<idRender>, prefixed by
            // pfxHidden.
            string sOnClick = " onclick=\"document.getElementById('" + MagicFormDefs.pfxHidden + "mf_Asscn_" + sPF.idRender + "').value = '1';\"";

            sbDiv.Append("<div id=\"Opciones\" style=\"overflow: auto; height: " + (size < 100 ? "100" : size.ToString()) + "px;\">\n");
            sbDiv.Append("    <table id=\"Asscn_" + sPF.idRender + "_Values\">\n");

            // For read-only fields the checkboxes are still rendered but disabled, so the stored
            // selection stays visible.
            if (!sPF.isEditable)
            {
                sDisabled = " disabled=\"true\" ";
            }

            for (int idx = 0; idx < rightEntities.Count; idx++)
            {
                oBaseEntity = (BaseEntity)rightEntities[idx];
                sDisplay = "";

                // Display text is resolved only when the path yields a value; otherwise the row's
                // label starts empty.
                if (oBaseEntity.getXPath(rightFact.DisplayAttribXPath) != null)
                {
                    // The resource owner is the entity that holds the attribute. For a path like
                    // Customer.Name it is the entity reached by the part before the last dot; for
                    // a plain name (no dot) it is the row entity itself.
                    long idDisplayOwner = oBaseEntity.getId();
                    int lastDot = rightFact.DisplayAttribXPath.LastIndexOf(".");
                    if (lastDot > 0)
                    {
                        idDisplayOwner = ((BaseEntity)oBaseEntity.getXPath(rightFact.DisplayAttribXPath.Substring(0, lastDot))).getId();
                    }
                    // The attribute metadata is found from the full path, which is the association
                    // XPath followed by the display path.
                    CAttribute oDisplayAtt = GetEMAttXPath(BACEntityManagerUtil.convertXPathToMetadata(rightFact.XPath + "." + rightFact.DisplayAttribXPath));
                    string sValue = oBaseEntity.getXPath(rightFact.DisplayAttribXPath).ToString();
                    // The localized text is looked up by attribute id and owner id, with the raw
                    // value as fallback.
                    sDisplay = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringEntity(oDisplayAtt.Id, idDisplayOwner, sValue);
                }

                // An optional second attribute is resolved the same way and appended after " - ";
                // "North" and "A12" give "North - A12".
                if (rightFact.AdditionalDisplayAttribXPath != null && oBaseEntity.getXPath(rightFact.AdditionalDisplayAttribXPath) != null)
                {
                    int idAdditionalOwner = System.Convert.ToInt32(oBaseEntity.getId());
                    int lastDot = rightFact.AdditionalDisplayAttribXPath.LastIndexOf(".");
                    if (lastDot > 0)
                    {
                        idAdditionalOwner = System.Convert.ToInt32(((BaseEntity)oBaseEntity.getXPath(rightFact.AdditionalDisplayAttribXPath.Substring(0, lastDot))).getId());
                    }
                    CAttribute oAdditionalAtt = GetEMAttXPath(BACEntityManagerUtil.convertXPathToMetadata(rightFact.XPath + "." + rightFact.AdditionalDisplayAttribXPath));
                    string sAdditionalValue = oBaseEntity.getXPath(rightFact.AdditionalDisplayAttribXPath).ToString();
                    string sAdditionalDisplay = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringEntity(oAdditionalAtt.Id, idAdditionalOwner, sAdditionalValue);
                    sDisplay = sDisplay + " - " + sAdditionalDisplay;
                }

                sAssocId = oBaseEntity.getId().ToString();
                // Membership is decided by id, not by reference, through baseEntityInArray.
                sChecked = baseEntityInArray(oBaseEntity, relatedEntities) ? "checked" : "";

                sbDiv.Append("        <tr>\n");
                // Only the display text is encoded; the entity id goes into the assocId attribute,
                // which identifies the row.
                sbDiv.Append("            <td><input type=\"checkbox\" " + sChecked + " value=\"\" assocId=\"" + sAssocId + "\"" + sDisabled + sOnClick + ">" + System.Web.HttpUtility.HtmlEncode(sDisplay) + "</td>\n");
                sbDiv.Append("        </tr>\n");
            }

            sbDiv.Append("    </table>\n");
            sbDiv.Append("</div>\n");
            return sbDiv.ToString();
        }

        /// <summary>
        /// Linear search that compares getId values with Equals; a null list means nothing is
        /// related and gives false.
        /// </summary>
        protected bool baseEntityInArray(BaseEntity baseEntity, ArrayList relatedEntities)
        {
            if (relatedEntities != null)
            {
                for (int idx = 0; idx < relatedEntities.Count; idx++)
                {
                    if (((BaseEntity)relatedEntities[idx]).getId().Equals(baseEntity.getId()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the XPath of the attribute shown for an entity: the attribute with id orderAttrib
        /// when that id is positive, else the entity's display attribute. A relation attribute gets
        /// its related entity's display attribute appended, so Country becomes Country.Name.
        /// </summary>
        protected string getBaseEntityDisplayAttXPath(BaseEntity baseEntity, int orderAttrib)
        {
            CEntity oEntity = CEntityManager.GetEntity(baseEntity.getIdEnt());
            CAttribute oAtt = null;

            if (orderAttrib > 0)
            {
                oAtt = oEntity.AttributesID[orderAttrib];
            }

            string sXPath;
            if (oAtt == null)
            {
                // Without an explicit attribute the entity must define a display attribute;
                // otherwise rendering stops with an exception naming the localized entity.
                if (IsEmpty(oEntity.DisplayAttrib))
                {
                    string sLngEntName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(
                        eMetadataType.ENTITY,
                        "entDisplayName",
                        oEntity.Id,
                        oEntity.DisplayName);
                    throw new Exception(string.Format("Entity '{0}' must have display attrib in order to use association control", sLngEntName));
                }
                oAtt = oEntity.Attributes[oEntity.DisplayAttrib];
            }

            sXPath = oAtt.Name;
            if (oAtt.IdRelatedEntity > 0)
            {
                // A relation is shown only through the related entity's display attribute, so a
                // related entity without one raises an error.
                if (oAtt.RelatedEntity.DisplayAttrib == null || oAtt.RelatedEntity.DisplayAttrib.Length == 0)
                {
                    throw new ApplicationException(string.Format("An error occurred while finding the display attribute of an association control. The Entity {0} uses the related entity {1} that does not contain display attribute", oEntity.Name, oAtt.RelatedEntity.Name));
                }
                CAttribute oRelatedDisplayAtt = oAtt.RelatedEntity.Attributes[oAtt.RelatedEntity.DisplayAttrib];
                // If that name does not resolve to an attribute, the path stays at the relation
                // attribute alone.
                if (oRelatedDisplayAtt != null)
                {
                    sXPath += ".";
                    sXPath += oRelatedDisplayAtt.Name;
                }
            }
            return sXPath;
        }

        /// <summary>
        /// Sorts by the attribute idOrderAttrib of the first entity's type, with OrderType set to
        /// true. The list must not be empty, because entities[0] would throw
        /// ArgumentOutOfRangeException, and every entity is treated as being of the first one's
        /// type.
        /// </summary>
        private ArrayList sortBaseEntityList(ArrayList entities, int idOrderAttrib)
        {
            BaseEntityComparerUnit oComparer = new BaseEntityComparerUnit();
            int idEnt = ((BaseEntity)entities[0]).getIdEnt();
            oComparer.XPath = getOrderAttributeXPath(idEnt, idOrderAttrib);
            oComparer.OrderType = true;
            ArrayList comparers = new ArrayList();
            comparers.Add(oComparer);
            entities = BaseEntityUtil.sortList(entities, comparers);
            return entities;
        }

        /// <summary>
        /// A relation attribute sorts by the related row's id, so Country becomes Country.id; a
        /// plain attribute sorts by its own name.
        /// </summary>
        private string getOrderAttributeXPath(int idEnt, int idAttrib)
        {
            CAttribute oAtt = CEntityManager.GetEntity(idEnt).AttributesID[idAttrib];
            string sXPath = oAtt.Name;
            if (oAtt.IdRelatedEntity > 0)
            {
                sXPath += ".id";
            }
            return sXPath;
        }

        /// <summary>
        /// Names the select of chain level iPos. Level 0, and any negative position, uses the
        /// field's own name; higher levels use pfxHidden + entity name + "_" + field name, so
        /// entity Region and field City give the prefix followed by Region_City.
        /// </summary>
        protected virtual string GetALEFieldName(ArrayList ALEntity, int iPos, SPropertyForm sPF)
        {
            if (iPos <= 0)
            {
                return sPF.sNamePrefix + sPF.sName;
            }
            return MagicFormDefs.pfxHidden + ((CEntity)ALEntity[iPos]).Name + "_" + sPF.sNamePrefix + sPF.sName;
        }

        /// <summary>
        /// Returns the parent chain for the field: index 0 is the entity to show, and each later
        /// index is the ParentEntity of the one before. The chain ends at the first entity whose
        /// IdParentEntity is 0 or less. When oValue is set, the entities are loaded for that key;
        /// otherwise only the entity definition is loaded.
        /// </summary>
        protected virtual ArrayList GetALEEntitiesForDisplay(SPropertyForm sPF, object oValue)
        {
            CEntity oEntity;

            if (!IsNull(sPF.idDisplayAttrib))
            {
                oEntity = CEntityManager.GetEntity(System.Convert.ToInt32(sPF.idEntRelated));
                CAttribute oAtt = oEntity.AttributesID[System.Convert.ToInt32(sPF.idDisplayAttrib)];
                // A display attribute that is a relation moves the start of the chain to the
                // related entity.
                if (oAtt.IdRelatedEntity > 0)
                {
                    if (IsNull(oValue))
                        oEntity = CEntityManager.GetEntity(oAtt.IdRelatedEntity);
                    else
                        oEntity = CEntityManager.GetEntity(oAtt.IdRelatedEntity, oValue);
                }
                else
                {
                    // A plain display attribute keeps the field's own entity and loads it with the
                    // value only when one exists.
                    if (!IsNull(oValue))
                        oEntity = CEntityManager.GetEntity(System.Convert.ToInt32(sPF.idEntRelated), oValue);
                }
            }
            else
            {
                if (IsNull(oValue))
                    oEntity = CEntityManager.GetEntity(System.Convert.ToInt32(sPF.idEntRelated));
                else
                    oEntity = CEntityManager.GetEntity(System.Convert.ToInt32(sPF.idEntRelated), oValue);
            }

            ArrayList lEntityParentList = new ArrayList();
            lEntityParentList.Add(oEntity);
            while (((CEntity)lEntityParentList[lEntityParentList.Count - 1]).IdParentEntity > 0)
            {
                lEntityParentList.Add(((CEntity)lEntityParentList[lEntityParentList.Count - 1]).ParentEntity);
            }
            return lEntityParentList;
        }

        /// <summary>
        /// Renders the same chain as dComboDynamic, but every level loads its data. Each level
        /// passes its parent column and the key of the level above to H.DVDepListBox, which writes
        /// into the shared script buffer.
        /// </summary>
        protected virtual void dComboDynamicPrevious(SPropertyForm sPF, string sFilterValueCombo)
        {
            if (IsNull(sPF.sFilterAttrib))
            {
                sPF.sFilterAttrib = sFilterValueCombo = "";
            }

            object objAttId = GetAttId(ref sPF);

            if (sPF.isEditable)
            {
                ArrayList entityParentList = GetALEEntitiesForDisplay(sPF, objAttId);

                // These RenderEx flags are parsed through Convert.ToInt32, so text values must be
                // numeric, such as "0" or "1". Horizontal = 1 turns the per-level rows off.
                bool bIsHorizontal = sPF.RenderEx.Contains("Horizontal") ? !System.Convert.ToBoolean(System.Convert.ToInt32(sPF.RenderEx["Horizontal"])) : true;
                bool bUseScriptFile = sPF.RenderEx.Contains("ScriptFile") ? System.Convert.ToBoolean(System.Convert.ToInt32(sPF.RenderEx["ScriptFile"])) : false;
                bool isRequired = sPF.isRequired;
                // With ScriptFile set, the generated JS is cached per field at
                // ../../js/CD<prefix><name>.js.
                string sScriptFileName = bUseScriptFile ? m_PageContext.MapPath(@"../../js/CD" + sPF.sNamePrefix + sPF.sName + ".js") : "";

                //Seccion para mandar a crear archivos JS
                System.Text.StringBuilder sbJsFile = null;
                // The script buffer is created only when a script will be produced: in inline
                // mode, or in cache mode while no file exists yet. Otherwise it stays null and
                // DVDepListBox receives a null reference.
                if (!bUseScriptFile || !System.IO.File.Exists(sScriptFileName))
                {
                    sbJsFile = new System.Text.StringBuilder();
                }

                //Render the label
                H.W(!bIsHorizontal ? "<tr><td colspan=100>" : "");

                #region Set Focus on control

                //Check if control need to be focused
                if (ControlFocus == sPF.idRender && !m_bIsSetFocus)
                {
                    // This is the same one-time focus anchor as in dComboDynamic.
                    H.W("<a name=\"BAFocus\" href=\"#\"></a>");
                    m_bIsSetFocus = true;
                }

                #endregion

                // Goes from the root down to level 0, as dComboDynamic does.
                for (int i = entityParentList.Count - 1; i >= 0; --i)
                {
                    H.W(bIsHorizontal ? "<tr><td>" : "");
                    H.W(isRequired ? "<b>" : "");

                    if (i > 0)
                    {
                        CEntity oEntityRelation = (CEntity)entityParentList[i];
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

                    H.W(isRequired ? "</b>" : "");
                    H.W(bIsHorizontal ? "</td><td>" : "&nbsp;");

                    //Generate the javascript function activated on change
                    string sOnChange = "";

                    // Lower selects keep only their first option; changeOption then receives this
                    // select's name, the child's name and '0'.
                    for (int j = i - 1; j >= 0; --j)
                    {
                        sOnChange += "document.frm." + GetALEFieldName(entityParentList, j, sPF) + ".options.length=1;";
                    }

                    if(i > 0)
                       sOnChange += "changeOption('" + GetALEFieldName(entityParentList, i, sPF) + "','" + GetALEFieldName(entityParentList, i - 1, sPF) + "','0');";

                    // Execute script after call the on click event
                    if (i == 0 && sPF.iSubmitOnChange == 1)
                        sOnChange += "BASubmitOnChance(" + sPF.idRender + ");\" ";

                    // Only level 0 applies the order attribute and the fixed filter; the other
                    // levels load their rows without either.
                    DataTable dt = (i == 0) ? GetComboDataTable((CEntity)entityParentList[i], 0, sPF.idOrderByAttrib, sFilterValueCombo, objAttId, sPF) : GetComboDataTable((CEntity)entityParentList[i], 0, null, "", objAttId, sPF);

                    int surrogateIndex = dt.Columns.IndexOf(((CEntity)entityParentList[i]).SurrogateKey);
                    int displayIndex = dt.Columns.IndexOf(((CEntity)entityParentList[i]).DisplayAttrib);
                    // relatedIndex is the column holding the parent key; the root has no parent
                    // and passes 0.
                    int relatedIndex = (i == entityParentList.Count - 1) ? 0 : dt.Columns.IndexOf(((CEntity)entityParentList[i]).ParentEntityAttribute);

                    // A level whose table lacks its display column stops rendering with a
                    // localized error naming the entity.
                    if (displayIndex == -1)
                    {
                        CEntity oEntity = (CEntity)entityParentList[i];

                        string sLngEntName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(
                            eMetadataType.ENTITY,
                            "entDisplayName",
                            oEntity.Id,
                            oEntity.DisplayName);

                        throw new System.ApplicationException(string.Format(CResourceManager.RM.GetString("EntityNoDisplayAttrib"), sLngEntName));
                    }

                    // The parent value passed is the current key of the level above, or null at
                    // the root and whenever the field is empty. The root is flagged by the i ==
                    // Count - 1 argument, and only level 0 carries the property-change script.
                    H.DVDepListBox(
                        true,
                        GetALEFieldName(entityParentList, i, sPF),
                        1,
                        IsNull(objAttId) ? "" : ((CEntity)entityParentList[i]).SurrogateKeyValue.ToString(),
                        dt.DefaultView,
                        surrogateIndex,
                        displayIndex,
                        relatedIndex,
                        (i == entityParentList.Count - 1 || IsNull(objAttId)) ? (object)null : ((CEntity)entityParentList[i + 1]).SurrogateKeyValue,
                        i == entityParentList.Count - 1,
                        2,
                        true,
                        "",
                        "",
                        0,
                        " onChange=\"" + sOnChange + "\"" + (i == 0 ? GetJSPropChangeCtrl(sPF) : string.Empty),
                        ref sbJsFile);

                    H.W(bIsHorizontal ? "</td></tr>" : "&nbsp;");
                }

                H.W(!bIsHorizontal ? "</td></tr>" : "");

                // Inline mode writes the collected JS directly after the lists.
                if (!bUseScriptFile)
                {
                    H.W("\r<script language=\"JavaScript\">\r");
                    H.W(sbJsFile.ToString());
                    H.W("</script>\r");
                }
                else
                {
                    // In cache mode the root select is disabled first. The enabling statement is
                    // appended at the end of the generated file, so the root becomes usable only
                    // after the file's script has run.
                    H.W("\r<script language=\"JavaScript\">\r");
                    H.W("document.frm." + GetALEFieldName(entityParentList, entityParentList.Count - 1, sPF) + ".disabled = true;\r");
                    H.W("</script>\r");
                    if (sbJsFile != null)
                    {
                        sbJsFile.Append("document.frm." + GetALEFieldName(entityParentList, entityParentList.Count - 1, sPF) + ".disabled = false;");
                        if (!System.IO.File.Exists(sScriptFileName))
                        {
                            // File.AppendText creates the file, and the Exists check leaves an
                            // existing file untouched.
                            System.IO.StreamWriter sW = System.IO.File.AppendText(sScriptFileName);
                            sW.WriteLine(sbJsFile.ToString());
                            sW.Close();
                        }
                    }

                    // The script tag is written in cache mode whether the file was just created or
                    // already existed.
                    H.W("<script language=\"JavaScript\" src=\"../../js/CD" + sPF.sNamePrefix + sPF.sName + ".js\"></script>");
                }

            }
            else
            {
                #region Read Only
                // Read-only mode writes its own row, label and cell, then the chain as text, then
                // the value in a hidden field.
                H.W("<tr>");
                RenderFieldLabel(sPF, "");
                H.W("<td>");

                CEntity oEntity;

                // Entity resolution here is the same as in GetALEEntitiesForDisplay.
                if (!IsNull(sPF.idDisplayAttrib))
                {
                    oEntity = CEntityManager.GetEntity(System.Convert.ToInt32(sPF.idEntRelated));
                    CAttribute oAtt = oEntity.AttributesID[System.Convert.ToInt32(sPF.idDisplayAttrib)];
                    if (oAtt.IdRelatedEntity > 0)
                    {
                        if (IsNull(objAttId))
                            oEntity = CEntityManager.GetEntity(oAtt.IdRelatedEntity);
                        else
                            oEntity = CEntityManager.GetEntity(oAtt.IdRelatedEntity, objAttId);
                    }
                    else
                    {
                        if (!IsNull(objAttId))
                            oEntity = CEntityManager.GetEntity(System.Convert.ToInt32(sPF.idEntRelated), objAttId);
                    }
                }
                else
                {
                    if (IsNull(objAttId))
                        oEntity = CEntityManager.GetEntity(System.Convert.ToInt32(sPF.idEntRelated));
                    else
                        oEntity = CEntityManager.GetEntity(System.Convert.ToInt32(sPF.idEntRelated), objAttId);
                }

                ArrayList lEntityParentList = new ArrayList();
                lEntityParentList.Add(oEntity);
                //Recorro lista de padres
                while (((CEntity)lEntityParentList[lEntityParentList.Count - 1]).IdParentEntity > 0)
                {
                    lEntityParentList.Add(((CEntity)lEntityParentList[lEntityParentList.Count - 1]).ParentEntity);
                }

                // Prints the root first, joined by " - "; unlike dComboDynamic, no resource lookup
                // is made for parameter entities.
                for (int i = lEntityParentList.Count - 1; i >= 0; --i)
                {
                    CEntity oEntTmp = (CEntity)lEntityParentList[i];
                    H.W(System.Web.HttpUtility.HtmlEncode(System.Convert.ToString(oEntTmp.Attributes[oEntTmp.DisplayAttrib].Value)));

                    if (i > 0)
                        H.W(" - ");
                }                

                // The value still goes to dHidden under the field's name.
                dHidden(sPF.sNamePrefix + sPF.sName, objAttId, GetJSPropChangeCtrl(sPF));

                H.W("</td>");
                H.W("</TR>");
                #endregion
            }
        }
    }
}
