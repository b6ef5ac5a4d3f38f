/*
 * Turns a form render's stored rules, validations, behaviours and actions into JavaScript
 * snippets, and moves posted form data into the case scope or the entity model.
 * ParseRenderValidation, ParseRenderBehaviour and ParseRenderAction read per-render DataTables.
 * They pass each condition through ParseRenderExpression and ReplaceRender, then append the
 * resulting if/else code to lists on the SPropertyForm. Control references that cannot yet be
 * mapped to a rendered control id are emitted as ###path### placeholders and recorded in
 * htPendingJSRenderOperations. GetScopeEnabled decides throughout whether data is read and written
 * through the scope from getScope or through CEntity instances. RefreshScopeData drives the write
 * path, reloading process info and the scope before the posted combo value is stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Resources;
using System.Text.RegularExpressions;

using PrireNor.BL.Item;
using PrireNor.BL.User;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.Log.Extended;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog;
using PrireNor.PAL.Util;
using PrireNor.Render.ExceptionManagement;
using PrireNor.Render.Util;
using PrireNor.UI.Util;
using PrireNor.Util;
using PrireNor.WFES;

namespace PrireNor.Render {
    public partial class CMagicForm : IMagicForm, IDisposable {

        #region Control rendering methods

        /// <summary>
        /// Runs a user-field rule for one render and returns the HTML that the CUserField produces
        /// for it. Scope support is on only while scopes are enabled and the process is not
        /// completed. Any validation code the rule sets becomes a client guard that shows the
        /// message and stops submit. Every exception is rethrown as CMagicFormException carrying
        /// the rule expression, so callers see one exception type.
        /// </summary>
        protected virtual object ProcessRule(string sRuleExp, SPropertyForm sPF, object oValue, DataColumn dcInfo) {
            object oResult = null;
            try {
                CUserField cUF = new CUserField();

                bool supportScopes = this.GetScopeEnabled() && this.m_pInfo.ProcessState != EProcessState.Completed;
                SUserFieldInfo fieldInfo = new SUserFieldInfo();
                fieldInfo.m_sPropertyForm = sPF;
                fieldInfo.Value = oValue;
                fieldInfo.dcInfo = dcInfo;
                fieldInfo.SupportScopes = supportScopes;
                // A missing UFParameters entry in RenderEx is parsed as an empty string, so the
                // rule gets whatever table CUtil builds from empty input instead of failing on a
                // missing key.
                fieldInfo.Parameters = CUtil.GetHashTableFromString(
                    sPF.RenderEx.ContainsKey("UFParameters") ? sPF.RenderEx["UFParameters"].ToString() : string.Empty);
                CEntity oEntityInstance = null;

                // The xpath joins the form prefix and the render's name prefix; it is used both to
                // pick the entity instance and to give the API work item its context.
                String xpath = BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix, false);

                // With scope support off, the entity instance at the render's xpath is attached,
                // and if that lookup throws the form's root oEntity is attached instead; with
                // scope support on, no entity instance is attached to fieldInfo.
                if(supportScopes == false) {
                    try {
                        oEntityInstance = GetEMEntityXPath(xpath);
                    } catch(Exception) {
                        oEntityInstance = oEntity;
                    }
                    fieldInfo.EntityInstance = oEntityInstance;
                }

                CAPIWorkItem oApiWorkItem = this.getApiWorkItem(xpath);

                // The rule fills cUF, so GetHTMLData, ValidationCode and ValidationMessage are
                // read only after this call.
                m_oItem.processRule(sRuleExp, fieldInfo, cUF, this.m_Scope, oApiWorkItem, xpath,supportScopes);
                    

                oResult = cUF.GetHTMLData(sPF);

                // Example: ValidationCode x>5 with message Too big gives if (x>5) {
                // SetErrorMsg("Too big"); return false; }, appended after any guards already
                // collected for this render.
                if(cUF.ValidationCode != String.Empty)
                    sPF.arrUserValScript.Add(String.Format("if ({0}) {{ SetErrorMsg(\"{1}\"); return false; }}", cUF.ValidationCode, cUF.ValidationMessage));
                
            }
            catch(Exception exUserField) {
                throw new CMagicFormException(BaseApplicationException.ENumberError.erCodError, "Error processing Rule =" + sRuleExp + "; Error: " + exUserField.Message, exUserField, getParameters());
            }
            return oResult;
        }

        /// <summary>
        /// Picks the API work item for rule calls: the work item by m_idWorkItem when set,
        /// otherwise the one for m_idTask, otherwise a new CAPIWorkItem over the process info.
        /// Returns null only when m_pInfo is null. With scopes enabled the work item is given a
        /// context at xpathBase on each call.
        /// </summary>
        protected CAPIWorkItem getApiWorkItem(String xpathBase) {
            CAPIWorkItem apiwi = null;
            if(this.m_pInfo != null)
            {
                CWorkItem wi = null;
                if(this.m_idWorkItem != 0) {
                    wi = m_pInfo.getWorkItemById(this.m_idWorkItem);
                } else if(this.m_idTask != 0) {
                    wi = m_pInfo.getWorkItem(this.m_idTask);
                }
                if(wi != null) {
                    apiwi = wi.APIWorkItem;
                }

                if(apiwi == null) {
                    apiwi = new CAPIWorkItem(this.m_pInfo);
                }

                if(this.GetScopeEnabled() && apiwi != null) {
                    apiwi.createContext(xpathBase);
                }
            }
            return apiwi;
        }

        /// <summary>
        /// Uses the root entity's id as the context entity.
        /// </summary>
        protected virtual object ProcessRule(Guid idRule, bool bUseAsUpdateRule, string xpathContext) {
            return this.ProcessRule(idRule, bUseAsUpdateRule, xpathContext, this.oEntity.Id);
        }

        /// <summary>
        /// Runs a stored rule by id and returns its result. With scopes enabled the rule runs
        /// against the form xpath and xpathContext. Otherwise the entity at xpathContext is
        /// resolved and its id and surrogate key are passed. If that lookup throws, the path is cut
        /// back to just after its last ], so Order[2].Lines.Qty becomes Order[2]; a path without
        /// brackets becomes the empty path. The lookup is then retried once, and a failure of the
        /// retry is wrapped like any other error.
        /// </summary>
        protected virtual object ProcessRule(Guid idRule, bool bUseAsUpdateRule, string xpathContext, int idContextEntity) {
            object oResult = null;
            try {
                // The work item is built before the trailing dot is removed, so its context uses
                // xpathContext exactly as passed in.
                CAPIWorkItem oApiWorkItem = getApiWorkItem(xpathContext);

                // Example: Order.Lines. becomes Order.Lines.
                if(xpathContext.EndsWith(".")) {
                    xpathContext = xpathContext.Substring(0, xpathContext.Length - 1);
                }


                if(this.GetScopeEnabled()) {
                    oResult = m_oItem.processRule(idRule, BAUtil.BuildXPath(sXpathPrefix), xpathContext, m_oUser.Credential, bUseAsUpdateRule, oApiWorkItem, idContextEntity);
                } else {
                    try {
                        CEntity ent = GetEMEntityXPath(xpathContext);
                        oResult = m_oItem.processRule(idRule, ent.Id, ent.SurrogateKeyValue, m_oUser.Credential, bUseAsUpdateRule, oApiWorkItem);
                    } catch(Exception) {
                        if(xpathContext.Contains("[") && xpathContext.Contains("]"))
                            xpathContext = xpathContext.Substring(0, xpathContext.LastIndexOf("]") + 1);
                        else
                            xpathContext = "";
                        CEntity ent = GetEMEntityXPath(xpathContext);
                        oResult = m_oItem.processRule(idRule, ent.Id, ent.SurrogateKeyValue, m_oUser.Credential, bUseAsUpdateRule, oApiWorkItem);
                    }
                }
            } catch(CValidationException) {
                throw;
            }
            catch(Exception exUserField) {
                throw new CMagicFormException(BaseApplicationException.ENumberError.erCodError, "Error processing Rule =" + idRule + "; Error: " + exUserField.Message, exUserField, getParameters());
            }

            return oResult;
        }

        /// <summary>
        /// Reads this render's rows from the table named sTableName plus URVA and adds one client
        /// guard per row to arrUserValScript. The message is taken from the resource catalog by
        /// idRenderValidation, with the stored rdrValMessage passed along, and is escaped for
        /// JavaScript. Each guard also focuses the control named by prefix plus name. A missing
        /// table throws; a table with no rows for this render adds nothing.
        /// </summary>
        protected virtual void ParseRenderValidation(ref SPropertyForm sPF, string sTableName, DataSet dsFormInfo) {
            DataTable dt = dsFormInfo.Tables[sTableName + "URVA"];
            if(dt != null) {
                String[] arrsFilter = new string[] { "idRender = " + sPF.idRender };
                foreach(DataRow drRule in dt.Select(arrsFilter[0])) {
                    String sValidation = ParseRenderExpression(sPF, drRule["rdrValExpression"].ToString());
                    String sMessage = H.ParseStringJS((string)Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service
                                                          .GetStringMetadata(eMetadataType.FORM, "rdrValMessage", Convert.ToInt32(drRule["idRenderValidation"]), drRule["rdrValMessage"].ToString()));
                    sPF.arrUserValScript.Add(string.Format("if ({0}) {{ SetErrorMsg(\"{1}\"); BASetFocus(\"{2}\"); return false; }}",
                        sValidation, sMessage, sPF.sNamePrefix + sPF.sName));
                }
            } else {
                throw new ApplicationException("Render validation table not found for render " + sPF.idRender);
            }
        }

        /// <summary>
        /// Builds one script per behaviour row for this render: if (expression) { command }. An
        /// else { reset } is added when rdrBvrResetAppearance is 1, so the control returns to its
        /// default look whenever the condition is false. Scripts go to arrBvrScript in row order,
        /// and a missing URBV table throws.
        /// </summary>
        protected virtual void ParseRenderBehaviour(ref SPropertyForm sPF, string sTableName, DataSet dsFormInfo) {
            DataTable dt = dsFormInfo.Tables[sTableName + "URBV"];
            if(dt != null) {
                String[] arrsFilter = new string[] { "idRender = " + sPF.idRender };
                foreach(DataRow drRule in dt.Select(arrsFilter[0])) {
                    string sBehaviour = string.Empty;
                    sBehaviour = string.Format("if ({0}) {{ {1} }} ",
                        ParseRenderExpression(sPF, drRule["rdrBvrExpression"].ToString()),
                        ParseRenderCommand(ref sPF, drRule["rdrBvrCommand"].ToString()));
                    //Set reset command
                    if(Convert.ToByte(drRule["rdrBvrResetAppearance"]) == 1)
                        sBehaviour += string.Format(" else {{ {0} }} ", ParseRenderResetCommand(ref sPF));
                    sPF.arrBvrScript.Add(sBehaviour);
                }
            } else {
                throw new ApplicationException("Render behaviour table not found for render " + sPF.idRender);
            }
        }

        /// <summary>
        /// Builds one script per action row of this render from the URAC table and its target rows
        /// in URAT. An action with no targets adds nothing. Each target gives one command, and all
        /// commands share the action's condition. When rdrActResetAppearance is 1 the matching
        /// resets form the else branch, e.g. if (c) { A; B; } else { ResetRenderAppearance('a');
        /// ResetRenderAppearance('b'); }. A missing URAC table throws.
        /// </summary>
        protected virtual void ParseRenderAction(ref SPropertyForm sPF, string sTableName, DataSet dsFormInfo) {
            DataTable dtRenderAction = dsFormInfo.Tables[sTableName + "URAC"];
            DataTable dtRenderActionTargets = dsFormInfo.Tables[sTableName + "URAT"];
            if(dtRenderAction != null) {
                String[] arrsFilter = new string[] { "idRender = " + sPF.idRender };
                foreach(DataRow drRenderAction in dtRenderAction.Select(arrsFilter[0])) {
                    String[] arrsFilter2 = new string[] { "idRenderAction = " + drRenderAction["idRenderAction"] };
                    DataRow[] arrdrActionTargets = dtRenderActionTargets.Select(arrsFilter2[0]);
                    if(arrdrActionTargets.Length > 0) {
                        string[] actionCommands = new string[arrdrActionTargets.Length];
                        string[] arrsResetActionCommands = new string[arrdrActionTargets.Length];

                        String sScriptExpression;
                        int i = 0;
                        foreach(DataRow drActionTarget in arrdrActionTargets) {
                            // Read from the action row, so it is the same for every target of one
                            // action.
                            bool doReset = Convert.ToByte(drRenderAction["rdrActResetAppearance"]) == 1;
                            var rdrActPath = drActionTarget["rdrActTgtPath"].ToString();
                            // An associatedEntityList or associatedEntitySelector render gets its
                            // own name appended to the target path only when its path ends with
                            // the target path.
                            if(sPF.sXPath.EndsWith(rdrActPath) && (sPF.iType == (int)BAControlsRender.RendersIDs.associatedEntityList || sPF.iType == (int)BAControlsRender.RendersIDs.associatedEntitySelector)) {
                                rdrActPath += "." + sPF.sName;
                            }
                            // An empty path here means the stored target path was empty and
                            // nothing was appended, so ParseRenderCommand falls back to idGroup
                            // and gives an empty command when the group is not positive.
                            if(String.IsNullOrEmpty(rdrActPath)) {
                                actionCommands[i] = ParseRenderCommand(ref sPF, drActionTarget["rdrActTgtPath"].ToString(), Prirenor.UtilCommon.UtilCommons.NullToInt(drActionTarget["idGroup"], 0), drActionTarget["rdrActTgtCommand"].ToString());
                                if(doReset)
                                    arrsResetActionCommands[i] = ParseRenderResetCommand(ref sPF, drActionTarget["rdrActTgtPath"].ToString(), Prirenor.UtilCommon.UtilCommons.NullToInt(drActionTarget["idGroup"], 0));
                            } else {
                                var target = drActionTarget["rdrActTgtCommand"].ToString();
                                var wildcard = "###" + rdrActPath + "###";
                                // Maps the target path to a key of htRenderPaths; null means no
                                // control has been registered for it yet.
                                var key = this.getMatchKeyForRenderJSOperations(rdrActPath, sPF);
                                if(key != null) {
                                    var control_id = htRenderPaths[key];
                                    actionCommands[i] = target.Replace("<name>", control_id) + ";";
                                    if(doReset)
                                        arrsResetActionCommands[i] = $"ResetRenderAppearance('{control_id}');";
                                } else {
                                    // The target is not rendered yet, so the command refers to a
                                    // ###path### placeholder. The path is recorded once in
                                    // htPendingJSRenderOperations so the placeholder can later be
                                    // swapped for the real control id.
                                    if(!this.htPendingJSRenderOperations.ContainsKey(rdrActPath)) {
                                        this.htPendingJSRenderOperations.Add(rdrActPath, wildcard);
                                    }
                                    actionCommands[i] = target.Replace("<name>", wildcard) + ";";
                                    if(doReset)
                                        arrsResetActionCommands[i] = $"ResetRenderAppearance('{wildcard}');";
                                }
                            }
                            i++;
                        }

                        // Commands are joined with spaces in target order inside the branch
                        // guarded by the parsed action expression.
                        sScriptExpression = string.Format("if ({0}) {{ {1} }} ", ParseRenderExpression(sPF, drRenderAction["rdrActExpression"].ToString()), String.Join(" ", actionCommands));

                        if(Convert.ToByte(drRenderAction["rdrActResetAppearance"]) == 1)
                            sScriptExpression += string.Format(" else {{ {0} }} ", String.Join(" ", arrsResetActionCommands));

                        sPF.arrActScript.Add(sScriptExpression);
                    }
                }
            } else {
                throw new ApplicationException("Render action table not found for render " + sPF.idRender);
            }
        }

        /// <summary>
        /// Converts a stored condition into JavaScript. Render references found by regexJSRender
        /// are replaced one by one through ReplaceRender. Decimals written with a comma outside
        /// string literals get a dot, and regexFunc and regexDateLiteral then rewrite function
        /// calls and date literals. It also sets m_sTempEntContext, which other members share, to
        /// the render's name prefix, or to empty for the associated-entity render types.
        /// </summary>
        protected virtual String ParseRenderExpression(SPropertyForm sPF, String sExp) {
            m_sTempEntContext = sPF.sNamePrefix;
            if((BAControlsRender.RendersIDs.associatedEntity == (BAControlsRender.RendersIDs)sPF.iType) || (BAControlsRender.RendersIDs.associatedEntityList == (BAControlsRender.RendersIDs)sPF.iType) || (BAControlsRender.RendersIDs.associatedEntitySelector == (BAControlsRender.RendersIDs)sPF.iType))
                m_sTempEntContext = "";
            var sRenderExp = sExp;
            Int32 iIdxStart = 0;

            foreach(Match matchRender in this.regexJSRender.Matches(sExp)) {
                String sMatchValue = matchRender.Value;
                // For list and selector renders, a reference to the render's own path is extended
                // with the render name, e.g. Order.Lines on a render named Qty becomes
                // Order.Lines.Qty, so it points at the control itself.
                if((BAControlsRender.RendersIDs)sPF.iType == BAControlsRender.RendersIDs.associatedEntityList || (BAControlsRender.RendersIDs)sPF.iType == BAControlsRender.RendersIDs.associatedEntitySelector) {
                    if(sPF.sXPath.EndsWith(sMatchValue.Trim())) {
                        sMatchValue = sMatchValue.Trim() + "." + sPF.sName;
                    }
                }
                // Matches come from the original sExp, but replacements go into sRenderExp, so the
                // search for each match starts where the previous replacement ended.
                Int32 iIdx = sRenderExp.IndexOf(matchRender.Value, iIdxStart);
                iIdxStart = iIdx + matchRender.Length;
                String sRenderValue = this.ReplaceRender(sMatchValue);
                sRenderExp = sRenderExp.Substring(0, iIdx) + sRenderValue + sRenderExp.Substring(iIdxStart);
                // The next search starts just past the inserted text: a 1 character match at index
                // 0 replaced by 20 characters sets the start to 20, so text inside a replacement
                // is never matched again.
                iIdxStart = sRenderExp.Substring(0, iIdx).Length + sRenderValue.Length;
            }

            //Replace decimals in JS functions 
            String sRenderExpTemp = sRenderExp;
            foreach(Match matchDecimalDigit in this.regexDecimal.Matches(sRenderExp)) {
                // Splitting the prefix on double quotes gives an odd count when it holds an even
                // number of quotes, meaning the match lies outside a string literal; only then is
                // the comma turned into a dot, so 1,5 becomes 1.5.
                if(sRenderExp.Substring(0, matchDecimalDigit.Index).Split('\"').Length % 2 == 1) {
                    sRenderExpTemp = sRenderExpTemp.Replace(matchDecimalDigit.Value, matchDecimalDigit.Value.Replace(",", "."));
                }
            }
            sRenderExp = sRenderExpTemp;

            //Already defined PrireNor functions
            sRenderExp = regexFunc.Replace(sRenderExp, "$1(\"$2\"");
            sRenderExp = regexDateLiteral.Replace(sRenderExp, "new Date($0).getDateString()");
            return sRenderExp;
        }

        /// <summary>
        /// Replaces &lt;name&gt; with the render's full control name. bHasRequiredBehaviour becomes
        /// true once any command starts with SetRenderAppearance('&lt;name&gt;',true,true. It is
        /// never cleared here, because the test is skipped once the flag is set.
        /// </summary>
        protected virtual string ParseRenderCommand(ref SPropertyForm sPF, string sExp) {
            if(!sPF.bHasRequiredBehaviour) {
                sPF.bHasRequiredBehaviour = sExp.StartsWith("SetRenderAppearance('<name>',true,true");
            }
            return sExp.Replace("<name>", sPF.sNamePrefix + sPF.sName);
        }

        protected virtual string ParseRenderResetCommand(ref SPropertyForm sPF) {
            return string.Format("ResetRenderAppearance('{0}');", sPF.sNamePrefix + sPF.sName);
        }

        /// <summary>
        /// Builds a command for an action target. A target path becomes a control name by turning
        /// dots into double underscores after the name prefix, e.g. prefix p_ and Customer.Name
        /// give p_Customer__Name. Unless the render itself is a form, that name is added to
        /// m_arrsRequiredActionRenders. Without a path a positive idGroup replaces &lt;name&gt;;
        /// with neither, the result is empty.
        /// </summary>
        protected virtual string ParseRenderCommand(ref SPropertyForm sPF, string sTargetPath, int idGroup, string sExp) {
            if(sTargetPath.Length > 0) {
                string sPrefix = sPF.sNamePrefix + sTargetPath.Replace(".", "__");
                //Se añade a la lista de actions, para que lo ejecuten en el oncompleted de la forma.
                if(sPF.iType != (int)BAControlsRender.RendersIDs.forms)
                    this.m_arrsRequiredActionRenders.Add(sPrefix);

                return sExp.Replace("<name>", sPrefix) + ";";
            } else if(idGroup > 0)
                return sExp.Replace("<name>", idGroup.ToString()) + ";";
            else
                return string.Empty;
        }

        /// <summary>
        /// Follows the same path and group rules as the target command builder, but yields a reset
        /// call: ResetRenderAppearance for a control, ResetGroupAppearance for a group, or an empty
        /// string otherwise.
        /// </summary>
        protected virtual string ParseRenderResetCommand(ref SPropertyForm sPF, string sTargetPath, int idGroup) {
            if(sTargetPath.Length > 0) {
                string sPrefix = sPF.sNamePrefix + sTargetPath.Replace(".", "__");
                return string.Format("ResetRenderAppearance('{0}');", sPrefix);
            } else if(idGroup > 0)
                return string.Format("ResetGroupAppearance('{0}');", idGroup);
            else
                return string.Empty;
        }

        protected virtual String ReplaceRender(Match matchRender) {
            return this.ReplaceRender(matchRender.Value);
        }

        /// <summary>
        /// Turns one matched token into JavaScript. A token in angle brackets, with scopes enabled,
        /// is read from the scope by its inner path and returned as an encoded string literal, or
        /// "" when null. A token ending with &gt; alone has that sign removed and put back after
        /// the result, so Amount&gt; becomes GetTypedValue("id") &gt;. Quoted literals and the
        /// listed helper names are returned as they are; anything else is treated as a render path.
        /// </summary>
        protected virtual String ReplaceRender(String matchValue) {
            bool bAddEnter = false;
            bool bAsString;

            if(matchValue.StartsWith("<") && matchValue.EndsWith(">")) {
                // With scopes disabled an angle-bracket token is not read from the scope and falls
                // through to the cases below with its brackets kept.
                if(this.GetScopeEnabled()) {
                    var val = (((PrireNor.PAL.IXPathable)this.getScope()).getXPath(matchValue.Substring(1, matchValue.Length - 2)));

                    // if the value is null, return ""
                    if(val == null) return "\"\"";
                    return "\"" + System.Web.HttpUtility.JavaScriptStringEncode(val.ToString()) + "\"";
                }
            } else if(matchValue.EndsWith(">")) {
                matchValue = matchValue.Substring(0, matchValue.Length - 1);
                bAddEnter = true;
            }

            bool isQuoted = matchValue[0] == '\"' && matchValue[matchValue.Length - 1] == '\"';
            bAsString = matchValue == "BAIsBlank"
                || matchValue == "BABeginString"
                || matchValue == "BAContainsString"
                || matchValue == "BAIsChecked"
                || matchValue == "BAYesSelected"
                || matchValue == "BANoSelected"
                || matchValue == "BAFileUploaded"
                || matchValue == "BALetterEdited"
                || matchValue == "BANow"
                || matchValue == "BAIsInvalidEmail"
                || matchValue == "BAIsTrue"
                || matchValue == "BAIsFalse"
                || matchValue == "BADate";

            if(!isQuoted && !bAsString) {
                // Example: Customer.Name becomes Customer__Name. The real control id from
                // htRenderPaths replaces it when getMatchKeyForRenderJSOperations finds a key,
                // with currentSPF as the render.
                String jsRenderPath = matchValue.Replace(".", "__").Trim();
                String jsRenderPathWildcard = "###" + jsRenderPath + "###";
                String sRealRenderId = this.getMatchKeyForRenderJSOperations(jsRenderPath, currentSPF);

                if(sRealRenderId != null) {
                    return string.Format("GetTypedValue(\"{0}\") {1}",
                                   htRenderPaths[sRealRenderId], (bAddEnter ? ">" : ""));
                } else {
                    // Unknown paths use the ###path### placeholder and are recorded once in the
                    // same pending table that ParseRenderAction fills.
                    if(!this.htPendingJSRenderOperations.ContainsKey(jsRenderPath)) {
                        this.htPendingJSRenderOperations.Add(jsRenderPath, jsRenderPathWildcard);
                    }
                    return string.Format("GetTypedValue(\"{0}\") {1}",
                                   jsRenderPathWildcard, (bAddEnter ? ">" : ""));
                }
            }

            return matchValue + (bAddEnter ? ">" : "");
        }

        #endregion
        #region CSlice Methods

        protected virtual CEntity GetEntityInstance(String sAttribPath) {
            return this.GetEntityInstance(sAttribPath, false, null);
        }

        protected virtual CEntity GetEntityInstance(String sAttribPath, bool bAddEntity) {
            return this.GetEntityInstance(sAttribPath, bAddEntity, null);
        }

        protected virtual CEntity GetEntityInstance(String sAttribPath, CEntity oRootEntity) {
            return this.GetEntityInstance(sAttribPath, false, oRootEntity);
        }

        /// <summary>
        /// Walks an attribute path from the root entity, which is oEntity unless oRootEntity is
        /// given. It returns the entity that owns the last segment, not the entity that segment
        /// points to: for Customer.Address.City, whose first two segments are relations, the result
        /// is the Address instance. A relation attribute moves the walk to its related instance; a
        /// fact moves it to the instance returned for the fact's right entity with a null key. An
        /// unknown segment throws with the InvalidEntityPath message.
        /// </summary>
        protected virtual CEntity GetEntityInstance(String sAttribPath, bool bAddEntity, CEntity oRootEntity) {
            //The attribute path must have entities and attributes defined only, not tables
            sAttribPath = BACEntityManagerUtil.convertXPathToMetadata(BAUtil.BuildXPath(sAttribPath));
            // The path is first rebuilt and converted to metadata form, so table parts are dropped
            // and only entity and attribute names are split into segments.
            String[] arrsAttribPath = GetAttribPathArray(sAttribPath);
            CEntity oEntityInstance = (oRootEntity == null ? oEntity : oRootEntity);

            //If the entity is not saved, save to ensure all object attributes are defined
            if(IsNull(oEntityInstance.SurrogateKeyValue) & bAddEntity) {
                // If the entity has a "Name" attribute, set to null.
                if(oEntityInstance.DisplayAttrib.Length > 0 && IsNull(oEntityInstance.Attributes[oEntityInstance.DisplayAttrib].Value)) {
                    oEntityInstance.Attributes[oEntityInstance.DisplayAttrib].Value = System.DBNull.Value;
                }
                oEntityInstance.Add(true);
            }

            //For all attributes in the specified path, get the entity instance
            CEntity oCurrentEntity = (oRootEntity == null ? oEntity : oRootEntity);
            for(int iIdx = 0; iIdx < arrsAttribPath.Length; iIdx++) {
                oEntityInstance = oCurrentEntity;
                //if is an Attribute
                if(oEntityInstance.Attributes.ContainsKey(arrsAttribPath[iIdx])) {
                    CAttribute oAttribute = oEntityInstance.Attributes[arrsAttribPath[iIdx]];

                    //If this isn't the latest attribute in the path and is a relation
                    if(iIdx < arrsAttribPath.Length - 1 && oAttribute.IdRelatedEntity > 0) {
                        // Only relations before the last segment are followed, so the last segment
                        // is never resolved to its related entity.
                        oCurrentEntity = GetEntityInstance(oAttribute.IdRelatedEntity, oAttribute.Value);

                        //If the entity is not saved, save to ensure all object attributes are defined
                        if(IsNull(oCurrentEntity.SurrogateKeyValue) & bAddEntity) {
                            // If the entity has a "Name" attribute, set to null.
                            CEntity oChildEntity = CEntityManager.GetEntity(oAttribute.IdRelatedEntity);
                            if(oChildEntity.DisplayAttrib.Length > 0) {
                                oChildEntity.Attributes[oChildEntity.DisplayAttrib].Value = System.DBNull.Value;
                            }

                            if(oChildEntity.SurrogateKeyType == EntityKeyType.tpdSearchKeys) {
                                try {
                                    // Search-key entities must have all key values filled before
                                    // being added, except when this relation is the segment just
                                    // before the last one.
                                    if(iIdx < arrsAttribPath.Length - 2 && oChildEntity.KeyAttributeValuesFilled == false) {
                                        throw new CEntityManagerException(BaseApplicationException.ENumberError.erGeneral, string.Format("Entity could not be added, please fill all values: {0}", oChildEntity.Name));
                                    }
                                } catch(CEntityManagerException) {
                                    throw new CEntityManagerException(BaseApplicationException.ENumberError.erGeneral, string.Format("Entity could not be added, please fill all values: {0}", oChildEntity.Name));
                                }
                            }

                            // The new key is stored in the parent's attribute and the parent is
                            // updated so the relation is kept; the walk continues from the added
                            // child.
                            oAttribute.Value = oChildEntity.Add(true);
                            oCurrentEntity = oChildEntity;

                            //Update the original instance (keep references)
                            oEntityInstance.Update();
                        }
                    }
                } else if(oEntityInstance.Facts.ContainsKey(arrsAttribPath[iIdx])) {
                    CFact oFact = oEntityInstance.Facts[arrsAttribPath[iIdx]];
                    oCurrentEntity = GetEntityInstance(oFact.IdRightEntity, null);
                } else {
                    // The message is formatted with the current entity name and the whole
                    // converted path.
                    throw new ApplicationException(string.Format(CResourceManager.RM.GetString("InvalidEntityPath"), oEntityInstance.Name, sAttribPath));
                }
            }
            return oEntityInstance;
        }

        protected virtual CEntity GetEntityRelInstance(String sAttribPath) {
            return GetEntityRelInstance(oEntity, sAttribPath);
        }

        protected virtual CEntity GetEntityRelInstance(CEntity oEntParent, String sAttribPath) {
            return BACEntityManagerUtil.GetEMEntityXPath(oEntParent, BAUtil.BuildXPath(sAttribPath));
        }

        /// <summary>
        /// Finds the scope for this form, and the first applicable source wins: the cached m_Scope,
        /// a scope id from the idScope query field, the work item by m_idWorkItem, the task from
        /// h_idTask, or the case scope of idCase. When m_pInfo is null it is loaded from the idCase
        /// query field and kept for later calls. Returns null when no source applies, and the
        /// result is not stored in m_Scope here.
        /// </summary>
        protected IScopeable getScope() {
            if(this.m_Scope != null) return this.m_Scope;

            IScopeable scope = null;

            // idScope is send only in very special cases
            int scopeId = this.A.ReadQFInt("idScope");
            if(scopeId > 0) {
                scope = this._scopeManager.getScope(scopeId);
                return scope;
            }

            // Look for the case information in the work item or the task and load the scope
            CWorkItem wi = null;
            if(m_pInfo == null) {
                int idCaseParam = A.ReadQFInt("idCase");
                m_pInfo = m_oItem.GetProcessInfo(this.m_oUser, idCaseParam);
            }
            if(this.m_idWorkItem > 0) {
                wi = m_pInfo.getWorkItemById(this.m_idWorkItem, false);
            } else if(A.ReadQFInt("h_idTask") != 0) {
                wi = m_pInfo.getWorkItem(A.ReadQFInt("h_idTask"));
            } else if(this.idCase > 0) {
                scope = this._scopeManager.getCaseScope(this.idCase);
            }
            if(wi != null) {
                scope = wi.Scope;
            }
            return scope;
        }

        /// <summary>
        /// Clears an association before it is rebuilt. values holds three colon-separated parts:
        /// the xpath of the related entities, the xpath of the base entities and a fact name. That
        /// fact is set to an empty list on every related entity. It is also cleared on every base
        /// entity when the base entity's metadata defines a fact by that name.
        /// </summary>
        protected virtual void cleanAssociation(String key, String values) {
            Int32 idSearchKey = Convert.ToInt32(key);
            string[] arrSiden = values.Split(':');

            string sXpathRelationedEntities = PrireNor.PAL.Util.BAUtil.BuildXPath(arrSiden[0], false);
            string sXpathBaseEntities = PrireNor.PAL.Util.BAUtil.BuildXPath(arrSiden[1], false);
            string sFactNameBaseToRel = arrSiden[2];

            var oRelatedEntities = PrireNor.Util.CHelper.GetValueAsCollection(getScope().getXPath(sXpathRelationedEntities));

            if(oRelatedEntities != null) {
                foreach(BaseEntity oRelatedEntity in oRelatedEntities) {
                    // Borra la relación
                    oRelatedEntity.setXPath(sFactNameBaseToRel, new System.Collections.ArrayList());
                }
            }

            string sMetadataXpathToRelatedEntity = BACEntityManagerUtil.convertXPathToMetadata(sXpathBaseEntities);
            CEntity oBaseEntityHead = GetEMEntityXPath(sMetadataXpathToRelatedEntity);

            // Only a fact of that name on the base entity metadata marks the relation as
            // one-to-many; otherwise base entities are left unchanged.
            bool isOneToMany = oBaseEntityHead.Facts.ContainsKey(sFactNameBaseToRel);

            if(isOneToMany) {
                var oBaseEntities = PrireNor.Util.CHelper.GetValueAsCollection(getScope().getXPath(sXpathBaseEntities));
                if(oBaseEntities != null) {
                    foreach(BaseEntity oBaseEntity in oBaseEntities) {
                        // Borra la relación
                        oBaseEntity.setXPath(sFactNameBaseToRel, new System.Collections.ArrayList());
                    }
                }
            }
        }

        /// <summary>
        /// Makes the appropriate FACTs between Base Entity and Selected Related Entities. It will overwrite an
        /// existing association and remove related entities no longer selected.
        /// </summary>
        /// <param name="key">$key - idSearchKey</param>
        /// <param name="values">$values - in format: FactFromBaseToRel1:FactFromRel1ToBase:FactFromBaseToRel2:FactFromRel2ToBase:FactNameWorkItemToRelated--RE1,RE2,REn--</param>
        /// <param name="bNewAssociation"><code>false</code> if it should ensure the relations are unique, or
        /// <code>true</code> if the one to many relation should be removed from existing relations</param>
        protected virtual void DoAssociation(string key, string values, bool bNewAssociation) {
            // Everything up to and including the first double underscore is dropped, e.g.
            // x__Order__Header becomes Order__Header, which is then built into the xpath of the
            // base entity.
            key = key.Substring(key.IndexOf("__") + 2);
            string arrsRelatedEntityPath = BAUtil.BuildXPath(key, false);
            // values needs at least five colon-separated parts: forward fact, reverse fact, xpath
            // of the candidate entities, a comma list of keys, and further keys appended to that
            // list. For example a:b:c:1,2:3 gives keys 1, 2 and 3.
            string[] arrSiden = values.Split(':');
            string sRelFactName = arrSiden[0];
            string sBaseFactName = arrSiden[1];
            string sChkIndFactName = arrSiden[2];
            string condSearch = arrSiden[3];

            if(arrSiden[4].Length > 0) {
                if(condSearch.Length > 0) condSearch += ",";
                condSearch += arrSiden[4];
            }

            string[] arrKeyFieldCond = condSearch.Split(',');
            string[] arrRes = new string[arrKeyFieldCond.Length];

            BaseEntity oBaseEntity;
            // The association xpath must resolve to a single BaseEntity in the scope; any other
            // value throws with its type name.
            Object oAux = getScope().getXPath(arrsRelatedEntityPath);
            if(oAux is BaseEntity) {
                oBaseEntity = (BaseEntity)oAux;
            } else {
                throw new ApplicationException("XPath for Association Control is wrong defined, it must specify an Entity but is returning an object of type: " + oAux.GetType().Name);
            }

            String metadataXpath = BACEntityManagerUtil.convertXPathToMetadata(arrsRelatedEntityPath);
            CEntity oEnt = BACEntityManagerUtil.GetEMEntityXPath(oEntity, metadataXpath);
            // isRelFact checks the entity at the association path for the forward fact, and
            // isChkFact checks the entity at the candidate path for the reverse fact. Each side is
            // written only when its fact exists.
            bool isRelFact = oEnt.Facts.ContainsKey(sRelFactName);

            metadataXpath = BACEntityManagerUtil.convertXPathToMetadata(sChkIndFactName);
            oEnt = BACEntityManagerUtil.GetEMEntityXPath(oEntity, metadataXpath);
            bool isChkFact = oEnt.Facts.ContainsKey(sBaseFactName);

            // Existing forward relations are removed first, so the new selection replaces the old
            // one instead of extending it.
            if(isRelFact) {
                oBaseEntity.removeRelation(sRelFactName, false);
            }

            // For a new association every candidate first loses its reverse relation, so only
            // candidates selected in this call end up linked back to this base entity.
            if(isChkFact && bNewAssociation) {
                foreach(BaseEntity oRemoveBase in (System.Collections.ArrayList)BAPropertyUtils.getValueAsCollection(getScope().getXPath(sChkIndFactName))) {
                    oRemoveBase.removeRelation(sBaseFactName, false);
                }
            }

            // With neither a candidate path nor a key list there is nothing to add, and the call
            // ends after the removals.
            if(IsEmpty(arrSiden[2]) && IsEmpty(arrSiden[3])) {
                return;
            }

            // The forward list is copied so it can be extended and then written back whole with
            // setXPath.
            System.Collections.ArrayList oRelEnts = new System.Collections.ArrayList((System.Collections.ArrayList)oBaseEntity.getXPath(sRelFactName));
            // Each non-blank key picks one candidate at candidatePath__key, and candidates that
            // resolve to null are skipped. The forward list gains the candidate and the
            // candidate's reverse list gains the base entity, each only when its fact exists.
            for(int iIdx = 0; iIdx < arrKeyFieldCond.Length; iIdx++) {
                if(arrKeyFieldCond[iIdx].Trim().Length == 0) continue;
                string sRawRelXpath = sChkIndFactName + "__" + arrKeyFieldCond[iIdx].Trim();
                string sRelXpath = BAUtil.BuildXPath(sRawRelXpath, false);
                BaseEntity oRelBaseEntity = (BaseEntity)getScope().getXPath(sRelXpath);
                if(oRelBaseEntity != null) {
                    System.Collections.ArrayList oRelationList = new System.Collections.ArrayList((System.Collections.ArrayList)oRelBaseEntity.getXPath(sBaseFactName));
                    if(oBaseEntity != null) {
                        if(isRelFact) oRelEnts.Add(oRelBaseEntity);
                        if(isChkFact) oRelationList.Add(oBaseEntity);
                    }
                    oRelBaseEntity.setXPath(sBaseFactName, oRelationList);

                    // When the global cache holds a TST entry for this case, an index-of xpath for
                    // the base entity is evaluated on the scope. Its result is not kept, and the
                    // candidate xpath is recorded in arrRes at the key's position.
                    if(CCacheManager.GlobalCache.GetData("TST", m_Scope.IdCase.ToString()) != null) {
                        var entName = BACEntityManagerUtil.convertXPathToMetadata(arrsRelatedEntityPath);
                        String xpath4index = "index-of(" + entName + ".id," + oBaseEntity.getId() + ")";
                        m_Scope.getXPath(xpath4index);
                        arrRes[iIdx] = sRelXpath;
                    }
                }
            }
            oBaseEntity.setXPath(sRelFactName, oRelEnts);


            // With the same TST entry, an index-of xpath is evaluated for each related entity in
            // forward-list order, using the recorded candidate xpaths.
            if(CCacheManager.GlobalCache.GetData("TST", m_Scope.IdCase.ToString()) != null) {
                int iCont = 0;
                foreach(BaseEntity o in oRelEnts) {
                    var entName = BACEntityManagerUtil.convertXPathToMetadata(arrRes[iCont]);
                    String xpath4index = "index-of(" + entName + ".id," + o.getId() + ")";
                    m_Scope.getXPath(xpath4index);
                    iCont++;
                }
            }
        }

        /// <summary>
        /// Applies posted form data to the model, and the order matters. The XPath log is started
        /// for the work item, process info is reloaded, the form-data flag is set, and with scopes
        /// enabled m_Scope is taken from getScope before the refresh overload runs. For a
        /// join-search request the posted combo value is then stored. Finally the scope is
        /// committed and history serialized, or the root entity updated, and the form-data flag
        /// cleared.
        /// </summary>
        protected void RefreshScopeData(string sButton) {
            bool resetLogValue = false;
            XPathLog.startWorkItem(this.m_idWorkItem);
            m_pInfo = m_oItem.GetProcessInfo(this.m_oUser, this.idCase);
            XPathLog.setDataFromForm(true);

            if(GetScopeEnabled()) {
                m_Scope = getScope();
            }

            // A join-search request names the combo field in the hidden JoinSearchData field; its
            // known prefixes are stripped to leave the combo's xpath.
            bool isComboRequest = sButton == sBtnJoinSearch;
            string xpathCombo = "";
            string valueCombo = "";
            if(isComboRequest) {
                valueCombo = A.ReadQFString(PrireNor.Defs.MagicFormDefs.pfxHidden + "JoinSearchData");
                xpathCombo = valueCombo;
                if(xpathCombo.StartsWith(PrireNor.Defs.MagicFormDefs.pfxHidden + "JSDD_"))
                    xpathCombo = xpathCombo.Substring(7);
                if(xpathCombo.StartsWith(PrireNor.Defs.MagicFormDefs.pfxHidden))
                    xpathCombo = xpathCombo.Substring(2);
                if(xpathCombo.StartsWith("JSF_") || xpathCombo.StartsWith("JSF_"))
                    xpathCombo = xpathCombo.Substring(4);

                // Whether the log was already stopped is remembered, so that stopLog(true) is
                // called once the refresh overload has run.
                if(XPathLog.logIsStopped()) {
                    resetLogValue = true;
                }
            }

            this.RefreshScopeData(isComboRequest, PrireNor.PAL.Util.BAUtil.BuildXPath(xpathCombo));

            if(resetLogValue)
                XPathLog.stopLog(true);

            if(isComboRequest) {
                // Reads the posted value of the field whose name was given in JoinSearchData.
                var val = A.ReadQFString(valueCombo);

                /// For Fixed List in ExtJS, the combobox has "ID" display and the hidden "Value" to be stored. So, in order to do so
                /// I'll have to search the appropiate entity with the "ID" value and store it on it's hidden value.
                /// Read all variables to find the appropiate ID display for the stored hidden value.
                /// Scenario:
                /// hidden_value(id) -> 1939
                /// Combo(name) - "Red"
                /// 
                var xpathComboCommon = BAUtil.BuildXPath(this.sXpathMetadataPrefix + xpathCombo);
                xpathComboCommon = PrireNor.PAL.Util.BACEntityManagerUtil.convertXPathToMetadata(xpathComboCommon);
                bool allowProcess = true;
                Object vcCheck = null;

                try {
                    var emAtt = this.GetEMAttXPath(xpathComboCommon);
                    vcCheck = FormatValue(val, emAtt.Type);

                    // For a plain attribute the posted value is matched against existing instances
                    // of the attribute's entity. Example: for xpath Order__Color__Name and value
                    // Red, the Color instance whose Name is Red is found and its surrogate key
                    // becomes the value. The xpath is cut back to Order__Color so the key is
                    // stored on the relation, and when no instance matches the value stored is
                    // null.
                    if(emAtt.IdRelatedEntity <= 0) {                        
                        string[] arrsAttribPath = BACEntityManagerUtil.GetAttPathArray(this.sXpathMetadataPrefix + xpathCombo);
                        xpathCombo = xpathCombo.Substring(0, xpathCombo.LastIndexOf("__"));

                        if(CEntityManager.ExistsEntityInstance(emAtt.IdEnt, emAtt.Id, vcCheck) > 0) {
                            CEntity oEntityToAdd = CEntityManager.GetEntity(emAtt.IdEnt, arrsAttribPath[arrsAttribPath.Length - 1], vcCheck);
                            
                            // Special case: when viewing a disabled task report and the fixed list contains references to disabled entities,
                            // the incoming ID doesn't exist anymore and the entity shouldn't be added.
                            if(oEntityToAdd.Type == Prirenor.Interfaces.Entities.EntityType.Notification && oEntityToAdd.Disabled) {
                                allowProcess = false;
                            } else if(oEntityToAdd.SourceType == EntitySourceType.eForm && oEntityToAdd.VirtualStatus == InstanceVirtualStatus.isOut) {
                                allowProcess = false;
                            } else {
                                vcCheck = oEntityToAdd.SurrogateKeyValue;
                            }
                        } else {
                            vcCheck = null;
                        }
                    }
                } catch(CEntityManagerException existsEx) {
                    if(existsEx.codError == 301) {
                        throw new CValidationException(CValidationException.ENumberError.erNone, CResourceManager.RM.GetString("JSF_DuplicatedResult"), false);
                    }
                    var att = m_Scope.getItemDefinition(xpathComboCommon);
                    vcCheck = FormatValue(val, att.getDataType());
                } catch(Exception) {
                    //Scope check
                    var att = m_Scope.getItemDefinition(xpathComboCommon);
                    vcCheck = FormatValue(val, att.getDataType());
                }

                // allowProcess is false only for disabled notification entities and form-sourced
                // instances marked isOut; in those cases nothing is stored.
                if(allowProcess) {
                    if(GetScopeEnabled()) {
                        // In scope mode the value goes into the scope and the XPath log is
                        // stopped; otherwise it is written into the entity model at the same
                        // xpath.
                        m_Scope.setXPath(BAUtil.BuildXPath(this.sXpathPrefix + xpathCombo), vcCheck);
                        XPathLog.logIsStopped();
                        XPathLog.stopLog(false);

                        // With a TST cache entry for the case, every attribute of the combo's
                        // entity is read through the scope, except for notification entities, and
                        // the values read are not used.
                        if(CCacheManager.GlobalCache.GetData("TST", m_Scope.IdCase.ToString()) != null) {
                            var xpathComboBase = BAUtil.BuildXPath(this.sXpathPrefix + xpathCombo);
                            var metadataXpath = BACEntityManagerUtil.convertXPathToMetadata(xpathComboBase);
                            CEntity EntitySrc = BACEntityManagerUtil.GetEMEntityXPath(this.m_oEntity, metadataXpath);
                            if(EntitySrc.Type != Prirenor.Interfaces.Entities.EntityType.Notification) {
                                var attEnum = (EntitySrc.Attributes).GetEnumerator();
                                while(attEnum.MoveNext()) {
                                    m_Scope.getXPath(xpathComboBase + "." + attEnum.Key);
                                }
                            }
                        }
                    } else {
                        this.SetEMValueXPath(BAUtil.BuildXPath(this.sXpathPrefix + xpathCombo), vcCheck);
                    }
                }
            }

            // Set scope for PrireNor Scope Schema
            if(GetScopeEnabled()) {
                // Commit runs only when the scope's runtime type name equals IScopeable, while
                // history is serialized for any scope.
                if(m_Scope.GetType().Name.Equals("IScopeable")) { //BA_SCOPE_SCHEMA compatibility
                    m_Scope.commit();
                }

                HistoryLogManager.serialize();
            } else {
                // Without scopes the root entity is updated so the stored combo value and
                // refreshed data are kept.
                this.oEntity.Update();
            }

            XPathLog.setDataFromForm(false);
        }

        #endregion
    }
}
