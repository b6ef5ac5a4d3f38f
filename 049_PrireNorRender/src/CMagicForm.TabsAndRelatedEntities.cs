/*
 * Turns posted form values and stored data into what this form renders and saves. It formats
 * values for display, reads the category from the query string, creates cases, and persists either
 * the scope tree or the bound entity. It writes the tab header and footer, builds tab lists from a
 * property-definition table, and applies posted keys to entities, related entities and facts by
 * splitting composite keys on "__". These methods share the form's state: m_pInfo, m_Scope,
 * m_oItem, m_oUser, m_alPrpTab, m_idTask, m_idWorkItem and m_aUserWorkItem. NewCase must load
 * m_pInfo before it calls serializeScopeData.
 */
using System;
using System.Collections;
using System.Data;

using PrireNor.UI.Util;
using PrireNor.Util;
using PrireNor.Defs;
using PrireNor.BL;
using PrireNor.BL.User;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine;
using PrireNor.Rules;
using PrireNor.Organization;
using PrireNor.Render.Util;
using PrireNor.Render.ExceptionManagement;
using Prirenor.DA.Defs;
using Prirenor.Trace;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.Settings;
using Prirenor.DataServices;
using Prirenor.Persistence;
using Prirenor.Injection;

using PrireNor.Defs.AppDomains.Interfaces;

