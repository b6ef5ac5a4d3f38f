/*
 * Renders parts of a form as HTML: it copies a related entity's columns and values into a grid
 * table, builds a per-row property form for join-grid cells, and draws the built-in query fields
 * such as state radio buttons and application, workflow and task selects. AddNestedData first
 * widens the table's columns and fills a shared map from attribute id to column name, then fills
 * only the rows of the requested page. It reads values either from the scope's loaded children or
 * from entities fetched through the entity manager. dInternalField sends each query field, by its
 * parameter path, to one of the dInternal* renderers or to RenderField. Most dInternal* renderers
 * use the default value when the item value is null, build their markup in a StringBuilder and
 * pass it to RenderLabelAndControl.
 */
using System;
using System.Data;
using System.Text;
using System.Resources;
using System.Collections;
using System.Collections.Generic;
using PrireNor.Util;
using PrireNor.Defs;
using PrireNor.Render.Util;
using PrireNor.BL;
using PrireNor.BL.Item;
using PrireNor.ContentManager;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;

using System.Xml.Linq;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.UtilCommon;
using PrireNor.Render.Old;
using PrireNor.Web.Interfaces;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.WFES;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.WFES.Query;

namespace PrireNor.Render
{
    /// <summary>
    /// MagicForm HTML render 
    /// </summary>
    public partial class CMagicForm : IMagicForm
	{

        #region Add Nested Data 

