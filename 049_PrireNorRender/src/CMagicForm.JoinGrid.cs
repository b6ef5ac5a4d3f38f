/*
 * Renders a join-grid form field: an HTML grid listing the records a fact links from a left entity
 * to a right entity, written inside the form's table. dJoinGrid resolves the entity context path
 * and finds the left entity and its fact. It builds a CGrid or CFilteredGrid with optional Edit,
 * Delete and Include link columns and loads the rows for a single-single or single-multiple
 * relation. It then adds columns either from the right entity's attributes or from a display
 * form's field rows; AddNestedData and AddNestedColumns handle those rows and recurse for nested
 * join grids, sharing one data table and one attribute-to-column map. After drawing, the grid's
 * render id is recorded in the operation cache, and an add link may be written whose script fills
 * hidden fields and submits the form.
 */
using System;
using System.Text;
using System.Collections;
using PrireNor.Render.Util;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.Util;
using Prirenor.UtilCommon;
using System.Web;
using PrireNor.Cache;
using System.Data;
using PrireNor.BL.Item;
using PrireNor.EntityManager;
using PrireNor.BL.User;
using PrireNor.WFES;
using PrireNor.ContentManager;
using PrireNor.Rules;
using PrireNor.UI.Util;
using PrireNor.PALII;
using System.Text.RegularExpressions;
using Prirenor.Metadata.BusinessRules;
using ResourceCatalog = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>;