using PrireNor.PAL;
using PrireNor.PAL.Util;
using Prirenor.Metadata.BusinessRules.Rules;
using Prirenor.Metadata;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render
{
    public partial class CMagicForm : IMagicForm, IDisposable
    {

#region Propiedades Privadas

        /// <summary>
        /// Formats the value to render.
        /// </summary>
        /// <param name="oValue">The o value.</param>
        /// <param name="eDataType">Type of the e data.</param>
        /// <param name="bHour">if set to <c>true</c> [b hour].</param>
        /// <param name="bShowCurrencySymbol">if set to <c>true</c> [b show currency symbol].</param>
        /// <returns></returns>
        protected string FormatValueToRender(object oValue, EDataType eDataType, bool bHour, bool bShowCurrencySymbol)
        {
            // An empty result is returned whenever UtilCommons.IsEmpty reports the value as empty,
            // whatever the data type.
            string sFormatedValue = string.Empty;
            if (!UtilCommons.IsEmpty(oValue))
            {
                switch (eDataType)
                {
                    // All four numeric kinds share one formatter, passing -1 as its second
                    // argument just as the currency branch does.
                    case EDataType.Int:
                    case EDataType.Float:
                    case EDataType.BigInt:
                    case EDataType.SmallInt:
                        {
                            sFormatedValue = GetFormattedNumericValue(oValue, -1);
                            break;
                        }
                    case EDataType.Currency:
                        sFormatedValue = GetFormattedCurrencyValue(Convert.ToDouble(oValue), bShowCurrencySymbol, -1);
                        break;
                    case EDataType.DateTimeWithOutTime:
                        // Both patterns come from the current UI culture rather than the thread
                        // culture. The time part, preceded by one space, is appended only when
                        // bHour is true.
                        sFormatedValue = Convert.ToDateTime(oValue).ToString(this.m_PageContext.CurrentUICulture.DateTimeFormat.ShortDatePattern) +
                            (bHour ? (" " + Convert.ToDateTime(oValue).ToString(this.m_PageContext.CurrentUICulture.DateTimeFormat.ShortTimePattern)) : "");
                        break;
                    default:
                        // Every other type, including strings and other date kinds, is rendered
                        // with the object's own ToString.
                        sFormatedValue = oValue.ToString();
                        break;
                }
            }

            return sFormatedValue;
        }

        /// <summary>
        /// Formats the value with the format utility.
        /// </summary>
        /// <param name="sValue">The s value.</param>
        /// <param name="eDataType">Type of the e data.</param>
        /// <returns></returns>
        protected object FormatValue(string sValue, Prirenor.DA.Defs.EDataType eDataType)
        {
            // Turns a posted string into a value of the given data type; SetEntityRelations and
            // AddEntityItem use it before assigning entity attributes.
            return formatUtil.FormatValue(sValue, eDataType);
        }

        /// <summary>
        /// Gets the category param.
        /// </summary>
        /// <returns></returns>
        protected virtual int GetCategoryParam()
        {
            // Scans the query-string keys IDCATEGORY1, IDCATEGORY2 and so on (with the internal
            // prefix) and stops at the first missing one, checking at most 99. If keys 1 and 2
            // exist but 3 does not, i stops at 3 and key 2 is read. A gap stops the scan early, so
            // later keys are never seen.
            int i = 1;
            while (i < 100)
            {
                if (IsNull(m_PageContext.Request.QueryString[MagicFormDefs.pfxInternal + "IDCATEGORY" + i.ToString()])) break;
                i = i + 1;
            }
            // When even IDCATEGORY1 is missing, i is still 1 and the category is 0.
            if (i == 1)
                return 0;
            else
                return A.ReadQFInt(MagicFormDefs.pfxInternal + "IDCATEGORY" + (i - 1).ToString(), 0);
        }

        /// <summary>
        /// Creates a new case.
        /// </summary>
        /// <param name="poUser">The po user.</param>
        /// <param name="htCase">The ht case.</param>
        /// <param name="idWFClass">The id WF class.</param>
        /// <returns></returns>
        protected virtual int NewCase(PrireNor.BL.User.CUser poUser, Hashtable htCase, int idWFClass)
        {
            // Only users who belong to more than one organization get an organization chosen,
            // taken from the hidden idOrganization field. Single-organization users keep their
            // credential unchanged.
            if (poUser.Credential.Organizations.Count > 1)
            {
                int idOrganization = A.ReadQFInt(MagicFormDefs.pfxHidden + "idOrganization");
                poUser.Credential.idOrganizationForNewCase = idOrganization;
            }
            //Executing the case
            ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.ProcessEngine.IProcessEngineManager>.Service.CreateCase(idWFClass, poUser.Credential, new Hashtable());

            // Reloads the process for this user and class into m_pInfo. The id this method returns
            // comes from this reloaded info, and serializeScopeData reads the same field.
            m_pInfo = m_oItem.GetProcessInfo(poUser, idWFClass);

            // Passing true makes serializeScopeData skip oEntity.Update when scope is disabled, so
            // only the scope path writes anything for a new case.
            serializeScopeData(true);//To persist the changes to the database

            return m_pInfo.Id;
        }


        /// <summary>
        /// Persists the entire scope structure from a certain point
        /// </summary>
        private void persistScopeCascade(IScopeable scope, ArrayList reentrance)
        {
            // reentrance holds the ids already persisted. It ends the walk when a scope is reached
            // again, for example when several work items share an ancestor, so each scope is
            // persisted once.
            if (reentrance.Contains(scope.Id))
                return;

            reentrance.Add(scope.Id);
            // Each scope is persisted before its parent, so the chain is written from the given
            // scope up to the root.
            scope.Persist();

            if (scope.ParentScope != null)
                persistScopeCascade(scope.ParentScope, reentrance);
        }


        /// <summary>
        /// Saves the Scope.
        /// </summary>
        protected virtual void serializeScopeData(bool newCase)
        {
            try
            {
                // The scope path needs scope enabled and a loaded process. Otherwise control goes
                // to the entity-update branch below.
                if (GetScopeEnabled() && m_pInfo != null)
                {
                    CProcess process = m_pInfo;

                    // A process with no current work items but a parent falls back to the parent
                    // process, whose current work items supply the scopes to persist.
                    if (m_pInfo.CurrentWorkItems.Count == 0 && m_pInfo.ParentProcessId != 0)
                        process = m_oItem.GetProcessInfo(m_oUser, m_pInfo.ParentProcessId);

                    //Persist the resulting scope
                    if (m_Scope != null)
                    {
                        // When m_Scope is already held, only that scope is persisted and the
                        // per-work-item cascade does not run.
                        m_Scope.Persist();
                    }
                    else
                    {
                        // One reentrance list is shared across all work items, so a scope reached
                        // from two work items is persisted only once.
                        ArrayList reentrance = new ArrayList();

                        foreach (CWorkItem wi in process.CurrentWorkItems)
                        {
                            persistScopeCascade(wi.Scope, reentrance);
                        }
                    }
                }
                else
                {
                    // Because && binds tighter than ||, the entity updates when no process is
                    // loaded, or when the process is neither Completed nor Suspended. Even then, a
                    // new case skips the update.
                    if (m_pInfo == null || m_pInfo.ProcessState != EProcessState.Completed && m_pInfo.ProcessState != EProcessState.Suspended)
                    {
                        if (!newCase)
                            oEntity.Update();
                    }
                }
            }
            catch (Exception x)
            {
                // Write to Event Log
                string strError = UtilServer.ExtractException(x);
                // Every failure is first written to the event log in extracted form. It is then
                // rethrown as a CMagicFormException that carries the serialize error code, the
                // original exception as inner exception, and getParameters().
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(strError);

                throw new CMagicFormException(BaseApplicationException.ENumberError.cCMagicForm_SerializeScopeData, x.Message, x, getParameters());
            }
        }
#endregion //Privates
#region Tab
        /// <summary>
        /// Renders the tab header.
        /// </summary>
        protected virtual void RenderTabHeader()
        {
            // With no tabs nothing at all is written, so the page gets no tab markup or script
            // variables.
            if (m_alPrpTab.Count == 0)
                return;

            // FocusTab, or "0" when it is empty, is written unquoted into the script below, so it
            // becomes a numeric JavaScript expression.
            string idTab = !String.IsNullOrEmpty(FocusTab) ? FocusTab : "0";
            int i = 0;
            H.W("<tr><td colspan=\"100\">");
            H.W("<TABLE cellSpacing=0 cellPadding=0 width='100%' border=0>");
            H.W("<TR>");
            H.W("<TD><SPAN id=TabHTML></SPAN></TD></TR>");
            // Declares the page-level script variables DefaultTab, CurrentTab, TabNames and
            // BAUseDefaultPrirenorTab, which the rest of the page can read.
            H.W("<SCRIPT language='JavaScript'>\r");
            H.W("var DefaultTab = " + idTab + ";\r");
            H.W("var CurrentTab = DefaultTab;\r");
            H.W("var TabNames = new Array();\r");
            // Only the first tab's flag decides this value. GetPropertyTab sets the flag to true
            // just for its single placeholder tab.
            if (((PropertyTab)m_alPrpTab[0]).prirenorTab)
            {
                H.W("var BAUseDefaultPrirenorTab = true;\n");
            }
            else
            {
                H.W("var BAUseDefaultPrirenorTab = false;\n");
            }

            for (i = 0; i < m_alPrpTab.Count; i++)
            {
                // The name is looked up in the resource catalog by tab id, with the stored name as
                // fallback. It is HTML-encoded before going into a single-quoted JavaScript
                // string.
                string displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDERTAB, "rdrTabDisplayName", ((PropertyTab)m_alPrpTab[i]).idRenderTab, ((PropertyTab)m_alPrpTab[i]).srdrTabDisplayName);
                H.W("TabNames[" + i + "]='" + HtmlEncode(displayName) + "';");
            }

            // The header ends with an open <TR>. Tab content is rendered next, and RenderTabFooter
            // must follow to close the cell, row and table.
            H.W("\r</SCRIPT>\r");
            H.W("<TR>");
            H.W("");
        }

        /// <summary>
        /// Html endocer using server.
        /// </summary>
        /// <param name="text">Text to apply html encoder</param>
        /// <returns>A text with htmlencoded</returns>
        protected virtual string HtmlEncode(string text)
        {
            // Encodes in two passes: the server's HtmlEncode first, then
            // CFormatUtil.getHTMLEncondedName on that result.
            text = m_PageContext.Server.HtmlEncode(text);
            return CFormatUtil.getHTMLEncondedName(text);
        }


        /// <summary>
        /// Renders the tab footer.
        /// </summary>
        protected virtual void RenderTabFooter()
        {
            // Closes the cell, row and table left open by RenderTabHeader and the tab content, so
            // it belongs after both.
            H.W("</TD>");
            H.W("</TR>");
            H.W("</TABLE>");
            H.W("");
        }

        /// <summary>
        /// Gets the property tab.
        /// </summary>
        /// <param name="dtPD">The dt PD.</param>
        /// <returns></returns>
        protected virtual ArrayList GetPropertyTab(DataTable dtPD)
        {
            // iTabsCont holds the id of the last tab added. Starting at -1 lets the first row with
            // a tab id open a tab.
            ArrayList alPrpTab = new ArrayList();
            int iTabsCont = -1;
            bool defaulTab = false;

            // Default-tab mode applies when there is no idRenderTab column or when no row has a
            // value in it. Every row is then treated as belonging to one placeholder tab with id
            // 0.
            if (dtPD.Columns["idRenderTab"] == null || (dtPD.Columns["idRenderTab"] != null && dtPD.Select("idRenderTab IS NOT NULL").Length == 0))
            {
                defaulTab = true;
            }

            foreach (DataRow dr in dtPD.Rows)
            {
                if (defaulTab)
                {
                    // Writes 0 into the caller's row itself, so the table passed in is changed.
                    dr["idRenderTab"] = 0;
                }

                // A tab starts only when a row's id differs from the last tab added, so tabs
                // follow runs of rows rather than distinct ids. Visible rows with ids 1,1,2,1 give
                // three tabs: 1, 2, 1. If a run's first row is hidden, iTabsCont is not updated,
                // so the next row with that id is tested again.
                if (!IsNull(dr["idRenderTab"]) && iTabsCont != Convert.ToInt32(dr["idRenderTab"]))
                {
                    // guidRdrVisible is parsed as a Guid and compared with SystemRule.TRUE_GUID.
                    // Guid.Parse throws on a malformed or empty value.
                    if (Guid.Parse(dr["guidRdrVisible"].ToString()).Equals(SystemRule.TRUE_GUID))
                    {
                        iTabsCont = Convert.ToInt32(dr["idRenderTab"]);
                        PropertyTab prpTab = new PropertyTab();
                        prpTab.idRenderTab = Convert.ToInt32(dr["idRenderTab"]);
                        if (!defaulTab)
                        {
                            // A named tab takes its display name from the resource catalog,
                            // falling back to the stored name, and keeps its display order as a
                            // string.
                            string displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.RENDERTAB, "rdrTabDisplayName", Convert.ToInt32(dr["idRenderTab"]), dr["rdrTabdisplayName"].ToString());
                            prpTab.srdrTabDisplayName = displayName;
                            prpTab.srdrTabDisplayOrder = dr["rdrTabdisplayOrder"].ToString();
                            prpTab.prirenorTab = false;
                        }
                        else
                        {
                            // The placeholder tab gets a single-space name, order "1" and the flag
                            // that makes the header emit BAUseDefaultPrirenorTab = true.
                            prpTab.srdrTabDisplayName = " ";
                            prpTab.srdrTabDisplayOrder = "1";
                            prpTab.prirenorTab = true;
                        }

                        alPrpTab.Add(prpTab);
                    }
                }
            }
            return alPrpTab;
        }

        /// <summary>
        /// Quiforms  (Correccion Temporal) Se asigna el TABS correcto a los Tabs de los inner forms
        /// </summary>
        /// <param name="dtPD"></param>
        /// <param name="idTab"></param>
        protected virtual void ProcessTabInnerForms(DataTable dtPD, int idTab)
        {
            // A null table, for example a PF table absent from dsCase, ends the recursion.
            if (dtPD == null)
                return;

            foreach (DataRow dr in dtPD.Rows)
            {
                // A positive idTab passed down from the parent overrides the row's own tab. At the
                // top level idTab is 0, so each row keeps its own tab and passes it down, and only
                // nested rows are rewritten.
                int iTabsInnerForm = idTab > 0 ? idTab : Convert.ToInt32(dr["idRenderTab"]);

                if (!IsNull(dr["idDisplayForm"]))
                {
                    // Inner-form rows live in the dsCase table "PF" plus idDisplayForm. For
                    // example, a top-level row on tab 3 with idDisplayForm 12 sets every row of
                    // PF12, and of forms nested in it, to tab 3.
                    string IFTableName = "PF" + dr["idDisplayForm"].ToString();
                    ProcessTabInnerForms(dsCase.Tables[IFTableName], iTabsInnerForm);
                }

                //Correccion temporal Quiforms
                if (idTab > 0)
                    dr["idRenderTab"] = idTab;
            }
        }