        /// <summary>
        /// Add a nested data inside a nextend datatable
        /// </summary>
        protected virtual void AddNestedData(string sEntityContext, DataTable dtData, SPropertyForm sPF, string sAttribSrc, string sAttribName, CEntity oEntityContext, Hashtable aAttribColumns, bool bFullNames, int iActualPage, int iSize)
        {
            // Appends the "__" separator only to a non-empty context, so "Order" becomes "Order__"
            // and a null or empty context becomes "". Every xpath built below starts from this
            // value.
            sEntityContext += (sEntityContext != null && sEntityContext.Length > 0) ? "__" : "";
            // Loads the related entity's definition from sPF.idEntRelated. The schema of its
            // DataTable is copied into dtData, and its attributes decide which columns get
            // registered.
            CEntity oEntity = PrireNor.EntityManager.CEntityManager.GetEntity(Convert.ToInt32(sPF.idEntRelated));
            DataTable dtEntity = oEntity.GetDataTable();
            string sSrc = string.Empty;
            string sSrcColumn = string.Empty;
            // With full names and a source attribute, the context qualifies both names. For
            // example, context "A", source "B" and name "C" give sSrc "A__B" and sSrcColumn
            // "A__C". sSrc names the key column; sSrcColumn is the prefix for the nested columns.
            if (sAttribSrc != string.Empty & bFullNames)
            {
                sSrc = sPF.sEntityContext + (sPF.sEntityContext == string.Empty ? string.Empty : "__") + sAttribSrc;
                sSrcColumn = sPF.sEntityContext + (sPF.sEntityContext == string.Empty ? string.Empty : "__") + sAttribName;
            }
            else
            {
                // Otherwise both names are just the context. When bFullNames is false, sSrc is
                // replaced later, inside the row loop.
                sSrc = sPF.sEntityContext;
                sSrcColumn = sPF.sEntityContext;
            }

            // Adds each column of the related entity as "prefix__ColumnName", keeping its data
            // type. A name already in dtData is skipped, so a second call for the same prefix adds
            // nothing. With an empty prefix the original names are used as they are.
            int iCount = dtEntity.Columns.Count;
            for (int j = 0; j < iCount; j++)
            {
                string sColumnName = (sSrcColumn == string.Empty ? string.Empty : sSrcColumn + "__") + dtEntity.Columns[j].ColumnName;
                if (!dtData.Columns.Contains(sColumnName))
                {
                    DataColumn oColumn = dtEntity.Columns[j];
                    dtData.Columns.Add(sColumnName, oColumn.DataType);
                }
            }
            //if nested grid are specified, it is necessary to
            //read all attributes form the related save form to  
            //determine path and attribute source to build fields 
            DataSet dsForm = null;
            // A configured display form limits the grid to the attributes listed in its PD table.
            // Without one, the else branch registers every attribute of the related entity.
            if (!UtilCommons.IsNull(sPF.idDisplayForm))
            {
                dsForm = m_oItem.GetFormInfo(Convert.ToInt32(sPF.idDisplayForm), null);
            }

            if (dsForm != null)
            {
                foreach (DataRow drPD in dsForm.Tables["PD"].Rows)
                {
                    // Each PD row starts resolving again from the related entity, so a path walked
                    // for one field does not carry over to the next.
                    CEntity oTempEntity = oEntity;
                    SPropertyForm sPFGrid = FillPropertyVars(drPD, true, true, sEntityContext);
                    if (sPFGrid.sXPath.Length > 0)
                    {
                        CAttribute oAttrib = null;
                        // Walks every dotted segment except the last one. A segment matching an
                        // attribute's DisplayName moves into that attribute's RelatedEntity. For
                        // "Customer.Address.City" it moves through Customer and then Address, and
                        // City is matched by id below. A segment with no match, or with no related
                        // entity, leaves oTempEntity unchanged.
                        string[] splitted = sPFGrid.sXPath.Split('.');
                        for (int i = 0; i < splitted.Length - 1; i++)
                        {
                            foreach (DictionaryEntry oAttribEntry in oTempEntity.Attributes)
                            {
                                oAttrib = (CAttribute)oAttribEntry.Value;
                                if (oAttrib.DisplayName == splitted[i])
                                {
                                    if (oAttrib.RelatedEntity != null)
                                    {
                                        oTempEntity = oAttrib.RelatedEntity;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    // Registers the resolved entity's attribute whose Id equals the field's
                    // idAttrib, mapping it to the prefixed Source column. The first registration
                    // of an id wins, so later fields with the same id keep the earlier column
                    // name.
                    foreach (DictionaryEntry oAttribEntry in oTempEntity.Attributes)
                    {
                        CAttribute oAttribBase = (CAttribute)oAttribEntry.Value;

                        if (!aAttribColumns.ContainsKey(Convert.ToInt32(oAttribBase.Id)) && sPFGrid.idAttrib == oAttribBase.Id)
                        {
                            aAttribColumns.Add(Convert.ToInt32(oAttribBase.Id), (sSrcColumn == string.Empty ? string.Empty : sSrcColumn + "__") + oAttribBase.Source);
                            break;
                        }
                    }
                }
            }
            else
            {
                // Maps every attribute id of the related entity to its prefixed Source column,
                // skipping ids that are already in the map.
                foreach (DictionaryEntry oAttribEntry in oEntity.Attributes)
                {
                    //if nested form are not specified, grid shows all attributes
                    CAttribute oAtrib = (CAttribute)oAttribEntry.Value;
                    if (!aAttribColumns.ContainsKey(Convert.ToInt32(oAtrib.Id)))
                    {
                        aAttribColumns.Add(Convert.ToInt32(oAtrib.Id), (sSrcColumn == string.Empty ? string.Empty : sSrcColumn + "__") + oAtrib.Source);
                    }
                }
            }

            //last accessed surrogate xpath. extends the context xpath
            string strLastAccessedSurrogateXpath = "";
            // Gets the surrogate key column of the entity that the context path reaches. Each
            // row's value in that column identifies its nested record, both for the scope lookup
            // and for the xpath built below.
            strLastAccessedSurrogateXpath = GetEMEntityXPath(BACEntityManagerUtil.convertXPathToMetadata(BAUtil.BuildXPath(sEntityContext, false))).SurrogateKey;
            //fills attribs
            if (!UtilCommons.IsNull(sPF.idEntRelated))
            {
                int iMax = dtData.Rows.Count;
                // Pages over the rows with a 1-based page number; iSize -1 means all rows. For
                // example, iSize 10, page 3 and 25 rows give rows 20 to 24, because iLast is
                // min(30, 25) = 25.
                int iFist = (iSize == -1) ? 0 : (iSize * (iActualPage - 1));
                int iLast = (iSize == -1) ? iMax : Math.Min((iSize * iActualPage), iMax);
                Hashtable hashLoadedChildren = null;
                // In scope mode the children at the context xpath are loaded once into a Hashtable
                // keyed by getId, so each row lookup is a single hash access. Hashtable.Add throws
                // if two children share an id.
                if (GetScopeEnabled())
                {
                    string xpathChildren = BAUtil.BuildXPath(sEntityContext);
                    System.Collections.ArrayList arrChildren = (System.Collections.ArrayList)BAPropertyUtils.getValueAsCollection(((IXPathable)getScope()).getXPath(xpathChildren));
                    hashLoadedChildren = new Hashtable(arrChildren.Count);
                    System.Collections.IEnumerator arrChildrenEnum = arrChildren.GetEnumerator();
                    while (arrChildrenEnum.MoveNext())
                    {
                            // Get each item and take the Id
                            var child = (BaseEntity)arrChildrenEnum.Current;
                            hashLoadedChildren.Add(child.getId(), child);
                    }
                }

                for (int i = iFist; i < iLast; i++)
                {
                    string strBaseXPath = "";
                    CEntity oNestedEntity = null;
                    BaseEntity oNestedBaseEntity = null; //only used if scope is enabled

                    // In scope mode the row's surrogate key selects the preloaded child. The
                    // Hashtable indexer returns null for an id that was not loaded.
                    if (GetScopeEnabled())
                    {
                        //the last surrogate key of the path points to the BaseEntity to get nested from
                        int iAttrib = Convert.ToInt32(dtData.Rows[i][strLastAccessedSurrogateXpath]);
                        oNestedBaseEntity = (BaseEntity)hashLoadedChildren[iAttrib];
                    }
                    else
                    {
                        //fills rows with attribs of entity. contains both context attribs and nested entity attribs
                        strBaseXPath = sEntityContext;
                        strBaseXPath += dtData.Rows[i][strLastAccessedSurrogateXpath] + "__";
                    }

                    //extend the xpath if necessary. context xpath stays the same
                    if (!bFullNames)
                    {
                        sSrc = sAttribSrc;
                    }

                    //Determine the nested entity
                    if (GetScopeEnabled())
                    {
                        //the nested base entity was already determined above
                        oNestedEntity = oEntity;
                    }

                    // A non-null key in the source column loads the nested record outside scope
                    // mode. A null or DBNull key leaves oNestedEntity null, so that row's nested
                    // columns stay unfilled. The xpath is extended with sSrc either way.
                    if (sSrc != string.Empty)
                    {
                        if (dtData.Rows[i][sSrc] != null && dtData.Rows[i][sSrc] != DBNull.Value)
                        {
                            int iKey = Convert.ToInt32(dtData.Rows[i][sSrc]);

                            if (!GetScopeEnabled())
                            {
                                oNestedEntity = CEntityManager.GetEntity(Convert.ToInt32(sPF.idEntRelated), iKey);
                            }
                        }
                        strBaseXPath += sSrc + "__";
                    }
                    else
                    {
                        // Without a source column, the nested record is looked up by the row's
                        // value in the related entity's surrogate key column. The xpath is
                        // extended with the field's full name when that name is not empty.
                        if (!GetScopeEnabled())
                        {
                            oNestedEntity = CEntityManager.GetEntity(Convert.ToInt32(sPF.idEntRelated), dtData.Rows[i][oEntity.SurrogateKey]);
                        }
                        if ((sPF.sNamePrefix + sPF.sName).Length > 0)
                        {
                            strBaseXPath += sPF.sNamePrefix + sPF.sName + "__";
                        }
                    }

                    //add the atributtes for the nested entity
                    if (oNestedEntity != null)
                    {
                        foreach (DictionaryEntry oAttribEntry in oNestedEntity.Attributes)
                        {
                            CAttribute oAttribBase = (CAttribute)oAttribEntry.Value;
                            //gets only attributes in the table.
                            if (aAttribColumns.ContainsKey(Convert.ToInt32(oAttribBase.Id)))
                            {
                                if (GetScopeEnabled())
                                {
                                    //get the value from the scopes's base item
                                    string tmp = BAUtil.BuildXPath(strBaseXPath + oAttribBase.Name);
                                    object val = oNestedBaseEntity.getXPath(tmp);

                                    if (val == null)
                                    {
                                        val = DBNull.Value;
                                    }

                                    // An entity reference is stored as its id, so the cell holds a
                                    // scalar.
                                    if (val is BaseEntity)
                                    {
                                        // If the value is an entity, get the Id
                                        val = ((BaseEntity)val).getId();
                                    }

                                    // Upload attributes become a flag: 1 when the ArrayList has at
                                    // least one entry, and DBNull when it is empty or null. The
                                    // grid therefore only learns whether files exist.
                                    if (oAttribBase.AttributeType.IsFileUpload || oAttribBase.AttributeType.IsImageUpload)
                                    {
                                        // If the value is an attachment files
                                        if (!IsNull(val))
                                        {
                                            // The attributes has a value, Determine if has columns
                                            if (((ArrayList)val).Count > 0)
                                            {
                                                val = 1;
                                            }
                                            else
                                            {
                                                val = DBNull.Value;
                                            }
                                        }
                                        else
                                        {
                                            val = DBNull.Value;
                                        }
                                    }

                                    // Writes to the same "prefix__Source" name that was registered
                                    // in aAttribColumns and added to the columns.
                                    dtData.Rows[i][(sSrcColumn == string.Empty ? string.Empty : sSrcColumn + "__") + oAttribBase.Source] = val;
                                }
                                else
                                {
                                    // Outside scope mode the value is the attribute Value of the
                                    // entity that the entity manager loaded.
                                    dtData.Rows[i][(sSrcColumn == string.Empty ? string.Empty : sSrcColumn + "__") + oAttribBase.Source] = oAttribBase.Value;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Join Display Field Grid

        /// <summary>
        /// Sets up the column's property form for one grid row. With a fact present, the name
        /// prefix and entity context are built from the join context, the fact Name and the row's
        /// first column. For example, "Case", "Items" and 7 give the prefix "Case__Items__7__" and
        /// the context "Case__Items__7". Without a fact, both are empty. The required, editable and
        /// visible rules are evaluated after these names are set.
        /// </summary>
        protected virtual SPropertyForm GetPropertyFormFieldRenderGrid(CFieldRenderHookArgs e)
        {
            //calc SPropertyForm for every record / nested form 
            JoinGridParam oJoinGridParams = ((JoinGridParam)e.oUserParam);
            SPropertyForm sPF = ((JoinGridFieldInfo)e.GridColumn.UserData).sPF;
            sPF.iTypeDisplayField = 3;
            if (oJoinGridParams.oFact != null)
            {
                sPF.sNamePrefix = oJoinGridParams.sEntityContext +
                    (oJoinGridParams.sEntityContext.Length > 0 ? "__" : string.Empty) +
                    oJoinGridParams.oFact.Name +
                    "__" + e.drData[0] + "__";
                sPF.sEntityContext = oJoinGridParams.sEntityContext +
                    (oJoinGridParams.sEntityContext.Length > 0 ? "__" : string.Empty) +
                    oJoinGridParams.oFact.Name +
                    "__" + e.drData[0];
            }
            else
            {
                sPF.sNamePrefix = "";
                sPF.sEntityContext = "";
            }
            sPF.isRequired = Convert.ToBoolean(EvalRule("", sPF, sPF.iRequired));
            sPF.isEditable = Convert.ToBoolean(EvalRule("", sPF, sPF.iEditable));
            sPF.isVisible = Convert.ToBoolean(EvalRule("", sPF, sPF.iVisible));
            return sPF;
        }

        #endregion

        /// <summary>
        /// Returns an empty table by default; overriding classes can supply extra query string
        /// entries.
        /// </summary>
        protected virtual Hashtable ExtendedQueryString()
        {
            return new Hashtable();
        }

        /// <summary>
        /// Internal field 
        /// </summary>
        protected virtual void dInternalField(ref SPropertyForm sPF, DataRow drPD, DataRow drItem, DataColumn dcItem, object oItemVal)
        {
            // Only a CQueryMagicForm renders internal fields; any other form returns without
            // writing anything.
            if (!(this is CQueryMagicForm))
                return;

            // Verify Parameter Info from Query Rendering parameter
            if (sPF.RenderEx.Count > 0)
            {
                // The query parameter's path chooses the renderer and becomes the field name under
                // the pfxInternal prefix, so the posted name carries the internal path.
                QueryParamInfo oInfo = GetRenderQueryParamInfo(sPF, true);

                // Modificate sPF info to set a user friendly name
                sPF.sNamePrefix = MagicFormDefs.pfxInternal;
                sPF.sName = oInfo.sPath;

                // IsHidden is false when the key is missing from RenderEx.
                bool bIsHidden = sPF.RenderEx.ContainsKey("IsHidden") ? UtilCommons.ReadBoolean(sPF.RenderEx["IsHidden"].ToString()) : false;
                if (!bIsHidden)
                {
                    // Text, numeric and date paths only set iType and then reach RenderField at
                    // the end. The other listed paths render through their own method and return.
                    // An unknown path throws an ApplicationException that names the idRender.
                    switch (oInfo.sPath)
                    {
                        case "RADNUMBER":
                        case "USERLOGINNAME":
                        case "USERFULLNAME":
                        case "CREATORLOGINNAME":
                        case "CREATORFULLNAME":
                        case "PREVASSIGNEDLOGINNAME":
                        case "PREVASSIGNEDFULLNAME":
                            sPF.iType = (int)Prirenor.BusinessEntities.Forms.RenderType.Text;
                            break;
                        case "IDCASE":
                        case "EXPIREDDAYS":
                            sPF.iType = (int)Prirenor.BusinessEntities.Forms.RenderType.Numeric;
                            break;
                        case "CREATIONDATE":
                        case "SOLUTIONDATE":
                        case "EXPIRYDATE":
                        case "TASKCREATIONDATE":
                        case "WISOLUTIONDATE":
                            sPF.iType = (int)Prirenor.BusinessEntities.Forms.RenderType.Date;
                            break;
                        case "CREATORPOSITION":
                        case "USERPOSITION":
                        case "PREVASSIGNEDPOSITION":
                            dInternalPosition(ref sPF, oItemVal);
                            return;
                        case "USERS":
                            // USERS posts the RenderEx "UserIDsSelect" entry, or "ALL" when that
                            // entry is absent, in place of the item value.
                            oItemVal = sPF.RenderEx.Contains("UserIDsSelect") ? sPF.RenderEx["UserIDsSelect"] : "ALL";
                            dInternalHidden(ref sPF, oItemVal);
                            return;
                        case "PROCESSSTATE":
                            dInternalState(ref sPF, oItemVal, true);
                            return;
                        case "TASKSTATE":
                            dInternalState(ref sPF, oItemVal, false);
                            return;
                        case "IDAPPLICATION":
                            dInternalApplication(ref sPF, oItemVal);
                            return;
                        case "IDWFCLASS":
                            dInternalWfClass(ref sPF, oItemVal);
                            return;
                        case "IDTASK":
                        case "IDPREVTASK":
                            dInternalTask(ref sPF, oItemVal);
                            return;
                        case "IDCREATOR":
                        case "IDUSER":
                        case "IDPREVASSIGNED":
                            dInternalUser(ref sPF, oItemVal);
                            return;
                        default:
                            throw new ApplicationException("RENDEREX render name unknown for Query Render Id " + sPF.idRender);
                    }
                }
                else
                {
                    // Hidden state fields still go through dInternalState, which writes its own
                    // hidden input. Every other hidden field becomes a Hidden type for
                    // RenderField.
                    if (oInfo.sPath == "PROCESSSTATE")
                    {
                        dInternalState(ref sPF, oItemVal, true);
                        return;
                    }
                    else if (oInfo.sPath == "TASKSTATE")
                    {
                        dInternalState(ref sPF, oItemVal, false);
                        return;
                    }
                    else
                    {
                        sPF.iType = (int)Prirenor.BusinessEntities.Forms.RenderType.Hidden;
                    }
                }

                RenderField(ref sPF, drPD, drItem, dcItem, oItemVal, string.Empty);

            }

            else
            {
                // An internal field with no RenderEx entries cannot be given a path, so it throws
                // with the idRender.
                throw new ApplicationException("Internal field without RENDEREX field - idRender " + sPF.idRender);
            }
        }

        /// <summary>
        /// Determines whether an internal field is rendered as a basic field
        /// </summary>
        /// <param name="sPF"></param>
        protected virtual bool IsInternalBasicField(Defs.SPropertyForm sPF)
        {
            // Returns true only for internal fields whose path is not one of the listed lookup,
            // user and state paths. Those paths have their own renderers. Any other field type
            // returns false.
            if (sPF.iType == (int)Prirenor.BusinessEntities.Forms.RenderType.InternalField)
            {
                QueryParamInfo oInfo = GetRenderQueryParamInfo(sPF, true);
                switch (oInfo.sPath)
                {
                    case "IDCATEGORY":
                    case "IDWFCLASS":
                    case "IDAPPLICATION":
                    case "IDTASK":
                    case "IDPREVTASK":
                    case "IDPREVASSIGNED":
                    case "IDCREATOR":
                    case "IDUSER":
                    case "USERS":
                    case "TASKSTATE":
                    case "PROCESSSTATE":
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Internal field hidden for query
        /// </summary>
        /// <param name="sPF"></param>
        /// <param name="oItemVal"></param>
        protected virtual void dInternalHidden(ref SPropertyForm sPF, object oItemVal)
        {
            // Writes a hidden input only when the field is editable. A read-only field passes an
            // empty builder. The value is inserted as it is.
            StringBuilder oSBHTML = new StringBuilder();

            if (sPF.isEditable)
            {
                oSBHTML.Append("<input type=hidden name=\"");
                oSBHTML.Append(sPF.sNamePrefix + sPF.sName);
                oSBHTML.Append("\" value=\"");
                oSBHTML.Append(oItemVal);
                oSBHTML.Append("\">");
            }

            // Display type 3 is set before RenderLabelAndControl, as it is for grid cells.
            sPF.iTypeDisplayField = 3;
            RenderLabelAndControl(sPF, oSBHTML, oItemVal);
        }

        /// <summary>
        /// Render internal state process 
        /// </summary>
        /// <param name="sPF"></param>
        protected virtual void dInternalState(ref SPropertyForm sPF, object oItemVal, bool bProcessState)
        {
            StringBuilder sbHtml = new StringBuilder();
            // A null value takes the default, mapped from its token to the enum string; for
            // example, "TaskState_Expired" becomes ETaskState.Expired.ToString(). An unrecognized
            // token leaves the value null.
            if (UtilCommons.IsNull(oItemVal))
            {
                object oValue = GetDefaultValue(ref sPF);
                if (!UtilCommons.IsNull(oValue))
                {
                    string sDefaultValue = oValue.ToString();
                    if (bProcessState)
                    {
                        if (sDefaultValue == "ProcessState_Running")
                            oItemVal = EProcessState.Running.ToString();
                        if (sDefaultValue == "ProcessState_Aborted")
                            oItemVal = EProcessState.Aborted.ToString();
                        if (sDefaultValue == "ProcessState_Completed")
                            oItemVal = EProcessState.Completed.ToString();
                        if (sDefaultValue == "ProcessState_All")
                            oItemVal = "ALL";
                    }
                    else
                    {
                        if (sDefaultValue == "TaskState_Expired")
                            oItemVal = ETaskState.Expired.ToString();
                        if (sDefaultValue == "TaskState_ExpiresToday")
                            oItemVal = ETaskState.ExpiresToday.ToString();
                        if (sDefaultValue == "TaskState_ExpiresInTheFuture")
                            oItemVal = ETaskState.ExpiresInTheFuture.ToString();
                        if (sDefaultValue == "TaskState_All")
                            oItemVal = "ALL";
                    }
                }
            }

            // Labels and values are parallel arrays: for process state, Pending goes with Running,
            // Closed with Completed, AbortedCase with Aborted, and All with "ALL". Keep the two
            // arrays in the same order.
            string[] sOptionsValue = bProcessState ?
                new string[] { CResourceManager.RM.GetString("Pending") ?? "Pending", CResourceManager.RM.GetString("Closed") ?? "Closed",
					CResourceManager.RM.GetString("AbortedCase") ?? "AbortedCase", CResourceManager.RM.GetString("All") ?? "All" } :
                new string[] { CResourceManager.RM.GetString("AltExpired"), CResourceManager.RM.GetString("AltTodayExpiration"),
					CResourceManager.RM.GetString("AltFutureExpiration"),  CResourceManager.RM.GetString("All") ?? "All"};

            string[] sValues = bProcessState ?
                new string[] { EProcessState.Running.ToString(), EProcessState.Completed.ToString(), EProcessState.Aborted.ToString(), "ALL" } :
                new string[] { ETaskState.Expired.ToString(), ETaskState.ExpiresToday.ToString(), ETaskState.ExpiresInTheFuture.ToString(), "ALL" };

            // A null value selects the last entry, "ALL", because GetUpperBound(0) is 3 for these
            // four-element arrays.
            string sValue = oItemVal != null ? oItemVal.ToString() : sValues[sValues.GetUpperBound(0)];

            // Render control
            if (!(sPF.RenderEx.ContainsKey("IsHidden") ? UtilCommons.ReadBoolean(sPF.RenderEx["IsHidden"].ToString()) : false))
            {
                if (sPF.isEditable)
                {
                    // Writes one radio button per option; the one whose value equals sValue is
                    // checked.
                    for (int i = 0; i < sOptionsValue.Length; i++)
                    {
                        sbHtml.Append("<input type=radio name=");
                        sbHtml.Append(sPF.sNamePrefix + sPF.sName);
                        sbHtml.Append(" value=\"");
                        sbHtml.Append(sValues[i]);
                        sbHtml.Append("\" ");
                        sbHtml.Append(GetJSHelpCtrl(sPF));
                        sbHtml.Append(GetJSPropChangeCtrl(sPF));
                        sbHtml.Append(sValue == sValues[i] ? " checked " : string.Empty);
                        sbHtml.Append(">&nbsp;");
                        sbHtml.Append(sOptionsValue[i]);
                        sbHtml.Append("&nbsp;\r");
                    }
                }
                else
                {
                    //Determine display and value
                    string sDisplay = "";
                    string sStoredValue = "";
                    // Read-only mode shows the matching label and posts its value in a hidden
                    // input. If nothing matches, both are empty.
                    for (int i = 0; i < sOptionsValue.Length; i++)
                    {
                        if (sValue == sValues[i])
                        {
                            sDisplay = sOptionsValue[i];
                            sStoredValue = sValues[i];
                        }
                    }

                    sbHtml.Append(sDisplay);
                    sbHtml.AppendFormat("<input type='hidden' name='{0}' value='{1}'>", sPF.sNamePrefix + sPF.sName, sStoredValue);
                }

                RenderLabelAndControl(sPF, sbHtml, oItemVal);
            }
            else
            {
                //Determine stored value
                string sStoredValue = "";
                // A hidden state field writes only a hidden input, straight through H.W, without a
                // label and without RenderLabelAndControl.
                for (int i = 0; i < sOptionsValue.Length; i++)
                {
                    if (sValue == sValues[i])
                    {
                        sStoredValue = sValues[i];
                    }
                }
                H.W(string.Format("<input type='hidden' name='{0}' value='{1}'>", sPF.sNamePrefix + sPF.sName, sStoredValue));
            }
        }

        /// <summary>
        /// Render internal application
        /// </summary>
        /// <param name="sPF"></param>
        protected virtual void dInternalApplication(ref SPropertyForm sPF, object oItemVal)
        {
            // Create option control
            StringBuilder sbHtml = new StringBuilder("");
            // A null value falls back to the field's default when that default is not null.
            if (UtilCommons.IsNull(oItemVal))
            {
                object oValue = GetDefaultValue(ref sPF);
                if (!UtilCommons.IsNull(oValue))
                    oItemVal = oValue;
            }
            // The application list is read through GetApplication(-1). Both the editable select
            // and the read-only lookup use the same table.
            DataView dvApplicationList = m_oItem.GetApplication(-1).Tables["APPLICATION"].DefaultView;
            if (sPF.isEditable)
            {
                // The sort only applies when editable; the read-only lookup selects from the
                // underlying table directly.
                dvApplicationList.Sort = "appDisplayName";
                sbHtml.Append("<select name=\"");
                sbHtml.Append(sPF.sNamePrefix + sPF.sName);
                sbHtml.Append("\"");
                sbHtml.Append(GetJSHelpCtrl(sPF));
                sbHtml.Append(GetJSPropChangeCtrl(sPF));
                sbHtml.Append("><option value=\"\">--------------------</option>\r");
                foreach (DataRowView row in dvApplicationList)
                {
                    int iIdApp = Convert.ToInt32(row["idApplication"]);

                    // The option text is localized through IResourceCatalog, with the stored
                    // appDisplayName as the fallback text.
                    string sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                        eMetadataType.ENTITY,
                        "appDisplayName",
                        iIdApp,
                        row["appDisplayName"].ToString());

                    string sSelected = "";
                    // Compares ids as integers, so for example "5" and 5 both select application
                    // 5.
                    if (!IsNull(oItemVal) && (Convert.ToInt32(oItemVal) == iIdApp))
                    {
                        sSelected = "SELECTED";
                    }

                    sbHtml.AppendFormat("<option value='{0}' {1}>{2}</option>", iIdApp, sSelected, sDisplayName);
                }
                sbHtml.Append("</select>");
            }
            else
            {
                string shown = "";

                // Retrieve stored app name
                if (UtilCommons.NullToInt(oItemVal, 0) > 0)
                {
                    // Read-only mode shows the raw appDisplayName found by id. The hidden input
                    // posts the id, or 0 when the value is null.
                    shown = dvApplicationList.Table.Select("idApplication = " + UtilCommons.NullToInt(oItemVal, 0))[0]["appDisplayName"].ToString();
                }

                sbHtml.Append(shown);
                sbHtml.AppendFormat("<input type='hidden' name='{0}' value='{1}'>", sPF.sNamePrefix + sPF.sName, UtilCommons.NullToInt(oItemVal, 0));
            }

            // Render control
            RenderLabelAndControl(sPF, sbHtml, oItemVal);
        }

        /// <summary>
        /// Render internal wfclass 
        /// </summary>
        /// <param name="sPF"></param>
        protected virtual void dInternalWfClass(ref SPropertyForm sPF, object oItemVal)
        {
            // Create option control
            StringBuilder sbHtml = new StringBuilder("");
            // Applies the same default fallback as the application field.
            if (UtilCommons.IsNull(oItemVal))
            {
                object oValue = GetDefaultValue(ref sPF);
                if (!UtilCommons.IsNull(oValue))
                    oItemVal = oValue;
            }
            if (sPF.isEditable)
            {
                // Categories come from GetCategory(-1, false), sorted by catDisplayName, and fill
                // an empty first option followed by one option per category.
                DataView dv = m_oItem.GetCategory(-1, false).Tables["CATEGORY"].DefaultView;
                dv.Sort = "catDisplayName";
                sbHtml.Append("<select name=\"");
                sbHtml.Append(sPF.sNamePrefix + sPF.sName);
                sbHtml.Append("\"");
                sbHtml.Append(GetJSHelpCtrl(sPF));
                sbHtml.Append(GetJSPropChangeCtrl(sPF));
                sbHtml.Append("><option value=\"\">--------------------\r");
                foreach (DataRowView row in dv)
                {
                    sbHtml.Append("<option value=");
                    sbHtml.Append(row["idCategory"]);				//idWFClass
                    if (!IsNull(oItemVal))
                    {
                        // Selection compares ids as strings, unlike the integer comparison used
                        // for applications.
                        sbHtml.Append((row["idCategory"].ToString() == oItemVal.ToString()) ? " SELECTED" : "");
                    }
                    sbHtml.Append(">");
                    sbHtml.Append(ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                        eMetadataType.CATEGORY,
                        "wfClsDisplayName",
                        Convert.ToInt32(row["idCategory"]),
                        row["catDisplayName"].ToString()));
                }
                sbHtml.Append("</select>");
            }
            else
            {
                string shown = "";

                // Retrieve stored workflow name
                if (UtilCommons.NullToInt(oItemVal, 0) > 0)
                {
                    // Read-only mode finds catDisplayName by id, then localizes it as CATEGORY
                    // metadata with the raw name as the fallback.
                    shown = m_oItem.GetCategory(-1, false).Tables["CATEGORY"].Select("idCategory = " + UtilCommons.NullToInt(oItemVal, 0))[0]["catDisplayName"].ToString();
                    shown = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                        eMetadataType.CATEGORY,
                        "wfClsDisplayName",
                        Convert.ToInt32(oItemVal),
                        shown);
                }
                sbHtml.Append(shown);
                sbHtml.AppendFormat("<input type='hidden' name='{0}' value='{1}'>", sPF.sNamePrefix + sPF.sName, UtilCommons.NullToInt(oItemVal, 0));
            }
            // Render control
            RenderLabelAndControl(sPF, sbHtml, oItemVal);
        }

        /// <summary>
        /// Render internal tasks
        /// </summary>
        /// <param name="sPF"></param>
        protected virtual void dInternalTask(ref SPropertyForm sPF, object oItemVal)
        {
            // Create option control
            StringBuilder sbHtml = new StringBuilder("");
            if (UtilCommons.IsNull(oItemVal))
            {
                object oValue = GetDefaultValue(ref sPF);
                if (!UtilCommons.IsNull(oValue))
                    oItemVal = oValue;
            }
            // Filters come from RenderEx; a null entry counts as 0, which means no filter at that
            // level.
            int iIdWorkflow = UtilCommons.NullToInt(sPF.RenderEx["idWorkflow"], 0);
            int iIdWFClass = UtilCommons.NullToInt(sPF.RenderEx["idWfClass"], 0);
            int iIdApplication = UtilCommons.NullToInt(sPF.RenderEx["idApplication"], 0);

            // Get all the procedures
            DataView dvProcedure = null;

            // Optimization for getting all the tasklist
            if (iIdWorkflow == 0 && iIdWFClass == 0 && iIdApplication == 0)
            {
                // The unfiltered task list is cached globally under
                // "TSK"/"MagicForm_dInternalTask", so later renders reuse the same DataView.
                // Setting Sort below changes that shared view for every later user. Filtered lists
                // are fetched on every call.
                if (((PrireNor.Cache.CCacheManagerBase)PrireNor.Cache.CCacheManager.GlobalCache).GetItem("TSK", "MagicForm_dInternalTask").Value ==
                    null)
                {
                    dvProcedure = m_oItem.GetTaskList(iIdWorkflow, iIdWFClass, iIdApplication).DefaultView;

                    PrireNor.Cache.CCacheManager.GlobalCache.Add("TSK", "MagicForm_dInternalTask", dvProcedure);
                }
                else
                {
                    dvProcedure = (DataView)(((PrireNor.Cache.CCacheManagerBase)PrireNor.Cache.CCacheManager.GlobalCache).GetItem("TSK", "MagicForm_dInternalTask").Value);
                }
            }
            else
            {
                dvProcedure = m_oItem.GetTaskList(iIdWorkflow, iIdWFClass, iIdApplication).DefaultView;

            }
          
            if (sPF.isEditable)
            {
                // The sort follows the filters: by task name when a workflow or class is given, by
                // class and then task for an application, and by application, class and task when
                // there is no filter.
                dvProcedure.Sort = "tskDisplayName";
                if (iIdWorkflow > 0 || iIdWFClass > 0)
                {
                    dvProcedure.Sort = "tskDisplayName";
                }
                else if (iIdApplication > 0)
                {
                    dvProcedure.Sort = "wfClsDisplayName, tskDisplayName";
                }
                else
                {
                    dvProcedure.Sort = "appDisplayName, wfClsDisplayName, tskDisplayName";
                }

                sbHtml.Append("<select name=\"");
                sbHtml.Append(sPF.sNamePrefix + sPF.sName);
                sbHtml.Append("\"");
                sbHtml.Append(GetJSHelpCtrl(sPF));
                sbHtml.Append(GetJSPropChangeCtrl(sPF));
                sbHtml.Append("><option value=\"\">--------------------\r");
                foreach (DataRowView row in dvProcedure)
                {
                    sbHtml.Append("<option value=");
                    sbHtml.Append(row["idTask"]);
                    if (!IsNull(oItemVal) && Convert.ToInt32(oItemVal) == Convert.ToInt32(row["idTask"]))
                    {
                        sbHtml.Append(" SELECTED");
                    }

                    sbHtml.Append(">");

                    // The task name is localized as WFCLASS metadata, with the stored
                    // tskDisplayName as the fallback text.
                    string sTaskDisplay = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                        eMetadataType.WFCLASS,
                        "tskDisplayName",
                        Convert.ToInt32(row["idTask"]),
                        row["tskDisplayName"].ToString());

                    // The label gets more detail as fewer filters are set. With a workflow it is
                    // the task alone; with a class it is "Task (v3)"; with an application it is
                    // "Class - Task (v3)". When all three ids are zero it is "App - Class - Task
                    // (v3)". The application and class names are localized.
                    if (iIdWorkflow > 0)
                    {
                        sTaskDisplay = sTaskDisplay;
                    }
                    else if (iIdWFClass > 0)
                    {
                        sTaskDisplay = String.Format("{0} (v{1})", sTaskDisplay, row["wfVersion"]);
                    }
                    else if (iIdApplication > 0)
                    {
                        string sWfNameDisplay = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                            eMetadataType.CATEGORY,
                            "wfClsDisplayName",
                            Convert.ToInt32(row["idWFClass"]),
                            row["wfClsDisplayName"].ToString());

                        sTaskDisplay = String.Format("{0} - {1} (v{2})", sWfNameDisplay, sTaskDisplay, row["wfVersion"]);
                    }
                    else
                    {
                        iIdApplication = Convert.ToInt32(row["idApplication"]);
                        string sAppNameDisplay = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                            eMetadataType.ENTITY,
                            "appDisplayName",
                            iIdApplication,
                            row["appDisplayName"].ToString());
                        string sWfNameDisplay = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(
                            eMetadataType.CATEGORY,
                            "wfClsDisplayName",
                            Convert.ToInt32(row["idWFClass"]),
                            row["wfClsDisplayName"].ToString());

                        sTaskDisplay = String.Format("{0} - {1} - {2} (v{3})", sAppNameDisplay, sWfNameDisplay, sTaskDisplay, row["wfVersion"]);
                    }

                    sbHtml.Append(sTaskDisplay);
                }
                sbHtml.Append("</select>");
            }
            else
            {
                string shown = "";

                // Retrieve stored app name
                if (UtilCommons.NullToInt(oItemVal, 0) > 0)
                {
                    // Read-only mode shows the raw tskDisplayName found by idTask in the view's
                    // table. The hidden input posts the id, or 0 when the value is null.
                    shown = dvProcedure.Table.Select("idTask = " + UtilCommons.NullToInt(oItemVal, 0))[0]["tskDisplayName"].ToString();
                }

                sbHtml.Append(shown);
                sbHtml.AppendFormat("<input type='hidden' name='{0}' value='{1}'>", sPF.sNamePrefix + sPF.sName, UtilCommons.NullToInt(oItemVal, 0));
            }

            // Render control
            RenderLabelAndControl(sPF, sbHtml, oItemVal);
        }
    }
}