namespace PrireNor.Render
{
    public partial class CMagicForm : IMagicForm, IDisposable
    {
        /// <summary>
        /// Writes the whole join grid for sPF through H, from the label row to the optional add
        /// link and focus anchor. It throws before writing anything when no fact is configured.
        /// sEntityContext is the caller's context path; it is replaced when sPF carries its own
        /// XPath, and the replaced value then feeds joinParams and the nested context paths.
        /// m_bRenderingMultipleMultiple is set while a single-multiple grid is built and cleared at
        /// the end.
        /// </summary>
        protected virtual void dJoinGrid(SPropertyForm sPF, string sEntityContext)
        {
            // A fact id of zero or less means the field has no relation to render, so the message
            // uses the localized FactNotSet text with the render id filled in.
            if (sPF.idFact <= 0)
                throw new ApplicationException(string.Format(CResourceManager.RM.GetString("FactNotSet"), sPF.idRender));

            #region Join Grid Initialization

            // The local context joins the class prefix and the caller's context with a "__"
            // separator. For example, prefix "Case__" with context "Order" gives "Case__Order",
            // and prefix "Case" with "Order" also gives "Case__Order". With an empty prefix the
            // caller's context is used unchanged.
            string sLocalEntityContext = sXpathPrefix;
            if (sLocalEntityContext.Length == 0)
            	sLocalEntityContext = sEntityContext;
            else
            {
                // The separator is added only when the prefix lacks a trailing "__" and there is
                // something to append, so an empty sEntityContext leaves the prefix as it is.
                if (!sLocalEntityContext.EndsWith("__") && sEntityContext.Length > 0)
                    sLocalEntityContext += "__";
                sLocalEntityContext += sEntityContext;
            }

            // Copy entity context
            string sAttributeOrigEntityContext = sLocalEntityContext;

            // When the field has its own XPath, both contexts are recomputed from the field's path
            // with its last segment (the field name) removed. The context then points at the
            // entity that owns the fact rather than at the field.
            if (sPF.sXPath.Length > 0)
            {
                // Dots become "__" before trimming. For example, "Case.Order.Lines" with sName
                // "Lines" becomes "Case__Order__Lines"; LastIndexOf("Lines") is 13, minus 2 for
                // the separator gives 11, and Substring(0, 11) is "Case__Order". A path with no
                // "__" is at the root and yields an empty context.
                string ssXPath = GetSPFXPath(sPF).Replace(".", "__");
                if (ssXPath.Length > 0 && ssXPath.IndexOf("__") > -1)
                    ssXPath = ssXPath.Substring(0, ssXPath.LastIndexOf(sPF.sName) - 2);
                else
                    ssXPath = "";

                // Only the local context is replaced here; sAttributeOrigEntityContext keeps the
                // value built from the prefix and the caller's context.
                sLocalEntityContext = ssXPath;

                // The same trimming is applied to the name prefix plus name, giving the
                // caller-relative context. That value replaces sEntityContext and is later used in
                // joinParams and in the nested data paths.
                ssXPath = sPF.sNamePrefix + sPF.sName;
                if (ssXPath.Length > 0 && ssXPath.IndexOf("__") > -1)
                    ssXPath = ssXPath.Substring(0, ssXPath.LastIndexOf(sPF.sName) - 2);
                else
                    ssXPath = "";

                // From here on sEntityContext is the parent context of the field, not the value
                // the caller passed in.
                sEntityContext = ssXPath;
            }

            // Both contexts go through BAUtil.BuildXPath with the same flag. The scoped lookup
            // below uses the local context and the unscoped one uses the original.
            sLocalEntityContext = BAUtil.BuildXPath(sLocalEntityContext, false);
            sAttributeOrigEntityContext = BAUtil.BuildXPath(sAttributeOrigEntityContext, false);

            CEntity oLeftEntityFact = null;

            // Entity manager
            if (GetScopeEnabled())
            {
                // With scope enabled, the local path is converted to metadata form before the
                // entity lookup, so the prefix-based path resolves against entity metadata.
                oLeftEntityFact = GetEMEntityXPath(BACEntityManagerUtil.convertXPathToMetadata(sLocalEntityContext));
            }
            else
            {
                // Without scope, the entity is looked up with the original context built from the
                // prefix and the caller's context, ignoring any field XPath.
                oLeftEntityFact = GetEMEntityXPath(sAttributeOrigEntityContext);
            }

            // dsHypFields stays null unless a display form's info is loaded. The order-by step
            // later uses that null check to decide whether to look up the sort column name in the
            // right entity's attributes or in the form rows.
            DataSet dsHypFields = null;

            // Entity Fact
            CFact oFact = oLeftEntityFact.FactsID[sPF.idFact];

            // The label is written in the current row first; the grid then goes in a new
            // full-width row below it.
            RenderFieldLabel(sPF, "");

            // Column span
            int iColspan = sPF.RenderEx.ContainsKey("Colspan") ? Convert.ToInt32(sPF.RenderEx["Colspan"]) : 2;
            // Colspan comes from the render extensions and defaults to 2 when absent. For example,
            // "3" gives " colspan=3". A non-numeric value throws in Convert.ToInt32.
            string sColspan = " colspan=" + iColspan;

            H.W("");
            // The lines above close the label's row and open a new centered cell spanning iColspan
            // columns, which holds the grid and any add link.
            H.W("</tr><tr><td" + sColspan + " align=center>");

            // When the value is not displayed, only the empty cell is written and the flag reset
            // at the end still runs.
            if (DisplayValue(sPF))
            {
                // Grid creation
                CGrid oGrid = null;

                // The filtered grid is chosen only when AllowGridFilter is present and converts to
                // true. It receives the render id as its grid id, the FilterColumn hook and the
                // save button name.
                if (!sPF.RenderEx.Contains("AllowGridFilter") ||
                    !Convert.ToBoolean(sPF.RenderEx["AllowGridFilter"]))
                {
                    oGrid = new CGrid(m_PageContext);
                }
                else
                {
                    oGrid = new CFilteredGrid(m_PageContext);
                    (oGrid as CFilteredGrid).sGridId = sPF.idRender.ToString();
                    (oGrid as CFilteredGrid).EFilterHook += FilterColumn;
                    (oGrid as CFilteredGrid).m_sBtnSave = sBtnSave;
                }
                // This flag is set on whichever grid type was created.
                oGrid.m_bSaveForm = true;

                // Set more properties required by grid render
                oGrid.m_idRenderFocus = sPF.idRender;
                // No padding, no spacing and a width of 100 are fixed for every join grid.
                oGrid.iCellPadding = 0;
                oGrid.iCellSpacing = 0;
                oGrid.iWidth = 100;

                // joinParams carries everything the per-cell render hook needs. It reaches
                // FieldRenderGrid through oGrid.oUserParam, set before drawing.
                JoinGridParam joinParams = new JoinGridParam();

                joinParams.idRender = sPF.idRender; // Enviar el ID de la forma para realizar las consultas en metadatos          							
                joinParams.oFact = oFact;
                joinParams.sPFJoinGrid = sPF;
                joinParams.sEntityContext = sEntityContext;
                joinParams.bReadOnlyEdition = sPF.bReadOnlyGridEdition;
                // Fields are read-only only when FormAsReadOnly is present and equals "True"
                // ignoring case; any other value, or a missing key, leaves the flag false.
                joinParams.bReadOnlyFields = sPF.RenderEx.Contains("FormAsReadOnly") && (String.Compare(sPF.RenderEx["FormAsReadOnly"].ToString(), bool.TrueString, true) == 0);

                // Agrouping column
                int iGroupingColumn = -1;
                // Group by
                if (sPF.RenderEx.Contains("GroupColumn"))
                {
                    // GroupColumn is configured 1-based and stored 0-based, then shifted right
                    // past the link columns added in front of the data columns. For example,
                    // GroupColumn 2 with idEditForm and AllowDelete present gives 1 + 1 + 1 = 3.
                    // Without GroupColumn the value stays -1, meaning no grouping.
                    iGroupingColumn = Convert.ToInt32(sPF.RenderEx["GroupColumn"]) - 1;
                    // Increment group column because the edit and delete links are added as columns

                    if (sPF.RenderEx.Contains("idEditForm"))
                        iGroupingColumn = iGroupingColumn + 1;

                    if (sPF.RenderEx.Contains("AllowDelete"))
                        iGroupingColumn = iGroupingColumn + 1;
                }

                // Edit Link Column
                if (sPF.RenderEx.Contains("idEditForm"))
                {
                    // The Edit link column uses the reserved id -1 and no data column. The edit
                    // form id is passed on so the link can open that form.
                    oGrid.AddColumn(new CGridColumn(-1, "Edit", CResourceManager.RM.GetString("LnkEdit"), null));
                    joinParams.idEditForm = Convert.ToInt32(sPF.RenderEx["idEditForm"]);
                }

                // Delete Link Column
                if (sPF.RenderEx.Contains("AllowDelete"))
                {
                    // The Delete column, with reserved id -2, is added only when AllowDelete
                    // converts to true.
                    joinParams.bAllowDelete = Convert.ToBoolean(sPF.RenderEx["AllowDelete"]);

                    if (joinParams.bAllowDelete)
                        oGrid.AddColumn(new CGridColumn(-2, "Delete", CResourceManager.RM.GetString("LnkDelete"), null));

                }
                else
                {
                    // The flag is set to false explicitly when the key is missing.
                    joinParams.bAllowDelete = false;
                }

                // Include Link Column
                if (sPF.isEditable)
                {
                    // The add form falls back to the edit form id. When neither key is set, the
                    // value stays at JoinGridParam's default.
                    if (sPF.RenderEx.Contains("idAddForm"))
                        joinParams.idAddForm = Convert.ToInt32(sPF.RenderEx["idAddForm"]);
                    else
                        joinParams.idAddForm = joinParams.idEditForm;

                    // The Include column, with reserved id -3, exists only for editable
                    // single-multiple facts. Because it sits before the data columns, it moves the
                    // grouping index one more place, but only when grouping is on.
                    if (oFact.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Multiple)
                    {
                        oGrid.AddColumn(new CGridColumn(-3, "Include", CResourceManager.RM.GetString("LnkInclude"), null));

                        if (iGroupingColumn != -1)
                            iGroupingColumn++;
                    }
                }

                // The table is filled only by the two relation branches below, and column binding
                // and drawing read from it afterwards.
                DataTable dtGridData = null;
                // Maps an attribute id to the name of the data column holding that attribute.
                // AddNestedData and AddNestedColumns share it through all levels of nesting, and
                // AddNestedColumns reads it to bind renamed columns.
                Hashtable aAttribsColumns = new Hashtable();

                // Rederization parameters				
                joinParams.oRightEntity = oFact.RightEntity;

                // A single-single fact links one related record, so rows are loaded only when the
                // referenced record is known.
                if (oFact.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Single)
                {
                    // SIMPLE JOIN
                    object oIdScopeReferenced = null;

                    // The path used to read the scope defaults to the local context. When the
                    // prefix differs from the metadata prefix, it is rebuilt from the prefix and
                    // the caller-relative context instead.
                    string sXPathSimpleJoin = sLocalEntityContext;
                    if (sXpathPrefix != sXpathMetadataPrefix)
                        sXPathSimpleJoin = BAUtil.BuildXPath(sXpathPrefix + sEntityContext, false);

                    if (GetScopeEnabled())
                    {
                        // At the root, the referenced id is the scope's case id. Deeper paths read
                        // "<path>.id" from the scope through IXPathable.
                        if (sLocalEntityContext.Length == 0)
                            oIdScopeReferenced = getScope().IdCase;
                        else
                        {
                            oIdScopeReferenced = ((IXPathable)getScope()).getXPath(sXPathSimpleJoin + ".id");
                        }
                    }

                    // Rows are fetched only when the related key exists: the left entity's
                    // surrogate key without scope, or the referenced id with scope. Otherwise the
                    // grid gets an empty table.
                    if ((!GetScopeEnabled() && !IsNull(oLeftEntityFact.SurrogateKeyValue)) ||
                        (GetScopeEnabled() && !IsNull(oIdScopeReferenced)))
                    {
                        if (GetScopeEnabled())
                        {
                            // The scoped read takes the path, the fact name, the filter attribute
                            // and the order attribute id, passing -1 when no order attribute is
                            // set.
                            dtGridData = GetDataTable(sXPathSimpleJoin, oFact.Name, sPF.sFilterAttrib.ToString(),
                                (IsNull(sPF.idOrderByAttrib)) ? -1 : Convert.ToInt32(sPF.idOrderByAttrib));
                        }
                        else
                        {
                            // The unscoped read goes through the fact's child entities with the
                            // same filter and order arguments.
                            dtGridData = oFact.ChildEntities.GetDataTable(-1, null, sPF.sFilterAttrib.ToString(),
                               (IsNull(sPF.idOrderByAttrib)) ? -1 : Convert.ToInt32(sPF.idOrderByAttrib), false);
                        }

                        if (!IsNull(sPF.idDisplayForm))
                        {
                            // The display form's info loaded here is kept in dsHypFields, so the
                            // nested grid section below reuses it instead of fetching it again.
                            dsHypFields = m_oItem.GetFormInfo(Convert.ToInt32(sPF.idDisplayForm), null);
                            ArrayList aColumns = new ArrayList();
                            int i = dsHypFields.Tables["PD"].Rows.Count;
                            for (int x = 0; x < i; x++)
                            {
                                aColumns.Add(dsHypFields.Tables["PD"].Rows[x]["attribSrc"].ToString().ToUpper());
                            }

                            ArrayList aKeys = new ArrayList();
                            var enumerator = dtGridData.PrimaryKey.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                var key = enumerator.Current as DataColumn;
                                aKeys.Add(key.ColumnName.ToUpper());
                            }

                            ArrayList aRemoveColumns = new ArrayList();
                            i = dtGridData.Columns.Count;
                            i = aRemoveColumns.Count;
                            for (int x = 0; x < i; x++)
                            {
                                dtGridData.Columns.Remove(aRemoveColumns[x].ToString());
                            }
                        }
                    }
                    else
                    {
                        // An empty table lets the grid draw with no rows; column lookups against
                        // it return null.
                        dtGridData = new DataTable();
                    }
                }
                else if (oFact.RelationType == Prirenor.BusinessEntities.Entities.FactRelationType.Single_Multiple)
                {
                    // MULTIPLE JOIN
                    m_bRenderingMultipleMultiple = true;
                    // A single-multiple grid is rendered in fixed-value mode. Nested field
                    // definitions copy this flag from sPF.
                    sPF.isFixedValue = true;
                    if (sPF.isEditable)
                    {
                        // When editable, the rows come from the whole right entity filtered by
                        // sFilterAttrib rather than from the fact. The fact's linked rows are
                        // loaded separately into dtMultipleMultiple below.
                        dtGridData = joinParams.oRightEntity.GetDataTable("*", "", null, "", sPF.sFilterAttrib.ToString());
                    }
                    else
                    {
                        // When read-only, the rows are the fact's own linked records: by path and
                        // fact name with scope, or from the child entities without it.
                        if (GetScopeEnabled())
                        {
                            dtGridData = GetDataTable(sLocalEntityContext, oFact.Name, "",
                                (IsNull(sPF.idOrderByAttrib)) ? -1 : Convert.ToInt32(sPF.idOrderByAttrib));
                        }
                        else
                        {
                            dtGridData = oFact.ChildEntities.GetDataTable(true);
                        }
                    }
                    // The linked rows are always loaded into joinParams for single-multiple facts.
                    // Without scope, an empty table stands in when the left record has no
                    // surrogate key.
                    if (GetScopeEnabled())
                    {
                        joinParams.dtMultipleMultiple = GetDataTable(sLocalEntityContext, oFact.Name, "",
                            (IsNull(sPF.idOrderByAttrib)) ? -1 : Convert.ToInt32(sPF.idOrderByAttrib));
                    }
                    else
                    {
                        if (!IsNull(oLeftEntityFact.SurrogateKeyValue))
                            joinParams.dtMultipleMultiple = oFact.ChildEntities.GetDataTable(true);
                        else
                            joinParams.dtMultipleMultiple = new DataTable();
                    }
                }


                // Grid settings
                oGrid.GroupColumn = iGroupingColumn;

                //Set the user param for being accessed in the field render
                oGrid.oUserParam = joinParams;
                // The hook is attached after oUserParam is set, so every cell render can reach
                // joinParams.
                oGrid.EFieldRenderHook += FieldRenderGrid;

                if (sPF.RenderEx.Contains("TotalizeColumns"))
                {
                    // The TotalizeColumns value is passed to the grid's summary description as
                    // given.
                    oGrid.sSummaryDescription = sPF.RenderEx["TotalizeColumns"].ToString();
                }
                // Without a display form, the grid shows one column per right-entity attribute.
                // The attribute whose Source matches the fact's Source is skipped, and each column
                // is bound to the data column named by the attribute's Source.
                if (IsNull(sPF.idDisplayForm))
                {
                    // Add the attributes of the right entity to the grid
                    foreach (DictionaryEntry oEntry in (Hashtable)oLeftEntityFact.FactsID[sPF.idFact].RightEntity.Attributes)
                    {
                        CAttribute oAttribute = (CAttribute)oEntry.Value;
                        if (oAttribute.Source != oLeftEntityFact.FactsID[sPF.idFact].Source)
                        {
                            // The header is the localized attribute display name, falling back to
                            // the attribute's own DisplayName.
                            string sAttributeDisplayName = ResourceCatalog.Service.GetStringMetadata(eMetadataType.ATTRIB, "attribDisplayName", oAttribute.Id, oAttribute.DisplayName);
                            oGrid.AddColumn(new CGridColumn(oAttribute.Id, oAttribute.Name, sAttributeDisplayName, dtGridData.Columns[oAttribute.Source], oAttribute));
                        }
                    }
                }
                else
                {

                    #region Nested Grid

                    // Set the number of rows on the grid
                    if (sPF.RenderEx.Contains("NumRows"))
                        oGrid.iSize = Convert.ToInt32(sPF.RenderEx["NumRows"]);
                    else
                        oGrid.iSize = m_iGridSize;

                    // The current page comes from the "pag" query value and defaults to 1 when it
                    // is empty. A non-numeric value throws.
                    int iActualPage = UtilCommons.IsEmpty(m_PageContext.Request.QueryString["pag"]) ? 1 : Convert.ToInt32(m_PageContext.Request.QueryString["pag"]);

                    // Render the nested form
                    if (dsHypFields == null)
                        dsHypFields = m_oItem.GetFormInfo(Convert.ToInt32(sPF.idDisplayForm), null); // Form rendering mode

                    // Get the id entity from the rendered form
                    int idEnt = System.Convert.ToInt32(dsHypFields.Tables["FORM"].Rows[0]["idEnt"]);


                    // Each PD row is one field of the display form. Its tab and group are
                    // overwritten with the join grid's own, so nested fields belong to the same
                    // tab and group; 0 and -1 are used when the grid has none.
                    foreach (DataRow drPD in dsHypFields.Tables["PD"].Rows)
                    {
                        // Assign the parent tab to the join grid properties field
                        if (sPF.idRenderTab > 0)
                            drPD["idRenderTab"] = sPF.idRenderTab;
                        else
                            drPD["idRenderTab"] = 0;

                        if (sPF.idRenderGroup > 0)
                            drPD["idRenderGroup"] = sPF.idRenderGroup;
                        else
                            drPD["idRenderGroup"] = -1;

                        // Rows whose visibility rule is the system FALSE rule are skipped
                        // entirely. Guid.Parse throws if the value is not a GUID string.
                        if (!Guid.Parse(drPD["guidRdrVisible"].ToString()).Equals(Prirenor.Metadata.BusinessRules.Rules.SystemRule.FALSE_GUID))
                        {
                            // Fill the PropertyForm
                            JoinGridFieldInfo fi = new JoinGridFieldInfo();
                            // The field's property set is built with the join grid's own XPath as
                            // its context. Its entity context is then cleared, so nested fields do
                            // not carry a separate context.
                            fi.sPF = FillPropertyVars(drPD, true, true, GetSPFXPath(sPF));

                            // Keep the render mode from the joingrid
                            fi.sPF.isFixedValue = sPF.isFixedValue;

                            // Keep entity context from joingrid
                            fi.sPF.sEntityContext = string.Empty;
                            // The raw row travels with the field info so the cell render can read
                            // settings that the property set does not hold.
                            fi.drPD = drPD;

                            // Check the render type
                            Prirenor.BusinessEntities.Forms.RenderType oRenderType = (Prirenor.BusinessEntities.Forms.RenderType)fi.sPF.iType;
                            // A display field with a display attribute adds its data columns to
                            // dtGridData under the path made from the prefix, the context and the
                            // fact name, for example "Order" + "__" + "Lines" gives
                            // "Order__Lines". It also falls through to the column branch below, so
                            // it gets a grid column as well.
                            if (oRenderType == Prirenor.BusinessEntities.Forms.RenderType.RENDER_DFIELD && fi.sPF.idDisplayAttrib != System.DBNull.Value)
                            {
                                AddNestedData(sXpathPrefix + sEntityContext + (sEntityContext.Length > 0 ? "__" : "") + oFact.Name, dtGridData, fi.sPF, drPD["attribSrc"].ToString(), drPD["attribName"].ToString(), oLeftEntityFact, aAttribsColumns, iActualPage, oGrid.iSize);
                            }
                            // A nested join grid with no related entity of its own inherits the
                            // display form's entity id, read from the FORM table.
                            if (oRenderType == Prirenor.BusinessEntities.Forms.RenderType.JoinGrid)
                            {
                                if (UtilCommons.IsNull(fi.sPF.idEntRelated))
                                    fi.sPF.idEntRelated = idEnt;

                                // The nested path is the original context plus "__" and the fact
                                // name. When the original context is empty, the caller-relative
                                // context is used instead; for example, "Case" with fact "Lines"
                                // gives "Case__Lines".
                                string sEntityContextLocal = sAttributeOrigEntityContext;
                                if (sEntityContextLocal.Length > 0)
                                    sEntityContextLocal += "__";
                                else
                                    sEntityContextLocal = sEntityContext + (sEntityContext.Length > 0 ? "__" : "");
                                sEntityContextLocal += oFact.Name;

                                // A filtered grid passes -1 instead of its page size to the nested
                                // data and column loads.
                                int iSizeNested = oGrid is CFilteredGrid ? -1 : oGrid.iSize;
                                AddNestedData(sEntityContextLocal, dtGridData, fi.sPF, drPD["attribSrc"].ToString(), drPD["attribName"].ToString(), oLeftEntityFact, aAttribsColumns, iActualPage, iSizeNested);
                                // Data is added before columns, so the columns added here can bind
                                // to data columns that AddNestedData put into dtGridData and
                                // recorded in aAttribsColumns.
                                AddNestedColumns(sEntityContextLocal, oGrid, fi.sPF, drPD["attribName"].ToString(), drPD["attribSrc"].ToString(), dtGridData, oLeftEntityFact, aAttribsColumns, iActualPage, iSizeNested);
                            }
                            else if (oRenderType != Prirenor.BusinessEntities.Forms.RenderType.Upload &&
                                     oRenderType != Prirenor.BusinessEntities.Forms.RenderType.RENDER_LINWK &&
                                     oRenderType != Prirenor.BusinessEntities.Forms.RenderType.RENDER_LIFOR &&
                                     oRenderType != Prirenor.BusinessEntities.Forms.RenderType.RENDER_LIFUL)
                            {
                                // Channel columns
                                string sDisplayColumn = string.Empty;

                                // Displayed text
                                if (fi.sPF.iTypeDisplayField == 1 || fi.sPF.iTypeDisplayField == 2)
                                {
                                    // Header text is resolved only for display field types 1 and
                                    // 2; other types leave it empty. The order is: the localized
                                    // render display name, then the attribute found through the
                                    // field's XPath, then the row's attribute display name.
                                    if (!IsEmpty(drPD["rdrDisplayName"]))
                                    {
                                        sDisplayColumn = ResourceCatalog.Service.GetStringMetadata(eMetadataType.RENDER, "rdrDisplayName", Convert.ToInt32(fi.sPF.idRender), drPD["rdrDisplayName"].ToString());
                                    }
                                    else if ((fi.sPF.sXPath != null) && fi.sPF.sXPath.Length > 0)
                                    {
                                        // The attribute path joins the grid's path and the field's
                                        // XPath, with dots turned into "__". For example,
                                        // "Case.Order" and "Customer.Name" become
                                        // "Case__Order__Customer__Name", which is resolved against
                                        // oEntity.
                                        string sAttributeContext = GetSPFXPath(sPF) + "__" + fi.sPF.sXPath;
                                        sAttributeContext = sAttributeContext.Replace(".", "__");
                                        CAttribute oCurrentAttribute = BACEntityManagerUtil.GetEMAttXPath(oEntity, sAttributeContext, true);
                                        sDisplayColumn = ResourceCatalog.Service.GetStringMetadata(eMetadataType.ATTRIB, "attribDisplayName", Convert.ToInt32(fi.sPF.idAttrib), oCurrentAttribute.DisplayName);
                                    }
                                    else
                                    {
                                        sDisplayColumn = ResourceCatalog.Service.GetStringMetadata(eMetadataType.ATTRIB, "attribDisplayName", UtilCommons.NullToInt(fi.sPF.idAttrib, 0), UtilCommons.NullToString(drPD["attribDisplayName"], ""));
                                    }
                                }

                                // The value column is align
                                PrireNor.Defs.EGridColumnAlign Align = (PrireNor.Defs.EGridColumnAlign)(byte)Convert.ToInt32(drPD["rdrValueAlign"]);

                                // We only retrieve the metadata label when the value comes from an attribute  
                                // or if it is a formula with the display name set in the xform
                                if (fi.sPF.idAttrib > 0)
                                {
                                    // The data column is attribSrc when the field has no XPath;
                                    // otherwise it is the first segment of the XPath, for example
                                    // "Customer.Name" gives "Customer". A leading dot (pos 0)
                                    // keeps the whole string.
                                    string sColumn = null;
                                    if (string.IsNullOrEmpty(fi.sPF.sXPath))
                                    {
                                        sColumn = drPD["attribSrc"].ToString();
                                    }
                                    else
                                    {
                                        sColumn = fi.sPF.sXPath;
                                        int pos = sColumn.IndexOf(".");
                                        if (pos > 0)
                                        {
                                            sColumn = sColumn.Substring(0, pos);
                                        }
                                    }

                                    // The column is keyed by the attribute id. When dtGridData has
                                    // no column of that name, the binding is null.
                                    oGrid.AddColumn(new CGridColumn(Convert.ToInt32(fi.sPF.idAttrib), fi.sPF.sName, sDisplayColumn, dtGridData.Columns[sColumn], fi, Align));
                                }
                                else
                                {
                                    // Fields with no attribute get a column only when they are
                                    // buttons, labels or links, keyed by their render id as text
                                    // and bound to no data. All other attribute-less fields are
                                    // left out.
                                    if (oRenderType == Prirenor.BusinessEntities.Forms.RenderType.Button ||
                                        oRenderType == Prirenor.BusinessEntities.Forms.RenderType.Label ||
                                        oRenderType == Prirenor.BusinessEntities.Forms.RenderType.Link)
                                    {
                                        oGrid.AddColumn(new CGridColumn(Convert.ToInt32(drPD["idRender"]), drPD["idRender"].ToString(), sDisplayColumn, null, fi, Align));
                                    }
                                }
                            }
                        }
                    }
                    #endregion Nested Grid
                }

                // Hide the footer with the total records
                oGrid.bShowFooter = false;

                // If any order by condition is set for the grid
                if (!UtilCommons.IsNull(sPF.idOrderByAttrib))
                {
                    // The direction defaults to ascending and is overridden only when
                    // JGOrderByDirection is set.
                    EOrderAttributeDirection psOrderByDirection = EOrderAttributeDirection.ASC;
                    int iAttribOrderById = Convert.ToInt32(sPF.idOrderByAttrib);
                    // Only a positive attribute id leads to sorting.
                    if (iAttribOrderById > 0)
                    {
                        string sOrderBy = string.Empty;
                        if (sPF.RenderEx.Contains("JGOrderByDirection"))
                            psOrderByDirection = (EOrderAttributeDirection)Convert.ToInt32(sPF.RenderEx["JGOrderByDirection"]);

                        // The sort column name is looked up in the right entity's attributes when
                        // no display form was loaded, and in the form's PD rows otherwise; the
                        // first match wins.
                        if (dsHypFields == null)
                        {
                            // If not hyperfields exist

                            // Get all free attribute
                            foreach (DictionaryEntry oEntry in (Hashtable)oLeftEntityFact.FactsID[sPF.idFact].RightEntity.Attributes)
                            {
                                CAttribute oAttribute = (CAttribute)oEntry.Value;
                                if (oAttribute.Id == iAttribOrderById)
                                {
                                    // For example, an attribute named Amount with a descending
                                    // direction gives "Amount DESC".
                                    sOrderBy = oAttribute.Name + (psOrderByDirection == EOrderAttributeDirection.ASC ? " ASC" : " DESC");
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // If hyperfield exists for column name
                            foreach (DataRow drPD in dsHypFields.Tables["PD"].Rows)
                            {
                                if (!UtilCommons.IsNull(drPD["idAttrib"]) && Convert.ToInt32(drPD["idAttrib"]) == iAttribOrderById)
                                {
                                    sOrderBy = drPD["attribName"].ToString() + (psOrderByDirection == EOrderAttributeDirection.ASC ? " ASC" : " DESC");
                                    break;
                                }
                            }
                        }

                        // Sorting is skipped when no name matched or when the table is empty.
                        // FilterDataTable is called with an empty filter and the sort expression,
                        // and its result replaces the grid data.
                        if (sOrderBy.Length > 0 && dtGridData.Rows.Count > 0 && dtGridData.Columns.Count > 0)
                        {
                            // Sort data
                            dtGridData = CUtil.FilterDataTable(dtGridData, string.Empty, sOrderBy);
                        }
                    }
                }

                // Draw grid
                oGrid.Draw(dtGridData);

                // Render ids of drawn grids build up in the operation cache under
                // "UEDGR"/"VisibleGrids". A new table is created on first use, duplicates are
                // added once, and the table is written back after each grid.
                Hashtable aGrids = (Hashtable)CCacheManager.OperationCache.GetData("UEDGR", "VisibleGrids");
                if (aGrids == null)
                {
                    aGrids = new Hashtable();
                }
                if (!aGrids.Contains(sPF.idRender))
                {
                    aGrids.Add(sPF.idRender, sPF.idRender);
                }
                CCacheManager.OperationCache.Add("UEDGR", "VisibleGrids", aGrids);

                // Print inclusion link
                if (sPF.isEditable && oFact.RelationType != Prirenor.BusinessEntities.Entities.FactRelationType.Single_Multiple)
                {
                    // The add link is written only for editable grids whose fact is not
                    // single-multiple; single-multiple grids use the Include column instead.
                    H.W("</td></tr><tr><td colspan=2>");

                    string sAdd = string.Empty;

                    // Return URL
                    string s = string.Empty;
                    string sUrl = string.Empty;
                    // A trailing "__" is trimmed before the path is built, for example "Case__"
                    // becomes "Case", so the link's context does not end in a separator.
                    string prefix = sXpathPrefix + sPF.sNamePrefix;
                    if (prefix.LastIndexOf("__") == (prefix.Length - 2))
                        prefix = prefix.Substring(0, prefix.Length - 2);
                    prefix = BAUtil.BuildXPath(prefix, false);
                    // The base version returns an empty table; an override can supply extra
                    // parameters for the return URL.
                    Hashtable hashGridParams = GetHashReturnURL();

                    // Returns the include button

                    string sLinkAdd = null;
                    string factName = "";
                    // The fact name is sent only when there is a positive case id and a fact.
                    if (idCase > 0 && oFact != null)
                    {
                        factName = oFact.Name;
                    }

                    if (joinParams.sPFJoinGrid.RenderEx != null && joinParams.sPFJoinGrid.RenderEx.ContainsKey("JGAddValRule"))
                    {
                        // The JGAddValRule value is passed to the add page as the "vr" parameter.
                        s = "&vr=" + joinParams.sPFJoinGrid.RenderEx["JGAddValRule"].ToString();
                    }
                    // A positive idCaseNote in the request is carried into the link.
                    if (A.ReadQFInt("idCaseNote") > 0)
                    {
                        sUrl = "&idCaseNote=" + A.ReadQFInt("idCaseNote").ToString();
                    }

                    //Add XPath idRender for bRPConn argument
                    if (GetScopeEnabled())
                    {
                        // With scope, the link opens the detail page for a new right-entity record
                        // (surrogate key -1, Action=New) with the trimmed context. Both links
                        // carry the fact, form, work item, case and return URL.
                        sLinkAdd = "../ListaDetalle/Detalle.aspx?idEntity=" + oLeftEntityFact.FactsID[sPF.idFact].IdRightEntity +
                            "&idSurrogateKey=-1" + "&idForm=" + joinParams.idAddForm +
                            "&idFact=" + sPF.idFact + "&idLeftEntityFact=" + oLeftEntityFact.Id +
                            "&isScopeEnabled=1&sEntityContext=" + prefix + "&sFactName=" + factName + "&Action=New" + s +
                            "&idWorkItem=" + m_idWorkItem + "&idCase=" + idCase + sUrl +
                            "&ReturnURL=" + BuildReturnURL(sPF.idRender, hashGridParams);
                    }
                    else
                    {
                        // Without scope, the link opens the admin entity page instead, passes the
                        // left record's surrogate key and sends an empty context.
                        sLinkAdd = "../Admin/Entity.aspx?idEntity=" + oLeftEntityFact.FactsID[sPF.idFact].IdRightEntity +
                            "&idSurrogateKey=-1" + "&idForm=" + joinParams.idAddForm +
                            "&idFact=" + sPF.idFact + "&idLeftEntityFact=" + oLeftEntityFact.Id +
                            "&isScopeEnabled=0&idLeftEntityFactKey=" + oLeftEntityFact.SurrogateKeyValue +
                            "&sEntityContext=&sFactName=" + factName + "&Action=New" + s +
                            "&idWorkItem=" + m_idWorkItem + "&idCase=" + idCase + sUrl +
                            "&ReturnURL=" + BuildReturnURL(sPF.idRender, hashGridParams);
                    }

                    // A configured add label is localized and HTML-encoded. When present, it is
                    // also appended to the link as Caption with "&" removed and HTML-encoded
                    // again.
                    if (joinParams.sPFJoinGrid.RenderEx != null && joinParams.sPFJoinGrid.RenderEx.ContainsKey("JGAddLabel"))
                        sAdd = CFormatUtil.getHTMLEncondedName(ResourceCatalog.Service.GetStringMetadata(eMetadataType.RENDER, "JGAddLabel", joinParams.idRender, joinParams.sPFJoinGrid.RenderEx["JGAddLabel"].ToString()));

                    // When no label exist for adding,  Use the right entity display name
                    if (sAdd.Length == 0)
                    {
                        // Without a configured label, the text comes from the AddEntity resource
                        // formatted with the right entity's localized display name.
                        string RighEntity = ResourceCatalog.Service.GetStringMetadata(eMetadataType.ENTITY, "entDisplayName",
                                              oLeftEntityFact.FactsID[sPF.idFact].RightEntity.Id, oLeftEntityFact.FactsID[sPF.idFact].RightEntity.DisplayName);
                        sAdd = string.Format(CResourceManager.RM.GetString("AddEntity"), RighEntity);
                    }
                    else
                        sLinkAdd += "&Caption=" + HttpUtility.HtmlEncode(sAdd.Replace("&", ""));


                    // The link id combines the render id and the add form id; for example, render
                    // 15 and form 7 give "h_AL_15_7".
                    string sLinkAddId = "h_AL_" + sPF.idRender + "_" + joinParams.idAddForm;
                    // The script stores the URL and the save button name in hidden fields, hides
                    // the link by its id, runs BAonUnload and then submits the form, so the
                    // navigation happens through a form post.
                    string sLinkAddUrl = "SetValue('" + MagicFormDefs.pfxHidden + "URL', '" + sLinkAdd + "'); SetValue('" + MagicFormDefs.pfxHidden + "Button', '" + sBtnSave + "'); ";
                    sLinkAddUrl += "bOnSubmit=true; document.getElementById('" + sLinkAddId + "').style.visibility='hidden'; BAonUnload();document.frm.submit();";

                    // Add autofocus
                    if ((m_PageContext.Request.QueryString["focus"] != null) &&
                        (sPF.idRender.ToString() == m_PageContext.Request.QueryString["focus"]))
                    {
                        // When the "focus" query value equals this render id, a script focuses the
                        // add link after 1000 ms and ignores any error.
                        H.W("\r<script language=\"javascript\">\r<!--\r setTimeout(setAutoFocus, 1000); function setAutoFocus(){try{GetObject('" + sLinkAddId + "').focus();}catch(e){}}\r-->\r</script>");
                    }

                    // Print link
                    H.W("<a id=\"" + sLinkAddId + "\" name=\"" + sLinkAddId + "\" href=\"javascript:" + sLinkAddUrl + "\">" + HttpUtility.HtmlEncode(sAdd) + "</a>");
                }

                // Set the focus to this join grid
                if (ControlFocus == sPF.idRender && (!m_bIsSetFocus))
                {
                    // The BAFocus anchor is written once per page; m_bIsSetFocus stops any later
                    // field from writing another.
                    H.W("<a name=\"BAFocus\" href=\"javascript:void(0);\" style=\"text-decoration:none\">&nbsp;</a>");
                    m_bIsSetFocus = true;

                    // The focus field is in a tab
                    // Set the field focus tab variable, to show the tab on init document
                    if (sPF.idRenderTab != 0)
                    {
                        // A field inside a tab records "t" plus the current tab count, so that tab
                        // is shown when the document loads.
                        m_sFocusTab = "t" + m_iTabCount;
                    }
                }
            }
            // The flag is cleared on every path through the method that does not throw, including
            // when the value was not displayed.
            m_bRenderingMultipleMultiple = false;
            H.W("");
            #endregion Join Grid
        }

        /// <summary>
        /// Returns a new empty table on each call. dJoinGrid passes the result to BuildReturnURL,
        /// so an override can add parameters to the add link's return URL.
        /// </summary>
        public virtual Hashtable GetHashReturnURL()
        {
            return new Hashtable();
        }

        // Loads the grid columns based on the sPF.idDisplayForm
        protected virtual void AddNestedColumns(string sEntityContext, CGrid oGrid, SPropertyForm sPF, string sAttribName, string sAttribSource, DataTable dtGridData, CEntity oEntityContext, Hashtable htAttributeColumns, int iActualPage, int iSize)
        {
            // Call rendering
            DataSet dsHypFields = m_oItem.GetFormInfo(Convert.ToInt32(sPF.idDisplayForm), null); // Form rendering mode

            CEntity oRightEntity = CEntityManager.GetEntity(Convert.ToInt32(sPF.idEntRelated));

            // Only rows that isVisibleRender accepts are used. Tab and group are copied from the
            // parent field as they are, without the 0 and -1 defaults that dJoinGrid applies.
            foreach (DataRow drPD in dsHypFields.Tables["PD"].Rows)
            {
                if (isVisibleRender(drPD))
                {
                    // Assign the parent tab to the join grid properties field
                    drPD["idRenderTab"] = sPF.idRenderTab;
                    drPD["idRenderGroup"] = sPF.idRenderGroup;

                    // Fill the PropertyForm
                    JoinGridFieldInfo fi = new JoinGridFieldInfo();
                    // Editability follows the parent field. The entity context then chains the
                    // parent's context with the attribute name, for example "Order" and "Lines"
                    // give "Order__Lines", and an empty parent context gives just "Lines".
                    fi.sPF = FillPropertyVars(drPD, true, sPF.isEditable, sEntityContext);

                    // Keep the rendering mode configured
                    fi.sPF.isFixedValue = sPF.isFixedValue;

                    //preset the entity context for all nested joingrids
                    if (sAttribName != string.Empty)
                        fi.sPF.sEntityContext = sPF.sEntityContext != null && sPF.sEntityContext.Length > 0 ? sPF.sEntityContext + "__" + sAttribName : sAttribName;
                    else
                        fi.sPF.sEntityContext = sPF.sEntityContext;

                    fi.drPD = drPD;

                    // Check the render type
                    Prirenor.BusinessEntities.Forms.RenderType oRenderType = (Prirenor.BusinessEntities.Forms.RenderType)fi.sPF.iType;
                    // A display field with a display attribute adds its data columns before any
                    // column is bound, and also gets a column from the branch below.
                    if (oRenderType == Prirenor.BusinessEntities.Forms.RenderType.RENDER_DFIELD && fi.sPF.idDisplayAttrib != System.DBNull.Value)
                    {
                        //Add each nested grid data
                        AddNestedData(sEntityContext, dtGridData, fi.sPF, drPD["attribSrc"].ToString(), drPD["attribName"].ToString(), oEntityContext, htAttributeColumns, iActualPage, iSize);
                    }

                    // A nested join grid inherits the parent's related entity when it has none.
                    // Its data is added first, then the method recurses with the same grid, table
                    // and column map, so nested columns are added to the one flat grid. Recursion
                    // ends at forms with no join-grid rows.
                    if (oRenderType == Prirenor.BusinessEntities.Forms.RenderType.JoinGrid)
                    {
                        if (UtilCommons.IsNull(fi.sPF.idEntRelated))
                            fi.sPF.idEntRelated = sPF.idEntRelated;

                        //Add each nested grid data
                        AddNestedData(sEntityContext, dtGridData, fi.sPF, drPD["attribSrc"].ToString(), drPD["attribName"].ToString(), oEntityContext, htAttributeColumns, iActualPage, iSize);

                        //for nested joingrids process recursively
                        AddNestedColumns(sEntityContext, oGrid, fi.sPF, drPD["attribName"].ToString(), drPD["attribSrc"].ToString(), dtGridData, oEntityContext, htAttributeColumns, iActualPage, iSize);
                    }
                    else
                    {
                        Prirenor.BusinessEntities.Forms.RenderType oGridColumnRenderType = (Prirenor.BusinessEntities.Forms.RenderType)fi.sPF.iType;
                        // Upload and link-list render types cannot appear in a nested form and
                        // throw here, whereas dJoinGrid silently skips them at the top level.
                        if (!(oGridColumnRenderType == Prirenor.BusinessEntities.Forms.RenderType.Upload ||
                                     oGridColumnRenderType == Prirenor.BusinessEntities.Forms.RenderType.RENDER_LINWK ||
                                     oGridColumnRenderType == Prirenor.BusinessEntities.Forms.RenderType.RENDER_LIFOR ||
                                     oGridColumnRenderType == Prirenor.BusinessEntities.Forms.RenderType.RENDER_LIFUL))
                        {
                            // Channel columns
                            string sDisplayColumn = string.Empty;

                            // Displayed text
                            if (!IsEmpty(drPD["rdrDisplayName"]))
                                sDisplayColumn = ResourceCatalog.Service.GetStringMetadata(eMetadataType.RENDER, "rdrDisplayName", Convert.ToInt32(drPD["idRender"]), drPD["rdrDisplayName"].ToString());
                            else
                                sDisplayColumn = ResourceCatalog.Service.GetStringMetadata(eMetadataType.ATTRIB, "attribDisplayName", Convert.ToInt32(drPD["idAttrib"]), drPD["attribDisplayName"].ToString());

                            // The value column is align
                            PrireNor.Defs.EGridColumnAlign Align = (PrireNor.Defs.EGridColumnAlign)(byte)Convert.ToInt32(drPD["rdrValueAlign"]);

                            // A field bound to an attribute uses its attribName as the data
                            // column, unless htAttributeColumns holds a different name stored for
                            // that attribute id by an earlier AddNestedData call.
                            if (drPD["idAttrib"] != System.DBNull.Value)
                            {
                                string colName = drPD["attribName"].ToString();

                                //Check if the column must be renamed (To solve the apply key names conflict)
                                int attribId = Convert.ToInt32(drPD["idAttrib"]);
                                if (htAttributeColumns.ContainsKey(attribId))
                                {
                                    colName = htAttributeColumns[attribId].ToString();
                                }

                                // The column id is the attribute id; a name missing from
                                // dtGridData gives a null binding.
                                oGrid.AddColumn(new CGridColumn(attribId, drPD["attribName"].ToString(), sDisplayColumn, dtGridData.Columns[colName], fi, Align));
                            }
                            else
                            {
                                // Fields without an attribute get a column only when they are
                                // buttons or links; labels, unlike at the top level, get none.
                                if (oGridColumnRenderType == Prirenor.BusinessEntities.Forms.RenderType.Button ||
                                    oGridColumnRenderType == Prirenor.BusinessEntities.Forms.RenderType.Link)
                                {
                                    oGrid.AddColumn(new CGridColumn(Convert.ToInt32(drPD["idRender"]), drPD["idRender"].ToString(), sDisplayColumn, null, fi, Align));
                                }
                            }
                        }
                        else
                        {
                            // Columns doesn't support file render controls!
                            throw new ApplicationException("The Render Type is not supported in a Form nested in a grid");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the ten-argument overload with true for its extra flag, keeping every other
        /// argument unchanged.
        /// </summary>
        protected virtual void AddNestedData(string sEntityContext, DataTable dtData, SPropertyForm sPF, string sAttribSrc, string sAttribName, CEntity oEntityContext, Hashtable aAttribColumns, int iActualPage, int iSize)
        {
            AddNestedData(sEntityContext, dtData, sPF, sAttribSrc, sAttribName, oEntityContext, aAttribColumns, true, iActualPage, iSize);
        }

    }
}