#endregion //Tabs
#region Complex Lists
        protected virtual EntRelated GetEntRelatedInfo(string sAllKey, string sValue)
        {
            EntRelated oEntRelated = default(EntRelated);

            // After the two-character prefix is dropped from the first part, the six "__" parts
            // map in order to the fields below. "ABcity__name__5__10__20__30" gives join attribute
            // "city", related attribute "name", key value "5" and ids 10, 20 and 30. Fewer than
            // six parts, or a non-numeric id, makes this throw.
            string[] aEntRelated = Vision.Util.CString.Split(sAllKey, "__");
            oEntRelated.sJoinAttrib = aEntRelated[0].Substring(2);
            oEntRelated.sEntRelatedAttrib = aEntRelated[1];
            oEntRelated.oEntRelatedKeyVal = aEntRelated[2];
            oEntRelated.idJoinAttrib = Convert.ToInt32(aEntRelated[3]);
            oEntRelated.idEntRelated = Convert.ToInt32(aEntRelated[4]);
            oEntRelated.idEntRelatedAttrib = Convert.ToInt32(aEntRelated[5]);
            oEntRelated.oFieldValue = sValue;

            return oEntRelated;
        }

        protected virtual string BuildEntRelatedField(string sEntityContext, string sJoinAttrib)
        {
            // Prefixes the join attribute with the context and "__" when the context is non-empty:
            // "ctx" and "attr" give "ctx__attr". An empty context returns the attribute unchanged.
            if (sEntityContext.Length > 0)
            {
                sJoinAttrib = sEntityContext + "__" + sJoinAttrib;
            }
            return sJoinAttrib;
        }

        /// <summary>
        /// Valida si el campo tiene relación VARIAS LLAVES y lo agrega cuando corresponde
        /// </summary>
        protected virtual object AddRelatedEntityPath(string sAllKey)
        {

            // The last element of the key's attribute path names the attribute to check on the
            // resolved entity.
            PrireNor.EntityManager.CEntity oCurrEntity = GetEntityInstance(sAllKey, true);
            string[] aPathElement = GetAttribPathArray(sAllKey);
            string sProp = aPathElement[aPathElement.Length - 1];
            // Only an empty attribute that points to a related entity triggers creation. Once the
            // new key is stored and saved, later calls see a value and just return it, so the
            // related entity is created once.
            if (((PrireNor.EntityManager.CAttribute)oCurrEntity.Attributes[sProp]).IdRelatedEntity > 0 && IsEmpty(((PrireNor.EntityManager.CAttribute)oCurrEntity.Attributes[sProp]).Value))
            {
                PrireNor.EntityManager.CEntity oRelatedEnt = PrireNor.EntityManager.CEntityManager.GetEntity(((PrireNor.EntityManager.CAttribute)oCurrEntity.Attributes[sProp]).IdRelatedEntity);
                //Add ramdon por que si no siempre da error de 
                //No se puede obtener el número de días desde 1/1/0001 12:00:00 a.m. porque el número resultante sería menor que MinValue o mayor que MaxValue.
                oRelatedEnt.Add(true);
                // The new entity's surrogate key is linked into the current entity, and Update
                // saves that link before the key is returned.
                oCurrEntity.Attributes[sProp].Value = oRelatedEnt.SurrogateKeyValue;
                oCurrEntity.Update();

                return oRelatedEnt.SurrogateKeyValue;

            }
            else
            {
                // When the attribute already has a value, or relates to no entity, its current
                // value is returned and nothing is written.
                return oCurrEntity.Attributes[sProp].Value;
            }

        }
