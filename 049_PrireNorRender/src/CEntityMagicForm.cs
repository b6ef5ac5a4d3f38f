/*
 * Renders an HTML edit page for one entity record, handles its postback buttons (save, delete,
 * rollback), and writes the client script that validates and submits the form. The two
 * RenderEntity overloads take ids from their arguments or the request. They pick either the
 * scope-based path or the direct entity-manager path, load or insert the record, and process any
 * posted button. They then build dsCase and emit the page in a fixed order: Header, RenderForm,
 * hidden fields, Buttons, VerifyForm/UserScript, Footer. External transactions are committed only
 * when that whole sequence succeeds. Field output flows through RenderPropertyDescEdit/Add into
 * RenderField, which reads values through GetAttValue/GetAttId using the sXpathPrefix data path.
 * The methods share state: m_idSurrogateKey, oEntity, m_Scope, renderDisableFild, and the
 * original-value script builders that AppendOVScript fills and VerifyForm writes out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Resources;
using System.Text;
using System.Threading;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.Log.Extended;
using PrireNor.PAL.historylog;
using PrireNor.Render.ContentManager;
using PrireNor.Render.Util;
using PrireNor.Rules;
using Prirenor.DA.Exceptions;
using Prirenor.BusinessEntities.Entities;
using Prirenor.Injection;
using Prirenor.Metadata.BusinessRules.Rules;
using Prirenor.BusinessEntities.Forms;
using Prirenor.Metadata;
using Prirenor.UtilCommon;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Entities;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render
{
    /// <summary>
    /// Manage Entity Form
    /// </summary>
    public class CEntityMagicForm : CMagicForm, IEntityMagicForm, IMagicForm
    {
        #region Fields
        /// <summary>
        /// Record key of the rendered entity. A positive value is an existing row (edit); zero or
        /// negative is a new one. RenderEntity sets it, and an insert on render, on first postback,
        /// or through a scope replaces it with the new row id.
        /// </summary>
        protected long m_idSurrogateKey;
        protected int m_idFact; //Works together with m_idLeftEntityFactKey (Fact in the left Entity)
        /// <summary>
        /// Key of the left-hand record the rendered entity hangs from. It is read from the request
        /// and written into the fact's source attribute when a new row is created, so the child row
        /// points at its parent.
        /// </summary>
        protected int m_idLeftEntityFactKey;
        /// <summary>
        /// Left entity of the relationship. It is loaded by id and key, or by id alone when scopes
        /// are enabled. Its FactsID[m_idFact] supplies the relation type and the name of the source
        /// attribute.
        /// </summary>
        protected CEntity oLeftEntFact;
        protected bool m_bShowDisabledFlag = false;
        protected BaseEntity m_BaseEntity;
        /// <summary>
        /// Set by RenderEntity when the disabled flag must be shown on a form that has a form id.
        /// RenderAditionalInfo draws the flag once and clears it, and dNestedForm suspends it while
        /// a nested form renders.
        /// </summary>
        protected bool renderDisableFild;
        /// <summary>
        /// String form of the record key, used only by the string overload of RenderEntity.
        /// RenderMode consults it only while m_idSurrogateKey is zero; an empty string or "-1"
        /// means add.
        /// </summary>
        protected string m_sidSurrogateKey = "";
        /// <summary>
        /// Grid filter values (hidden fields starting filter_ or filterOption_), gathered by
        /// ProcessInputField. The first value per key is kept. ProcessButton copies them into the
        /// self-redirect query string so grid filters survive a save.
        /// </summary>
        protected Hashtable m_htGridParams = new Hashtable();
        protected bool originalRenderDisableFild;
        protected string m_sErrorMessage = string.Empty;
        protected string m_sFactName = string.Empty;
        protected string m_sCaption = string.Empty;
        /// <summary>
        /// ProcessButton copies these entries into the self-redirect query string when scopes are
        /// disabled; entries with null values are skipped.
        /// </summary>
        protected Hashtable m_htOriginalValues = new Hashtable();
        /// <summary>
        /// True only when this request inserted the row, either on render or on the first postback.
        /// The IntegrityConstraintException handler uses it to delete that row again before
        /// rethrowing.
        /// </summary>
        private bool m_bEntAdded = false;
        /// <summary>
        /// Validation text stored by ProcessButton when rules or form validation throw
        /// CValidationException. Footer writes it verbatim into the page's script block, so it only
        /// takes effect if ProcessButton runs before Footer.
        /// </summary>
        private string m_sShowValidationExceptionMessage = string.Empty;
        
        /// <summary>
        /// When true, a new record is inserted as soon as the page renders. When false, insertion
        /// waits for the first postback, and VerifyForm adds the client business-key check instead
        /// of a plain submit.
        /// </summary>
        protected bool m_bInsertRowOnRender = true;
        #endregion

        public CEntityMagicForm(ISite PageContext)
            : base(PageContext)
        {
            // The submit button is the save button, so the base form's submit handling is treated
            // as a save.
            sBtnSubmit = sBtnSave;
        }

        /// <summary>
        /// Gets the RenderMode property.
        /// </summary>
        /// <returns>The specified value.</returns>
        protected override ERenderMode RenderMode
        {
            get
            {
                // The numeric key wins whenever it is non-zero: positive gives Edit, negative
                // (e.g. -1) gives Add. With a numeric key of zero the string key decides: "" or
                // "-1" gives Add, and any other text, such as "A17", gives Edit.
                if (m_idSurrogateKey == 0)
                {
                    if (m_sidSurrogateKey.Length == 0)
                    {
                        return ERenderMode.Add;
                    }
                    else
                    {
                        if (m_sidSurrogateKey == "-1")
                        {
                            return ERenderMode.Add;
                        }
                        else
                        {
                            return ERenderMode.Edit;
                        }
                    }
                }
                else
                {
                    if (m_idSurrogateKey > 0)
                    {
                        return ERenderMode.Edit;
                    }
                    else
                    {
                        return ERenderMode.Add;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value of the ShowDisabledFlag property.
        /// </summary>
        public bool ShowDisabledFlag
        {
            get { return m_bShowDisabledFlag; }
            set { m_bShowDisabledFlag = value; }
        }

        /// <summary>
        /// Gets or sets a value of the ErrorMessage property.
        /// </summary>
        public string ErrorMessage
        {
            get { return m_sErrorMessage; }
            set { m_sErrorMessage = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the entity is new or not
        /// </summary>
        public bool IsNewEntity
        {
            get
            {
                // Reads the key from the request each time rather than from m_idSurrogateKey, so
                // it reflects the posted value even after a row was inserted during this request.
                // A key that is missing, zero or negative counts as new.
                int idSurrogateKey = A.ReadQFInt("h_idSurrogateKey", 0, "idSurrogateKey");
                return idSurrogateKey <= 0;
            }
        }

        /// <summary>
        /// Gets the sXpathMetadataPrefix property.
        /// </summary>
        /// <returns>The specified value.</returns>
        protected override string sXpathMetadataPrefix
        {
            get
            {
                // Metadata path prefix with no record ids and no filters. Example: fact
                // "Addresses" with context "Customer[id=3]" → filters stripped → "Customer" + "__"
                // + "Addresses__" = "Customer__Addresses__". A context already ending in "__" is
                // joined without adding another separator.
                string sXpathMetadataPrefix = string.Empty;
                if (m_sFactName != null && m_sFactName.Length > 0)
                {
                    sXpathMetadataPrefix = m_sFactName + "__";
                }

                if (m_sEntityContext != null && m_sEntityContext.Length > 0)
                {
                    if (!m_sEntityContext.EndsWith("__"))
                    {
                        sXpathMetadataPrefix = getXPathWithoutFilter(m_sEntityContext) + "__" + sXpathMetadataPrefix;
                    }
                    else
                    {
                        sXpathMetadataPrefix = getXPathWithoutFilter(m_sEntityContext) + sXpathMetadataPrefix;
                    }
                }

                return sXpathMetadataPrefix;
            }
        }

        private static string getXPathWithoutFilter(string xPath)
        {
            // Removes each bracketed filter, pairing the first '[' with the first ']' found in the
            // current string. Trace for "a[id=1]__b[id=2]": '[' at 1 and ']' at 6 give
            // "a__b[id=2]"; then '[' at 4 and ']' at 9 give "a__b". A string without '[' is
            // returned unchanged.
            int startPosFilt = xPath.IndexOf('[');
            while (startPosFilt != -1)
            {
                int endPosFilt = xPath.IndexOf(']');
                xPath = xPath.Substring(0, startPosFilt) + xPath.Substring(endPosFilt + 1, xPath.Length - endPosFilt - 1);
                startPosFilt = xPath.IndexOf('[');
            }
            return xPath;
        }

        /// <summary>
        /// Gets the sXpathPrefix property.
        /// </summary>
        /// <returns>The specified value.</returns>
        protected override string sXpathPrefix
        {
            get
            {
                // Data path prefix. Unlike the metadata prefix, it keeps the context's filters and
                // inserts the record key after the fact name. Example: context "Customer[id=3]",
                // fact "Addresses", key 5 → "Customer[id=3]__Addresses__5__". With no fact it is
                // just the context plus "__"; with neither, it is empty.
                string sXpathPrefix = string.Empty;
                if (!IsEmpty(m_sFactName))
                {
                    sXpathPrefix = m_sFactName + "__" + m_idSurrogateKey + "__";
                }

                if (m_sEntityContext != null && !IsEmpty(m_sEntityContext))
                {
                    if (!m_sEntityContext.EndsWith("__"))
                    {
                        sXpathPrefix = m_sEntityContext + "__" + sXpathPrefix;
                    }
                    else
                    {
                        sXpathPrefix = m_sEntityContext + sXpathPrefix;
                    }
                }

                return sXpathPrefix;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the entity must be inserted on render.
        /// </summary>
        public bool InsertRowOnRender
        {
            get { return m_bInsertRowOnRender; }
            set { m_bInsertRowOnRender = value; }
        }
        /// <summary>
        /// Renders the Entity.
        /// </summary>
        /// <param name="idEntity">ID of the entity.</param>
        /// <param name="idSurrogateKey">id of the entity record or -1 if the entity needs to be added.</param>
        /// <param name="idFact">ID of the fact associated to this entity (Left entity in the relationship).</param>
        /// <param name="idLeftEntityFact">ID of the entity on the left of the relationship.</param>
        public void RenderEntity(int idEntity, int idSurrogateKey, int idFact, int idLeftEntityFact)
        {
            // The whole render runs inside an operation cache registered here and released in
            // finally. Zero arguments mean the value is taken from the request, so the same method
            // serves both the first request and the form postback.
            try
            {
                // Init operation cache
                PrireNor.Cache.CCacheManager.RegisterOperationCache();

                // Get original values
                if (idEntity == 0)
                {
                    // A.ReadQFInt is given both the plain name and the h_-prefixed hidden-field
                    // name, so the value is found on the query string of the first request and in
                    // the hidden fields of a postback.
                    idEntity = A.ReadQFInt("idEntity", 0, "h_idEntity");
                }

                if (idSurrogateKey == 0)
                {
                    idSurrogateKey = A.ReadQFInt("h_idSurrogateKey", 0, "idSurrogateKey");
                }

                if (idFact == 0)
                {
                    idFact = A.ReadQFInt("idFact", 0, "h_idFact");
                }

                if (idLeftEntityFact == 0)
                {
                    idLeftEntityFact = A.ReadQFInt("idLeftEntityFact", 0, "h_idLeftEntityFact");
                }

                m_idWorkItem = A.ReadQFLong("idWorkItem", 0, "h_idWorkItem");

                //Xpath 
                XPathLog.startWorkItem(m_idWorkItem);


                idCase = A.ReadQFInt("idCase", 0, "h_idCase");

                //entity context to be used on child contexts
                m_sEntityContext = A.ReadQFString("sEntityContext", "", "h_sEntityContext");
                m_sFactName = A.ReadQFString("h_sFactName", "", "sFactName");

                m_idLeftEntityFactKey = A.ReadQFInt("idLeftEntityFactKey", 0, "h_idLeftEntityFactKey");

                m_idFact = idFact;
                int idForm = A.ReadQFInt("idForm", 0, "h_idForm");
                int idRender = A.ReadQFInt("idRender", 0);
                // Editable defaults to 1 (editable); a ReadOnlyEdition value of "true" below
                // overrides it to false whatever Editable says.
                m_bEditable = Convert.ToBoolean(A.ReadQFInt("Editable", 1));

                m_bEntAdded = false;

                if (A.ReadQFString("ReadOnlyEdition", "") == "true")
                    m_bEditable = false;

                // Start logging
                ExtendedLog.Start("ProcessForm-CEntityMagicForm factName = \"" + m_sFactName + "\"");

                // Get Left entity                
                if (idLeftEntityFact > 0 && m_idLeftEntityFactKey > 0)
                {
                    // The left entity may be loaded twice: by id and key for the concrete parent
                    // record, then, when scopes are enabled, reloaded by id alone, which replaces
                    // the first instance.
                    oLeftEntFact = CEntityManager.GetEntity(idLeftEntityFact, m_idLeftEntityFactKey);
                }

                if (GetScopeEnabled() && idLeftEntityFact > 0)
                    oLeftEntFact = CEntityManager.GetEntity(idLeftEntityFact);

                // Check if this is an edition of a previously stored entity   
                m_idSurrogateKey = idSurrogateKey;
                // RenderMode must be read only after m_idSurrogateKey is assigned, because it
                // derives Add/Edit from that field. The captured value is later used for the
                // caption, even if an insert changes the key in between.
                ERenderMode eRenderMode = RenderMode;

                // Fill ProcessInfo with empty values
                m_pInfo = m_oItem.GetProcessInfo(m_oUser, idCase);

                // Constructing the observer is the whole step; the new instance is not stored
                // here.
                if (GetScopeEnabled())
                {
                    // Create Observer
                    new CContentManagerTransactionObserver();
                }

                // Scope path. An existing record is located through the data path built from
                // sXpathPrefix, and only when a context is given. A new one is added as a relation
                // on the scope (under the context if any) and persisted. The browser is then sent
                // to Entity.aspx with idSurrogateKey=-1 replaced by the new id; Redirect(url,
                // false) does not end the request, so rendering continues.
                if (GetScopeEnabled() && m_pInfo != null)
                {
                    m_Scope = this.getScope();

                    if (m_idSurrogateKey > 0)
                    {
                        if (m_sEntityContext.Length > 0)
                            m_BaseEntity = (BaseEntity)m_Scope.getXPath(PAL.Util.BAUtil.BuildXPath(this.sXpathPrefix, false));
                    }
                    else
                    {
                        if (m_sEntityContext == null || m_sEntityContext.Length == 0)
                        {
                            //add entity.
                            m_BaseEntity = (BaseEntity)m_Scope.addRelation(m_sFactName);

                            //xpath logging 
                            XPathLog.startFormParentEntity(m_Scope.getBaseEntity(true), "New " + m_sFactName);
                        }
                        else
                        {
                            //add entity.
                            m_BaseEntity = (BaseEntity)m_Scope.addRelation(m_sEntityContext + "." + m_sFactName);

                            //xpath logging 
                            XPathLog.startFormParentEntity(m_Scope.getXPath(m_sEntityContext), "New " + m_sFactName);
                        }

                        m_Scope.Persist();

                        // Example: the query "idEntity=4&idSurrogateKey=-1&sFactName=Addresses"
                        // with new id 88 becomes
                        // "idEntity=4&idSurrogateKey=88&sFactName=Addresses".
                        string urlParameters = m_PageContext.Request.QueryString.ToString();
                        urlParameters = urlParameters.Replace("&idSurrogateKey=-1", "&idSurrogateKey=" + m_BaseEntity.getId());
                        m_PageContext.Response.Redirect("../Admin/Entity.aspx?" + urlParameters, false);
                    }


                    if (!IsNull(m_BaseEntity))
                        m_idSurrogateKey = Convert.ToInt32(m_BaseEntity.getId());
                }
                else
                {

                    // Non-scope path. A new record (key zero or less) starts from a fresh entity
                    // and is linked to the left record through the fact's source attribute. It is
                    // inserted at once only when InsertRowOnRender is set, and m_bEntAdded marks
                    // the insert for cleanup on integrity errors.
                    if (m_idSurrogateKey <= 0)
                    {
                        // Add Entity
                        CEntity oLeftEntTmp = CEntityManager.GetEntity(idEntity);

                        // Relate left entity if exists
                        if (idLeftEntityFact > 0 && m_idLeftEntityFactKey > 0)
                        {
                            CFact oFactLeft = oLeftEntFact.FactsID[m_idFact];
                            oLeftEntTmp.Attributes[oFactLeft.Source].Value = m_idLeftEntityFactKey;
                        }

                        if (m_bInsertRowOnRender)
                        {
                            m_idSurrogateKey = Convert.ToInt32(oLeftEntTmp.Add(true));
                            m_bEntAdded = true;
                        }
                    }

                    // With no case, oEntity is loaded for the concrete row when one exists or was
                    // just inserted. Otherwise an empty entity instance is used, and the row is
                    // added on the first postback. With a case, the lazy oEntity getter resolves
                    // the entity from the case instead.
                    if (idCase == 0)
                    {
                        // Get Entity
                        if (this.m_bInsertRowOnRender || m_idSurrogateKey > 0)
                        {
                            this.oEntity = CEntityManager.GetEntity(idEntity, m_idSurrogateKey);
                        }
                        else
                        {
                            this.oEntity = CEntityManager.GetEntity(idEntity);
                        }
                    }


                }

                this.oEntity.IdUser = m_oUser.idUser;
                this.oEntity.IdWorkitem = m_idWorkItem;

                // Check if this entity Allow multiples Versions
                if (this.oEntity.Type == EntityType.VersionsInstances)
                {
                    this.oEntity.RetrieveDisabledInstances = true;
                    this.oEntity.RetrieveDisabledColumn = true;
                }

                // Check if this is a request to delete the record
                if (A.ReadQFString("Action") == "Delete" && m_idSurrogateKey > 0)
                {
                    string sRowXPath = A.ReadQFString("sRowXPath");
                    if (GetScopeEnabled())
                    {
                        m_Scope.checkPoint();
                        m_Scope.removeRelation(sRowXPath, true);
                        if (PrireNor.Cache.CCacheManager.GlobalCache.GetData("TST", idCase.ToString()) != null)
                            throw new ApplicationException("Not implemented yet");

                        m_Scope.commitData();
                    }
                    else
                    {
                        // Set the managed context with idCase
                        if (idCase == 0 && m_idSurrogateKey > 0)
                        {
                            this.oEntity.Delete();
                            PrireNor.Cache.CCacheManager.GlobalCache.Remove("ET", this.oEntity.Id.ToString());
                        }
                        else
                        {
                            CEntity oEnt = GetEMEntityXPath(sRowXPath);
                            oEnt.Delete();
                            PrireNor.Cache.CCacheManager.GlobalCache.Remove("ET", oEnt.Id.ToString());
                        }

                        PrireNor.Cache.CCacheManager.GlobalCache.Remove("EI", String.Format("{0}-{1}", oEntity.Id, oEntity.SurrogateKeyValue));

                        // Called from a join search: no redirect
                        if (!m_bInsertRowOnRender && string.Compare(A.ReadQFString("referer"), "joinsearch", true) == 0)
                            return;
                    }

                    m_PageContext.Response.Redirect(ReturnURL);
                }

                //Rollback operation
                if (GetScopeEnabled() && A.ReadQFString("Action") == "RollBack" && m_idSurrogateKey > 0)
                {
                    // This is what the Action=RollBack URL built in Buttons for the Return button
                    // triggers; it applies only with scopes and an existing key.
                    m_Scope.RollBack();
                    m_PageContext.Response.Redirect(ReturnURL);
                }


                // The disabled flag applies only to versioned entities. renderDisableFild is set
                // only when a form id is given, so RenderAditionalInfo draws the flag on designed
                // forms, while RenderPropertyDescEdit draws it itself for default forms.
                if (m_bShowDisabledFlag)
                {
                    if (this.oEntity.Type == EntityType.VersionsInstances)
                    {
                        if (idForm != 0)
                        {
                            renderDisableFild = true;
                        }
                        this.oEntity.RetrieveDisabledColumn = true;
                    }
                }

                //Checks if exists a ErrorMessage
                if (ErrorMessage != string.Empty)
                {
                    // A pending error message replaces button processing for this request. It is
                    // printed in red and cleared, and the posted values are not processed.
                    H.W(String.Format("<font color=red>{0}</font>", ErrorMessage));
                    //Reset the Message
                    ErrorMessage = string.Empty;
                }
                else //Execute actions of the forms 
                {
                    // On a postback with insertion deferred, the row is inserted now and reloaded,
                    // so ProcessButton works with a real key. The posted h_Button value then picks
                    // the action; scope data is refreshed first when no scope object exists yet.
                    if (m_PageContext.Request.Form.Count > 0)
                    {						
                        /*If this is called from entity master with no action, do not roll back otherwise 
                        it will clear up existing data in session*/
                        if (!m_bInsertRowOnRender && m_idSurrogateKey <= 0)
                        {
                            m_idSurrogateKey = Convert.ToInt32(this.oEntity.Add(true));
                            // Get Entity
                            this.oEntity = CEntityManager.GetEntity(idEntity, m_idSurrogateKey);
                            m_bEntAdded = true;
                        }

                        string sButton = A.ReadQFString("h_Button");
                        if (sButton.Length > 0)
                        {
                            if (this.m_Scope == null)
                                this.RefreshScopeData();

                            ProcessButton(sButton);
                        }
                    }
                }
                //Complete the info of form
                if (idForm == 0)
                {
                    // Without a form id, dsCase holds only an empty PD table. When a PD table
                    // without rows reaches RenderPropertyDescEdit/Add, every entity attribute is
                    // listed instead of designed fields. With a form, dsCase holds the form
                    // definition plus the entity's data as a CASE table. An empty PD table also
                    // switches off the separate disabled-flag field.
                    dsCase = new DataSet();
                    dsCase.Tables.Add("PD");
                }
                else
                {
                    dsCase = m_oItem.GetFormInfo(idForm, null);

                    //Disable check box when its form Add, finish with undesired behavior
                    if (dsCase.Tables.Contains("PD"))
                        if (dsCase.Tables["PD"].Rows.Count == 0)
                            renderDisableFild = false;

                    this.oEntity.FillSchema = true;
                    DataTable oTbl = this.oEntity.GetDataTable();
                    oTbl.TableName = "CASE";
                    dsCase.Tables.Add(oTbl);
                }

                //Render the Form
                Header();

                // Render title 
                H.W("<tr><td class=\"header\" colspan=2>");

                // Caption priority: the render's display name from the resource catalog when
                // idRender is set, else the Caption request value, else the localized AddEntity or
                // EditEntity format filled with the entity's display name. When the referer is
                // userPreferences, nothing is printed here.
                string sCaption = "";
                if (idRender > 0)
                {
                    DataTable rdinfo = m_oItem.GetRender(idRender, "Render");
                    sCaption = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata((Guid)rdinfo.Rows[0]["guidRender"], "DisplayName", rdinfo.Rows[0]["rdrDisplayName"].ToString());
                }
                else
                    sCaption = A.ReadQFString("Caption");


                //Check if this form was called from preferences.aspx page
                if (string.Compare(A.ReadQFString("referer"), "userPreferences", true) != 0)
                {
                    if (sCaption.Length > 0)
                    {
                        H.WEnc(sCaption);
                    }
                    else
                    {
                        string sDisplayName = "";
                        string sFormat = (eRenderMode == ERenderMode.Add) ? CResourceManager.RM.GetString("AddEntity") : CResourceManager.RM.GetString("EditEntity");

                        // With process info, the formatted caption is also sent to the client with
                        // BAAddLocationFromMain. The same text, kept in m_sCaption, is what the
                        // Return and Save scripts later pass to BARemoveLocationFromMain.
                        if (m_pInfo != null)
                        {
                            H.W("<script language='javascript'>\n");
                            if (idEntity > 0)
                            {
                                sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(CEntityManager.GetEntityGuidFromId(idEntity), "DisplayName", CEntityManager.GetEntity(idEntity).DisplayName);
                            }
                            else
                            {
                                sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(CEntityManager.GetEntityGuidFromId(this.oEntity.Id), "DisplayName", this.oEntity.DisplayName);
                            }
                            sCaption = string.Format(sFormat, sDisplayName);
                            H.W(string.Format("BAAddLocationFromMain(\"{0}\");\n",
                                             sCaption));
                            H.W("</script>");
                        }
                        else
                        {
                            sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(CEntityManager.GetEntityGuidFromId(this.oEntity.Id), "DisplayName", this.oEntity.DisplayName);
                            H.WEnc(string.Format(sFormat, sDisplayName));
                        }

                    }
                }
                // Stored for Buttons and VerifyForm. It stays empty when the caption came from the
                // format-only branch without process info, because that branch writes the text but
                // does not assign sCaption.
                m_sCaption = sCaption;
                H.W("");

                // End render title
                H.W("</table>");

                H.W("<table border=\"0\" width=\"100%\" cellspacing=\"2\" cellpadding=\"2\">\r");
                // Render Form
                RenderForm();

                // These hidden fields carry the ids back on postback, where RenderEntity reads
                // them under their h_-prefixed names.
                string sEntityContext = m_sEntityContext;
                // Add hidden fields
                this.dHidden("sEntityContext", sEntityContext);
                this.dHidden("sFactName", m_sFactName);
                this.dHidden("idEntity", idEntity);

                // Scope is Enabled
                this.dHidden("isScopeEnabled", GetScopeEnabled() ? "1" : "0");
                if (GetScopeEnabled())
                {
                    this.dHidden("idScope", getScope().Id);
                }

                // Create Business Key Hidden Fields            
                if (oEntity.BizKeyAttributes != null && oEntity.BizKeyAttributes.Length > 0)
                {
                    // Comma-joined names of the business key attributes not auto-filled from an
                    // external source. Example: key attributes Code and Branch give "Code,Branch"
                    // once the trailing comma is removed. The result is written as a hidden field
                    // even when empty.
                    StringBuilder sbBizKeyValues = new StringBuilder();
                    foreach (CAttribute attBizKeyTmp in oEntity.BizKeyAttributes)
                    {
                        if (attBizKeyTmp.AutoFillFromExternalSource == false)
                        {
                            sbBizKeyValues.Append(attBizKeyTmp.Name);
                            sbBizKeyValues.Append(",");
                        }
                    }

                    if (sbBizKeyValues.Length > 0)
                    {
                        sbBizKeyValues.Remove(sbBizKeyValues.Length - 1, 1);
                    }
                    this.dHidden("BusinessKeys", sbBizKeyValues.ToString());

                    // Get business properties valkues to validate with ones in database by remote web service
                    if (oEntity.SourceType == EntitySourceType.ExternalSource && !oEntity.Replicated)
                    {
                        // For external-source entities that are not replicated, every attribute
                        // that is neither excluded from nor auto-filled by the source is listed.
                        // The names are joined with "~", e.g. "Code~Name~City".
                        StringBuilder sbBizValues = new StringBuilder();
                        CAttributesHashTable htAtts = oEntity.Attributes;
                        CAttribute att = null;
                        IDictionaryEnumerator ide = htAtts.GetEnumerator();

                        while (ide.MoveNext())
                        {
                            att = (CAttribute)ide.Value;

                            // Filling them using comma character is not enough, the user can add Bussines values using commas                                           
                            if ((att.ExcludeFromExternalSource == false) && (att.AutoFillFromExternalSource == false))
                            {
                                sbBizValues.Append(att.Name);
                                sbBizValues.Append("~");
                            }
                        }

                        if (sbBizValues.Length > 0)
                        {
                            sbBizValues.Remove(sbBizValues.Length - 1, 1);
                        }

                        this.dHidden("BusinessValues", sbBizValues.ToString());
                    }
                }

                // Set value to reload the page if necessary
                this.dHidden("idSurrogateKey", m_idSurrogateKey);
                // ReturnURL is rebuilt from GetHashReturnURL so that a later postback or redirect
                // can return to this same record, fact and context.
                this.dHidden("idFact", idFact);
                this.dHidden("idFactLeftEntity", idLeftEntityFact);
                this.dHidden("idLeftEntityFactKey", m_idLeftEntityFactKey);
                this.dHidden("ReturnURL", BuildReturnURL(0, GetHashReturnURL()));
                this.dHidden("idForm", idForm);
                this.dHidden("idWorkItem", m_idWorkItem);
                this.dHidden("idRuleToExecute", string.Empty);
                this.dHidden("idInterfaceToExecute", string.Empty);

                // Order matters: Buttons emits the hidden Button/URL/Focus fields and the buttons.
                // VerifyForm then emits the script that refers to them and to m_sCaption, and
                // Footer closes the form after writing the validation scripts.
                Buttons(false);

                VerifyForm();
                UserScript();
                Footer();

                // Only commit on success
                CEntityManager.CommitExternalTransactions();
            }
            catch (IntegrityConstraintException e)
            {
                // Integrity violations roll back external transactions. If this request inserted
                // the row, it is deleted again and the original exception is rethrown. Otherwise,
                // for an existing key, the key is appended to the message, e.g. "...
                // idSurrogateKey=42".
                CEntityManager.RollbackExternalTransactions();
                if (m_idSurrogateKey > 0)
                {
                    if (m_bEntAdded)
                    {
                        this.oEntity.Delete();
                        throw;
                    }
                    throw new IntegrityConstraintException(e.Message + " idSurrogateKey=" + m_idSurrogateKey, e);
                }
                throw;
            }
            catch (CValidationException)
            {
                //No rollback because validation exception is not a problem
                //Rethrow this exception and not the new as every date they will be throwed as CMagicFormException
                throw;
            }
            catch (Exception e)
            {
                // Response.Redirect with a single argument ends the request by aborting the
                // thread. When isPolicyException matches the error against ThreadAbortException,
                // it is treated as success: history is written and external transactions are
                // committed. Any other failure rolls back and is wrapped in CMagicFormException. A
                // ThreadAbortException is not wrapped, and the runtime raises it again at the end
                // of the catch block.
                if (BaseApplicationException.isPolicyException(e, typeof(ThreadAbortException)))
                {
                    HistoryLogManager.serialize();
                    CEntityManager.CommitExternalTransactions();
                }
                else
                {
                    CEntityManager.RollbackExternalTransactions();
                }

                if (!(e is ThreadAbortException))
                    throw new PrireNor.Render.ExceptionManagement.CMagicFormException(BaseApplicationException.ENumberError.CEntityMagicForm_ErrorEntityRendering_packaged, e.Message, e, getParameters());

            }
            finally
            {
                // Runs after redirects too: the history log is serialized and the extended log
                // closed. The operation cache is released last because earlier steps may still
                // read it.
                HistoryLogManager.serialize();
                PrireNor.Log.Extended.ExtendedLog.End("ProcessForm-CEntityMagicForm", idCase);
                //Release Operation Cache
                PrireNor.Cache.CCacheManager.UnregisterOperationCache();
            }
        }


        /// <summary>
        /// Renders aditional info
        /// </summary>
        public override void RenderAditionalInfo()
        {
            // Draws the disabled-flag checkbox with the entity's current Disabled value. Clearing
            // renderDisableFild afterwards prevents a second copy if the base form calls this
            // again.
            if (this.renderDisableFild)
            {
                SPropertyForm sPF = FillDisabledPropertyVars(this.oEntity);
                try
                {
                    RenderField(sPF, sPF.iType, this.oEntity.Disabled, null, null, null, m_bEditable, "");
                    this.renderDisableFild = false;
                }
                catch (Exception e)
                {
                    throw new PrireNor.Render.ExceptionManagement.CMagicFormException(BaseApplicationException.ENumberError.CEntityMagicForm_ErrorRenderingFieldDisabled_packaged, CResources.GetResourceString("CEntityMagicForm_ErrorRenderingFieldDisabled", "Error Rendering Field Disabled;\r") + e.Message, e, getParameters());
                }
            }
        }

        /// <summary>
        /// Gets the ReturnURL from request and returns it as a HashTable
        /// </summary>
        /// <returns>The ReturnURL.</returns>
        public override Hashtable GetHashReturnURL()
        {
            // Parameters for returning to this form: context, fact, key, scope flag and scope id.
            // Every posted association hidden field (st_Asscn_ or fl_Asscn_ after the hidden
            // prefix) is added too, so pending association choices survive the round trip.
            // Hashtable.Add throws on duplicates, so these names must not clash.
            Hashtable ht = new Hashtable();
            ht.Add("sEntityContext", this.m_sEntityContext);
            ht.Add("sFactName", m_sFactName);
            ht.Add("idSurrogateKey", m_idSurrogateKey);

            // Scope is Enabled
            ht.Add("isScopeEnabled", GetScopeEnabled() ? "1" : "0");
            foreach (var formsKey in m_PageContext.Request.Form.Keys)
            {
                string pfxHidden = PrireNor.Defs.MagicFormDefs.pfxHidden;

                string key = (string)formsKey;
                if (key.StartsWith(pfxHidden + "st_Asscn_") || key.StartsWith(pfxHidden + "fl_Asscn_"))
                {
                    ht.Add(key, m_PageContext.Request.Form.Get(key));
                }
            }

            if (GetScopeEnabled())
                ht.Add("idScope", this.getScope().Id);

            return ht;
        }

        /// <summary>
        /// Renders the Entity.
        /// </summary>
        /// <param name="idEntity">ID of the entity.</param>
        /// <param name="sidSurrogateKey">id of the entity record or -1 if the entity needs to be added.</param>
        /// <param name="idFact">ID of the fact associated to this entity (Left entity in the relationship).</param>
        /// <param name="idLeftEntityFact">ID of the entity on the left of the relationship.</param>
        public void RenderEntity(int idEntity, string sidSurrogateKey, int idFact, int idLeftEntityFact)
        {
            // Same sequence as the int overload, but without case, work item, scope add or
            // insert-on-render. A real key loads that row, and "" or "-1" gives an empty entity.
            // When a left record is present, the row is inserted at once and the page redirects to
            // itself with the new key.
            try
            {
                // Init operation cache
                PrireNor.Cache.CCacheManager.RegisterOperationCache();

                // Get original values
                if (idEntity == 0)
                {
                    idEntity = A.ReadQFInt("idEntity", 0, "h_idEntity");
                }

                if (sidSurrogateKey.Length == 0)
                {
                    sidSurrogateKey = A.ReadQFString("h_idSurrogateKey", "", "idSurrogateKey");
                }

                if (idFact == 0)
                {
                    idFact = A.ReadQFInt("idFact", 0, "h_idFact");
                }

                if (idLeftEntityFact == 0)
                {
                    idLeftEntityFact = A.ReadQFInt("idLeftEntityFact", 0, "h_idLeftEntityFact");
                }

                // idLeftEntityFact
                m_idLeftEntityFactKey = A.ReadQFInt("idLeftEntityFactKey", 0, "h_idLeftEntityFactKey");
                m_idFact = idFact;
                int idForm = A.ReadQFInt("idForm", 0, "h_idForm");
                m_bEditable = Convert.ToBoolean(A.ReadQFInt("Editable", 1));

                // Get Left entity                
                if (idLeftEntityFact > 0 && m_idLeftEntityFactKey > 0)
                {
                    oLeftEntFact = CEntityManager.GetEntity(idLeftEntityFact, m_idLeftEntityFactKey);
                }

                if (GetScopeEnabled() && (idLeftEntityFact > 0))
                    oLeftEntFact = CEntityManager.GetEntity(idLeftEntityFact);

                // Check if this entity needs to be added...yet
                m_sidSurrogateKey = sidSurrogateKey;
                if (sidSurrogateKey.Length > 0 && sidSurrogateKey != "-1")
                {
                    this.oEntity = CEntityManager.GetEntity(
                        idEntity,
                        sidSurrogateKey);
                }
                else
                {
                    this.oEntity = CEntityManager.GetEntity(idEntity);

                    // Relate left entity if exists
                    if (idLeftEntityFact > 0 && m_idLeftEntityFactKey > 0)
                    {
                        CFact oFactLeft = oLeftEntFact.FactsID[m_idFact];
                        this.oEntity.Attributes[oFactLeft.Source].Value = m_idLeftEntityFactKey;
                        this.oEntity.Add(true);
                        m_idSurrogateKey = Convert.ToInt32(this.oEntity.SurrogateKeyValue);

                        // Redirect to the same URL with the new value for idSurrogateKey
                        StringBuilder sbRedirectTmp = new StringBuilder(m_PageContext.URL.Substring(0, m_PageContext.URL.IndexOf('?') + 1));
                        // The redirect URL keeps the page URL up to and including '?', then
                        // re-emits each query pair, writing either key name as idSurrogateKey.
                        // Example: "Entity.aspx?idEntity=4&h_idSurrogateKey=-1" with new key 88
                        // becomes "Entity.aspx?idEntity=4&idSurrogateKey=88".
                        NameValueCollection nvcQS = m_PageContext.Request.QueryString;
                        for (int i = 0; i < m_PageContext.Request.QueryString.Count; i++)
                        {
                            if (nvcQS.Keys[i].Equals("h_idSurrogateKey") || nvcQS.Keys[i].Equals("idSurrogateKey"))
                            {
                                sbRedirectTmp.Append("idSurrogateKey=");
                                sbRedirectTmp.Append(m_idSurrogateKey + "&");
                            }
                            else
                            {
                                sbRedirectTmp.Append(m_PageContext.Request.QueryString.Keys[i] + "=");
                                sbRedirectTmp.Append(m_PageContext.Request.QueryString[i] + "&");
                            }
                        }

                        // Remove the last '&'
                        sbRedirectTmp.Remove(sbRedirectTmp.Length - 1, 1);

                        // Redirect
                        m_PageContext.Response.Redirect(sbRedirectTmp.ToString());
                    }
                }

                // Provide user and workitem ids
                this.oEntity.IdUser = m_oUser.idUser;
                // Unlike the int overload, this one never tags the entity with a work item; it is
                // always 0.
                this.oEntity.IdWorkitem = 0;

                // Check if this entity Allow multiples Versions
                if (this.oEntity.Type == EntityType.VersionsInstances)
                {
                    this.oEntity.RetrieveDisabledInstances = true;
                    this.oEntity.RetrieveDisabledColumn = true;
                }

                // Check if this is a request to delete the record
                if (A.ReadQFString("Action") == "Delete" && sidSurrogateKey.Length > 0 && sidSurrogateKey != "-1")
                {
                    // Both cache entries are purged before the delete; the page then returns to
                    // ReturnURL, and the single-argument Redirect ends the request.
                    PrireNor.Cache.CCacheManager.GlobalCache.Remove("ET", this.oEntity.Id.ToString());
                    PrireNor.Cache.CCacheManager.GlobalCache.Remove("EI", String.Format("{0}-{1}", oEntity.Id, oEntity.SurrogateKeyValue));
                    this.oEntity.Delete();

                    m_PageContext.Response.Redirect(ReturnURL);
                }

                //Checks if exists a ErrorMessage
                if (ErrorMessage != string.Empty)
                {
                    H.W(String.Format("<font color=red>{0}</font>", ErrorMessage));
                    //Reset the Message
                    ErrorMessage = string.Empty;
                }
                else if (m_PageContext.Request.Form.Count > 0)
                {
                    string sButton = A.ReadQFString("h_Button");
                    if (sButton.Length > 0)
                    {
                        ProcessButton(sButton);
                    }
                }
                //Complete the info of form
                if (idForm == 0)
                {
                    dsCase = new DataSet();
                    dsCase.Tables.Add("PD");
                }
                else
                {
                    dsCase = m_oItem.GetFormInfo(idForm, null);
                    this.oEntity.FillSchema = true;
                    DataTable oTbl = this.oEntity.GetDataTable();
                    oTbl.TableName = "CASE";
                    dsCase.Tables.Add(oTbl);
                }

                //Render the Form
                Header();

                // Render Title
                H.W("<tr><td class=\"header\" colspan=2>");
                if (A.ReadQFString("Caption").Length > 0)
                {
                    H.WEnc(A.ReadQFString("Caption"));
                }
                else
                {
                    string sFormat = (this.RenderMode == ERenderMode.Add) ? CResourceManager.RM.GetString("AddEntity") : CResourceManager.RM.GetString("EditEntity");
                    string sDisplayName = "";

                    sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(CEntityManager.GetEntityGuidFromId(this.oEntity.Id), "DisplayName", this.oEntity.DisplayName);

                    H.WEnc(string.Format(sFormat, sDisplayName));
                }
                // End render title
                H.W("");

                // Render Form
                RenderForm();

                // Add hidden fields
                this.dHidden("idEntity", idEntity);
                // The key is sent back exactly as received, so "" or "-1" stays and the postback
                // still renders in Add mode. ReturnURL is URL-encoded directly here, while the int
                // overload builds it from GetHashReturnURL.
                this.dHidden("idSurrogateKey", sidSurrogateKey);
                this.dHidden("idFact", idFact);
                this.dHidden("idFactLeftEntity", idLeftEntityFact);
                this.dHidden("idLeftEntityFactKey", m_idLeftEntityFactKey);
                this.dHidden("ReturnURL", m_PageContext.Server.UrlEncode(this.ReturnURL));
                this.dHidden("idForm", idForm);
                this.dHidden("isScopeEnabled", GetScopeEnabled() ? "1" : "0");
                if (GetScopeEnabled())
                {
                    dHidden("idScope", getScope().Id);
                }

                // Render buttonts and userscript
                Buttons(false);
                UserScript();

                VerifyForm();

                // Render html Footer
                Footer();
                // Only commit on success
                CEntityManager.CommitExternalTransactions();
            }
            catch (Exception e)
            {
                // Rollback on Error
                if (BaseApplicationException.isPolicyException(e, typeof(ThreadAbortException)))
                {
                    CEntityManager.CommitExternalTransactions();
                }
                else
                {
                    CEntityManager.RollbackExternalTransactions();
                }

                // Every failure here, including the abort caused by a redirect, is wrapped in
                // CMagicFormException after the commit or rollback; there is no separate handling
                // for integrity or validation errors.
                throw new PrireNor.Render.ExceptionManagement.CMagicFormException(BaseApplicationException.ENumberError.CEntityMagicForm_ErrorEntityRendering_packaged, e.Message, e, getParameters());
            }
            finally
            {
                // Release Operation Cache
                PrireNor.Cache.CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>
        /// Renders the form footer
        /// </summary>
        protected override void Footer()
        {
            // A hidden loader frame is added only when a CD field was rendered. The script block
            // holds the collected per-field validation scripts, the accumulated sbJSValCode, and
            // any validation message left by ProcessButton. The printable-version link is offered
            // only on case forms opened from a render or with Action=Edit.
            if (bCDRendered)
            {
                H.W("");
                H.W("<nolayer><iframe id=\"frcdload\" width=\"1\" height=\"1\" z-index=\"0\" src=\"../ListaDetalle/Forms/CDLoad.htm\" frameborder=\"1\"></iframe></nolayer>");
                H.W("<noframe><ILAYER id=\"lycdload\" style=\"position:relative\" src=\"../ListaDetalle/Forms/CDLoad.htm\"></ILAYER></noframe>");
                H.W("");
            }

            H.W("</table>");


            H.W("\r<script language=\"javascript\">\r<!--\r");


            foreach (string sRenderValidationScript in m_arrsRenderValidationScripts.Values)
            {
                H.W(sRenderValidationScript);
            }

            H.W(string.Concat(
                "\r",
                    sbJSValCode,
                    "\r",
                    m_sShowValidationExceptionMessage,
                    "\r-->\r</script>"));

            H.W("</form>");
            H.W("");

            if (idCase > 0)
            {
                if (A.ReadQFInt("idRender") > 0 || (A.ReadQFInt("idRender") == 0 && A.ReadQFString("Action") == "Edit"))
                    dPrintableVersion();
            }
        }

        protected override void dPrintableVersion()
        {
            // The link appears only for users authorized for the printable-version page. It opens
            // PrintVersion.aspx with the current query string plus PostBack=1 and bEntity=1.
            if (m_oBLAuthorization.HasAccessToPage(m_oUser.Credential, Prirenor.MD.BusinessEntities.Security.AuthorizationPages.PrintableVersion))
            {
                H.W("<tr><td colspan=\"2\">");

                H.W("<img src=\"../../img/WorkPortal/PrintableIcon.gif\" border=\"0\" align=\"top\">&nbsp;");
                H.W("<a href=\"javascript:void(0)\" onClick=\"openWindow('../ListaDetalle/PrintVersion.aspx" + A.BuildQueryStringFromCollection(m_PageContext.Request.QueryString) + "&PostBack=1&bEntity=1',800, 600 ,1 ,1 ,0 ,0 ,1 ,10 ,10 );\">" + CResourceManager.RM.GetString("PrintableVersion") + "</a>");
                H.W("");
            }
        }

        /// <summary>
        /// Renders a nested form.
        /// </summary>
        /// <param name="sPF">The Property Form</param>
        /// <param name="sEntityContext">The EntityContext.</param>
        protected override void dNestedForm(SPropertyForm sPF, string sEntityContext)
        {
            // A nested form must not draw the parent's disabled flag, so the flag is saved,
            // cleared while the base class renders the nested form, and then restored.
            this.originalRenderDisableFild = this.renderDisableFild;
            this.renderDisableFild = false;
            base.dNestedForm(sPF, sEntityContext);
            this.renderDisableFild = this.originalRenderDisableFild;
        }

        /// <summary>
        /// Fills the meta-data contained in the item based on the form.
        /// </summary>
        /// <returns>The specified value.</returns>
        protected Hashtable FillItemInfo()
        {
            // Copies each posted non-hidden field into the entity: the disabled column as a
            // Boolean, all others through their XPath using the attribute's type. It returns the
            // formatted values by key, then inserts (key -1) or updates and purges the entity
            // cache. A posted h_isDefaultForm=1 returns an empty table at once, with no insert or
            // update.
            Hashtable oRetVal = new Hashtable();
            CEntity oEntity = this.oEntity;
            string sKey = null;
            string sValue = null;

            NameValueCollection form = m_PageContext.Request.Form;
            for (int i = 0; i < form.Count; i++)
            {
                sKey = A.CleanString(form.GetKey(i));
                // Form keys must be at least two characters long, since Substring(0, 2) throws on
                // shorter ones. Those first two characters are compared with the hidden-field
                // prefix to skip hidden fields.
                string sPrefix = sKey.Substring(0, 2);
                sValue = A.CleanString(form[i]);

                /*
                If form is default return empty hashtable
                */
                if (sKey == "h_isDefaultForm" && sValue == "1")
                    return new Hashtable();

                /*
                 * Only add fields that are entity attributes
                 */
                if (sPrefix != MagicFormDefs.pfxHidden && sKey != "__VIEWSTATE")
                {
                    try
                    {
                        object oValue = null;
                        if (sKey == oEntity.DisabledColumnName)
                        {
                            oValue = this.FormatValue(sValue, EDataType.Boolean);
                            oEntity.Disabled = (bool)oValue;
                        }
                        else
                        {
                            string sXPath = PAL.Util.BAUtil.BuildXPath(sKey);

                            oValue = this.FormatValue(sValue, this.GetAttType(sKey));
                            this.SetEMValueXPath(PAL.Util.BAUtil.BuildXPath(sKey), oValue);
                        }
                        oRetVal.Add(sKey, oValue);
                    }
                    catch (Exception e)
                    {
                        // The first field that fails to format or set stops the whole loop; the
                        // error is wrapped with that field's key, and nothing is saved.
                        throw new System.ApplicationException("Error adding " + sKey, e);
                    }
                }
            }

            if (m_idSurrogateKey == -1)
            {
                oEntity.Add(true);
            }
            else
            {
                oEntity.Update();
            }

            // Purge entity cache
            PrireNor.Cache.CCacheManager.GlobalCache.Remove("ET", this.oEntity.Id.ToString());

            return oRetVal;
        }

        /// <summary>
        ///	Appends the OV script
        /// </summary>
        protected override string AppendOVScript(string sName, string sValue, RenderType fieldType)
        {
            // Only Edit mode records original values; Add mode adds nothing. The returned string
            // is always empty. The output goes into sbJSOriginalValuesToCache, which stores each
            // field's initial value in the client cache once, and sbJSOriginalValuesFromCache,
            // which puts it back. VerifyForm writes both only when scopes are disabled.
            StringBuilder sbJS = new StringBuilder();
            switch (this.RenderMode)
            {
                case ERenderMode.Edit:
                    {
                        switch (fieldType)
                        {
                            case RenderType.Combo:
                                {
                                    // Combo and Radio values pass through JavaScriptStringEncode.
                                    // The radio restore checks the option element named
                                    // field_value, e.g. "Status_2" for field Status with cached
                                    // value 2.
                                    sbJSOriginalValuesToCache.AppendFormat("\tif(!cache.ContainsKey('{0}')) {{ cache.Add('{0}', '{1}'); }}\r", sName, System.Web.HttpUtility.JavaScriptStringEncode(sValue));
                                    sbJSOriginalValuesFromCache.AppendFormat("\tForceSetValue(\"{0}\", cache.GetData('{0}'));\r", sName);
                                }
                                break;

                            case RenderType.Radio:
                                {
                                    sbJSOriginalValuesToCache.AppendFormat("\tif(!(cache.ContainsKey('{0}'))) {{ cache.Add('{0}', '{1}'); }}\r", sName, System.Web.HttpUtility.JavaScriptStringEncode(sValue));
                                    sbJSOriginalValuesFromCache.AppendFormat("\tvar sFieldName = '{0}_' + cache.GetData('{0}'); GetObject(sFieldName).checked = true;\r", sName);
                                }
                                break;

                            case RenderType.YesNo:
                                {
                                    // YesNo restore: an empty value clears both options, "true" in
                                    // any letter case checks field_Yes, and anything else checks
                                    // field_No.
                                    sbJSOriginalValuesToCache.AppendFormat("\tif(!(cache.ContainsKey('{0}'))) {{ cache.Add('{0}', '{1}'); }}\r", sName, sValue);
                                    sbJSOriginalValuesFromCache.AppendFormat("\tvar sValue = cache.GetData('{0}');\r", sName);
                                    sbJSOriginalValuesFromCache.AppendFormat("\tif(sValue == '') {{ GetObject(\"{0}_Yes\").checked = false; GetObject(\"{0}_No\").checked = false; }}\r", sName);
                                    sbJSOriginalValuesFromCache.AppendFormat("\telse if(sValue.toUpperCase() == 'TRUE') {{ GetObject(\"{0}_Yes\").checked = true; }}\r", sName);
                                    sbJSOriginalValuesFromCache.AppendFormat("\telse {{ GetObject(\"{0}_No\").checked = true; }}\r", sName);
                                }
                                break;

                            case RenderType.Text:
                            case RenderType.TextEx:
                                {
                                    // Text values are escaped for a single-quoted script literal:
                                    // CRLF becomes \r\n and ' becomes \'. Any remaining lone LF
                                    // becomes \n. CRLF is handled first, so a CRLF pair is turned
                                    // into one escape sequence rather than leaving a raw CR.
                                    string sNewValue = sValue.Replace("\r\n", "\\r\\n").Replace("'", "\\'");
                                    sNewValue = sNewValue.Replace("\n", "\\n");
                                    sbJSOriginalValuesToCache.AppendFormat("\tif(!(cache.ContainsKey('{0}'))) {{ cache.Add('{0}', '{1}'); }}\r", sName, sNewValue);
                                    sbJSOriginalValuesFromCache.AppendFormat("\tSetValue(\"{0}\", cache.GetData('{0}'));\r", sName);
                                }
                                break;

                            default:
                                {
                                    sbJSOriginalValuesToCache.AppendFormat("\tif(!cache.ContainsKey('{0}')) {{ cache.Add('{0}', '{1}'); }}\r", sName, sValue);
                                    sbJSOriginalValuesFromCache.AppendFormat("\tSetValue(\"{0}\", cache.GetData('{0}'));\r", sName);
                                }
                                break;
                        }
                    }
                    break;
            }
            return sbJS.ToString();
        }

        /// <summary>
        /// Process de button of this form
        /// </summary>
        /// <param name="sButton">The name of the button.</param>
        /// <returns>Void.</returns>
        protected void ProcessButton(string sButton)
        {
            // Marks XPath logging as form data and restarts it for the work item; logging is
            // stopped for every button except join search. RefreshScopeData then loads the posted
            // values before any save happens.
            XPathLog.setDataFromForm(true);

            XPathLog.startWorkItem(m_idWorkItem);

            if (sButton != sBtnJoinSearch)
                XPathLog.stopLog(true);

            //Load values from form
            RefreshScopeData(sButton);

            // Check if button is defined
            if (A.HasValue(sButton))
            {
                // Direct save without a scope: an existing key updates. Otherwise, for a
                // Dependence fact, the row is linked to the left record and a manual-key left
                // entity is checked for complete keys. The row is then inserted (or updated if it
                // already has a key), and for a master-detail fact it is attached to the parent as
                // a child after it is saved.
                if (sButton == sBtnSave && m_Scope == null)
                {
                    //Update or Insert
                    if (m_idSurrogateKey > 0)
                    {
                        this.oEntity.Update();
                    }
                    else
                    {
                        // Check if this entity will be added to an existing dependet model
                        if (oLeftEntFact != null && oLeftEntFact.FactsID[m_idFact].RelationType == FactRelationType.Dependence)
                        {
                            this.oEntity.Attributes[oLeftEntFact.FactsID[m_idFact].Source].Value = m_idLeftEntityFactKey;

                            //Check if key type is manual, and enforce at least one field contains a valid value
                            if (oLeftEntFact.SurrogateKeyType == EntityKeyType.Manual)
                            {
                                try
                                {
                                    // The throw-and-catch turns a missing manual key into a red
                                    // message and an early return, so nothing is inserted, no
                                    // rules run and no redirect happens.
                                    if (!oLeftEntFact.KeyAttributeValuesFilled)
                                    {
                                        throw new CEntityManagerException();
                                    }
                                }
                                catch (CEntityManagerException)
                                {
                                    // Do not insert data, just inform user something is wrong
                                    H.W(String.Format("<font color=red>Entity could not be added, please fill all values: {0}</font>", oLeftEntFact.Name));
                                    return;
                                }
                            }

                        }

                        // IsNull on the surrogate key value separates a new row from one that
                        // already has a key, such as one inserted on render.
                        if (IsNull(this.oEntity.SurrogateKeyValue)) // New
                        {
                            // Evaluate if the entity key is not an identity value and holds a value from querystring
                            if (this.oEntity.SurrogateKeyType != EntityKeyType.Identity)
                            {
                                // A non-identity key can be taken from a request value named after
                                // the key attribute. Example: key attribute "Code" with Code=X12
                                // in the request sets the key to "X12" before Add; an empty value
                                // leaves the key unset.
                                string sAttName = this.A.ReadQFString(this.oEntity.SurrogateKey);
                                if (sAttName != string.Empty)
                                    this.oEntity.SurrogateKeyValue = sAttName;
                            }

                            // Add(true) here inserts the row that the first postback did not
                            // insert; m_idSurrogateKey is not updated from it at this point.
                            this.oEntity.Add(true);
                        }
                        else // Edit
                            this.oEntity.Update();

                        // Add after parent is saved if relation is mandatory
                        if (oLeftEntFact != null && oLeftEntFact.FactsID[m_idFact].RelationType == FactRelationType.AssociationMasterDetail)
                            oLeftEntFact.FactsID[m_idFact].ChildEntities.Add(this.oEntity, m_oUser.idUser);
                    }
                }

                // Check if the button is saved...we need to check for false in the actions and workflow rules
                if (sButton == sBtnSave)
                {
                    //Executes rules and actions
                    try
                    {
                        // Execute business rules
                        ExecuteRule();

                        // Execute interface if needed
                        if (!ExecuteInterface())
                        {
                            // A false result from ExecuteInterface stops processing right after
                            // the business rules: there is no scope serialization, no validation
                            // and no redirect, and the form renders again.
                            return;
                        }

                        // Serialize scope data
                        serializeScopeData(false);
                    }
                    catch (CValidationException ex)
                    {
                        //Multi-language Validation Exception Text
                        m_sShowValidationExceptionMessage = FormatValidationExceptionMessage(ex.Message.Replace(CValidationException.ValidationExceptionMessage, string.Empty));
                        // Rule validation failures keep the localized text, without the generic
                        // prefix, for Footer and stop here, so the form re-renders with the
                        // message and nothing is committed.
                        return;
                    }

                    // Check if this entity Allow multiples Versions
                    if (this.oEntity.Type == EntityType.VersionsInstances)
                    {
                        // Remove Kay from cache
                        PrireNor.Cache.CCacheManager.GlobalCache.Remove("ET", this.oEntity.Id.ToString());
                        // Versioned saves purge both cached entries so that the next read loads
                        // the new version.
                        PrireNor.Cache.CCacheManager.GlobalCache.Remove("EI", String.Format("{0}-{1}", oEntity.Id, oEntity.SurrogateKeyValue));
                    }

                    //Checks if it should redirect.
                    if (A.ReadQFString("h_URL").Length > 0)
                    {
                        // Any h_URL other than "self" or "noredirect" must pass IsLocalURL. With
                        // scopes, a checkpoint is taken when a work item leaves for a New or Edit
                        // page, or when a case note is open. Inside a nested ReturnURL, an empty
                        // idLeftEntityFactKey gets the saved key and SurrogateKey=-1 gets
                        // m_idSurrogateKey.
                        if (A.ReadQFString("h_URL") != "self" && A.ReadQFString("h_URL") != "noredirect")
                        {
                            string s_URL = A.ReadQFString("h_URL");
                            if (!IsLocalURL(s_URL))
                                throw new ApplicationException("The Redirect Url is not Valid: " + s_URL);

                            if (GetScopeEnabled())
                            {
                                //Se checkean las variables que se van a persistir					
                                if (m_idWorkItem > 0 && (s_URL.IndexOf("&Action=New") > 0 || s_URL.IndexOf("&Action=Edit") > 0))
                                    m_Scope.checkPoint();
                                else if (A.ReadQFInt("idCaseNote") > 0)
                                    m_Scope.checkPoint();
                            }

                            //Look for parameter idLeftEntityFactKey after ReturnURL parameter
                            int ip = s_URL.IndexOf("ReturnURL");
                            if (ip > 0)
                            {
                                // Example:
                                // "...&ReturnURL=Entity.aspx?idLeftEntityFactKey=&idSurrogateKey=-1"
                                // with key 42 becomes
                                // "...idLeftEntityFactKey=42&idSurrogateKey=42". Only the text
                                // before the first SurrogateKey=-1 after ReturnURL gets the
                                // left-key substitution.
                                int iSKey = s_URL.IndexOf("SurrogateKey=-1", ip);
                                if (iSKey > 0)
                                    s_URL = s_URL.Substring(0, iSKey).Replace("idLeftEntityFactKey=&", "idLeftEntityFactKey=" + this.oEntity.SurrogateKeyValue + "&") +
                                    s_URL.Substring(iSKey).Replace("SurrogateKey=-1", "SurrogateKey=" + this.m_idSurrogateKey);
                            }

                            m_PageContext.Response.Redirect(s_URL);
                        }
                        else
                        {
                            // Add extra Hashtable (idWorkitem, ...)
                            Hashtable ht = this.GetHashReturnURL();

                            // "self" and "noredirect" return to this same script with the
                            // return-URL parameters plus work item, focused control, grid filters
                            // and, without scope, the stored original values. BASubmitOnChance
                            // posts "noredirect" this way, so a field change saves and reloads the
                            // same record.
                            ht["idWorkItem"] = m_idWorkItem;
                            if (!IsNull(ControlFocus))
                                ht["Focus"] = ControlFocus;

                            if (m_htGridParams.Count > 0)
                            {
                                IEnumerator ide = m_htGridParams.Keys.GetEnumerator();
                                while (ide.MoveNext())
                                    ht[ide.Current.ToString()] = m_htGridParams[ide.Current];
                            }

                            // If the scope is not enabled
                            if (!GetScopeEnabled())
                            {
                                IDictionaryEnumerator ide = m_htOriginalValues.GetEnumerator();
                                while (ide.MoveNext())
                                {
                                    if (ide.Value != null)
                                        ht.Add(ide.Key, ide.Value);
                                }
                            }

                            // Redirect
                            m_PageContext.Response.Redirect(this.m_PageContext.Request.ServerVariables["SCRIPT_NAME"] + A.BuildQueryString(ht));
                        }
                    }

                    // Validate that the form is ok
                    try
                    {
                        // Verify that the Entity XPath exists
                        string path = this.sXpathMetadataPrefix;
                        // The validation path is the metadata prefix without its trailing "__",
                        // filtered by the row key when a fact is set. Example:
                        // "Customer__Addresses__" with key 5 becomes "Customer__Addresses[id=5]".
                        // It is empty when there is neither a context nor a fact.
                        if (path.Length > 0)
                        {
                            if (path.EndsWith("__"))
                                path = path.Substring(0, path.Length - 2);

                            if (m_sFactName.Length > 0)
                                path += "[id=" + this.m_idSurrogateKey + "]";
                        }

                        this.ValidateForm(path);
                    }
                    catch (CValidationException ex)
                    {
                        //Multi-language Validation Exception Text
                        m_sShowValidationExceptionMessage = FormatValidationExceptionMessage(ex.Message.Replace(CValidationException.ValidationExceptionMessage, string.Empty));
                        return;
                    }

                    // Check if this is a redirect
                    string _url = A.ReadQFString(PrireNor.Defs.MagicFormDefs.pfxHidden + "URL");
                    // Scope data is committed only when no redirect URL was posted.
                    if (GetScopeEnabled())
                    {
                        if (_url == null || _url.Length == 0)
                        {
                            getScope().commitData();
                        }
                    }
                }

                // Every processed button except join search ends with a redirect to ReturnURL; a
                // join search stays on the page so the form renders again.
                if (sButton != sBtnJoinSearch)
                    m_PageContext.Response.Redirect(this.ReturnURL);

            }
            XPathLog.setDataFromForm(false);
        }

        /// <summary>
        /// Process de buttons of every field
        /// </summary>
        /// <param name="bButtonJoinSearchDialog">The button join search.</param>
        /// <param name="bIsScopeEnabled">if scope is enabled.</param>
        /// <param name="sJoinSearchPath">The join search path.</param>
        /// <param name="sAllKey">The all key.</param>
        /// <param name="sKeyPref">The key pref.</param>
        /// <param name="sKey">The key value.</param>
        /// <param name="sValue">The value.</param>
        /// <param name="bNewAssociation">The new Association.</param>
        /// <returns>If success <c>true</c>.</returns>
        protected override bool ProcessInputField(bool bButtonJoinSearchDialog, bool bIsScopeEnabled, string sJoinSearchPath, string sAllKey, string sKeyPref, string sKey, string sValue, bool bNewAssociation)
        {
            // Grid filter hidden fields are remembered under their full field name before the base
            // class processes the input; the first value seen for each key is kept.
            if (sKeyPref == "h_")
            {
                if (sKey.StartsWith("filter_") || sKey.StartsWith("filterOption_"))
                {
                    if (!m_htGridParams.Contains(sAllKey))
                    {
                        m_htGridParams.Add(sAllKey, sValue);
                    }
                }
            }

            return base.ProcessInputField(bButtonJoinSearchDialog, bIsScopeEnabled, sJoinSearchPath, sAllKey, sKeyPref, sKey, sValue, bNewAssociation);
        }

        /// <summary>
        /// Maps the type of the render.
        /// </summary>
        /// <param name="dataType">The data type.</param>
        /// <param name="idEntRelated">The entity identifier related.</param>
        /// <returns></returns>
        public static RenderType MapRenderType(EDataType dataType, int idEntRelated)
        {
            // Integer types become a combo when the attribute points to a related entity (e.g. Int
            // with idEntRelated 12 → Combo), else a numeric box. Every type without its own case,
            // including binary and unknown ones, becomes Text.
            switch (dataType)
            {
                case EDataType.BigInt:
                case EDataType.Int:
                case EDataType.SmallInt:
                case EDataType.TinyInt:
                    return (idEntRelated > 0 ? RenderType.Combo : RenderType.Numeric);
                case EDataType.Boolean:
                    return RenderType.YesNo;
                case EDataType.Float:
                case EDataType.Real:
                    return RenderType.Numeric;
                case EDataType.Money:
                    return RenderType.Money;
                case EDataType.Decimal:
                case EDataType.Numeric:
                    return RenderType.Numeric;
                case EDataType.DateTime:
                case EDataType.SmallDateTime:
                    return RenderType.DateTime;
                case EDataType.Char:
                case EDataType.VarChar:
                case EDataType.Text:
                case EDataType.Binary:
                case EDataType.VarBinary:
                case EDataType.Image:
                    return RenderType.Text;
                case EDataType.NChar:
                case EDataType.NVarChar:
                case EDataType.NText:
                    return RenderType.Text;
                default:
                    return RenderType.Text;
            }
        }

        /// <summary>
        /// Fills the property variables associated to one attribute object.
        /// </summary>
        /// <param name="oAtt">One attribute object.</param>
        /// <returns>A SPropertyForm with the attribute fields.</returns>
        public virtual SPropertyForm FillPropertyVars(CAttribute oAtt)
        {
            // The display name falls back to the attribute name when the catalog returns an empty
            // string. Required and editable both follow m_bEditable, so on an editable form every
            // attribute built here is marked required.
            string sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(oAtt.GuidAttrib, "DisplayName", oAtt.DisplayName);

            SPropertyForm sPFReturnValue = default(SPropertyForm);
            sPFReturnValue.idAttrib = oAtt.Id;
            sPFReturnValue.sName = oAtt.Name;
            sPFReturnValue.sNamePrefix = string.Empty;
            sPFReturnValue.sDisplayName = (!IsEmpty(sDisplayName)) ? sDisplayName : oAtt.Name;
            sPFReturnValue.sDescription = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(oAtt.GuidAttrib, "DisplayName", oAtt.DisplayName);
            sPFReturnValue.sHelpText = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(oAtt.GuidAttrib, "HelpText", oAtt.HelpText);
            // An explicit display type on the attribute wins; RenderType.None falls back to the
            // type derived from its data type and related entity.
            sPFReturnValue.iType = (int)((oAtt.GetDisplayType() != RenderType.None) ? oAtt.GetDisplayType() : MapRenderType(oAtt.Type, oAtt.IdRelatedEntity));
            sPFReturnValue.idEntRelated = (oAtt.IdRelatedEntity == 0) ? null : (object)oAtt.IdRelatedEntity;
            sPFReturnValue.iRequired = m_bEditable ? SystemRule.TRUE_GUID : SystemRule.FALSE_GUID;
            sPFReturnValue.isRequired = m_bEditable;
            sPFReturnValue.iEditable = m_bEditable ? SystemRule.TRUE_GUID : SystemRule.FALSE_GUID;
            sPFReturnValue.isEditable = m_bEditable;
            sPFReturnValue.iVisible = SystemRule.TRUE_GUID;
            sPFReturnValue.iTypeDisplayField = 1;
            sPFReturnValue.iLineBreak = 1;
            sPFReturnValue.iMaxLength = oAtt.MaxLength;
            sPFReturnValue.iLabelAlign = 1;
            sPFReturnValue.iValueAlign = 1;
            sPFReturnValue.oRenderEx = this.ReadExtendedProp(null);

            // Creates empty validation-script collections when none are set, so later rendering
            // can add scripts to them.
            if (IsNull(sPFReturnValue.arrSysValScript))
            {
                sPFReturnValue.oarrSysValScript = new StringCollection();
            }

            if (IsNull(sPFReturnValue.arrUserValScript))
            {
                sPFReturnValue.oarrUserValScript = new StringCollection();
            }

            return sPFReturnValue;
        }

        /// <summary>
        /// Returns the parameters with the Disables flag.
        /// </summary>
        /// <param name="oEnt">The entity.</param>
        /// <returns>SPropertyForm.</returns>
        public virtual SPropertyForm FillDisabledPropertyVars(CEntity oEnt)
        {
            // Builds a Check field bound to the entity's disabled column and labelled with the
            // localized DisabledEntityColumnName; it has no attribute id, related entity or length
            // limit.
            SPropertyForm sPFReturnValue = default(SPropertyForm);
            sPFReturnValue.sName = oEnt.DisabledColumnName;
            sPFReturnValue.sNamePrefix = string.Empty;
            sPFReturnValue.sDisplayName = CResourceManager.RM.GetString("DisabledEntityColumnName");
            sPFReturnValue.sDescription = sPFReturnValue.sDisplayName;
            sPFReturnValue.sHelpText = sPFReturnValue.sDisplayName;
            sPFReturnValue.iType = (int)RenderType.Check;
            sPFReturnValue.idEntRelated = null;
            sPFReturnValue.iRequired = m_bEditable ? SystemRule.TRUE_GUID : SystemRule.FALSE_GUID;
            sPFReturnValue.isRequired = m_bEditable;
            sPFReturnValue.iEditable = m_bEditable ? SystemRule.TRUE_GUID : SystemRule.FALSE_GUID;
            sPFReturnValue.isEditable = m_bEditable;
            sPFReturnValue.iVisible = SystemRule.TRUE_GUID;
            sPFReturnValue.iTypeDisplayField = 1;
            sPFReturnValue.iLineBreak = 1;
            sPFReturnValue.iMaxLength = 0;
            sPFReturnValue.iLabelAlign = 1;
            sPFReturnValue.iValueAlign = 1;
            sPFReturnValue.oRenderEx = this.ReadExtendedProp(null);


            if (IsNull(sPFReturnValue.arrSysValScript))
            {
                sPFReturnValue.oarrSysValScript = new StringCollection();
            }

            if (IsNull(sPFReturnValue.arrUserValScript))
            {
                sPFReturnValue.oarrUserValScript = new StringCollection();
            }
            return sPFReturnValue;
        }

        /// <summary>
        /// Render Method
        /// </summary>  
        /// <param name="dtPD">The table.</param>
        /// <param name="bEditable">True if editable.</param>
        /// <param name="sEntityContext">The Entity context.</param>
        /// <returns>Void.</returns>
        public override void RenderPropertyDescEdit(DataTable dtPD, bool bEditable, string sEntityContext)
        {
            // With field definitions, the base class renders them. With none, every attribute of
            // the entity at the current metadata path is rendered with default settings, skipping
            // the source attribute of a Dependence fact, because that value comes from the left
            // record.
            if (dtPD.Rows.Count > 0)
            {
                base.RenderPropertyDescEdit(dtPD, bEditable, sEntityContext);
            }
            else
            {
                string sAssociatedAttribute = "";
                if (oLeftEntFact != null && oLeftEntFact.FactsID[m_idFact].RelationType == FactRelationType.Dependence)
                {
                    sAssociatedAttribute = oLeftEntFact.FactsID[m_idFact].Source;
                }

                string sEM = this.sXpathMetadataPrefix;
                if (sEM.EndsWith("__"))
                {
                    sEM = sEM.Substring(0, sEM.Length - 2);
                }

                // The metadata path for the entity lookup comes from the metadata prefix without
                // its trailing "__". Example: "Customer__Addresses__" becomes
                // "Customer__Addresses", which is then converted to metadata form.
                string sXpathMetadata = PAL.Util.BACEntityManagerUtil.convertXPathToMetadata(PAL.Util.BAUtil.BuildXPath(sEM, false));

                // check if entity contains biz keys and if not append it always
                ArrayList htContainBizAtt = new ArrayList();
                // For replicated entities, the business key attribute ids are collected once so
                // the loop below can make them read-only.
                bool bIsReplicated = GetEMEntityXPath(sXpathMetadata).Replicated;
                bool bIsEditAtt = bEditable;

                if (bIsReplicated)
                {
                    foreach (CAttribute att in GetEMEntityXPath(sXpathMetadata).BizKeyAttributes)
                    {
                        htContainBizAtt.Add(att.Id);
                    }
                }

                foreach (DictionaryEntry de in GetEMEntityXPath(sXpathMetadata).Attributes)
                {
                    CAttribute oAtt = (CAttribute)de.Value;
                    if (oAtt.Source != sAssociatedAttribute)
                    {
                        // A related attribute renders only when the field has a display attribute
                        // or its related entity defines one; attributes without a related entity
                        // always render.
                        SPropertyForm sPF = this.FillPropertyVars(oAtt);

                        /*we need to check if should verify the displayAttribute
                         of the related entity */
                        if ((!Prirenor.UtilCommon.UtilCommons.IsNull(sPF.idDisplayAttrib) &&
                            Convert.ToInt32(sPF.idDisplayAttrib) > 0) ||
                            (Prirenor.UtilCommon.UtilCommons.IsNull(sPF.idEntRelated) || Convert.ToInt32(sPF.idEntRelated) <= 0
                                || CEntityManager.GetEntity(Convert.ToInt32(sPF.idEntRelated)).DisplayAttrib.Length != 0)
                            )

                        {

                            try
                            {
                                object fieldValueForRenderField;    // field value calculated here need to be sended to RenderPropertyDescEdit function
                                string sFieldXPath = PAL.Util.BAUtil.BuildXPath(this.sXpathPrefix + oAtt.Name);
                                // The value comes from the scope when the process supports scopes
                                // and a scope is loaded, and otherwise from the entity manager.
                                // Both use the data path plus the attribute name, e.g.
                                // "Customer[id=3]__Addresses__5__City".
                                if (m_pInfo != null && ((CWorkflowClassVO)m_pInfo.ProcessDefinition).SupportsScopes
                                && this.m_Scope != null)
                                {
                                    fieldValueForRenderField = this.m_Scope.getXPath(sFieldXPath);
                                }
                                else
                                {
                                    fieldValueForRenderField = this.GetEMValueXPath(sFieldXPath);
                                }

                                // Replicated entities: business keys and attributes taken from the external source are read only
                                if (bIsReplicated)
                                {
                                    // bIsEditAtt is recomputed for each attribute, so one
                                    // read-only field does not leave the following fields
                                    // read-only.
                                    if (htContainBizAtt.Contains(oAtt.Id) || (!oAtt.ExcludeFromExternalSource))
                                    {
                                        bIsEditAtt = false;
                                    }
                                    else
                                    {
                                        bIsEditAtt = bEditable;
                                    }
                                }
                                else
                                {
                                    bIsEditAtt = bEditable;
                                }

                                RenderField(sPF, sPF.iType, fieldValueForRenderField, null, null, null, bIsEditAtt, sEntityContext);

                                this.AppendVerifyScript(ref sPF);
                            }
                            catch (Exception e)
                            {
                                throw new PrireNor.Render.ExceptionManagement.CMagicFormException(BaseApplicationException.ENumberError.CEntityMagicForm_ErrorEntityRendering_packaged, string.Format(CResources.GetResourceString("CEntityMagicForm_ErrorRenderingField", "Error Render={0}, on Xpath={1}, Type={2}; \r{3}"), sPF.sDisplayName == null ? string.Empty : sPF.sDisplayName, sPF.sXPath == null ? string.Empty : sPF.sXPath, ((RenderType)sPF.iType).ToString(), e.Message), e, getParameters());
                            }
                        }// Filter attributes that should not be displayed
                    }
                }//For
            }

            // dispay disabled instances Flag if corepsondes
            if (this.m_bShowDisabledFlag)
            {
                // Drawn here for forms without designed fields as well as for designed ones
                // whenever ShowDisabledFlag is on and the entity is versioned.
                if (this.oEntity.Type == EntityType.VersionsInstances)
                {
                    SPropertyForm sPF = this.FillDisabledPropertyVars(this.oEntity);
                    try
                    {
                        this.RenderField(sPF, sPF.iType, this.oEntity.Disabled, null, null, null, bEditable, sEntityContext);
                    }
                    catch (Exception e)
                    {
                        throw new PrireNor.Render.ExceptionManagement.CMagicFormException(BaseApplicationException.ENumberError.CEntityMagicForm_ErrorRenderingFieldDisabled_packaged, CResources.GetResourceString("CEntityMagicForm_ErrorRenderingFieldDisabled", "Error Rendering Field Disabled;\r") + e.Message, e, getParameters());
                    }
                }
            }
        }//RenderPropertyDescEdit

        /// <summary>
        /// Render Method
        /// </summary>
        /// <param name="dtPD">The datatable.</param>
        /// <param name="bEditable">True if editable.</param>
        /// <param name="sEntityContext">The Entity context.</param>
        /// <returns>Void.</returns>
        public override void RenderPropertyDescAdd(DataTable dtPD, bool bEditable, string sEntityContext)
        {
            // In Add mode without field definitions, the attribute list renders exactly as in edit
            // mode; values then come from defaults through the Add branch of RenderField.
            if (dtPD.Rows.Count > 0)
            {
                base.RenderPropertyDescAdd(dtPD, bEditable, sEntityContext);
            }
            else
            {
                this.RenderPropertyDescEdit(dtPD, bEditable, sEntityContext);
            }
        }

        /// <summary>
        /// Renders the field.
        /// </summary>
        /// <param name="sPF">The Form Property</param>
        /// <param name="drPD">DataRow</param>
        /// <param name="drItem">DataRow</param>
        /// <param name="dcItem">The DataColumn.</param>
        /// <param name="oItemVal">The value.</param>
        /// <param name="sEntityContext">The Entity Context.</param>
        /// <returns>Void.</returns>
        public override void RenderField(ref PrireNor.Defs.SPropertyForm sPF, DataRow drPD, DataRow drItem, DataColumn dcItem, object oItemVal, string sEntityContext)
        {
            // Without scopes, the context entity for the field is looked up from this form's data
            // path plus the field's name prefix, so the base class resolves related values against
            // the right nested record.
            if (!GetScopeEnabled())
            {
                // Get Xpath
                string xPathEM = PAL.Util.BAUtil.BuildXPath(sXpathPrefix + sPF.sNamePrefix, false);
                this.oContextEnt = GetEMEntityXPath(xPathEM);
            }

            base.RenderField(ref sPF, drPD, drItem, dcItem, oItemVal, sEntityContext);
        }

        /// <summary>
        /// Render Method
        /// </summary>
        /// <param name="sPF">The Form Property</param>
        /// <param name="iType">The Type.</param>
        /// <param name="oCurrentValue">The current value.</param>
        /// <param name="drPD">The datarow.</param>
        /// <param name="drItem">The datarow.</param>
        /// <param name="dcItem">The DataColumn.</param>
        /// <param name="bEditable">True if editable.</param>
        /// <param name="sEntityContext">The Entity Context.</param>
        /// <returns>Void.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public virtual void RenderField(SPropertyForm sPF, int iType, object oCurrentValue, DataRow drPD, DataRow drItem, DataColumn dcItem, bool bEditable, string sEntityContext)
        {
            //Render any remaining tabs or group separators;
            if (!IsNull(drPD))
            {
                // Tab and group layout comes from the form definition. A new IdRenderTab closes
                // any open group, the table and any open tab div, then opens hidden div
                // t{n}Contents with a table. A new IdRenderGroup closes the table and the previous
                // group and opens a separator and group div. m_iLastIdRenderTab and
                // m_iLastIdRenderGroup carry this state between calls.
                if (!IsNull(drPD["IdRenderTab"]))
                {
                    //Layout definition is not being set
                    if (this.m_alPrpTab.Count == 0)
                    {
                        throw new ApplicationException(String.Format(CResources.GetResourceString("CEntityMagicForm_TabInForm", "TAB found in a Nested Form field='{0}', feature not supported"), sPF.sName.ToString()));
                    }

                    //If new tab is detected, then render its proper closing first, including any previous existing group
                    if (m_iLastIdRenderTab != Convert.ToInt32(drPD["IdRenderTab"]))
                    {
                        if (m_iLastIdRenderGroup > 0)
                        {
                            H.W("</table></div><!--G" + m_iLastIdRenderGroup + "-->");
                            m_iLastIdRenderGroup = -1;
                        }
                        H.W("</table>");

                        //Close previous tab only if a tab has been already opened
                        if (m_iLastIdRenderTab > 0)
                            H.W("</div>");
                        m_iTabCount++;
                        m_iLastIdRenderTab = Convert.ToInt32(drPD["IdRenderTab"]);

                        H.W("<div class=tabHidden id=\"" + "t" + m_iTabCount + "Contents" + "\">");
                        H.W("<table width='100%'>");
                    }
                }

                // A group id equal to the last one keeps the current group open, so consecutive
                // fields of one group share a table.
                if (!IsNull(drPD["IdRenderGroup"]) && m_iLastIdRenderGroup != Convert.ToInt32(drPD["IdRenderGroup"]))
                {

                    //If a new group is detected then close previous one before opening a new one                                    
                    H.W("</table>");
                    if (m_iLastIdRenderGroup > 0) H.W("</div><!--G" + m_iLastIdRenderGroup + "-->");
                    m_iLastIdRenderGroup = Convert.ToInt32(drPD["IdRenderGroup"]);
                    string sCaption = ServiceLocator.GlobalLazyComponentForLegacyCode<Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata((Guid)drPD["guidRenderGroup"], "DisplayName", drPD["rdrGrpdisplayName"].ToString());
                    H.W(GetItemSeparator(m_iLastIdRenderGroup.ToString(), sCaption));
                    H.W("<div id=\"" + m_iLastIdRenderGroup + "Content" + "\">");
                    H.W("<table width='100%'>");
                }
            }

            object oItemValue = null;
            string sFilterAttrib = string.Empty;

            // Add mode keeps a provided value and filters by the workflow class id. Edit mode
            // always uses the current value and evaluates the field's filter expression against
            // the CASE table.
            switch (this.RenderMode)
            {
                case ERenderMode.Add:
                    if (!IsNull(oCurrentValue))
                        oItemValue = oCurrentValue;
                    sFilterAttrib = IsNull(idWFClass) ? "" : idWFClass.ToString();
                    break;
                case ERenderMode.Edit:
                    oItemValue = oCurrentValue;
                    if (!IsNull(sPF.sFilterAttrib))
                        sFilterAttrib = CRule.replaceExpression(sPF.sFilterAttrib.ToString(), dsCase.Tables["Case"]);
                    else
                        sFilterAttrib = "";
                    break;
            }

            // Read-only branch: the field is forced non-editable and written as text. A value
            // equal to "0" is hidden except for Money and YesNo, so Numeric 0 shows blank while
            // Money 0 shows "0". Check and YesNo show the localized Yes when the value converts to
            // 1, else No. Uploads and nested forms render themselves and return.
            if ((!sPF.isEditable) || (!bEditable))
            {
                bool bCommaInValue = false;
                string sText = "";
                sPF.iEditable = SystemRule.FALSE_GUID;
                sPF.isEditable = false;
                bool bMarkBottom = true;

                if (!IsNull(oItemValue))
                {
                    switch ((RenderType)Convert.ToInt32(sPF.iType))
                    {
                        case RenderType.Text:
                        case RenderType.TextEx:
                        case RenderType.Numeric:
                        case RenderType.Search: sText = System.Web.HttpUtility.HtmlEncode(oItemValue.ToString()); break;
                        case RenderType.Date: sText = oItemValue.ToString(); break;
                        case RenderType.DateTime: sText = oItemValue.ToString(); break;
                        case RenderType.Money: sText = oItemValue.ToString(); bCommaInValue = true; break;
                        case RenderType.Check: sText = (Convert.ToInt32(oItemValue) == 1) ? CResourceManager.RM.GetString("YesOption") : CResourceManager.RM.GetString("NoOption"); break;
                        case RenderType.YesNo: sText = (Convert.ToInt32(oItemValue) == 1) ? CResourceManager.RM.GetString("YesOption") : CResourceManager.RM.GetString("NoOption"); bCommaInValue = true; break;
                        case RenderType.Link: sText = "<a href=\"" + System.Web.HttpUtility.HtmlAttributeEncode(oItemValue.ToString()) + "\" target=\"_blank\">" + CResourceManager.RM.GetString("WatchDocument") + "</a>"; break;
                        case RenderType.Upload:
                            //Contemplate entity fields with null values                            
                            dUpload(sPF);
                            bMarkBottom = false;
                            break;
                    }
                }

                if (Convert.ToInt32(sPF.iType) == (int)RenderType.Form)
                {
                    RenderPropertyDesc(dsCase.Tables["PF" + drPD["idDisplayForm"].ToString()], false, sEntityContext);
                    bMarkBottom = false;
                }

                if (bMarkBottom)
                {
                    H.W("<tr><td width=\"40%\">" + sPF.sDisplayName + "<br></td><td width=\"60%\" valign=\"bottom\">");
                    if (!IsNull(oItemValue) && ((oItemValue.ToString() != "0") | bCommaInValue))
                    {
                        H.W(sText);
                    }
                    H.W("");
                }
                else
                    return;
            }
            else
            {
                // Editable branch: dispatches on the iType argument rather than sPF.iType to the
                // matching widget writer. Letters, labels, buttons and join search dialogs throw,
                // and unlisted types go to RenderUserField.
                H.W("<tr>");
                switch ((RenderType)iType)
                {
                    case RenderType.Text: dText(sPF); break;
                    case RenderType.TextEx: dTextEx(sPF); break;
                    case RenderType.Combo: dCombo(ref sPF, sFilterAttrib); break;
                    case RenderType.Radio: dRadio(sPF, sFilterAttrib); break;
                    case RenderType.Check: dCheck(sPF); break;
                    case RenderType.Date: dDateTime(ref sPF, false); break;
                    case RenderType.Hidden: dHidden(sPF, oItemValue); break;
                    case RenderType.Numeric: dNumeric(ref sPF); break;
                    case RenderType.Money: dMoney(ref sPF); break;
                    case RenderType.YesNo: dYesNo(sPF); break;
                    case RenderType.ComboInput: dComboInput(sPF, sFilterAttrib); break;
                    case RenderType.Upload: dUpload(sPF); break;
                    case RenderType.DateTime: dDateTime(ref sPF, true); break;
                    case RenderType.Link: dLink(sPF, ""); break;
                    case RenderType.Letter: throw new ApplicationException(CResources.GetResourceString("CEntityMagicForm_Letters", "CEntityMagicForm - Letters in entity forms not implemented yet."));
                    case RenderType.ComboFavorites: dComboFavorites(drPD["idRender"], sPF, sFilterAttrib); break;
                    case RenderType.ComboDynamic: dComboDynamic(sPF, sFilterAttrib); break;
                    case RenderType.Form: RenderPropertyDesc(dsCase.Tables["PF" + drPD["idDisplayForm"].ToString()], sPF.isEditable, sEntityContext); break;
                    case RenderType.Search: dJoinSearchText(sPF); break;
                    case RenderType.Label: throw new ApplicationException(CResources.GetResourceString("CEntityMagicForm_Labels", "CEntityMagicForm - Labels in entity forms not implemented yet."));
                    case RenderType.Button: throw new ApplicationException(CResources.GetResourceString("CEntityMagicForm_Buttons", "CEntityMagicForm - Butons in entity forms not implemented yet."));
                    case RenderType.JoinSearchDialog: throw new ApplicationException(CResources.GetResourceString("CEntityMagicForm_Join", "CEntityMagicForm - Join search dialogs in entity forms not implemented yet."));
                    default:
                    {
                        RenderUserField(sPF, drPD, drItem, dcItem);
                        break;
                    }
                }
                H.W("");
            }
        }

        /// <summary>
        /// Render Method
        /// </summary>
        /// <param name="bDefaultForm">True if is default form.</param>
        /// <returns>Void.</returns>
        protected override void Buttons(bool bDefaultForm)
        {
            // Writes the hidden Button, JoinSearch, URL and Focus fields and passes idCaseNote on.
            // Visible conditional grids from the operation cache are listed as a comma list, e.g.
            // values 5 and 9 give "5,9" in Hashtable order.
            string sRA = string.Empty;

            H.W("<tr><td colspan=\"2\">");
            dHidden("Button", "");
            dHidden("JoinSearchData", "");
            dHidden("JoinSearchRenderex", "");
            dHidden("URL", "");
            dHidden("Focus", "");
            if (A.ReadQFInt("idCaseNote") > 0)
            {
                dHidden("idCaseNote", A.ReadQFInt("idCaseNote").ToString());
                sRA = "&idCaseNote=" + A.ReadQFInt("idCaseNote");
            }

            //2009-04-01: read the visibleGrids from cache and render them
            //Get a comma separated list of visible grids
            string sVisibleGridIds = String.Empty;
            object value = PrireNor.Cache.CCacheManager.OperationCache.GetData("UEDGR", "VisibleGrids");
            if (value != null)
            {
                foreach (int idRenderGridConditional in ((Hashtable)value).Values)
                {
                    if (sVisibleGridIds.Length > 0)
                        sVisibleGridIds += ",";
                    sVisibleGridIds += idRenderGridConditional.ToString();
                }
            }
            dHidden("BAVisibleGrids", sVisibleGridIds);

            H.W("");
            H.W("<tr><td colspan=\"2\" align='" + m_PageContext.ButtonsAlignment + "'>");
            H.W("<table  cellpadding=\"0\" cellspacing=\"0\" border=\"0\">");
            H.W("<tr>");
            // Return target: for Action=New with a real key, scopes get a RollBack URL that
            // discards the row from the scope, and without scopes a Delete URL so cancelling
            // removes the row inserted on render. Otherwise scopes get a RollBack URL and
            // non-scope forms return to ReturnURL directly. The URL is checked before it goes into
            // the onclick script.
            if (!IsNull(idCase) && idCase.ToString() != "")
            {
                if (this.ReturnURL != string.Empty)
                {
                    string sReturnURL = "";
                    string sScopeParms = "&isScopeEnabled=";
                    if (GetScopeEnabled())
                    {
                        sScopeParms += "1&idScope=" + getScope().Id;
                    }
                    else
                    {
                        sScopeParms += "0";
                    }

                    if (m_idSurrogateKey != -1 && A.ReadQFString("Action") == "New")
                    {
                        if (GetScopeEnabled())
                        {
                            sReturnURL = "../Admin/Entity.aspx?idEntity=" + oEntity.Id + "&idSurrogateKey=" + m_idSurrogateKey + "&sEntityContext=" + this.m_sEntityContext + "&sRowXPath=" + PAL.Util.BAUtil.BuildXPath(sXpathPrefix, false) + "&Action=RollBack" + sScopeParms + "&sFactName=" + m_sFactName + "&idWorkItem=" + m_idWorkItem + "&idCase=" + idCase + sRA + "&ReturnURL=" + m_PageContext.BuildBAURLEncoded(ReturnURL);
                        }
                        else
                        {
                            int idEntityForButton = A.ReadQFInt("idEntity", 0, "h_idEntity");
                            sReturnURL = "../Admin/Entity.aspx?idEntity=" + idEntityForButton + "&idSurrogateKey=" + m_idSurrogateKey + "&Action=Delete" + sRA + "&ReturnURL=" + m_PageContext.BuildBAURLEncoded(this.ReturnURL);
                        }
                    }
                    else
                    {
                        if (GetScopeEnabled())
                        {
                            sReturnURL = "../Admin/Entity.aspx?idEntity=" + oEntity.Id + "&idSurrogateKey=" + m_idSurrogateKey + "&sEntityContext=" + this.m_sEntityContext + "&sRowXPath=" + PAL.Util.BAUtil.BuildXPath(sXpathPrefix, false) + "&Action=RollBack" + sScopeParms + "&sFactName=" + m_sFactName + "&idWorkItem=" + m_idWorkItem + "&idCase=" + idCase + "&ReturnURL=" + m_PageContext.BuildBAURLEncoded(this.ReturnURL);
                        }
                        else
                        {
                            sReturnURL = this.ReturnURL;
                        }
                    }

                    ValidateURL(sReturnURL);

                    // Cancel Action
                    //Check if this form was called from preferences.aspx page
                    if (string.Compare(A.ReadQFString("referer"), "userPreferences", true) != 0)
                    {
                        if (A.ReadQFString("Action") == "New")
                        {
                            H.WPButtonCell("button", "btnReturn", m_PageContext.Server.HtmlEncode(sBtnReturn), "", "sbttn", "onclick=\"if (bOnSubmit) { alert('" + CResourceManager.RM.GetString("ProcessingPleaseWait") + "'); } else { bOnSubmit = true; BARemoveLocationFromMain('" + m_sCaption.Replace("\"", "").Replace("'", @"\'") + "'); location.href='" + sReturnURL + "'; }\"");
                        }
                        else
                        {
                            // Without a scope on a non-New form, Return calls
                            // BAReplaceOriginalValues, which restores the cached initial values
                            // and submits them as a save instead of navigating away.
                            if (!GetScopeEnabled())
                            {
                                H.WPButtonCell("button", "btnReturn", m_PageContext.Server.HtmlEncode(sBtnReturn), "", "sbttn", "onclick='BAReplaceOriginalValues(this)';");
                            }
                            else
                                H.WPButtonCell("button", "btnReturn", m_PageContext.Server.HtmlEncode(sBtnReturn), "", "sbttn", "onclick=\"if (bOnSubmit) { alert('" + CResourceManager.RM.GetString("ProcessingPleaseWait") + "'); } else { bOnSubmit = true; BARemoveLocationFromMain('" + m_sCaption.Replace("\"", "").Replace("'", @"\'") + "'); location.href='" + sReturnURL + "'; }\"");
                        }
                    }
                }

                // Save Action
                if (m_bEditable)
                {
                    // The Save button appears only when the form is editable; clicking it runs the
                    // client VerifyForm, which sets h_Button to the button's value.
                    H.W("<span style=\"float:left\">&nbsp;&nbsp;</span>");
                    H.WPButtonCell("button", "btnSave", m_PageContext.Server.HtmlEncode(sBtnSave), "", "sbttn", "onclick='VerifyForm(this);'");
                }
            }
            H.W("</tr></table>");
            H.W("");
        }

        /// <summary>
        /// Validates the URL
        /// </summary>
        /// <param name="Url">Url from Page</param>
        private void ValidateURL(string Url)
        {
            // Rejects any text the Uri parser cannot read, and any URL containing ( ) * ; < > or
            // |, before it is placed in button script; both cases throw ApplicationException.
            Uri parsedURI;

            if (!Uri.TryCreate(Url, UriKind.RelativeOrAbsolute, out parsedURI))
                throw new ApplicationException("The Return Url is not Valid: " + Url);

            System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(@"([\(\)\*\;\<\>\|])");
            if (regEx.IsMatch(Url))
                throw new ApplicationException("The Return Url is not Valid: " + Url);

        }

        /// <summary>
        /// Checks that the URL points to this application's host
        /// </summary>
        /// <param name="Url">Url to check</param>
        /// <returns>True when the URL is relative or targets the current host.</returns>
        private bool IsLocalURL(string Url)
        {
            // Protocol-relative and backslash-led forms are rejected first. A relative URL passes
            // if it has no ':' or its first ':' comes after a '/', '?' or '#', e.g.
            // "Entity.aspx?t=10:30". An absolute URL passes only with http or https and an
            // authority that matches HTTP_HOST, case-insensitively and including the port.
            string sTrimmed = Url.Trim();
            if (sTrimmed.StartsWith("//") || sTrimmed.StartsWith("/\\") || sTrimmed.StartsWith("\\"))
                return false;

            Uri parsedURI;
            if (!Uri.TryCreate(sTrimmed, UriKind.Absolute, out parsedURI))
                return sTrimmed.IndexOf(':') < 0 || sTrimmed.IndexOf(':') > sTrimmed.IndexOfAny(new char[] { '/', '?', '#' }) && sTrimmed.IndexOfAny(new char[] { '/', '?', '#' }) >= 0;

            if (parsedURI.Scheme != Uri.UriSchemeHttp && parsedURI.Scheme != Uri.UriSchemeHttps)
                return false;

            string sHost = m_PageContext.Request.ServerVariables["HTTP_HOST"];
            return !string.IsNullOrEmpty(sHost) && string.Compare(parsedURI.Authority, sHost, true) == 0;
        }
        /// <summary>
        /// Extra script commands for the entity form
        /// </summary>
        /// <returns>Void.</returns>
        protected override void VerifyForm()
        {
            // Emits BusinessKeys.js when insertion is deferred, then the client VerifyForm,
            // BASubmitOnChance and BAExecuteBehavioursAndActions. Without scopes it also emits the
            // original-value cache functions filled by AppendOVScript. VerifyForm blocks double
            // submits, validates only for Save, may ask for confirmation, and then either checks
            // business keys or submits.
            bool bIsScopeEnabled = GetScopeEnabled();

            if (!m_bInsertRowOnRender)
            {
                // Append business keys validation scripts
                H.W("\r\r<script language=\"JavaScript\" src=\"../../js/BusinessKeys.js\"></script>\r");

            }

            H.W("\r\r<script language=\"JavaScript\">\r");
            // Operation cache

            H.W("var cache = new PageCache();\r");
            H.W("var dtToday = new Date(); if (document.frm." + PrireNor.Defs.MagicFormDefs.pfxHidden + "CreationDate) { var dtCreacion = new Date(GetValue(\"" + PrireNor.Defs.MagicFormDefs.pfxHidden + "CreationDate\")); }var bOnSubmit = false;\r");
            H.W("function VerifyForm(sBtn) { \r");
            H.W("    BAonUnload();\r");
            H.W("\tif (bOnSubmit) { alert(\"" + CResourceManager.RM.GetString("ProcessingPleaseWait") + "\"); return false; } bValidar = false;\r");
            H.W("\tif (sBtn!=null && document.frm." + PrireNor.Defs.MagicFormDefs.pfxHidden + "Button) { SetValue(\"" + PrireNor.Defs.MagicFormDefs.pfxHidden + "Button\", sBtn.value); if (sBtn.name==\"btnSave\")bValidar = true; } \r");
            // Example: with iValFunctionIdx 3 the script runs vf0, vf1 and vf2 in order, and the
            // first one returning false cancels the submit.
            H.W("\tif (bValidar) { var bOK; for (i=0;i<" + this.iValFunctionIdx + ";i++) { bOK = false; eval(\"bOK = vf\" + i + \"();\".toString()); if (!bOK) { return false; } } SetValue(\"h_Focus\", 0); }");
            if (bPromptUserConfirmation)
            {
                H.W("\tif (bValidar && !confirm(\"" + CResourceManager.RM.GetString("ConfirmMessage").Replace("\n", @"\n") + "\")) { return false; }\r");
            }

            if (!m_bInsertRowOnRender && oEntity.BizKeyAttributes != null && oEntity.BizKeyAttributes.Length > 0)
            {
                H.W("\tbOnSubmit = true;BARemoveLocationFromMain(\"" + System.Web.HttpUtility.JavaScriptStringEncode(m_sCaption) + "\");");
                // Global Forms
                H.W("\tVerifyBusinessKeys(false);\r");
            }
            else
            {
                H.W("\tEnableWizzard(false);\r");
                H.W("\tbOnSubmit = true; BARemoveLocationFromMain(\"" + m_sCaption.Replace("\"", "") + "\");");
                if (!bIsScopeEnabled)
                    H.W("\tif(bValidar){cache.Remove();};");

                H.W("\tdocument.frm.submit(); document.body.style.cursor=\"wait\"; return true;\r");
            }
            H.W("}\r");

            H.W("function BASubmitOnChance(idRender) { \r");
            H.W(string.Format("\tSetValue(\"{0}URL\", \"noredirect\"); SetValue(\"{0}Focus\", idRender); SetValue(\"{0}Button\", \"{1}\"); VerifyForm(null);\r",
                PrireNor.Defs.MagicFormDefs.pfxHidden, sBtnSave));
            H.W("}\r");

            H.W("function BAExecuteBehavioursAndActions() { \r");
            foreach (string sRenderCommandScript in m_arrsRenderCommandScripts.Values)
            {
                H.W(sRenderCommandScript);
            }
            H.W("}\r");

            if (!bIsScopeEnabled)
            {
                // BACacheOriginalValues runs as soon as the script loads. Each key is added only
                // when it is missing, so a value already in the cache is not overwritten.
                H.W("function BACacheOriginalValues() { \r");
                H.W(sbJSOriginalValuesToCache.ToString());
                H.W("}\r");

                H.W("BACacheOriginalValues(); \r");
                H.W("function BAReplaceOriginalValues(sBtn) { \r");
                H.W("\tif (bOnSubmit) { alert(\"" + CResourceManager.RM.GetString("ProcessingPleaseWait") + "\"); return false; } \r");
                H.W(sbJSOriginalValuesFromCache.ToString());
                H.W("\tif (sBtn!=null && document.frm." + PrireNor.Defs.MagicFormDefs.pfxHidden + "Button) { SetValue(\"" + PrireNor.Defs.MagicFormDefs.pfxHidden + "Button\", \"" + sBtnSave + "\"); } \r");
                H.W("\tbOnSubmit = true; cache.Remove(); document.frm.submit(); document.body.style.cursor=\"wait\"; return true;\r");
                H.W("}\r");
            }

            H.W("</script>\r");
        }

        /// <summary>
        /// Extends the telling the form which extra URL parameters to use while redirecting.
        /// </summary>
        /// <returns>Hastable with extra variables.</returns>
        protected override Hashtable ExtendedQueryString()
        {
            // Posted keys containing "h_filter", other than VIEWSTATE keys, are returned so
            // redirects keep grid filter values across a save; the first occurrence of a key wins.
            Hashtable htReturn = new Hashtable();

            //Lookup the grid filter variables and make sure they are persisted across Save
            foreach (string _key in this.m_PageContext.Request.Form.AllKeys)
            {
                if (_key.IndexOf(@"VIEWSTATE") < 0)
                {
                    if ((_key.IndexOf("h_filter") >= 0) && htReturn[_key] == null)
                    {
                        string sValue = m_PageContext.Request.Form[_key];
                        htReturn.Add(_key, sValue);
                    }
                }
            }

            return htReturn;
        }

        /// <summary>
        /// Gets the attribute ID for the property form and updates the Max length property.
        /// </summary>
        /// <param name="sPF">Property form which contains the information of field.</param>
        /// <returns>value associated with the field</returns>
        protected override object GetAttId(ref SPropertyForm sPF)
        {
            bool bValueFromRenderDefault = false;
            return this.GetAttId(ref sPF, ref bValueFromRenderDefault);
        }

        /// <summary>
        /// Gets the attribute ID for the property form and updates the Max length property.
        /// </summary>
        /// <param name="sPF">Property form which contains the information of field.</param>
        /// <param name="bValueFromRenderDefault">Value is from a renderDefault expression, bValueFromRenderDefault a return variable</param> 
        /// <returns>value associated with the field</returns>
        protected override object GetAttId(ref SPropertyForm sPF, ref bool bValueFromRenderDefault)
        {
            // A fixed value bypasses the lookup. Otherwise max length comes from the metadata
            // path, and the value comes from the scope (its "id" property) or the entity manager
            // via the data path. A null value falls back to the render default and sets the out
            // flag when that default is non-null.
            bValueFromRenderDefault = false;
            //If fixed value then use it instead of the id
            if (sPF.isFixedValue)
                return sPF.oValue;

            string sXpath = (sPF.sNamePrefix == null ? "" : sPF.sNamePrefix) + sPF.sName;
            sPF.iMaxLength = GetAttMaxLength(sXpathMetadataPrefix + sXpath);

            object value = null;
            sXpath = PAL.Util.BAUtil.BuildXPath(this.sXpathPrefix + sXpath);
            if (this.isInScope)
            {
                value = this.getScope().getXPath(sXpath);
                if (!IsNull(value))
                    value = PAL.BeanUtils.BAPropertyUtils.getProperty(value, "id");
            }
            else
            {
                value = GetEMValueXPath(sXpath);
            }

            if (UtilCommons.IsNull(value))
            {
                value = GetDefaultValue(ref sPF);

                if (value != null)
                {
                    bValueFromRenderDefault = true;
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the decodeString object value for the property form.
        /// </summary>
        /// <param name="sPF">Property form which contains the information of field.</param>
        /// <returns>The value associated with the field.</returns>
        protected override object GetAttValue(ref SPropertyForm sPF)
        {
            bool bValueFromRenderDefault = false;
            return GetAttValue(ref sPF, ref bValueFromRenderDefault);
        }

        /// <summary>
        /// Gets the decodeString object value for the property form.
        /// </summary>
        /// <param name="sPF">Property form which contains the information of field.</param>
        /// <param name="bValueFromRenderDefault">Value is from a renderDefault expression, bValueFromRenderDefault a return variable</param> 
        /// <returns>The value associated with the field.</returns>
        protected override object GetAttValue(ref SPropertyForm sPF, ref bool bValueFromRenderDefault)
        {
            bValueFromRenderDefault = false;
            //If fixed value then use it instead of the id
            if (sPF.isFixedValue)
                return this.GetFixedValue(sPF, sPF.oValue);

            // For a related attribute the path is redirected to the display attribute. Example:
            // sName "Country" with display attribute "Name" gives prefix "Country__" and name
            // "Name", so the path is "Country__Name". sPF is changed in place for the caller.
            if (!IsEmpty(sPF.idEntRelated))
            {
                string s = (sPF.sNamePrefix == null ? "" : sPF.sNamePrefix);
                string sDisp = this.GetDisplayAttribute(sPF, sPF.idDisplayAttrib);

                sPF.sNamePrefix = s + sPF.sName + "__";
                sPF.sName = sDisp;
            }

            string sXpath = sPF.sNamePrefix + sPF.sName;
            // A new row that was not inserted on render has no data, so only defaults are read,
            // with max length taken from the path without the context prefix.
            if (m_idSurrogateKey <= 0 && m_bInsertRowOnRender)
            {
                sPF.iMaxLength = GetAttMaxLength(sPF.sNamePrefix + sPF.sName);
                return GetDefaultValue(ref sPF);
            }
            if (this.oEntity.DisabledColumnName != sXpath)
            {
                sPF.iMaxLength = GetAttMaxLength(this.sXpathPrefix + sXpath);
            }

            sXpath = PAL.Util.BAUtil.BuildXPath(this.sXpathPrefix + sXpath);

            object oValue = null;
            if (this.isInScope)
            {
                oValue = this.getScope().getXPath(sXpath);
            }
            else
            {

                // Without a scope, the disabled column is read straight from the entity instead of
                // through a path.
                if (this.oEntity.DisabledColumnName == sXpath)
                {
                    return this.oEntity.Disabled;
                }

                oValue = GetEMValueXPath(sXpath);
            }

            if (IsNull(oValue))
            {
                // A failing default expression is swallowed and the value becomes DBNull, so one
                // bad default does not stop the form from rendering.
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
                    oValue = System.DBNull.Value;
                }
            }

            return oValue;
        }

        /// <summary>
        /// Gets or sets the oEntity property.
        /// </summary>
        /// <returns>The specified value.</returns>
        public override CEntity oEntity
        {
            get
            {
                // Lazy: the first access resolves the entity from the case's application, through
                // process info when present and otherwise by the case id. The stored instance is
                // returned afterwards until the setter replaces it.
                if (m_oEntity == null)
                {
                    if (m_pInfo != null)
                    {
                        m_oEntity = CEntityManager.GetEntity(((CApplicationVO)m_pInfo.ProcessDefinition.Category.Application).Name, idCase);
                    }
                    else
                    {
                        m_oEntity = CEntityManager.GetEntity(m_oItem.GetCaseAppName(idCase), idCase);
                    }
                }
                return m_oEntity;
            }
            set
            {
                m_oEntity = value;
            }
        }

        /// <summary>
        /// Gets the HTML code for a link field
        /// </summary>
        /// <param name="sPF">Property form definition</param>
        /// <param name="idWorkitem">The work item identifier</param>
        /// <param name="sEntityContext">The entity context</param>
        /// <returns>the HTML code for a link field</returns>
        public override string getLinkHTML(SPropertyForm sPF, long idWorkitem, string sEntityContext)
        {
            // With an attribute, the link targets the related entity and the record key held in
            // the attribute value. Without one, it targets the current entity and key. An empty
            // key gives the bold name followed by the localized LinkEmptyEntity text.
            string sEntID;
            string sSK = "";

            // An attribute is defined, if not it's behaving as an image field
            if (sPF.idAttrib > 0)
            {
                object oValue = GetAttId(ref sPF);
                sEntID = this.GetEMAttXPath(sXpathMetadataPrefix + sPF.sNamePrefix + sPF.sName, true).IdEnt.ToString();

                if (!IsNull(oValue))
                    sSK = oValue.ToString();
            }
            else
            {
                sEntID = this.oEntity.Id.ToString();
                sSK = this.m_idSurrogateKey.ToString();
            }

            if (sSK.Length > 0)
            {
                string sHref = "../Admin/Entity.aspx?idEntity=" + sEntID +
                    "&idSurrogateKey=" + sSK +
                    "&idForm=" + sPF.idDisplayForm +
                    "&Editable=" + sPF.iEditable +
                    "&Caption=" + sPF.sDisplayName.Replace("\"", "") +
                    "&idRender=" + sPF.idRender +
                    "&sFactName=" +
                    "&isScopeEnabled=" + (GetScopeEnabled() ? "1" : "0") +
                    "&idCase=" + this.idCase +
                    "&idWorkItem=" + idWorkitem +
                    "&sEntityContext=" + this.sXpathPrefix + sEntityContext +
                    "&Action=Edit" +
                    "&ReturnURL=" + BuildReturnURL(sPF.idRender);

                // Append this here to allow redirecting the user to the original form after clicking a nested link record
                if (sPF.RenderEx.Contains("idValidationRule"))
                    sHref = sHref + "&vr=" + sPF.RenderEx["idValidationRule"].ToString();


                // The link posts the form as a Save with h_URL set to the target, so ProcessButton
                // saves first and then redirects there after the IsLocalURL check. The nested
                // ReturnURL built from BuildReturnURL brings the user back afterwards.
                return "<a href=\"javascript:SetValue('" + PrireNor.Defs.MagicFormDefs.pfxHidden + "URL', '" + sHref + "');SetValue('" + PrireNor.Defs.MagicFormDefs.pfxHidden + "Button', '" + sBtnSave + "');document.frm.submit();\"><b>" + sPF.sDisplayName + "</b></a>";
            }

            return "<b>" + sPF.sDisplayName + "</b> " + CResourceManager.RM.GetString("LinkEmptyEntity");
        }
    }
}
