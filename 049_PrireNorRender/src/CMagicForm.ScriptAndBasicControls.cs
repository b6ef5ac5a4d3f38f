namespace PrireNor.Render
{
    using PrireNor.Authentication;
    using PrireNor.Defs;
    using PrireNor.EntityManager;
    using Prirenor.Injection;
    using PrireNor.PAL;
    using PrireNor.PAL.Util;
    using PrireNor.Render.Util;
    using Prirenor.Settings;
    using PrireNor.UI.Util;
    using Prirenor.UtilCommon;
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Data;
    using System.Text;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    public partial class CMagicForm : PrireNor.Defs.IMagicForm, System.IDisposable
    {
        #region Render Generation Methods

        //Create a xforms property instance from a datarow DS_PropertyDefByRender

        /// <summary>
        /// Function that fills a property form instance from a datarow. This method is
        /// used on MagicForm Rendering related methods
        /// </summary>
        /// <param name="drPD">SPropertyDefForm</param>
        /// <param name="isInGrid">Indicates whether if this is invoked from a grid</param>
        /// <param name="bEditable">is the form Editable</param>
        /// <param name="sEntityContext">The current entity xpath</param>
        /// <returns>The structure with set properties</returns>
        public virtual SPropertyForm FillPropertyVars(DataRow drPD, bool isInGrid, bool bEditable, string sEntityContext)
        {
            // A form-level read-only flag overrides the caller: when the form is not editable, no
            // field built here can be editable, whatever its own rule says.
            if (!m_bEditable)
            {
                bEditable = false;
            }

            SPropertyForm sPF = new SPropertyForm();
            sPF.idRender = System.Convert.ToInt32(drPD["idRender"]);
            sPF.idAttrib = IsNull(drPD["idAttrib"]) ? 0 : System.Convert.ToInt32(drPD["idAttrib"]);
            sPF.idContentType = IsNull(drPD["idContentType"]) ? (System.Guid?)null : Guid.Parse(drPD["idContentType"].ToString());
            sPF.idFact = IsEmpty(drPD["idFact"]) ? 0 : System.Convert.ToInt32(drPD["idFact"]);
            sPF.idScopeItemDef = IsNull(drPD["idScopeItemDef"]) ? 0 : System.Convert.ToInt32(drPD["idScopeItemDef"]);
            sPF.idRenderTab = IsNull(drPD["idRenderTab"]) ? -1 : System.Convert.ToInt32(drPD["idRenderTab"]);
            sPF.idRenderGroup = IsNull(drPD["idRenderGroup"]) ? -1 : System.Convert.ToInt32(drPD["idRenderGroup"]);
            sPF.sNamePrefix = string.Empty;

            // Only available at runtime, not from designer
            sPF.sXPath = IsNull(drPD["XPath"]) ? string.Empty : drPD["XPath"].ToString();

            if (sPF.idAttrib > 0 || sPF.idFact > 0)
            {
                // Attributes
                if (sPF.idAttrib > 0)
                {
                    sPF.sName = drPD["attribName"].ToString();
                }
                else if (sPF.idFact > 0)
                {
                    sPF.sName = drPD["factName"].ToString();
                }

                //Display name
                string sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDER, "rdrDisplayName", sPF.idRender, drPD["rdrDisplayName"].ToString());
                if (IsEmpty(sValue))
                {
                    sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.ATTRIB, "attribDisplayName", sPF.idAttrib, drPD["attribDisplayName"].ToString());
                }
                sPF.sDisplayName = sValue;

                //Description
                sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDER, "rdrDescription", sPF.idRender, drPD["rdrDescription"].ToString());
                if (IsEmpty(sValue))
                {
                    sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.ATTRIB, "attribDescription", sPF.idAttrib, drPD["attribDescription"].ToString());
                }
                sPF.sDescription = sValue;

                //Helptext
                sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDER, "rdrHelpText", sPF.idRender, drPD["rdrHelpText"].ToString());
                if (IsEmpty(sValue))
                {
                    sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.ATTRIB, "attribHelpText", sPF.idAttrib, drPD["attribHelpText"].ToString());
                }
                sPF.sHelpText = sValue;

                // The render type wins over the attribute type unless it is empty.
                sPF.iType = System.Convert.ToInt32(IsEmpty(drPD["rdrType"]) ? drPD["attribType"] : drPD["rdrType"]);
            }
            else
            {
                // Scope item
                //Name
                sPF.sName = drPD["sidName"].ToString();

                //Display name
                string sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDER, "rdrDisplayName", sPF.idRender, drPD["rdrDisplayName"].ToString());
                if (IsEmpty(sValue))
                {
                    sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.BASCOPEITEMDEF, "sidDisplayName", sPF.idScopeItemDef, drPD["sidDisplayName"].ToString());
                }
                sPF.sDisplayName = sValue;

                //Description
                sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDER, "rdrDescription", sPF.idRender, drPD["rdrDescription"].ToString());
                if (IsEmpty(sValue))
                {
                    sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.BASCOPEITEMDEF, "sidDescription", sPF.idScopeItemDef, drPD["sidDescription"].ToString());
                }
                sPF.sDescription = sValue;

                //Helptext
                sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDER, "rdrHelpText", sPF.idRender, drPD["rdrHelpText"].ToString());
                if (IsEmpty(sValue))
                {
                    sValue = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(eMetadataType.BASCOPEITEMDEF, "sidHelpText", sPF.idScopeItemDef, drPD["sidHelpText"].ToString());
                }
                sPF.sHelpText = sValue;

                sPF.iType = System.Convert.ToInt32(IsEmpty(drPD["rdrType"]) ? drPD["sidDataType"] : drPD["rdrType"]);
            }

            // Description is trimmed here because it is used as a tooltip; display name and help
            // text are left as they are.
            sPF.sDescription = sPF.sDescription != null ? sPF.sDescription.Trim() : string.Empty;

            // Manage user fields
            if (sPF.iType >= 4000)
            {
                if (sPF.iType < 10000)
                {
                    throw new System.Exception(string.Format("There are old user fields(Render {0}). You must migrate them to the new version in PrirenorStudio.", sPF.idRender));
                }

                sPF.idUserField = sPF.iType;
                sPF.iType = 54; //54 is GridMatrix, all user fields is managed like special grid
            }
            else
            {
                sPF.idUserField = DBNull.Value;
            }

            sPF.idDisplayForm = UtilCommons.IsNull(drPD["idDisplayForm"]) ? DBNull.Value : (object) System.Convert.ToInt32(drPD["idDisplayForm"]);

            //defaulted states are changed only as an artifact to be used on the front-end
            if (UtilCommons.IsNull(drPD["idEntRelated"]))
            {
                if (UtilCommons.IsNull(drPD["sidIdEnt"]))
                {
                    // Only a type 18 scope item with a runtime XPath and no attribute gets its
                    // related entity from the loaded entity; otherwise a null related entity stays
                    // DBNull.
                    if (sPF.sXPath != null &&
                        sPF.sXPath.Length > 0 && sPF.idAttrib == 0 &&
                        sPF.iType == 18)
                    {
                        CEntity Entity = GetEMEntityXPath(sPF.sXPath);
                        sPF.idEntRelated = Entity.Id;
                    }
                    else
                    {
                        sPF.idEntRelated = DBNull.Value;
                    }
                }
                else
                    sPF.idEntRelated = System.Convert.ToInt32(drPD["sidIdEnt"]);
            }
            else
                sPF.idEntRelated = System.Convert.ToInt32(drPD["idEntRelated"]);

            sPF.idDisplayAttrib = UtilCommons.IsNull(drPD["idDisplayAttrib"]) ? DBNull.Value : (object) System.Convert.ToInt32(drPD["idDisplayAttrib"]);
            sPF.sFilterAttrib = drPD["filterAttrib"].ToString().Trim();
            sPF.idOrderByAttrib = UtilCommons.IsNull(drPD["idOrderByAttrib"]) ? DBNull.Value : (object) System.Convert.ToInt32(drPD["idOrderByAttrib"]);
            sPF.iTypeDisplayField = System.Convert.ToInt32(IsNull(drPD["rdrTypeDisplayField"]) ? Prirenor.BusinessEntities.Forms.DisplayType.Both : drPD["rdrTypeDisplayField"]);
            // An empty or null rule id becomes Guid.Empty; a non-empty value must parse as a Guid
            // or this throws.
            sPF.iRequired = (drPD["guidRdrRequired"] != null && !drPD["guidRdrRequired"].ToString().Equals(string.Empty)) ? (Guid.Parse(drPD["guidRdrRequired"].ToString())) : Guid.Empty;
            sPF.iEditable = (drPD["guidRdrEditable"] != null && !drPD["guidRdrEditable"].ToString().Equals(string.Empty)) ? (Guid.Parse(drPD["guidRdrEditable"].ToString())) : Guid.Empty;
            sPF.iVisible = (drPD["guidRdrVisible"] != null && !drPD["guidRdrVisible"].ToString().Equals(string.Empty)) ? (Guid.Parse(drPD["guidRdrVisible"].ToString())) : Guid.Empty;
            sPF.iLineBreak = System.Convert.ToInt32(IsNull(drPD["rdrLineBreak"]) ? EDisplayTristate.UseFormula : drPD["rdrLineBreak"]);
            sPF.iSubmitOnChange = System.Convert.ToInt32(IsNull(drPD["rdrSubmitOnChange"]) ? EDisplayTristate.False : drPD["rdrSubmitOnChange"]);
            // Label and value alignment have no null check, so a DBNull here throws.
            sPF.iLabelAlign = System.Convert.ToByte(drPD["rdrLabelAlign"]);
            sPF.iValueAlign = System.Convert.ToByte(drPD["rdrValueAlign"]);
            sPF.idButtonRule = (drPD["guidButtonRule"] != null && !drPD["guidButtonRule"].ToString().Equals(string.Empty)) ? (Guid.Parse(drPD["guidButtonRule"].ToString())) : Guid.Empty;

            // Evaluate rules for Req,Edit,Visb attribs if is not in grid
            if (!isInGrid)
            {
                sPF.isRequired = System.Convert.ToBoolean(EvalRule(sEntityContext, sPF, sPF.iRequired));
                sPF.isEditable = System.Convert.ToBoolean(EvalRule(sEntityContext, sPF, sPF.iEditable));
                sPF.isVisible = System.Convert.ToBoolean(EvalRule(sEntityContext, sPF, sPF.iVisible));
            }

            // Non-editable fields also lose their required flag, since the user could not satisfy
            // it; type 15 keeps it because its required check reads a cached hidden value rather
            // than user input.
            if (!sPF.isEditable || !bEditable)
            {
                sPF.iEditable = Prirenor.Metadata.BusinessRules.Rules.SystemRule.FALSE_GUID;
                sPF.isEditable = false;
                if (sPF.iType != 15)
                {
                    sPF.iRequired = Prirenor.Metadata.BusinessRules.Rules.SystemRule.FALSE_GUID;
                    sPF.isRequired = false;
                }
            }

            // Only the literal FALSE rule counts as hidden here; a rule that merely evaluated to
            // false in isVisible does not clear required.
            if (sPF.iVisible.Equals(Prirenor.Metadata.BusinessRules.Rules.SystemRule.FALSE_GUID))
            {
                sPF.iRequired = Prirenor.Metadata.BusinessRules.Rules.SystemRule.FALSE_GUID;
                sPF.isRequired = false;
            }

            // Is an AutoExternalSource attribute?
            if (UtilCommons.NullToInt(drPD["attribAutoExtSrc"], 0) == 1)
            {
                sPF.iEditable = Prirenor.Metadata.BusinessRules.Rules.SystemRule.FALSE_GUID;
                sPF.isEditable = false;
                sPF.iRequired = Prirenor.Metadata.BusinessRules.Rules.SystemRule.FALSE_GUID;
                sPF.isRequired = false;
            }

            // Extended properties
            string sRenderXml = (UtilCommons.IsNull(drPD["rdrXML"]) ? "" : drPD["rdrXML"].ToString());
            sPF.oRenderEx = ReadExtendedProp(sRenderXml);

            // Set read only properties when the form is marked as readonly and are grids (configurable)
            if (Prirenor.Settings.CSettingsFactory.Settings["OverrideGridRendersEditability"] == "0" || Prirenor.Settings.CSettingsFactory.Settings["OverrideGridRendersEditability"] == null)
            {
                // Only type 23 grids on a non-editable form are switched to read-only mode;
                // AllowDelete is only overwritten when already present, never added.
                if (sPF.iType == 23 && !bEditable)
                {
                    if (sPF.RenderEx.ContainsKey("FormAsReadOnly"))
                    {
                        sPF.RenderEx["FormAsReadOnly"] = "true";
                    }
                    else
                    {
                        sPF.RenderEx.Add("FormAsReadOnly", "true");
                    }

                    if (sPF.RenderEx.ContainsKey("AllowDelete"))
                    {
                        sPF.RenderEx["AllowDelete"] = "false";
                    }

                    sPF.bReadOnlyGridEdition = true;
                }
            }

            // Script collections start empty for each field and are filled later before
            // AppendVerifyScript reads them.
            sPF.oarrSysValScript = new StringCollection();
            sPF.oarrUserValScript = new StringCollection();
            sPF.oarrBvrScript = new StringCollection();
            sPF.oarrActScript = new StringCollection();
            return sPF;
        }

        //Fills the sPF.sDisplayAttrib used on display property, i.g name of a related entity.
        //Recieves SPropertyForm by reference to manage the sNamePrefix
        //KeyPoint!
        //Se han ajustado las siguentes props durante la ejecución de esta función:
        //iEditable
        //isEditable
        //Required
        //isRequired
        //Son ops son usadas para determinar si el dato se seteará después. 
        //Esto con el fin de eliminar runthime exceptions.

        /// <summary>
        /// Fills . Recieves SPropertyForm by reference to manage the sNamePrefix.
        /// This method has the following key point: It is changing the following 
        /// properties on it to indicates if the data would be set lately: iEditable,isEditable,Required,isRequired
        /// </summary>
        /// <param name="sPF">The property form with xdata</param>
        public void SetDisplayAttrib(ref SPropertyForm sPF)
        {
            // Only applies when a display attribute is set and the type is one of the listed
            // codes; other types are left untouched.
            if (!IsNull(sPF.idDisplayAttrib))
            {
                if (sPF.iType == 1 || sPF.iType == 2 ||
                    sPF.iType == 5 || sPF.iType == 6 ||
                    sPF.iType == 7 || sPF.iType == 8 ||
                    sPF.iType == 9 || sPF.iType == 10 ||
                    sPF.iType == 12 || sPF.iType == 13 ||
                    sPF.iType == 14 || sPF.iType == 15 ||
                    sPF.iType == 19 || sPF.iType == 20 ||
                    sPF.iType == 54)
                {
                    //Magic
                    CEntity LoadedEntity =
                        GetEMEntityXPath(
                            BACEntityManagerUtil.convertXPathToMetadata(
                                BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix + sPF.sName)));

                    // The prefix must be extended before sName is replaced, because the prefix is
                    // built from the old name, giving names like relation__Attribute.
                    sPF.sNamePrefix = sPF.sNamePrefix + sPF.sName + "__";
                    sPF.sName = LoadedEntity.AttributesID[sPF.idDisplayAttrib].Name;

                    // For fixed values idDisplayAttrib is kept, since it is still used to look up
                    // the text.
                    if (!sPF.isFixedValue)
                    {
                        sPF.idDisplayAttrib =
                            DBNull.
                                Value; //Si es un valor fijo, se continua usando este campo para ir a buscar el texto
                        sPF.idEntRelated =
                            DBNull.Value; // sPF.idDisplayAttrib es el identificador para la búsqueda.
                    }
                }
            }
        }

        //Agrega la lista de validaciones al arreglo de scripts cuando la propiedad requiere ser validada
        //Recibe el sPF por referencia para modificar el sNamePrefix

        /// <summary>
        /// Add the list of scripts to an array of validation scripts
        /// It also takes the sNamePrefix parameter
        /// </summary>
        /// <param name="sPF">The property</param>
        public virtual void AppendVerifyScript(ref SPropertyForm sPF)
        {
            // Type 7 and hidden fields never get validation or behaviour scripts.
            if ((sPF.iType != 7) && sPF.isVisible)
            {
                if ((sPF.isRequired) || 
                    (sPF.arrSysValScript.Count > 0) || 
                    (sPF.arrUserValScript.Count > 0) || 
                    (sPF.arrBvrScript != null && sPF.arrBvrScript.Count > 0) || 
                    (sPF.arrActScript != null && sPF.arrActScript.Count > 0) || 
                    (sPF.bHasRequiredBehaviour) || (m_arrsRequiredActionRenders.Contains(sPF.sNamePrefix + sPF.sName)))
                {
                    // A required but non-editable field only gets a function when type 15 or
                    // another validation source exists.
                    if (((sPF.isEditable || (sPF.iType == 15)) && sPF.isRequired) ||
                         (sPF.bHasRequiredBehaviour || (m_arrsRequiredActionRenders.Contains(sPF.sNamePrefix + sPF.sName)) || (sPF.arrSysValScript != null && sPF.arrSysValScript.Count > 0) || (sPF.arrUserValScript != null && sPF.arrUserValScript.Count > 0)))
                    {
                        // Each generated function gets a unique name from iValFunctionIdx, which
                        // is only advanced after a function is emitted, so indexes stay dense
                        // across all fields of the form.
                        StringBuilder sbVF = new StringBuilder("function vf" + iValFunctionIdx + "() { try {");
                        //XPath id for the script collections
                        string strXPath = BAUtil.BuildXPath(sPF.sNamePrefix + sPF.sName);
                        //Se valida que el dato sea requerido
                        if (sPF.isRequired || sPF.bHasRequiredBehaviour || (m_arrsRequiredActionRenders.Contains(sPF.sNamePrefix + sPF.sName)))
                        {
                            sbVF.Append(RequiredJS(sPF));
                        }

                        //Se ejecutan los scripts de validación de datos de sistema
                        foreach (string s in sPF.arrSysValScript)
                        {
                            sbVF.Append(s);
                        }

                        //Se ejecutan las funciones javascript definidas por el usuario
                        foreach (string s in sPF.arrUserValScript)
                        {
                            sbVF.Append(s);
                        }

                        // The catch also returns true, so a script error inside any validation
                        // step lets the form pass rather than blocking the submit.
                        sbVF.Append(" return true; } catch(e){ return true; } }\r\n");

                        //Se agregar la función al array
                        if (!m_arrsRenderValidationScripts.ContainsKey(strXPath))
                        {
                            m_arrsRenderValidationScripts.Add(strXPath, sbVF.ToString());
                        }
                        else
                        {
                            // A second field resolving to the same XPath appends its function to
                            // the existing entry instead of replacing it, so both validations are
                            // kept.
                            m_arrsRenderValidationScripts[strXPath] = m_arrsRenderValidationScripts[strXPath] + sbVF.ToString();
                        }

                        iValFunctionIdx ++;
                    }

                    //Evaluates the behaviours
                    StringBuilder sbEvt = new StringBuilder();

                    //Se ejecutan los scripts de comportamientos definidos
                    if ((sPF.arrBvrScript != null && sPF.arrBvrScript.Count > 0 )|| (sPF.arrActScript != null && sPF.arrActScript.Count > 0))
                    {
                        // arrBvrScript and arrActScript are each enumerated even if only one was
                        // checked as non-null, so both must be set when either has entries.
                        foreach (string s in sPF.arrBvrScript)
                        {
                            sbEvt.Append("\t\t");
                            sbEvt.Append(s);
                            sbEvt.Append("\n");
                        }

                        foreach (string s in sPF.arrActScript)
                        {
                            sbEvt.Append("\t\t");
                            sbEvt.Append(s);
                            sbEvt.Append("\n");
                        }

                        string strXPath = BAUtil.BuildXPath(sPF.sNamePrefix + sPF.sName);

                        if (!m_arrsRenderCommandScripts.ContainsKey(strXPath))
                        {
                            m_arrsRenderCommandScripts.Add(strXPath, sbEvt.ToString());
                        }
                        else
                        {
                            // Behaviour scripts for a repeated XPath are concatenated in call
                            // order, like the validation scripts above.
                            m_arrsRenderCommandScripts[strXPath] = m_arrsRenderCommandScripts[strXPath] + sbEvt.ToString();
                        }
                    }
                }
            }
        }

        //Return the javascript call for validating a required property)

        /// <summary>
        /// Adds a property to the required validation script
        /// </summary>
        /// <param name="sPF">The property diefinition</param>
        /// <returns>A string with the code that do the validation</returns>
        public virtual string RequiredJS(SPropertyForm sPF)
        {
            // The behaviour call is appended with &&, so the empty-value error only fires when
            // BARequiredBvrAct also returns true.
            string sInvokeBvr = " && BARequiredBvrAct(\"" + sPF.sNamePrefix + sPF.sName + "\", " + ((sPF.isRequired) ? "true" : "false") + ")";
            // Double quotes in the display name are escaped because it is embedded in a JavaScript
            // string literal.
            string sDispName = sPF.sDisplayName.Replace("\"", "\\\"");

            switch (sPF.iType)
            {
                case 1:
                case 2:
                case 6:
                case 8:
                case 9:
                case 13:
                    return "if (GetValue(\"" + sPF.sNamePrefix + sPF.sName + "\").length == 0" + sInvokeBvr + ") { SetErrorMsg(\"" + string.Format(CResourceManager.RM.GetString("RequiredField"), sDispName) + "\"); BASetFocus(\"" + sPF.sNamePrefix + sPF.sName + "\"); return false;\t} ";
                case 3:
                case 11:
                case 16:
                // List controls treat index 0 as the empty choice, so a selection at index 0 fails
                // as well as no selection.
                case 17:
                    return "if (GetObject(\"" + sPF.sNamePrefix + sPF.sName + "\").selectedIndex <= 0" + sInvokeBvr + ") { SetErrorMsg(\"" + string.Format(CResourceManager.RM.GetString("RequiredField"), sDispName) + "\"); BASetFocus(\"" + sPF.sNamePrefix + sPF.sName + "\"); return false; }";
                // A single checkbox has no length, so it is checked directly; a group is scanned
                // until any member is checked.
                case 4:
                    return "bChecked = false; if( !(GetObject(\"" + sPF.sNamePrefix + sPF.sName + "\").length) ) { if(GetObject(\"" + sPF.sNamePrefix + sPF.sName + "\").checked == true ) { bChecked = true; } } else { for (j=0;j<GetObject(\"" + sPF.sNamePrefix + sPF.sName + "\").length;j++) { if (GetObject(\"" + sPF.sNamePrefix + sPF.sName + "\")[j].checked == true) { bChecked = true; break; } } } if (!bChecked" + sInvokeBvr + ") { SetErrorMsg(\"" + string.Format(CResourceManager.RM.GetString("RequiredField"), sDispName) + "\"); BASetFocus(\"" + sPF.sNamePrefix + sPF.sName + "\"); return false; }";
                case 5:
                    return "if (GetObject(\"" + sPF.sNamePrefix + sPF.sName + "\").value == 0" + sInvokeBvr + ") { SetErrorMsg(\"" + string.Format(CResourceManager.RM.GetString("RequiredField"), sDispName) + "\"); return false; }";
                case 10:
                    return "if (GetValue(\"" + sPF.sNamePrefix + sPF.sName + "\").length == 0" + sInvokeBvr + ") { SetErrorMsg(\"" + string.Format(CResourceManager.RM.GetString("RequiredField"), sDispName) + "\"); BASetFocus(\"" + sPF.sNamePrefix + sPF.sName + "\"); return false;\t} ";
                case 12:
                    return "if (!BAFileUploaded(\"" + sPF.sNamePrefix + sPF.sName + "\")" + sInvokeBvr + ") { SetErrorMsg(\"" + string.Format(CResourceManager.RM.GetString("RequiredFile"), sDispName) + "\"); return false; }";
                case 15:
                    return "if (GetValueOnCache(\"" + MagicFormDefs.pfxHidden + sPF.sNamePrefix + sPF.sName + "_RequiredLetter\") == 0) { SetErrorMsg(\"" + string.Format(CResourceManager.RM.GetString("RequiredLetter"), sDispName) + "\"); return false; }";
                // Search fields validate their hidden h_JSDD_ value, and focus moves to the hidden
                // search box instead of the field.
                case 22:
                    sInvokeBvr = " && BARequiredBvrAct(\"h_JSDD_" + sPF.sNamePrefix + sPF.sName + "\", " + ((sPF.isRequired) ? "true" : "false") + ")";
                    return "if (GetValue(\"h_JSDD_" + sPF.sNamePrefix + sPF.sName + "\").length == 0" + sInvokeBvr + ") { SetErrorMsg(\"" + string.Format(CResourceManager.RM.GetString("RequiredSearch"), sDispName) + "\"); BASetFocus(\"" + MagicFormDefs.pfxHidden + "Search" + sPF.sNamePrefix + sPF.sName + "\"); return false; }";
                case 19:
                case 20:
                    sInvokeBvr = " && BARequiredBvrAct(\"h_JoinSearchField_" + sPF.sNamePrefix + sPF.sName + "\", " + ((sPF.isRequired) ? "true" : "false") + ")";
                    return "if ((GetValue(\"h_JoinSearchField_" + sPF.sNamePrefix + sPF.sName + "\").length == 0)" + sInvokeBvr + ") { SetErrorMsg(\"" + string.Format(CResourceManager.RM.GetString("JoinSearchRequiredField"), sDispName) + "\"); BASetFocus(\"" + MagicFormDefs.pfxHidden + "Search" + sPF.sNamePrefix + sPF.sName + "\"); return false; }";
                // Types with no case get no required check, even if marked required.
                default:
                    return "";
            }
        }

        #endregion

        #region MagicUI Generation Methods
        //Retorna e html de un separador de objetos
        /// <summary>
        /// Generates an item separator, it is for replace the repeated text
        /// </summary>
        /// <param name="sTagContent">The tag</param>
        /// <param name="sCaption">The group name caption</param>
        /// <returns>The html code for display the group name</returns>
        public virtual string GetItemSeparator(string sTagContent, string sCaption)
        {
            return
                "<TABLE  cellSpacing=0 cellPadding=0 width=\"100%\" border=0><TR id=" + sTagContent + "Tab ><TD valign=\"top\"><img src=\"../../img/WorkPortal/LeftGroup.jpg\" border=\"0\"></TD><TD align=right class=\"GroupHeader\" width=\"100%\" background=\"../../img/WorkPortal/middleGroup.jpg\">" + sCaption + "</TD><TD valign=\"top\"><img src=\"../../img/WorkPortal/GroupBorder.jpg\" border=\"0\"></TD><TD align=right class=\"GroupHeaderRight\" onmouseover=\"setBorder('" + sTagContent + "',true);\" onmouseout=\"setBorder('" + sTagContent + "',false);\" onclick=\"showHideContent('" + sTagContent + "', event);\"><IMG id=" + sTagContent + "Tab1 alt=\"\" src=\"../../img/WorkPortal/RightGroupExp.jpg\" border=0></TD></TR></TABLE>";
        }

        //Dibuja un objeto Hidden

        /// <summary>
        /// Draw a hidden control
        /// </summary>
        /// <param name="sName">the control name</param>
        /// <param name="oValue">the control value</param>
        public virtual void dHidden(object sName, object oValue)
        {
            // The hidden control name gets an h_ prefix, which the required scripts rely on for
            // search fields.
            object oVal = FormatHiddenValue(oValue);
            m_PageContext.RespWrite(
                "<input Type=hidden id=\"h_" + sName + "\" name=\"h_" + sName + "\" value=\"" + oVal + "\">");
        }

        //Dibuja un calendario

        /// <summary>
        /// Display a date time, calendar
        /// </summary>
        /// <param name="sDisplay">The display name</param>
        /// <param name="sName">The control name</param>
        /// <param name="sValue">The default value in a default system format</param>
        /// <param name="bHour">Indicates whether include time or not</param>
        public virtual void dDateTime(object sDisplay,object sName,object sValue,bool bHour)
        {
            CCalendar.dCal(sDisplay.ToString(),sName.ToString(),sValue.ToString(), bHour, m_PageContext);
        }

        //Dibuja o que correponda a un campo Texto

        /// <summary>
        /// Display a text control 
        /// </summary>
        /// <param name="sDisplay">Name to display</param>
        /// <param name="sName">The Control name (must be replaced lately for UD_StaffArea</param>
        /// <param name="sValue">The default value</param>
        /// <param name="iLong">The maximum chars accepted</param>
        /// <param name="sDesc">The control description</param>
        public virtual void dText(object sDisplay, object sName, object sValue, object iLong, object sDesc)
        {
            dText(sDisplay, sName, sValue, iLong, sDesc, "");
        }

        //Dibuja un text con el prefijo del nombre

        /// <summary>
        /// Display a text control with some prefix on it
        /// </summary>
        /// <param name="sDisplay">Name to display</param>
        /// <param name="sName">The Control name </param>
        /// <param name="sValue">The default value</param>
        /// <param name="iLong">The maximum chars accepted</param>
        /// <param name="sDesc">The control description</param>
        /// <param name="sNamePrefix">The prefix </param>
        public virtual void dText(object sDisplay, object sName, object sValue, object iLong, object sDesc, object sNamePrefix)
        {
            string sEncodedValue = System.Net.WebUtility.HtmlEncode(System.Convert.ToString(sValue));
            // Lengths under 60 get a single-line input; 60 and above get a three-row textarea.
            if (System.Convert.ToInt32(iLong) < 60)
            {
                m_PageContext.RespWrite(
                    "<tr><td width=\"40%\"><b>" + sDisplay + ":</b></td><td width=\"60%\" valign=\"bottom\"><input name=\"" + sNamePrefix + "T_" + sName + "\" CLASS=\"mask BgInput\" preset=\"texto\" Value=\"" + sEncodedValue + "\" maxlength=" + iLong + " Size=" + iLong + " title=\"" + sDesc + "\"></td></tr>");
            }
            else
            {
                m_PageContext.RespWrite(
                    "<tr><td width=\"40%\"><b>" + sDisplay + ":</b></td><td width=\"60%\"><textarea cols=50 rows=3 name=\"" + sNamePrefix + "T_" + sName + "\" CLASS=\"mask BgInput\" preset=\"atexto\" Value=\"" + sEncodedValue + "\"  maxlenght=" + iLong + " Size=" + iLong + "  title=\"" + sDesc + "\">" + sEncodedValue + "</textarea></td></tr>");
            }
        }

        //Dibuja un campo numérico
        /// <summary>
        /// Display a numerix control
        /// </summary>
        /// <param name="sDisplay">The name display</param>
        /// <param name="sName">the control name</param>
        /// <param name="sValue">the control value</param>
        public virtual void dNumeric(object sDisplay, object sName, object sValue)
        {
            dNumeric(sDisplay, sName, sValue, "");
        }

        //Dibuja un campo numérico con un prefijo


        /// <summary>
        /// Display a numerix control
        /// </summary>
        /// <param name="sDisplay">The name display</param>
        /// <param name="sName">the control name</param>
        /// <param name="oValue">the control value</param>
        /// <param name="sNamePrefix">The prefix on the control name</param>
        public virtual void dNumeric(object sDisplay, object sName, object oValue, object sNamePrefix)
        {
            m_PageContext.RespWrite(
                "<tr><td width=\"40%\"><b>" + sDisplay + ":</b></td><td width=\"60%\"><input name=\"" + sNamePrefix + sName + "\" CLASS=\"mask BgInput\" preset=\"number\" Value=\"" + GetFormattedNumericValue(oValue, -1) + "\" maxlength=12></td></tr>");
        }

        //Dibuja un campo monetario.

        /// <summary>
        /// Dibuja 
        /// </summary>
        public virtual void dMoney(object sDisplay, object sName, object sValue)
        {
            string sVal = "";

            // Any non-empty value throws, so this control only renders an empty money field.
            if (A.HasValue(sValue))
            {
                throw new System.ApplicationException("dMoney not implemented in C# version");
            }

            m_PageContext.RespWrite(
                "<tr><td width=\"40%\"><b>" + sDisplay + ":</b></td><td width=\"60%\"><input name=\"" + sName + "\" CLASS=\"mask BgInput\" preset=\"currency\" Value=\"" + sVal + "\" maxlength=16><br>Ejemplo: 53280.10</td></tr>");
        }

        #endregion

        #region MagicAppObjs Generation Methods
        //retorna una listview con las aplicaciones disponibles

        /// <summary>
        /// Display a list of applications
        /// </summary>
        /// <param name="idOrg">The organization related</param>
        /// <param name="PageContext">The current page context.</param>
        public virtual void dApplicationInternal(int idOrg, ISite PageContext)
        {
        }

        //retorna una listview con las categorías permitidas de una aplicación

        public virtual void dCategoryInternal(int idApplication, bool bRedirectOnSingleCat, ISite PageContext)
        {
        }

        public virtual void dCategoryInternal(int idApplication, bool bRedirectOnSingleCat, ISite PageContext, PrireNor.Defs.EProcessType processTypes)
        {
        }

        /// <param name="dsApp">The DataSet with Applications</param>
        /// <param name="idOrg">The Organization Id</param>
        /// <param name="PageContext">Site Context (Used to read Application Vars)</param>
        /// <param name="oCredential">CCredential object with the user credentials</param>
        /// <param name="oBLAuthorization">Authorization BL </param>
        /// <returns>Authorized Applications on a Dataset</returns>
        protected static DataSet GetAllowedApplicationsData(DataSet dsApp, int idOrg, ISite PageContext,
                                                            PrireNor.Authentication.CCredential oCredential,
                                                            PrireNor.Defs.IBLAuthorization oBLAuthorization)
        {
            // The input DataSet is copied so deleting unauthorized rows never changes the caller's
            // data.
            dsApp = dsApp.Copy();

            //Get Authorized Applications
            System.Collections.ObjectModel.ReadOnlyCollection<int> APApps =
                oBLAuthorization.GetAuthorizedApplications(oCredential);
            ArrayList arrWfClasses = oBLAuthorization.GetWfClassAuthorizedItems(oCredential);

            //Filter Applications with authorized processes
            ArrayList arrIdApps = new ArrayList();
            foreach (DataRow ApAppMain in dsApp.Tables["ApplicationMainProcess"].Rows)
            {
                int intApp = System.Convert.ToInt32(ApAppMain["idApplication"]);
                int intProc = System.Convert.ToInt32(ApAppMain["idWfClass"]);

                // An application is kept only once, and only if it is authorized itself and one of
                // its main processes is an authorized workflow class.
                if (arrIdApps.IndexOf(intApp) == -1 && APApps.Contains(intApp) && arrWfClasses.IndexOf(intProc) != -1)
                {
                    arrIdApps.Add(intApp);
                }
            }

            //Remove not authorized Apps
            foreach (DataRow App in dsApp.Tables["Application"].Rows)
            {
                int intApp = System.Convert.ToInt32(App["idApplication"]);
                // Applications without a qualifying main process row are removed even if they are
                // authorized.
                if (arrIdApps.IndexOf(intApp) == -1)
                {
                    App.Delete();
                }
            }
            // AcceptChanges removes the rows marked deleted, so the returned set only holds
            // allowed applications.
            dsApp.AcceptChanges();
            return dsApp;
        }
        #endregion

        public virtual void SetEntityValue(string sAttribPath, object oValue)
        {
            CEntity Entity = GetEntityInstance(sAttribPath);

            // With no stored entity, an empty value is ignored so no empty record is created;
            // otherwise the entity is fetched again with creation enabled.
            if (IsNull(Entity.SurrogateKeyValue))
            {
                if (IsEmpty(oValue))
                {
                    return;
                }
                Entity = GetEntityInstance(sAttribPath, true);
            }
            // The last path segment is the attribute name; for example "Case_Client_Name" sets
            // Name on the Client entity.
            string[] strPath = GetAttribPathArray(sAttribPath);
            Entity.Attributes[strPath[strPath.Length - 1]].Value = oValue;
            Entity.Update();
        }

        /// <summary>
        /// Gets the entity value from an xpath entity path, it checks the current scope.
        /// </summary>
        /// <param name="sAttribPath">The x-path in PrireNor format (using '_' as separator)</param>
        /// <returns>The value</returns>
        public virtual object GetEntityValue(string sAttribPath)
        {
            //Si se encuentra un scope se busca el valor en el scope en vez del formulario
            if (GetScopeEnabled())
            {
                return getScope().getXPath (BAUtil.BuildXPath(sAttribPath));
            }

            return GetEMValueXPath(BAUtil.BuildXPath(sXpathPrefix + sAttribPath));
        }
    }
}