#endregion
#region Entidades
        protected virtual EntityInf GetEntityInf(string sAllKey, string sValue)
        {

            EntityInf oEntityInf = default(EntityInf);
            // After the two-character prefix is dropped, the first part is the entity name and the
            // second is the surrogate key id. The remaining parts are rejoined with "__" into
            // sKey. "XXPerson__15__ABname__first" gives "Person", "15" and "ABname__first". With
            // only two parts, sKey stays null.
            string[] aEntityAttrib = Vision.Util.CString.Split(sAllKey, "__");
            oEntityInf.sEntity = aEntityAttrib[0].Substring(2);
            oEntityInf.idSurrogateKey = aEntityAttrib[1];
            for (int i = 2; i <= aEntityAttrib.Length - 1; i++)
            {
                oEntityInf.sKey = oEntityInf.sKey == null ? aEntityAttrib[i] : oEntityInf.sKey + "__" + aEntityAttrib[i];
            }

            return oEntityInf;
        }

        protected virtual void SetEntityRelations(string sAllKey, string sValue)
        {
            // The last dotted segment of the built XPath is the property name, the one before it
            // is the simple-list fact alias, and the rest locates the owning entity.
            // "a.b.Fact.Prop" gives "Prop", "Fact" and "a.b".
            string sPath = BAUtil.BuildXPath(sAllKey);
            string sPropertyName = sPath.Substring(sPath.LastIndexOf(".") + 1);
            sPath = sPath.Substring(0, sPath.LastIndexOf("."));

            string sSimpleListAlias = sPath.Substring(sPath.LastIndexOf(".") + 1); ;
            sPath = sPath.Substring(0, sPath.LastIndexOf("."));

            PrireNor.EntityManager.CEntity oEntity = GetEMEntityXPath(sPath);

            // The alias must name a fact of the entity. Otherwise a localized ApplicationException
            // stops the update before anything changes.
            if (!((Hashtable)oEntity.Facts).ContainsKey(sSimpleListAlias))
            {
                throw new ApplicationException(CResources.GetResourceString("CMagicForm_RenderField", "The simple list contains a bad formed fact."));
            }

            PrireNor.EntityManager.CFact oFact = oEntity.Facts[sSimpleListAlias];

            //In order to simplify the process of adding new relationships and removing old ones, the existing relationships (X-Path in the property "sValue")
            //are stored in a list and are removed each time a new relationship is added.

            ArrayList aLstRelactions = new ArrayList();
            // sValue is a comma-separated list of selected ids. Empty pieces are dropped, so
            // "3,,5," yields "3" and "5".
            string[] sRelations = sValue.Split(',');
            for (int i = 0; i < sRelations.Length; i++)
            {
                if (sRelations[i].Length > 0)
                    aLstRelactions.Add(sRelations[i]);
            }

            //Gets the arraylist of binded AttributeValues
            DataTable dt = oFact.ChildEntities.GetDataTable(true);
            //Removes all AttributeValue already in the DB and not in the list of selected items.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                object oIdPart;
                oIdPart = null;
                // For Single_Multiple facts an existing item is identified by the child's property
                // column. For other facts it is identified by the right entity's surrogate key
                // column.
                if (oFact.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Multiple)
                {
                    oIdPart = dt.Rows[i][sPropertyName];
                }
                else
                {
                    oIdPart = dt.Rows[i][oFact.RightEntity.SurrogateKey];
                }


                // Rows whose identifying value is null are neither kept nor removed.
                if (oIdPart != System.DBNull.Value)
                {
                    // Matching is done on string form. With existing items 3 and 4 and a selection
                    // of "3,5", item 3 is removed from the list and left alone, 4 is deleted, and
                    // 5 remains to be added below.
                    int isFounded = aLstRelactions.IndexOf(oIdPart.ToString());

                    if (isFounded != -1)
                    {
                        aLstRelactions.RemoveAt(isFounded);
                    }
                    else
                    {
                        if (oFact.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Multiple)
                        {
                            // Single_Multiple deletes the child entity itself, found by surrogate
                            // key. Other relation types only remove the link, recording the
                            // current user id.
                            oFact.ChildEntities[dt.Rows[i][oFact.RightEntity.SurrogateKey]].Delete();
                        }
                        else
                        {
                            oFact.ChildEntities.Remove(dt.Rows[i][oFact.RightEntity.SurrogateKey], m_oUser.idUser);
                        }
                    }
                }

            }

            //Add all new remaining items in the list of selected items.
            for (int i = 0; i < aLstRelactions.Count; i++)
            {
                if (oFact.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Multiple)
                {
                    // For Single_Multiple a new right-side entity is created. Its Source attribute
                    // points at the owner's surrogate key, and its property is set from the id
                    // converted to that attribute's type.
                    PrireNor.EntityManager.CEntity oNewEntity = PrireNor.EntityManager.CEntityManager.GetEntity(oFact.RightEntity.Id);
                    oNewEntity.Attributes[oFact.Source].Value = oEntity.SurrogateKeyValue;

                    object oTmpObject = FormatValue(aLstRelactions[i].ToString(), oNewEntity.Attributes[sPropertyName].Type);

                    oNewEntity.Attributes[sPropertyName].Value = oTmpObject;

                    oNewEntity.Add(true);
                }
                else
                {
                    // For other relation types the id is converted as Int and linked as a child,
                    // recording the current user id.
                    object oTmpObject = FormatValue((string)aLstRelactions[i], EDataType.Int);
                    oFact.ChildEntities.Add(oTmpObject, m_oUser.idUser);
                }
            }

            // Refresca los datos en el objeto de entidades.
            oFact.Refresh();

        }

        /// <summary>
        /// Agrega las llaves de cada entidad
        /// </summary>
        protected virtual void AddEntityItem(string sAllKey, string sValue)
        {
            EntityInf oEntityInf = GetEntityInf(sAllKey, sValue);
            // The first two characters of sKey give the field's original prefix. Join-search and
            // entity prefixes are rejected with an exception naming the entity.
            string sOrigPrefix = oEntityInf.sKey.Substring(0, 2);

            if (sOrigPrefix == PrireNor.Defs.MagicFormDefs.pfxJoinSrch)
            {
                throw new ApplicationException("Join Item not supported in Entity " + oEntityInf.sEntity);
            }
            else if (sOrigPrefix == PrireNor.Defs.MagicFormDefs.pfxEntity)
            {
                throw new ApplicationException("Nested Entities not supported in Entity " + oEntityInf.sEntity);
            }
            else
            {

                // A non-hidden field with a value is converted to its attribute's type and set. An
                // empty value of any prefix, hidden included, sets DBNull. A hidden field with a
                // value is ignored.
                if (sOrigPrefix != PrireNor.Defs.MagicFormDefs.pfxHidden && A.HasValue(sValue))
                {
                    // The instance is resolved from sKey together with a fresh entity obtained by
                    // name. The attribute type used for conversion comes from the last element of
                    // the key's path.
                    PrireNor.EntityManager.CEntity oCurrEntity = GetEntityInstance(oEntityInf.sKey, PrireNor.EntityManager.CEntityManager.GetEntity(oEntityInf.sEntity));
                    string[] aPathElement = GetAttribPathArray(oEntityInf.sKey);

                    object oValue = FormatValue(sValue, ((PrireNor.EntityManager.CAttribute)oCurrEntity.Attributes[aPathElement[aPathElement.Length - 1]]).Type);
                    setAttrib(oEntityInf.sEntity, oEntityInf.idSurrogateKey, oEntityInf.sKey, oValue);
                }
                //Elimina key de entidades sin valores
                else if (!A.HasValue(sValue))
                {
                    setAttrib(oEntityInf.sEntity, oEntityInf.idSurrogateKey, oEntityInf.sKey, DBNull.Value);
                }
            }
        }
