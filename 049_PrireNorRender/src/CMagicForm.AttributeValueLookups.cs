/*
 * Resolves the types, lengths, display attributes, values and defaults that the form's renders
 * need, and writes the free-routing selector. GetAttValue and GetAttId read a value from the
 * scope, or from the entity manager when no scope is active. A null value falls back to
 * GetDefaultValue, which evaluates a configured expression or the attribute's metadata default.
 * Text values are localized through the resource catalog. GetDataTable turns a fact collection
 * into a DataTable and caches each row entity under RENDER_GRID_TMP. GetAttValue and GetAttId
 * later read that cache for grid cells, so the table must be built before the cells are rendered.
 */
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using Prirenor.BusinessEntities.Forms;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.UtilCommon;
using Prirenor.DA.Defs;
using PrireNor.Cache;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.Util;
using PrireNor.WFES;
using System;
using System.Collections;
using System.Data;

namespace PrireNor.Render
{
    /// <summary>
    /// This is the base class for both item and query magic form
    /// </summary>
    public partial class CMagicForm : IMagicForm, IDisposable
    {
        /// <summary>
        /// Displays the main transitions
        /// </summary>
        private void displayFreeRouting()
        {
            // An m_idTask of 0 means there is no current task, so nothing is written.
            if (m_idTask != 0)
            {
                var oTask = m_oItem.GetTaskInfo(m_idTask);

                // Only free-routing tasks let the user pick the route; other task types write no
                // markup here.
                if (oTask.TaskType == ETaskType.ttFreeRouting)
                {
                    H.W("<tr><td colspan=\"2\">");

                    // When the task has outgoing transitions, a multi-select list named
                    // h_UserBasedRouting is written. Transitions flagged IsDefaultOption are
                    // preselected.
                    if (oTask.Transitions.Count > 0)
                    {
                        H.W("<table border=\"0\" cellspacing=\"2\" cellpadding=\"2\">");

                        H.W("<tr valign=\"top\"><td colspan=\"100\">" + CResources.GetResourceString("CMagicForm_AppropriateRouting", "Select the Appropriate Routing.") + "</td></tr>");
                        H.W("<td><select multiple name=\"h_UserBasedRouting\" size=\"10\" ID=\"h_UserBasedRouting\">");

                        foreach (CTransition oTransition in oTask.Transitions)
                        {
                            string sDisplayname;

                            // A transition with a blank display name is labeled with its
                            // destination task's localized display name. Otherwise the
                            // transition's own localized name is used.
                            if (oTransition.DisplayName.Trim().Length == 0)
                            {
                                CTask oDestinyTask = m_oItem.GetTaskInfo(oTransition.TaskIdTo);
                                sDisplayname = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TASK, "tskDisplayName", oDestinyTask.Id, oDestinyTask.DisplayName);
                            }
                            else
                            {//this is a transition, h_UserBasedRouting contains de idTransition
                                sDisplayname = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.TRANSITION, "trDisplayName", oTransition.Id, oTransition.DisplayName);
                            }

                            // The option value is always the transition Id, even when the label
                            // comes from the destination task.
                            H.W("<option value=\"" + oTransition.Id + "\" " + (oTransition.IsDefaultOption ? " SELECTED" : "") + ">"
                                + sDisplayname + "</option>");
                        }

                        H.W("</select></td></tr>");

                        H.W("</table><br><br>");
                    }
                    else
                    {
                        H.W("<table border=\"0\" cellspacing=\"1\" cellpadding=\"1\">");
                        H.W("<tr valign=\"top\"><th colspan=\"100\">" + CResources.GetResourceString("CMagicForm_AppropriateRouting", "Select the Appropriate Routing.")
                            + "</th></tr>");
                        H.W("<tr valign=\"top\"><td align=\"right\">Go to </td><td>");
                        H.W("");
                    }
                    H.W("");
                }
            }
        }

        #region Get Rules methods

        /*----------------------------------------*/
        private object GetLocalizedEntityValueFromXPath(object oValue, string sAttPath)
        {
            // Uses the form's m_Scope as the bean, and passes the same path both for the metadata
            // lookup and for reading the owning object's id.
            return GetLocalizedEntityValueFromXPath(m_Scope, sAttPath, oValue, sAttPath);
        }

        /*----------------------------------------*/
        private object GetLocalizedEntityValueFromXPath(object bean, string sFullPath, object oValue, string sAttPath)
        {

            // Null, DBNull and empty strings are returned untouched; only non-empty values are
            // candidates for translation.
            if (oValue != null && oValue != DBNull.Value && oValue.ToString().Length > 0)
            {
                try
                {
                    // The metadata form of the path resolves both the owning entity and the
                    // attribute. Only text attributes are translated.
                    string sInternalAtt = BACEntityManagerUtil.convertXPathToMetadata(sFullPath);
                    CEntity oParentEnt = GetEMEntityXPath(sInternalAtt);
                    CAttribute oAtt = GetEMAttXPath(sInternalAtt);
                    if (oAtt.AttributeType.IsText)
                    {
                        // Replaces the last path segment with id to read the owning object's key,
                        // e.g. a.b.name becomes a.b.id. A path without a dot makes Substring
                        // throw, which the catch below absorbs, leaving the value unchanged.
                        string newPath = sAttPath.Substring(0, sAttPath.LastIndexOf(".")) + ".id";
                        object idValue = null;
                        //Get the id of the current object
                        if (bean is BaseEntity)
                            idValue = ((BaseEntity)bean).getXPath(newPath);
                        else if (bean is IScopeable)
                            idValue = ((IScopeable)bean).getXPath(newPath);
                        else
                            idValue = ((IScopeable)bean).getXPath(newPath);

                        // Only an int id leads to translation; an id of any other type leaves the
                        // value as it was.
                        if ((idValue != null) && (idValue is int))
                        {
                            //use parent entity to creat metadata type, this do not afect for
                            //final user becuae only display values
                            if (oParentEnt.Type == Prirenor.Interfaces.Entities.EntityType.Parameter)
                            {
                                // Parameter entities translate through the per-record entity
                                // string. Other entities translate only when UtilServer maps the
                                // entity name to a metadata type, and that name is then parsed as
                                // an eMetadataType member.
                                oValue = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringEntity(oAtt.Id,
                                    Convert.ToInt32(idValue), oValue.ToString());
                            }
                            else if (UtilServer.GetEMetadataType(oParentEnt.Name) != String.Empty)
                            {
                                oValue = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(
                                    (eMetadataType)Enum.Parse(typeof(eMetadataType), oParentEnt.Name),
                                    oAtt.DisplayName, Convert.ToInt32(idValue), oValue.ToString());
                            }

                        }

                    }
                }
                catch (Exception) { }
            }

            // Lookup failures are swallowed above, so the caller always gets either the translated
            // text or the original value.
            return oValue;
        }

        /*----------------------------------------*/
        private object GetLocalizedEntityValueFromEM(object oValue, string sAttPath)
        {

            // Uses the same guard as the XPath variant, with two differences: only parameter
            // entities are translated, and the owning id is read from the entity manager rather
            // than from a bean.
            if (oValue != null && oValue != DBNull.Value && oValue.ToString().Length > 0)
            {
                try
                {
                    string sInternalAtt = BACEntityManagerUtil.convertXPathToMetadata(sAttPath);
                    CEntity oParentEnt = GetEMEntityXPath(sInternalAtt);
                    if (oParentEnt.Type == Prirenor.Interfaces.Entities.EntityType.Parameter)
                    {
                        CAttribute oAtt = GetEMAttXPath(sInternalAtt);
                        if (oAtt.AttributeType.IsText)
                        {
                            // Drops the last segment so the path points at the owning object.
                            // Translation happens only when GetEMValueXPath returns an int there.
                            string newPath = sAttPath.Substring(0, sAttPath.LastIndexOf("."));
                            //Get the id of the current object
                            object idValue = GetEMValueXPath(newPath);

                            if ((idValue != null) && (idValue is int))
                            {
                                oValue = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringEntity(oAtt.Id,
                                    Convert.ToInt32(idValue), oValue.ToString());
                            }
                        }
                    }
                }
                catch (Exception) { }
            }

            return oValue;
        }

        /*----------------------------------------*/
        protected EDataType GetAttType(string sAttPath)
        {
            // Normalizes the render name into an XPath and then into metadata form before any
            // lookup.
            sAttPath = BACEntityManagerUtil.convertXPathToMetadata(BAUtil.BuildXPath(sAttPath));

            // When a scope is active, attributes that the main entity does not define are resolved
            // through the scope item definitions instead.
            if (GetScopeEnabled())
            {
                // Gets the first attribute in the path
                var temp = sAttPath;
                // temp holds the first segment, e.g. x for x.y.z, so a path whose head is a
                // main-entity attribute skips the scope branch.
                if (sAttPath.IndexOf(".") > -1)
                {
                    temp = temp.Substring(0, sAttPath.IndexOf("."));
                }

                // X.Y
                if (sAttPath.IndexOf(".") == -1
                    || (sAttPath.IndexOf(".") > -1 && !oEntity.Attributes.ContainsKey(temp)))
                {
                    // The attribute doesn't exist in the main context
                    if (!oEntity.Attributes.ContainsKey(sAttPath))
                    {
                        // Anything after the first dot names an attribute inside the scope item's
                        // entity, e.g. amount for item.amount.
                        string entPath = null;

                        if (sAttPath.IndexOf(".") > -1)
                        {
                            entPath = sAttPath.Substring(sAttPath.IndexOf(".") + 1);
                        }

                        IScopeItemDefinition oScopeItemDefinition = getScope().getItemDefinition(sAttPath);

                        // A single-segment path is the scope item itself, so its declared data
                        // type is returned.
                        if (entPath == null)
                        {
                            return oScopeItemDefinition.getDataType();
                        }

                        // Otherwise the remainder of the path is resolved as an attribute of the
                        // entity that the scope item refers to.
                        CEntity ent = CEntityManager.GetEntity(oScopeItemDefinition.getEntityName());
                        CAttribute att = BACEntityManagerUtil.GetEMAttXPath(ent, entPath);
                        return att.Type;
                    }
                }
            }

            // entitypath is everything before the last dot, or empty for a top-level attribute;
            // e.g. a.b.c gives a.b.
            string entitypath = sAttPath;
            if (entitypath.IndexOf(".") > -1)
                entitypath = sAttPath.Substring(0, sAttPath.LastIndexOf("."));
            else
                entitypath = "";

            // The entity's disabled column is reported as Boolean whatever its stored attribute
            // type.
            if (GetEMEntityXPath(entitypath).DisabledColumnName == sAttPath)
                return Prirenor.DA.Defs.EDataType.Boolean;

            CAttribute oAtt = GetEMAttXPath(sAttPath);

            return oAtt.Type;
        }

        /// <summary>
        /// Gets the attribute max lenght
        /// </summary>
        /// <param name="sAttPath">Attribute to bet the max lenght</param>
        /// <returns></returns>
        protected int GetAttMaxLength(string sAttPath)
        {
            sAttPath = BACEntityManagerUtil.convertXPathToMetadata(BAUtil.BuildXPath(sAttPath));

            if (GetScopeEnabled())
            {
                // A single-segment name missing from the main entity lives in the scope, which
                // imposes no length limit, so int.MaxValue is returned.
                if (sAttPath.IndexOf(".") == -1 && !oEntity.Attributes.ContainsKey(sAttPath))
                {
                    // The attribute doesn't exist in the main context
                    return int.MaxValue;
                }
            }

            CAttribute oAtt = GetEMAttXPath(sAttPath);

            // The disabled column is limited to one character.
            if (CEntityManager.GetEntity(oAtt.IdEnt).DisabledColumnName == oAtt.Name)
                return 1;

            return oAtt.MaxLength;
        }

        /// <summary>
        /// Returns only the attribute name, without appending the related entity's display
        /// attribute.
        /// </summary>
        protected string GetDisplayAttribute(SPropertyForm sPF, object idDisplayAttrib)
        {
            return GetDisplayAttribute(sPF, idDisplayAttrib, false);
        }

        protected string GetDisplayAttribute(SPropertyForm sPF, object idDisplayAttrib, bool fullDisplayAttrib)
        {
            // The out id is discarded by this overload.
            var displayAttributeId = -1;
            return GetDisplayAttribute(sPF, idDisplayAttrib, fullDisplayAttrib, out displayAttributeId);
        }

        protected string GetDisplayAttribute(SPropertyForm sPF, object idDisplayAttrib, bool fullDisplayAttrib, out int displayAttributeId)
        {
            string xpath = BACEntityManagerUtil.convertXPathToMetadata(BAUtil.BuildXPath(GetSPFXPath(sPF)));
            CEntity oEnt = null;

            // If the render's XPath does not resolve to an entity, the entity is taken from
            // idEntRelated instead.
            try
            {
                oEnt = GetEMEntityXPath(xpath);
            }
            catch
            {
                oEnt = CEntityManager.GetEntity(Convert.ToInt32(sPF.idEntRelated));
            }

            // An explicit display attribute id wins. With fullDisplayAttrib set and a relation on
            // that attribute, the related entity's display attribute name is appended, e.g.
            // customer becomes customer.name.
            if (!IsNull(idDisplayAttrib))
            {
                var attrib = oEnt.AttributesID[idDisplayAttrib];
                string displayName = attrib.Name;

                if (fullDisplayAttrib && attrib.IdRelatedEntity > 0)
                {
                    CAttribute attrRel = attrib.RelatedEntity.Attributes[attrib.RelatedEntity.DisplayAttrib];

                    if (attrRel != null)
                    {
                        displayName += ".";
                        displayName += attrRel.Name;
                    }
                }

                // Set the desired display attribute
                displayAttributeId = attrib.Id;

                return displayName;
            }

            // Without an explicit id the entity's own DisplayAttrib is used. An entity with none
            // throws, naming the entity by its localized display name and the render id.
            if (IsEmpty(oEnt.DisplayAttrib))
            {
                string entityName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(
                        PrireNor.Defs.eMetadataType.ENTITY, "entDisplayName", oEnt.Id, oEnt.DisplayName);
                throw new Exception(String.Format(
                    "Unable to find display attrib for entity '{0}' in render {1}",
                    entityName, sPF.idRender));
            }

            displayAttributeId = oEnt.Attributes[oEnt.DisplayAttrib].Id;
            return oEnt.DisplayAttrib;
        }

        /*--------------------------------*/
        protected virtual object GetAttValue(ref SPropertyForm sPF)
        {
            // Discards whether the value came from a render default.
            bool bValueFromRenderDefault = false;
            return GetAttValue(ref sPF, ref bValueFromRenderDefault);
        }

        /// <summary>
        /// Gets the attribute value
        /// </summary>
        /// <param name="sPF">SPropertyForm</param>
        /// <param name="bValueFromRenderDefault">Value from render default</param>
        /// <returns></returns>
        protected virtual object GetAttValue(ref SPropertyForm sPF, ref bool bValueFromRenderDefault)
        {
            // Reset first, so every return path reports false unless the default-value fallback
            // supplies the value.
            bValueFromRenderDefault = false;

            // Internal renders skip the length lookup. Others get iMaxLength stored into the
            // caller's sPF, since it is passed by ref.
            if (!sPF.sNamePrefix.StartsWith(MagicFormDefs.pfxInternal))
            {
                sPF.iMaxLength = GetAttMaxLength(sPF.sNamePrefix + sPF.sName);
            }

            // Fixed values bypass every lookup and go through GetFixedValue.
            if (sPF.isFixedValue)
            {
                return GetFixedValue(sPF, sPF.oValue);
            }

            // Get the complete path
            string complexResultValue = sPF.sNamePrefix;
            // For a relation, sPF is rewritten in place so that the path points at the related
            // entity's display attribute. sNamePrefix gains sName plus __, and sName becomes the
            // display attribute name. E.g. prefix a__ with name customer and display attribute
            // name gives prefix a__customer__ and name name.
            if (!IsEmpty(sPF.idEntRelated))
            {
                // Get the display attrib
                string displayname = complexResultValue == null ? String.Empty : complexResultValue;
                string dispAttribValue = string.Empty;
                // Text and combo renders use only an explicit display attribute. Other types fall
                // back to the entity's default display attribute, which throws when the entity has
                // none.
                if (sPF.iType == (int)Prirenor.BusinessEntities.Forms.RenderType.Text || sPF.iType == (int)Prirenor.BusinessEntities.Forms.RenderType.Combo)
                {
                    if (!IsNull(sPF.idDisplayAttrib))
                        dispAttribValue = GetDisplayAttribute(sPF, sPF.idDisplayAttrib);
                }
                else
                {
                    dispAttribValue = GetDisplayAttribute(sPF, sPF.idDisplayAttrib);
                }

                displayname += sPF.sName + "__";

                sPF.sNamePrefix = displayname;
                sPF.sName = dispAttribValue;
            }

            var xpath = GetSPFXPath(sPF);
            xpath = BAUtil.BuildXPath(xpath);

            // attXpath keeps the full path for the metadata lookup, while xpath may be shortened
            // below for grid rows.
            string attXpath = xpath;

            object oValue = null;
            if (GetScopeEnabled())
            {
                // Creating new xpath to results from query
                // Does not fix the problem when an intersect entity is used inside a grid
                object sourceContext = null;

                // Inside a grid, the text after the last __ of sEntityContext is the row key. E.g.
                // a context ending __12 looks up BASEENTITY_12, the row entity that GetDataTable
                // cached.
                if (!IsEmpty(sPF.sEntityContext))
                {
                    string keyCache = sPF.sEntityContext.Substring(sPF.sEntityContext.LastIndexOf("__") + 2);
                    sourceContext = ((CCacheManagerBase)CCacheManager.OperationCache).GetData("RENDER_GRID_TMP", "BASEENTITY_" + keyCache);
                }

                // When the row entity is cached, the grid path and its separator are stripped so
                // the rest is relative to that row. Otherwise the whole scope is the source.
                if (sourceContext != null)
                {
                    //sPF.sEntityContext to know the entity withing a grid renders.
                    string innerPath = BAUtil.BuildXPath(sXpathPrefix + sPF.sEntityContext);
                    // Remove the grid path to create new xath
                    xpath = xpath.Substring(innerPath.Length + 1);
                }
                else
                    sourceContext = getScope();

                oValue = BAPropertyUtils.getPropertyForPath(sourceContext, xpath);
                // Only attribute renders, those without a scope item definition, are localized;
                // scope item values are returned raw.
                if (sPF.idScopeItemDef == 0)
                    oValue = GetLocalizedEntityValueFromXPath(sourceContext, attXpath, oValue, xpath);
            }
            else if (oEntity.SurrogateKeyValue != null)
            {
                // Outside a scope, values are read only when the entity has a surrogate key value.
                // Otherwise oValue stays null and the default is used.
                if (oEntity.DisabledColumnName == xpath)
                    oValue = oEntity.Disabled;
                else
                    oValue = GetEMValueXPath(xpath);
                oValue = GetLocalizedEntityValueFromEM(oValue, xpath);
            }
            // Null values fall back to the render default. If evaluating it throws, DBNull.Value
            // is returned; a null default leaves oValue null.
            if (IsNull(oValue))
            {
                try
                {
                    oValue = GetDefaultValue(ref sPF);
                    if (oValue != null)
                    {
                        bValueFromRenderDefault = true;
                    }
                }
                catch
                {
                    oValue = DBNull.Value;
                }
            }

            return oValue;
        }

        /*--------------------------------*/
        /// <summary>
        /// Gets the attribute id
        /// </summary>
        /// <param name="sPF">SPropertyForm</param>
        /// <returns></returns>
        protected virtual object GetAttId(ref SPropertyForm sPF)
        {
            bool bValueFromRenderDefault = false;

            return GetAttId(ref sPF, ref bValueFromRenderDefault);
        }

        /// <summary>
        /// Gets the attribute id
        /// </summary>
        /// <param name="sPF">SPropertyForm</param>
        /// <param name="bValueFromRenderDefault">Value from render default</param>
        /// <returns></returns>
        protected virtual object GetAttId(ref SPropertyForm sPF, ref bool bValueFromRenderDefault)
        {
            bValueFromRenderDefault = false;

            // Fixed values are returned as stored, without the processing GetAttValue applies.
            if (sPF.isFixedValue)
            {
                return sPF.oValue;
            }

            string xpath = GetSPFXPath(sPF);
            // Max length is computed from the render path before BuildXPath and stored back into
            // the caller's sPF.
            sPF.iMaxLength = GetAttMaxLength(xpath);

            xpath = BAUtil.BuildXPath(xpath);

            object oValue = null;
            // Grid rows are located as in GetAttValue. The id is then read from the id property of
            // the entity found at the path, so a missing entity yields null.
            if (isInScope)
            {
                // Creating new xpath to results from query
                // Does not fix the problem when an intersect entity is used inside a grid
                object sourceContext = null;

                if (!IsEmpty(sPF.sEntityContext))
                {
                    string keyCache = sPF.sEntityContext.Substring(sPF.sEntityContext.LastIndexOf("__") + 2);
                    sourceContext = ((CCacheManagerBase)CCacheManager.OperationCache).GetData("RENDER_GRID_TMP", "BASEENTITY_" + keyCache);
                }

                if (sourceContext != null)
                {
                    //sPF.sEntityContext to know the entity withing a grid renders.
                    string innerPath = BAUtil.BuildXPath(sXpathPrefix + sPF.sEntityContext);
                    // Remove the grid path to create new xath
                    xpath = xpath.Substring(innerPath.Length + 1);
                }
                else
                    sourceContext = getScope();

                object baseEnt = BAPropertyUtils.getPropertyForPath(sourceContext, xpath);
                if (!IsNull(baseEnt))
                    oValue = BAPropertyUtils.getProperty(baseEnt, "id");
            }
            else
            {
                oValue = GetEMValueXPath(xpath);
            }
            // Unlike GetAttValue, a null default is also turned into DBNull.Value, so this
            // fallback never returns null.
            if (IsNull(oValue))
            {
                try
                {
                    oValue = GetDefaultValue(ref sPF);
                    if (oValue != null)
                    {
                        bValueFromRenderDefault = true;
                    }
                    else
                    {
                        oValue = DBNull.Value;
                    }
                }
                catch
                {
                    oValue = DBNull.Value;
                }
            }

            return oValue;
        }

        /*--------------------------------*/
        protected object GetDefaultValue(ref SPropertyForm sPF)
        {
            string sVal = null;
            // A DefaultValue entry in RenderEx takes precedence over a FilterRule entry.
            if (sPF.RenderEx.ContainsKey("DefaultValue"))
            {
                sVal = sPF.RenderEx["DefaultValue"].ToString();

                // Date and DateTime literals are parsed with the culture-aware deserializer and
                // re-rendered with the current culture's ToString. Rule expressions starting with
                // <RULE:, compared case-insensitively, are excluded.
                if ((sPF.iType == Convert.ToInt32(Prirenor.BusinessEntities.Forms.RenderType.Date) ||
                    sPF.iType == Convert.ToInt32(Prirenor.BusinessEntities.Forms.RenderType.DateTime)) &&
                    !sVal.ToUpper().StartsWith("<RULE:"))
                {
                    //problems with culture setting - BusinessRulesUtil.deserializeDateTimeValue handles different date format cultures
                    var date = BusinessRulesUtil.deserializeDateTimeValue(sPF.RenderEx["DefaultValue"].ToString());
                    sVal = date.ToString();
                }
            }
            else if (sPF.RenderEx.ContainsKey("FilterRule"))
            {
                sVal = sPF.RenderEx["FilterRule"].ToString();
            }

            // With no expression, a business-rules scope item (no attribute but a scope item
            // definition) ends with null. Any other render returns its attribute's metadata
            // default, with DBNull mapped to null.
            if (sVal == null || sVal.Length <= 0)
            {
                if (sPF.idAttrib == 0 && sPF.idScopeItemDef != 0)
                {
                    // Business rules scope goes down here then at the end this method will return null;
                }
                else
                {
                    if (((this is CQueryMagicForm) || (this is CJSDialogMagicForm)))
                    {
                        // Queries don't take the default value from the attribute definition
                        return null;
                    }
                    var xpath = GetSPFXPath(sPF);
                    var result = BACEntityManagerUtil.convertXPathToMetadata(BAUtil.BuildXPath(xpath));
                    object reported = GetEMAttXPath(result).DefaultValue;

                    if (reported == DBNull.Value)
                        reported = null;

                    return reported;
                }
            }
            else
            {
                // Any failure while evaluating the expression is rethrown as a form exception
                // carrying the expression text.
                try
                {
                    // User-rule placeholders are replaced using the current user's credential. In
                    // scope mode they draw on the work item at the render's prefix, otherwise on
                    // the whole entity.
                    if (GetScopeEnabled())
                    {
                        var xpath = BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix, false);
                        sVal = CFormValidationsInfo.ReplaceUserRuleValues(getApiWorkItem(xpath), oEntity, xpath, m_oUser.Credential, sVal);
                    }
                    else
                    {
                        sVal = CFormValidationsInfo.ReplaceUserRuleValues(oEntity, m_oUser.Credential, sVal);
                    }

                    // size starts at -1, meaning no limit; an attribute render takes its max
                    // length when that is positive.
                    int size = -1;

                    if (sPF.idAttrib > 0)
                    {
                        if (sPF.iMaxLength > 0)
                            size = sPF.iMaxLength;
                    }

                    //Hyperlink Control Render
                    //Display a hyperlink render with default value from rule
                    if (sPF.iType != Convert.ToInt32(Prirenor.BusinessEntities.Forms.RenderType.Link)
                        && sPF.iType != Convert.ToInt32(Prirenor.BusinessEntities.Forms.RenderType.Link))
                    {
                        // A Size setting replaces the limit when it is smaller or when no limit
                        // was set, and the value is cut to that length. E.g. a max length of 50
                        // with Size 20 truncates a 30-character value to 20.
                        if ((sPF.RenderEx != null) && (sPF.RenderEx.ContainsKey("Size")))
                        {
                            if (System.Convert.ToInt32(sPF.RenderEx["Size"]) < size || size == -1)
                                size = System.Convert.ToInt32(sPF.RenderEx["Size"]);
                        }

                        if ((size > 0) && (sVal.Length > size))
                            sVal = sVal.Substring(0, size);
                    }

                    return sVal;
                }
                catch (Exception x)
                {
                    //Distinguish Workflow Engine library error from Rule library  
                    throw new PrireNor.Render.ExceptionManagement.CMagicFormException(BaseApplicationException.ENumberError.RenderGenericError_FormDesigner,
                      "Error evaluating default value for expression: " + sVal, x, getParameters());
                    
                }
            }

            // Reached only for the business-rules scope item case with no expression.
            return null;
        }

        #endregion

        /*--------------------------------*/
        /// <summary>
        /// Gets the datatable
        /// </summary>
        /// <param name="sEntityContext"></param>
        /// <param name="sFactName"></param>
        /// <param name="sFilterAttrib"></param>
        /// <param name="idOrderByAttrib"></param>
        /// <returns></returns>
        protected DataTable GetDataTable(string sEntityContext, string sFactName, string sFilterAttrib, int idOrderByAttrib)
        {
            // Resolves the entity at sEntityContext, then the right-hand entity of its sFactName
            // fact. That entity's attributes become the table's columns.
            CEntity oEnt = CEntityManager.GetEntity(GetEMEntityXPath(BACEntityManagerUtil.convertXPathToMetadata(BAUtil.BuildXPath(sEntityContext, false))).Facts[sFactName].RightEntity.Id);

            //Build a table with the values that are available
            DataTable oTable = new DataTable();

            // The surrogate key column comes first and is untyped. A same-named attribute,
            // compared case-insensitively, is skipped to avoid a duplicate column.
            oTable.Columns.Add(oEnt.SurrogateKey);
            foreach (CAttribute oAtt in oEnt.Attributes.Values)
            {
                if (string.Compare(oEnt.SurrogateKey, oAtt.Name, true) != 0)
                    oTable.Columns.Add(oAtt.Name, oAtt.PlatformType);
            }

            //Get the info from the scope
            string sXPath = sEntityContext;
            // Appends __ before the fact name unless the context is empty or already ends with it;
            // e.g. order and lines give order__lines.
            if (sXPath.Length > 0 && !sXPath.EndsWith("__"))
                sXPath += "__";

            sXPath += sFactName;
            sXPath = BAUtil.BuildXPath(sXPath, false);

            //Query Filter Scope Bug
            ArrayList oDataInfo = PrireNor.Util.CHelper.GetValueAsCollection(((IXPathable)m_Scope).getXPath(sXPath));

            if (oDataInfo != null)
            {
                // A non-empty filter narrows the collection before any row is built.
                if (sFilterAttrib.Length > 0)
                {
                    oDataInfo = BAPropertyUtils.filterCollection(oDataInfo, sFilterAttrib);
                }

                // Each item is cached by its id under RENDER_GRID_TMP so that later GetAttValue
                // and GetAttId calls for a grid cell can find the row entity.
                foreach (BaseEntity item in oDataInfo)
                {
                    var oRow = oTable.NewRow();
                    CCacheManager.OperationCache.Add("RENDER_GRID_TMP", "BASEENTITY_" + item.getId(), item);
                    foreach (CAttribute oAtt in oEnt.Attributes.Values)
                    {
                        object oValue = BAPropertyUtils.getProperty(item, oAtt.Name);

                        // Related entities are stored as their id, so combo columns can match the
                        // option keys.
                        if (oValue is BaseEntity)
                        {
                            object relId = ((BaseEntity)oValue).getId();

                            //Grids: Combobox columns are not showing info
                            oRow[oAtt.Name] = relId;
                        }
                        else if (oValue is ArrayList)
                        {
                            // File collections become a comma-separated list of file names.
                            string sValues = "";
                            ArrayList oFiles = (ArrayList)oValue;
                            for (int i = 0; i < oFiles.Count; i++)
                            {
                                Object oFile = oFiles[i];
                                if (sValues.Length > 0)
                                    sValues += ",";

                                if (oFile is PrireNor.EntityManager.Entities.FileUploadRecord)
                                {
                                    sValues += ((PrireNor.EntityManager.Entities.FileUploadRecord)oFile).getFileName();
                                }
                            }
                            oRow[oAtt.Name] = sValues;
                        }
                        else
                            oRow[oAtt.Name] = (oValue == null ? DBNull.Value : oValue);
                    }

                    //Set the primary key
                    oRow[oEnt.SurrogateKey] = BAPropertyUtils.getProperty(item, "id");

                    // The key column was filled from the item's id property after the attribute
                    // loop, so it holds the id whatever the loop wrote there.
                    oTable.Rows.Add(oRow);
                }
            }

            //Send the output
            return oTable;
        }
    }
}