#endregion //Entities
#region Hechos
        protected virtual FactInf GetFactInf(string sAllKey, string sValue)
        {
            FactInf oFactInf = default(FactInf);
            // Both values stay strings. A key with fewer than two "__" parts makes the index
            // lookups throw.
            string[] aFacts = Vision.Util.CString.Split(sAllKey, "__");
            oFactInf.sFactName = aFacts[aFacts.Length - 2]; 									//sFactName = [IDE_PROCESSBINDING_MULTIPLE__ENTBindingA__IDE_PROCESSBINDING_MULTIPLE__ENTBindingB__13]
            oFactInf.idRightEntKey = aFacts[aFacts.Length - 1]; 							//idRightEntKey = 13		


            return oFactInf;
        }

        protected virtual void AddFactItem(string sAllKey, string sValue)
        {
            // sValue "1" means the item is checked, and any other value means unchecked.
            string sEntityXPath = sAllKey;
            //If we are using scope, we will add new relationships to the scope instead of the entity graph.
            if (GetScopeEnabled())
            {
                // With scope enabled, the change is applied only to the scope: a relation is added
                // when checked and absent, or removed when unchecked and present. The method then
                // returns without touching the entity graph.
                string sXPath = BAUtil.BuildXPath(sEntityXPath);

                IScopeable scope = getScope();

                if (sValue == "1")
                {
                    if (getScope().getXPath(sXPath) == null)
                    {
                        // For an XPath ending in Rel[id=13], the relation path is everything
                        // before the last "[" and the id is the text after "[id=" minus the
                        // closing bracket, here 13. A non-numeric id makes Convert.ToInt32 throw.
                        string sRelationPath = sXPath.Substring(0, sXPath.LastIndexOf("["));
                        string sRelationId = sXPath.Substring(sXPath.LastIndexOf("[id=") + 4);
                        sRelationId = sRelationId.Substring(0, sRelationId.Length - 1);

                        scope.addRelation(sRelationPath, Convert.ToInt32(sRelationId));
                    }
                }
                else
                {
                    if (getScope().getXPath(sXPath) != null)
                    {
                        scope.removeRelation(sXPath, false);
                    }
                }
                return;
            }

            //Elimina la identificación de local field
            if (sEntityXPath.LastIndexOf("__") != -1)
            {
                // Drops the last two "__" parts, the local field and the relation key, to reach
                // the owning entity's path: "A__B__FACT__13" becomes "A__B". With only one "__"
                // the path becomes empty, and with none it is left as is.
                sEntityXPath = sEntityXPath.Substring(0, sEntityXPath.LastIndexOf("__"));

                //Elimina la identificación de la llave de la relación
                if (sEntityXPath.LastIndexOf("__") != -1)
                {
                    sEntityXPath = sEntityXPath.Substring(0, sEntityXPath.LastIndexOf("__"));
                }
                else
                {
                    sEntityXPath = "";
                }
            }

            PrireNor.EntityManager.CEntity oCurrEntity = GetEMEntityXPath(sEntityXPath);

            FactInf oFactInf = GetFactInf(sAllKey, sValue);
            // Adding only when absent and removing only when present means repeated posts of the
            // same checkbox state change nothing.
            PrireNor.EntityManager.CFact oBindingFact = oCurrEntity.Facts[oFactInf.sFactName];

            if (sValue == "1")
            {
                if (!oBindingFact.ChildEntities.Exists(oFactInf.idRightEntKey))
                {
                    oBindingFact.ChildEntities.Add(oFactInf.idRightEntKey, m_oUser.idUser);
                }
            }
            else
            {
                if (oBindingFact.ChildEntities.Exists(oFactInf.idRightEntKey))
                {
                    oBindingFact.ChildEntities.Remove(oFactInf.idRightEntKey, m_oUser.idUser);
                }
            }
        }
#endregion Facts

        /// <summary>
        /// Selects the work item of the current user that should be rendered.
        /// </summary>
        /// <param name="iActivityCount">Activities coutner</param>
        /// <returns>The selected work item</returns>
        private CWorkItem SelectCurrentWorkitem(ref int iActivityCount)
        {
            // The user's work-item list is loaded once and cached in m_aUserWorkItem for later
            // calls.
            CWorkItem oSelectedWorkItem = null;
            if (m_aUserWorkItem == null)
            {
                m_aUserWorkItem = m_oItem.GetUserWorkItemList(m_oUser, m_pInfo);
            }

            // An explicit work-item id wins. It is returned only if it is in the user's list, and
            // m_idTask is then set to its task. Otherwise the method returns null with m_idTask
            // cleared, and iActivityCount is left as passed.
            if (m_idWorkItem > 0)
            {
                m_idTask = 0;

                foreach (CWorkItem oWorkItem in m_aUserWorkItem)
                {
                    if (oWorkItem.Id == m_idWorkItem)
                    {
                        oSelectedWorkItem = m_pInfo.getWorkItemById(m_idWorkItem);
                        m_idTask = oSelectedWorkItem.Task.Id;
                        return oSelectedWorkItem;
                    }
                }

                return null;
            }


            // With no requested task, the selection counts as already made, so the break below
            // never fires and every item is counted.
            bool bIdTaskSelection = (m_idTask == 0);
            bool bIdTaskSelectionIsGateway = false;

            // oSelectedWorkItem is reassigned on each non-notification item until the gateway flag
            // is set. Only non-notification items add to iActivityCount.
            foreach (CWorkItem oWorkItem in m_aUserWorkItem)
            {
                //Excluye event notification type
                if (oWorkItem.Task.TaskType != ETaskType.Notification)
                {
                    if (!bIdTaskSelectionIsGateway)
                        //La primera tarea en la lista, normalmente coincide con la primera consultada en la base de datos ReadActivitiesRipped
                        oSelectedWorkItem = oWorkItem;

                    if (m_idTask == oWorkItem.Task.Id)
                    {
                        //Indica que la tarea seleccionada es una compuerta paralela
                        bIdTaskSelectionIsGateway = true;
                    }

                    iActivityCount++;
                }

                // The requested task is matched even when its item is a notification. The match
                // fixes m_idWorkItem and the selection and ends the loop.
                if (!bIdTaskSelection && m_idTask == oWorkItem.Task.Id)
                {
                    bIdTaskSelection = true;
                    m_idWorkItem = oWorkItem.Id;
                    oSelectedWorkItem = oWorkItem;
                    break;
                }
            }

            // Reached when a task was requested but is not in the user's list. For example, with
            // requested task 7 and user items for tasks 2 and 5, the count is 2 and the item for
            // task 5 is returned. The count is reset to 0 only when idTask is in the query string,
            // no confirmation form is pending, and task 7 is among the process's current work
            // items.
            if (!bIdTaskSelection)
            {
                if (iActivityCount >= 1 && !m_bDisplayConfirmationForm && !IsNull(m_PageContext.Request.QueryString["idTask"]))
                {
                    //Si no encuentra la tarea seleccionada, se valida que la tarea no se encuentre ejecutada para mostrar el form de confirmación
                    foreach (CWorkItem oWorkItem in m_pInfo.CurrentWorkItems)
                    {
                        if (m_idTask == oWorkItem.Task.Id)
                        {
                            iActivityCount = 0;
                        }
                    }
                }

                //La selección cambia a la primera tarea en la lista, normalmente coincide con la primera consultada en la base de datos ReadActivitiesRipped
                m_idTask = 0;
                // Both ids are cleared, so later calls no longer look for the missing task.
                m_idWorkItem = 0;
            }

            return oSelectedWorkItem;
        }

    }
}
