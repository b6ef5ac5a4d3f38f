/*
 * Builds a flat table of display strings for a grid that lists the records of one fact, with the
 * render rows of a form as its columns. GetFormDataTable resolves the fact and the form, then
 * creates one DataTable per form inside a shared DataSet. It fills one row per record, either from
 * scope objects through the BaseEntity overload of FillEntityValues or from CEntity records
 * through the CEntity overload. A render row of the Form type opens a nested table, linked through
 * an id/idParent DataRelation and filled recursively. CreateFormDataTable then merges the nested
 * tables into one table. Filling must finish before that merge, because filling changes column
 * flags and display names.
 */
using System;
using System.Collections;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.Defs;
using Prirenor.UtilCommon;
using System.Globalization;
using Prirenor.BusinessEntities.Forms;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Util
{
    /// <summary>
    /// Each instance is bound to one root entity, one scope setting and one entity context, all
    /// given to the constructor and read again on every GetFormDataTable call.
    /// </summary>
    public class CRenderTable
    {
        /// <summary>
        /// Resolved when the instance is created; it is used only on the scope path of
        /// GetFormDataTable, to look up the scope object by m_idScope.
        /// </summary>
        private IScopeManager _scopeManager =   ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;
        #region Attributes

        /// <summary>
        /// Root entity from which the fact and the form's entity id are resolved, and against whose
        /// fact paths GetFullFactXpath tests each context segment.
        /// </summary>
        protected CEntity m_oEntity;
        /// <summary>
        /// May be null; the CurrentUICulture property then replaces it with the application default
        /// on first use.
        /// </summary>
        protected CultureInfo m_currentUICulture;
        /// <summary>
        /// May be null; the CurrencyCulture property replaces it with the application default, and
        /// it is used both for money and for the "F" numeric formatting.
        /// </summary>
        protected CultureInfo m_currencyCulture;
        /// <summary>
        /// Chooses the record source in GetFormDataTable (scope objects or fact child entities) and
        /// also which rule GetFormattedValue uses for Numeric values.
        /// </summary>
        protected bool m_scopeEnabled;
        protected long m_idScope;
        /// <summary>
        /// Dotted XPath of the current context, for example "A.B[3].C"; the fallbacks drop the
        /// segment after its last dot.
        /// </summary>
        protected string m_sEntityContext;

        #endregion

        #region Constructors
		
        /// <summary>
        /// Only stores the arguments; no lookup or validation happens until GetFormDataTable runs.
        /// </summary>
        public CRenderTable(CEntity oEntity, CultureInfo currentUICulture, CultureInfo currencyCulture, bool scopeEnabled, long idScope, string sEntityContext)
        {
            this.m_oEntity = oEntity;
            this.m_currentUICulture = currentUICulture;
            this.m_currencyCulture = currencyCulture;
			m_scopeEnabled = scopeEnabled;
			m_idScope = idScope;
			m_sEntityContext = sEntityContext;
        }
		#endregion Constructors

        #region Properties
        /// <summary>
        /// Lazily falls back to the application UI culture and caches it in the field, so later
        /// calls return the same instance.
        /// </summary>
        protected CultureInfo CurrentUICulture
        {
            get
            {
                if (m_currentUICulture == null)
                {
                    m_currentUICulture = CCulture.CurrentUICulture;
                }
                return m_currentUICulture;
            }
        }

        /// <summary>
        /// Same lazy default as CurrentUICulture, but for the culture used to format money and
        /// decimals.
        /// </summary>
        protected CultureInfo CurrencyCulture
        {
            get
            {
                if (m_currencyCulture == null)
                {
                    m_currencyCulture = CCulture.CurrencyCulture;
                }
                return m_currencyCulture;
            }
        }

        #endregion

        #region "Virtual basic methods"

        protected string ReadAppSettings(string sKey)
        {
            return this.ReadAppSettings(sKey, "");
        }

        /// <summary>
        /// A missing key and a key whose value is an empty string are treated alike and both return
        /// sDefaultValue.
        /// </summary>
        protected string ReadAppSettings(string sKey, string sDefaultValue)
        {
            string sValue = System.Configuration.ConfigurationManager.AppSettings[sKey];
            if (sValue == null || sValue == "") sValue = sDefaultValue;
            return sValue;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the render definition rows of one form, one row per future grid column. The order
        /// of these rows is the column order that CreateEntityDataTable and FillEntityValues both
        /// rely on.
        /// </summary>
        private DataTable GetRenderFormDataTable(int idForm)
        {
            using (IDataProvider provider = UtilServer.CreateDataProvider())
            {
                // Render type 7 rows are excluded. A row without an attribute is kept only when it
                // is type 18 and has an idDisplayForm. Rows are sorted by rdrDisplayOrder, and
                // that sort fixes the column positions.
                string sQuery = @"SELECT FORM.idForm,ATTRIB.*, Render.XPATH , Render.idDisplayAttrib,RENDER.rdrType, RENDER.idDisplayForm , RENDER.rdrDisplayName,RENDER.idRender " +
                                "FROM RENDER " +
                                "LEFT JOIN ATTRIB " +
                                "ON RENDER.idAttrib = ATTRIB.idAttrib " +
                                " " +
                                "LEFT JOIN FORM " +
                                " ON RENDER.idForm = FORM.idForm " +
                                " " +
                                "LEFT JOIN FORMCLASS " +
                                " ON FORM.idFormClass = FORMCLASS.idFormClass " +
                                " " +
                                "WHERE FORM.idForm = @idForm " +
                                " AND RENDER.rdrType != 7 AND (RENDER.idAttrib IS NOT NULL OR (RENDER.rdrType = 18 AND RENDER.idDisplayForm IS NOT NULL)) " +
                                "ORDER BY RENDER.rdrDisplayOrder ";
                provider.AddParameter("@idForm", EDataType.Int, 0, idForm);
                // The result table is named "FORM" by RunQuery and read back by that name.
                return provider.RunQuery(sQuery, "FORM").Tables["FORM"];
            }
        }

        /// <summary>
        /// Creates the table for one form inside dsData. It holds an auto-numbered id, an idParent
        /// link and one string column per render row. Per-column metadata is kept in
        /// ExtendedProperties, which the fill and flatten steps read later.
        /// </summary>
        private DataTable CreateEntityDataTable(DataSet dsData, DataTable dtForm, int idForm)
        {
            DataTable data = null;

            // The table is named after the form id, so that FillEntityValues can find an already
            // created nested table through DataSet.Tables[idForm] and create it only once.
            data = new DataTable(idForm.ToString());
            dsData.Tables.Add(data);

            // The auto-increment id identifies each record row; nested rows store it in idParent.
            // Like idParent, it is hidden and has no Relation entry, so flattening skips both.
            DataColumn dcId = data.Columns.Add("id", typeof(int));
            dcId.AutoIncrement = true;
            dcId.ExtendedProperties.Add("ShowColumn", false);
            data.PrimaryKey = new DataColumn[] { dcId };

            DataColumn dcIdParent = data.Columns.Add("idParent", typeof(int));
            dcIdParent.ExtendedProperties.Add("ShowColumn", false);

            for (int i = 0; i < dtForm.Rows.Count; i++)
            {
                // A render row with no attribute (the type 18 display-form rows) is marked as not
                // an attribute, which makes FillEntityValues treat the current record itself as
                // the parent.
                bool isAttribute = dtForm.Rows[i]["idAttrib"].IsNull() ? false : true;
                // The column name is the idRender value, and that name becomes the column name in
                // the flattened result as well.
                DataColumn dc = new DataColumn(dtForm.Rows[i]["idRender"].ToString(), typeof(String));
                string sDisplayName;
                DataRow drForm = dtForm.Rows[i];

                // When the render row has no display name of its own, the attribute's
                // resource-catalog text is used, with the attribute display name as the default.
                // Otherwise the render's own catalog text is used.
                if (drForm["rdrDisplayName"].IsNull() || drForm["rdrDisplayName"].ToString().IsEmptyDB())
                {
                    try
                    {
                        // A guid that is empty or not parseable makes new Guid throw; the catch
                        // then uses the plain attribute display name.
                        sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<global::PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(new Guid(drForm["guidAttrib"].ToString()), "DisplayName", drForm["attribDisplayName"].ToString());
                    }
                    catch
                    {
                        sDisplayName = drForm["attribDisplayName"].ToString();
                    }
                }
                else
                {
                    try
                    {
                        sDisplayName = ServiceLocator.GlobalLazyComponentForLegacyCode<global::PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(new Guid(drForm["guidRender"].ToString()), "DisplayName", drForm["rdrDisplayName"].ToString());
                    }
                    catch
                    {
                        sDisplayName = drForm["rdrDisplayName"].ToString();
                    }
                }
                // ShowColumn starts true and Relation starts null. FillEntityValues sets them to
                // false and to a DataRelation when this column turns out to be a nested form.
                dc.ExtendedProperties.Add("DisplayName", sDisplayName);
                dc.ExtendedProperties.Add("ShowColumn", true);
                dc.ExtendedProperties.Add("Relation", null);
                dc.ExtendedProperties.Add("IsAttrib", isAttribute);
                // Marks that the render supplied its own caption, so FillEntityValues will not
                // replace DisplayName with the related entity's caption. Only a null
                // rdrDisplayName leaves this flag unset.
                if (!dtForm.Rows[i]["rdrDisplayName"].IsNull())
                {
                    dc.ExtendedProperties.Add("DisplayNameUpdated", true);
                }
                data.Columns.Add(dc);
            }

            // Keeps the render rows on the table, so that FillEntityValues can walk them in the
            // same order as the columns beginning at index 2.
            data.ExtendedProperties.Add("dtForm", dtForm);

            return data;
        }

        /// <summary>
        /// Adds the visible columns of dtData to dtEntityData. Where a hidden column carries a
        /// Relation, it recurses into the child table at that position, so nested form columns
        /// appear inline where the form column stood. Example: columns id, idParent, "10", "11" (a
        /// form whose table has "20" and "21"), "12" give "10", "20", "21", "12". Column names must
        /// be unique across all nested forms, because Columns.Add rejects a duplicate name.
        /// </summary>
        private void AddFormDataTableColumn(DataTable dtEntityData, DataTable dtData)
        {
            foreach (DataColumn dc in dtData.Columns)
            {
                if ((bool)dc.ExtendedProperties["ShowColumn"])
                {
                    // Only the caption is carried over; the other flags stay on the source tables.
                    dtEntityData.Columns.Add(dc.ColumnName, typeof(String)).ExtendedProperties.Add("DisplayName", dc.ExtendedProperties["DisplayName"]);
                }
                else
                {
                    DataRelation dRelation = (DataRelation)dc.ExtendedProperties["Relation"];
                    if (dRelation != null)
                    {
                        AddFormDataTableColumn(dtEntityData, dRelation.ChildTable);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one record into a flattened row by position. iTargetRowIndex must advance in
        /// exactly the order in which AddFormDataTableColumn added the columns, or values land
        /// under the wrong captions. A DBNull value is written as an empty string.
        /// </summary>
        private void AddFromDataTableRows(DataRow drEntityData, DataRow drData, DataTable dtData, ref int iTargetRowIndex)
        {
            foreach (DataColumn dc in dtData.Columns)
            {
                if ((bool)dc.ExtendedProperties["ShowColumn"])
                {
                    string sValue = String.Empty;
                    if (drData[dc] != DBNull.Value)
                    {
                        sValue = drData[dc].ToString();
                    }
                    drEntityData[iTargetRowIndex] = sValue;
                    iTargetRowIndex++;
                }
                else
                {
                    DataRelation dRelation = (DataRelation)dc.ExtendedProperties["Relation"];
                    if (dRelation != null)
                    {
                        // Only the first child row of each relation is shown. Any further nested
                        // records do not appear in the flattened row.
                        DataRow[] dataRows = drData.GetChildRows(dRelation);
                        if (dataRows.Length > 0)
                        {
                            AddFromDataTableRows(drEntityData, dataRows[0], dRelation.ChildTable, ref iTargetRowIndex);
                        }
                        else
                        {
                            // When there is no child row, the counter is still advanced by the
                            // child table's visible column count, so later columns stay aligned.
                            // In the example above, "12" is then written at position 3, and
                            // positions 1 and 2 stay DBNull.
                            UpdateColumnCounter(dRelation.ChildTable, ref iTargetRowIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts the visible columns of a table and of its related child tables, recursively,
        /// using the same walk as the other two flatten methods.
        /// </summary>
        private void UpdateColumnCounter(DataTable dtData, ref int iTargetRowIndex)
        {
            foreach (DataColumn dc in dtData.Columns)
            {
                if ((bool)dc.ExtendedProperties["ShowColumn"])
                {
                    iTargetRowIndex++;
                }
                else
                {
                    DataRelation dRelation = (DataRelation)dc.ExtendedProperties["Relation"];
                    if (dRelation != null)
                    {
                        UpdateColumnCounter(dRelation.ChildTable, ref iTargetRowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Flattens the filled top-level table. Columns come first; then each top-level row,
        /// whether or not it has an idParent, produces one result row whose position counter starts
        /// at 0.
        /// </summary>
        private DataTable CreateFormDataTable(DataTable dtData)
        {
            DataTable dtEntityData = new DataTable();
            AddFormDataTableColumn(dtEntityData, dtData);

            foreach (DataRow drData in dtData.Rows)
            {
                DataRow drNew = dtEntityData.NewRow();
                dtEntityData.Rows.Add(drNew);
                int iTargetRowIndex = 0;
                AddFromDataTableRows(drNew, drData, dtData, ref iTargetRowIndex);
            }
            return dtEntityData;
        }

        /// <summary>
        /// Fills one row of dtEntityData from a scope object. It pairs each render row with the
        /// column at iColIndex and writes the formatted string. Nested form renders recurse into
        /// the table of the nested form. GetFormDataTable calls this overload only when scope is
        /// enabled.
        /// </summary>
        private void FillEntityValues(BaseEntity oEntity, DataTable dtEntityData, Object oParentKey)
        {
            // Columns 0 and 1 are id and idParent, so render row n belongs to column n + 2.
            int iColIndex = 2;
            // The row is added before the loop so that its auto id exists in the table before
            // nested rows that point to it through idParent are added under the relation's
            // foreign-key constraint.
            DataRow drNew = dtEntityData.NewRow();
            drNew["idParent"] = oParentKey;
            dtEntityData.Rows.Add(drNew);
            
            foreach (DataRow rData in ((DataTable)dtEntityData.ExtendedProperties["dtForm"]).Rows)
            {
                string sValue = String.Empty;
                BaseEntity oParentEntity = null;
                // The IsAttrib flag was copied from the render row when the table was built, so it
                // matches this rData.
                bool isAttribute = Convert.ToBoolean(dtEntityData.Columns[iColIndex].ExtendedProperties["IsAttrib"]);

                if (isAttribute)
                {
                    string sXPath;
                    object oAttribute;
                    // The XPATH column is tried first; if getXPath throws, the attribute name is
                    // tried instead. The same pattern repeats wherever a value is read below.
                    try
                    {

                        sXPath = rData["XPATH"].ToString();
                        oAttribute = oEntity.getXPath(sXPath);

                    }
                    catch
                    {

                        sXPath = rData["AttribName"].ToString();
                        oAttribute = oEntity.getXPath(sXPath);
                    }

                    //Validate if the attribute is a relation
                    if (oAttribute is BaseEntity)
                    {
                        // A related object makes the relation branch below handle this column; a
                        // scalar value leaves oParentEntity null, which sends the column to the
                        // plain-value branch.
                        oParentEntity = (BaseEntity)oAttribute;
                    }
                }
                else
                {
                    // A render row with no attribute displays data of the current record itself.
                    oParentEntity = oEntity;
                }

                //validate if it is a rdrtype different to form
                if (oParentEntity != null)
                {
                    //Validate if is a form type
                    if (Convert.ToInt16(rData["rdrType"]) == (int)RenderType.Form)
                    {
                        //Get form information
                        int idform = Convert.ToInt16(rData["idDisplayForm"]);

                        //Validate if the data table is already filled
                        DataTable dtance = dtEntityData.DataSet.Tables[idform.ToString()];
                        // This creates the table and the relation only the first time this form id
                        // appears in the DataSet. The column is then hidden and points to the
                        // relation, so flattening replaces it with the nested columns. The cell
                        // itself keeps an empty string.
                        if (dtance == null)
                        {
                            //Fill the form information
                            DataTable myNewData = GetRenderFormDataTable(idform);

                            //Create the table based on the form information
                            dtance = this.CreateEntityDataTable(dtEntityData.DataSet, myNewData, idform);

                            //Create the relation between both tables
                            DataRelation dtRelNew = dtance.DataSet.Relations.Add(dtEntityData.Columns["id"], dtance.Columns["idParent"]);

                            dtEntityData.Columns[iColIndex].ExtendedProperties["Relation"] = dtRelNew;
                            dtEntityData.Columns[iColIndex].ExtendedProperties["ShowColumn"] = false;
                        }

                        // For an attribute-based form, a nested row is added only when the
                        // attribute resolves to a related object. A null, DBNull or scalar value
                        // adds no child row.
                        if (isAttribute)
                        {
                            object oAttrib;
                            try
                            {
                                oAttrib = oEntity.getXPath(rData["XPATH"].ToString());
                            }
                            catch
                            {
                                oAttrib = oEntity.getXPath(rData["AttribName"].ToString());
                            }
                            if (oAttrib != null && oAttrib != DBNull.Value)
                            {
                                int idParent = Convert.ToInt32(drNew["id"]);
                                if (oAttrib is BaseEntity)
                                {
                                    FillEntityValues((BaseEntity)oAttrib, dtance, idParent);
                                }
                            }
                        }
                        else
                        {
                            // A form without an attribute renders further fields of the same
                            // object as a nested row.
                            FillEntityValues(oEntity, dtance, Convert.ToInt32(drNew["id"]));
                        }
                     
                    }
                    else
                    {
                        // newTreament records that sValue already holds the final text; when it
                        // stays false, the value is built below from the related entity
                        // definition.
                        bool newTreament = false;
                        CEntity oaEntity = null;
                        BaseEntity oNewParent = null;
                        if (rData["idDisplayAttrib"] != DBNull.Value)
                        {
                            // Looks up the definition of the parent's entity type, then the
                            // attribute given by idDisplayAttrib, to learn whether that attribute
                            // points to another entity.
                            oaEntity = CEntityManager.GetEntity(oParentEntity.getIdEnt());
                            CAttribute oEntAttrib = oaEntity.AttributesID[Convert.ToInt32(rData["idDisplayAttrib"])];
                            oaEntity = oEntAttrib.RelatedEntity;

                            // Related attribute: the object it holds becomes oNewParent, and its
                            // display attribute is shown below.
                            if (oaEntity != null)
                            {
                                //Validate the Render Type is diffrent to hidden
                                //If the world retun null is because the attribute donesn't exits in the model
                                object relatedEntity = oParentEntity.getXPath(oEntAttrib.Name);
                                if (relatedEntity is BaseEntity)
                                {
                                    oNewParent = (BaseEntity)relatedEntity;
                                }
                            }
                            else
                            {
                                // Non-related attribute: its raw ToString value is shown, with an
                                // empty string when it is null.
                                object o = oParentEntity.getXPath(oEntAttrib.Name);

                                if (o != null)
                                {
                                    sValue = o.ToString();
                                }
                                else
                                {
                                    sValue = String.Empty;
                                }
                                newTreament = true;
                            }
                        }
                        else if (rData["idEntRelated"] != DBNull.Value)
                        {
                            // The entity definition comes from idEntRelated, and the related
                            // object is read from the render's path.
                            oaEntity = CEntityManager.GetEntity(Convert.ToInt32(rData["idEntRelated"]));
                            object o;
                            try
                            {
                                 o = oEntity.getXPath(rData["XPATH"].ToString());
                            }
                            catch
                            {
                                o = oEntity.getXPath(rData["AttribName"].ToString());
                            }
                            if (o != null && o != DBNull.Value)
                            {
                                if ((o is BaseEntity))
                                {
                                    oNewParent = (BaseEntity)o;
                                }
                            }
                        }
                        else
                        {
                            object o;
                            try
                            {
                                o = oEntity.getXPath(rData["XPATH"].ToString());
                            }
                            catch
                            {
                                o = oEntity.getXPath(rData["AttribName"].ToString());
                            }
                            // Plain column: the value is formatted with EDataType.Object, so the
                            // Numeric branch of GetFormattedValue relies on the scope rule (the
                            // runtime type).
                            sValue = GetFormattedValue(o, (RenderType)Convert.ToInt32(rData["rdrType"].ToString()), EDataType.Object);
                            newTreament = true;
                        }

                        if (!newTreament)
                        {
                            // With no related definition, the parent object's "id" value is shown.
                            if (oaEntity == null)
                            {
                                sValue = oParentEntity.getXPath("id").ToString();
                            }
                            else
                            {
                                sValue = "";
                                // A related entity without a parent entity shows only its display
                                // attribute. With no related object the value is empty.
                                if (oaEntity.ParentEntity == null)
                                {
                                    if (oNewParent != null)
                                        sValue = oNewParent.getXPath(oaEntity.DisplayAttrib).ToString();
                                }
                                else if (oNewParent != null)
                                {
                                    // Reloads the related entity for the related object's id, so
                                    // that its chain of parent entities can be walked.
                                    oaEntity = CEntityManager.GetEntity(oaEntity.Id, oNewParent.getId());

                                    ArrayList eParents = new ArrayList();
                                    eParents.Add(oaEntity);
                                    // Collects the entity and its ancestors while IdParentEntity
                                    // is positive; the last element is the top ancestor.
                                    while (((CEntity)eParents[eParents.Count - 1]).IdParentEntity > 0)
                                    {
                                        eParents.Add(((CEntity)eParents[eParents.Count - 1]).ParentEntity);
                                    }


                                    // Joins the display attributes from the top ancestor down to
                                    // the entity itself. For a chain entity→parent→grandparent,
                                    // the result is "grandparent - parent - entity".
                                    for (int i = eParents.Count - 1; i >= 0; i--)
                                    {
                                        CEntity oCurEntity = (CEntity)eParents[i];
                                        sValue = sValue + oCurEntity.Attributes[oCurEntity.DisplayAttrib].Value;
                                        if (i > 0)
                                        {
                                            sValue = sValue + " - ";
                                        }
                                    }
                                }

                            }

                            // When the render gave no caption, the caption is taken once from the
                            // first filled row, and adding the flag stops later rows from doing it
                            // again.
                            if (dtEntityData.Columns[iColIndex].ExtendedProperties["DisplayNameUpdated"] == null)
                            {
                                dtEntityData.Columns[iColIndex].ExtendedProperties.Add("DisplayNameUpdated", true);
                                if (oaEntity == null)
                                {
                                    // Without a related definition, the caption comes from the
                                    // attribute named by idDisplayAttrib on the parent's entity
                                    // definition.
                                    CEntity oEntity1 = CEntityManager.GetEntity(oParentEntity.getIdEnt());
                                    CAttribute oEntAttrib = oEntity1.AttributesID[Convert.ToInt32(rData["idDisplayAttrib"])];
                                    dtEntityData.Columns[iColIndex].ExtendedProperties["DisplayName"] = oEntAttrib.DisplayName;
                                }
                                else
                                {
                                    dtEntityData.Columns[iColIndex].ExtendedProperties["DisplayName"] = oaEntity.Attributes[oaEntity.DisplayAttrib].DisplayName;
                                }
                            }
                        }
                    }
                }
                else
                {
                    
                    // No relation parent: the value is read directly and formatted according to
                    // its runtime type.
                    object atribute;
                    try
                    {
                       atribute = oEntity.getXPath(rData["XPATH"].ToString());
                    }
                    catch
                    {
                        atribute = oEntity.getXPath(rData["AttribName"].ToString());
                    }
                    //Validate if is an attachment field
                    if (atribute is LetterUploadRecord)
                    {
                        // A single upload shows its file name.
                        sValue = ((LetterUploadRecord)atribute).getFileName();
                    }
                    else if (atribute is ArrayList)
                    {
                        //Validate it if is an attachment grid
                        ArrayList archives = (ArrayList)atribute;
                        // An upload list shows each FileUploadRecord name, with a newline after
                        // every item except the list's last position. Items of other types add
                        // nothing.
                        sValue = "";
                        int count = 0;
                        foreach (object oatribute in archives)
                        {
                            if (oatribute is FileUploadRecord)
                            {
                                sValue = sValue + ((FileUploadRecord)oatribute).getFileName();
                                if (count < archives.Count - 1)
                                    sValue = sValue + "\n";
                            }
                            count++;
                        }
                    }
                    else
                    {
                        sValue = GetFormattedValue(atribute, (RenderType)Convert.ToInt32(rData["rdrType"].ToString()), EDataType.Object);
                    }
                }
                // Every render row writes a cell, even a hidden form column, so iColIndex stays
                // aligned with the columns.
                drNew[iColIndex] = sValue;
                iColIndex++;
            }
        }

        /// <summary>
        /// CEntity counterpart of the overload above, used when scope is disabled. Attributes are
        /// read from oEntity.Attributes by attribName, not through XPath, and their declared Type
        /// is passed to GetFormattedValue.
        /// </summary>
        private void FillEntityValues(CEntity oEntity, DataTable dtEntityData, Object oParentKey)
        {
            int iColIndex = 2;
            DataRow drNew = dtEntityData.NewRow();
            drNew["idParent"] = oParentKey;
            dtEntityData.Rows.Add(drNew);

            foreach (DataRow rData in ((DataTable)dtEntityData.ExtendedProperties["dtForm"]).Rows)
            {
                string sValue = String.Empty;
                CEntity oParentEntity = null;
                bool isAttribute = Convert.ToBoolean(dtEntityData.Columns[iColIndex].ExtendedProperties["IsAttrib"]);

                if (isAttribute)
                {
                    // For an attribute render, the parent is the entity definition that the
                    // attribute relates to; null means the attribute is not a relation and leads
                    // to the plain-value branch.
                    oParentEntity = oEntity.Attributes[rData["attribName"].ToString()].RelatedEntity;
                }
                else
                {
                    oParentEntity = oEntity;
                }
                //validate if it is a rdrtype different to form
                if (oParentEntity != null)
                {
                    // Same create-once nested-table logic as the scope overload; the table name is
                    // the form id.
                    if (Convert.ToInt16(rData["rdrType"]) == (int)RenderType.Form)
                    {
                        //Get form information
                        int idform = Convert.ToInt16(rData["idDisplayForm"]);

                        //Validate if the data table is already filled
                        DataTable dtance = dtEntityData.DataSet.Tables[idform.ToString()];
                        if (dtance == null)
                        {
                            //Fill the form information
                            DataTable myNewData = GetRenderFormDataTable(idform);

                            //Create the table based on the form information
                            dtance = this.CreateEntityDataTable(dtEntityData.DataSet, myNewData, idform);

                            //Create the relation between both tables
                            DataRelation dtRelNew = dtance.DataSet.Relations.Add(dtEntityData.Columns["id"], dtance.Columns["idParent"]);

                            dtEntityData.Columns[iColIndex].ExtendedProperties["Relation"] = dtRelNew;
                            dtEntityData.Columns[iColIndex].ExtendedProperties["ShowColumn"] = false;
                        }

                        if (isAttribute)
                        {
                            // A DBNull foreign key adds no nested row.
                            if (oEntity.Attributes[rData["attribName"].ToString()].Value != DBNull.Value)
                            {
                                int idParent = Convert.ToInt32(drNew["id"]);
                                // Loads the related record from the related entity id and the
                                // attribute's stored value, then fills it into the nested table
                                // linked to this row's id.
                                CEntity dElmented = CEntityManager.GetEntity(oParentEntity.Id, oEntity.Attributes[rData["attribName"].ToString()].Value);
                                FillEntityValues(dElmented, dtance, idParent);
                            }
                        }
                        else
                        {
                            // A form without an attribute renders the same record again as a
                            // nested row.
                            FillEntityValues(oEntity, dtance, Convert.ToInt32(drNew["id"]));
                        }
                    }
                    else
                    {
                        bool newTreament =false;
                        CEntity oaEntity = null;
                        if (rData["idDisplayAttrib"] != DBNull.Value)
                        {
                            // The display attribute's related definition. Null means the
                            // attribute's own value is shown further down.
                            oaEntity = oParentEntity.AttributesID[Convert.ToInt32(rData["idDisplayAttrib"])].RelatedEntity;
                        }
                        else if (rData["idEntRelated"] != DBNull.Value)
                        {
                            // With a stored key, the related record is loaded with that key;
                            // without one, only the definition is fetched by idEntRelated.
                            object values = oEntity.Attributes[rData["attribName"].ToString()].Value;
                            if (values == DBNull.Value)
                            {
                                oaEntity =CEntityManager.GetEntity(Convert.ToInt32(rData["idEntRelated"]));
                            }
                            else
                            {
                                oaEntity = CEntityManager.GetEntity(Convert.ToInt32(rData["idEntRelated"]), values);
                            }
                        }
                        else
                        {

                            // Plain column, formatted using the attribute's declared type, so
                            // Decimal and Float attributes get "F" formatting when scope is off.
                            object oatribute = oEntity.Attributes[rData["attribName"].ToString()].Value;
                            sValue = GetFormattedValue(oatribute, (RenderType)Convert.ToInt32(rData["rdrType"].ToString()), oEntity.Attributes[rData["attribName"].ToString()].Type);
                            newTreament = true;
                        }

                        if (!newTreament)
                        {
                            if (oaEntity == null)
                            {
                                // No related definition: the value of the idDisplayAttrib
                                // attribute itself is shown.
                                sValue = oParentEntity.AttributesID[Convert.ToInt32(rData["idDisplayAttrib"])].Value.ToString();
                            }
                            else
                            {
                                sValue = "";

                                // A related entity without a parent entity shows its display
                                // attribute value; otherwise the ancestor chain is joined top-down
                                // with " - ", as in the scope overload.
                                if (oaEntity.ParentEntity == null)
                                {
                                    sValue = oaEntity.Attributes[oaEntity.DisplayAttrib].Value.ToString();
                                }
                                else
                                {

                                    ArrayList eParents = new ArrayList();
                                    eParents.Add(oaEntity);
                                    while (((CEntity)eParents[eParents.Count - 1]).IdParentEntity > 0)
                                    {
                                        eParents.Add(((CEntity)eParents[eParents.Count - 1]).ParentEntity);
                                    }


                                    for (int i = eParents.Count - 1; i >= 0; i--)
                                    {
                                        CEntity oCurEntity = (CEntity)eParents[i];
                                        sValue = sValue + oCurEntity.Attributes[oCurEntity.DisplayAttrib].Value;
                                        if (i > 0)
                                        {
                                            sValue = sValue + " - ";
                                        }
                                    }
                                }

                            }
                            // The caption is set once from the first row when the render had no
                            // caption of its own, as in the scope overload.
                            if (dtEntityData.Columns[iColIndex].ExtendedProperties["DisplayNameUpdated"] == null)
                            {
                                dtEntityData.Columns[iColIndex].ExtendedProperties.Add("DisplayNameUpdated", true);
                                if (oaEntity == null)
                                {
                                    dtEntityData.Columns[iColIndex].ExtendedProperties["DisplayName"] = oParentEntity.AttributesID[Convert.ToInt32(rData["idDisplayAttrib"])].DisplayName;
                                }
                                else
                                {
                                    dtEntityData.Columns[iColIndex].ExtendedProperties["DisplayName"] = oaEntity.Attributes[oaEntity.DisplayAttrib].DisplayName;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Parent not found: the attribute's stored value is formatted by its declared
                    // type.
                    object oatribute = oEntity.Attributes[rData["attribName"].ToString()].Value;
                    sValue = GetFormattedValue(oatribute, (RenderType)Convert.ToInt32(rData["rdrType"].ToString()), oEntity.Attributes[rData["attribName"].ToString()].Type);
                }
                drNew[iColIndex] = sValue;
                iColIndex++;
            }
        }

        /// <summary>
        /// Turns a raw value into display text according to the render type. Null gives an empty
        /// string, and so does a value whose ToString is empty. Any conversion error is swallowed
        /// and leaves the plain ToString text. Render types not listed keep ToString.
        /// </summary>
        protected virtual string GetFormattedValue(object oValue, RenderType eType, EDataType eDataType)
        {
            string sValue = oValue.IsNull() ? "" : oValue.ToString();

            if (!oValue.IsNull())
            {
                try
                {
                    if (sValue != string.Empty)
                        switch (eType)
                        {
                            case RenderType.Check:
                            case RenderType.YesNo:
                                // Boolean-like values become the localized "Yes"/"No" resource
                                // strings.
                                if (Convert.ToBoolean(oValue))
                                {
                                    sValue = CResources.GetResourceString("CRTFRenderTable_Yes", "Yes");
                                }
                                else
                                {
                                    sValue = CResources.GetResourceString("CRTFRenderTable_No", "No");                                            
                                }
                                break;
                            case RenderType.Money:
                                // Money uses the "C" format of the currency culture, including its
                                // symbol and decimal digits.
                                sValue = Convert.ToDouble(oValue).ToString("C", this.CurrencyCulture);
                                break;
                            case RenderType.Date:
                                // Dates use only the short date pattern of the UI culture; the
                                // time part is dropped.
                                sValue = Convert.ToDateTime(oValue).ToString(this.CurrentUICulture.DateTimeFormat.ShortDatePattern);
                                break;
                            case RenderType.DateTime:
                                // Date and time are joined with a single space, for example the
                                // short date followed by the short time.
                                sValue = Convert.ToDateTime(oValue).ToString(this.CurrentUICulture.DateTimeFormat.ShortDatePattern + " " + this.CurrentUICulture.DateTimeFormat.ShortTimePattern);
                                break;
                            case RenderType.Numeric:
                                
                                // With scope, only boxed float or double values are formatted.
                                // With "F", 1234.5 becomes 1234.50 when the culture's
                                // NumberDecimalDigits is 2, using that culture's decimal
                                // separator. Other numeric types keep ToString.
                                if (m_scopeEnabled)
                                {
                                    if (oValue is float?|| oValue is double?)
                                        sValue = Convert.ToDouble(oValue).ToString("F", this.CurrencyCulture);
                                }
                                else
                                {
									// Without scope, the attribute's declared type decides, so an
									// integer attribute keeps its plain text.
									if (eDataType.Equals(EDataType.Decimal) || eDataType.Equals(EDataType.Float))
										sValue = Convert.ToDouble(oValue).ToString("F", this.CurrencyCulture);
                                }
                                break;
                        }
                }
                catch
                {
                    //Do nothing
                }
            }

            return sValue;
        }

        /// <summary>
        /// Finds a form id from the form class name, the entity id and the version. When several
        /// match, the lowest idForm is returned because of the ORDER BY. No match throws.
        /// </summary>
        int GetFormIdByName(string sForm, string sFormVersion, int idEntity)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                string sql = " SELECT FORM.idForm " +
                             " FROM FORM " +
                             " LEFT JOIN FORMCLASS " +
                             " ON FORM.idFormClass = FORMCLASS.idFormClass " +
                             " WHERE FORMCLASS.frmClsName = @frmClsName AND FORMCLASS.idEnt=@idEnt AND frmVersion = @frmVersion " +
                             " ORDER BY FORM.idForm";
                dp.AddParameter("@frmClsName", EDataType.NVarChar, 4000, sForm);
                dp.AddParameter("@idEnt", EDataType.Int, 0, idEntity);
                dp.AddParameter("@frmVersion", EDataType.NVarChar, 4000, sFormVersion);

                DataTable dtForm = dp.RunQuery(sql, "FORM").Tables["FORM"];
                if (dtForm.Rows.Count == 0)
                {
                    throw new Exception("The form '" + sForm + "' was not found. Please verify your grid settings.");
                }
                return Convert.ToInt32(dtForm.Rows[0]["idForm"]);
            }
        }

        /// <summary>
        /// Entry point. It resolves the fact and the form id, builds the top-level form table, adds
        /// one row per record, and returns the flattened table. It throws ApplicationException when
        /// the form has no render rows.
        /// </summary>
        protected virtual DataTable GetFormDataTable(string sFactName, string sForm, string sFormVersion)
        {
            DataTable dtFormData = null;
            DataSet dsData = new DataSet();
            CEntity oEntity = this.m_oEntity;
            //Get the fact from the entity
            CFact oFacts;
			try
			{
                // The fact is resolved from the root entity by name. If that throws, it is looked
                // up among the facts of the entity at the context path minus its last segment.
                oFacts = oFacts = BACEntityManagerUtil.GetEMFactXPath(oEntity, sFactName);
			}
			catch
			{
				string sEntityContext = m_sEntityContext.Substring(0, m_sEntityContext.LastIndexOf('.'));
				oFacts = BACEntityManagerUtil.GetEMEntityXPath(m_oEntity, BACEntityManagerUtil.convertXPathToMetadata(sEntityContext)).Facts[sFactName];
			}

			bool bScopeEnabled = m_scopeEnabled;

			//Set idscope
			long lngScopeId = m_idScope;

			//Get the form information
            int iFormId = -1;
            // A numeric sForm is used directly as the form id; any other value is looked up by
            // name and version for the fact's right-hand entity.
            if (!int.TryParse(sForm, out iFormId))
            {
                iFormId = GetFormIdByName(sForm, sFormVersion, oFacts.RightEntity.Id);
            }
            DataTable dtResult = this.GetRenderFormDataTable(iFormId);

			if (dtResult.Rows.Count > 0)
			{
				// The top-level table is named by the idForm column of the loaded rows, the same
				// value as iFormId.
				dtFormData = this.CreateEntityDataTable(dsData, dtResult, Convert.ToInt32(dtResult.Rows[0]["idForm"]));
				if (bScopeEnabled)
				{
                    IScopeable oScope = _scopeManager.getScope(lngScopeId);
					object oData;
				    try
				    {
                        // The collection is first read through the path that GetFullFactXpath
                        // derives. If that throws, the context minus its last segment, followed by
                        // the fact name, is tried.
                        oData = oScope.getXPath(GetFullFactXpath(m_sEntityContext, sFactName));
				    }
				    catch
				    {
				        string sEntityContext = m_sEntityContext.Substring(0, m_sEntityContext.LastIndexOf('.'));
                        oData = oScope.getXPath(sEntityContext + (sEntityContext.Length > 0 ? "." : "") + sFactName);
				    }
                    // A null collection leaves the table without rows, and the result is an empty
                    // grid that still has its columns.
                    ArrayList myEntities = PrireNor.PAL.BeanUtils.BAPropertyUtils.getValueAsCollection(oData);
					if (myEntities != null)
					{
						foreach (BaseEntity child in myEntities)
						{
							// Top-level rows get DBNull as idParent, which the foreign key of any
							// nested relation allows.
							this.FillEntityValues(child, dtFormData, DBNull.Value);
						}
					}
				}
				else
				{
					// Without scope, the records are the fact's child entities, each filled with
					// the CEntity overload.
					foreach (CEntity child in oFacts.ChildEntities)
					{
                        this.FillEntityValues(child, dtFormData, DBNull.Value);
					}
				}

			}
			else
			{
                throw new System.ApplicationException(String.Format(CResources.GetResourceString("CRTFTableHelper_FormNotFoundError", "The form {0} was not found. The grid can not be displayed."), sForm));
			}
            // This must come after filling, because filling hides nested form columns, links their
            // relations and sets captions, and flattening reads all of these.
            return this.CreateFormDataTable(dtFormData);
        }

        /// <summary>
        /// Builds the scope path of a fact by reusing the indexes that the entity context carries.
        /// Context segments whose cumulative path resolves as a fact keep their "[n]" index. The
        /// fact path must start with the names of the context up to the last such segment.
        /// Otherwise the result is the context followed by "." and the fact path.
        /// </summary>
        private string GetFullFactXpath(string sEntityContext, string sFactXpath)
        {
            string sReturn = string.Empty;
            // Empty segments are dropped, so leading, trailing or doubled dots do not count as
            // segments.
            string[] aEntityContext = sEntityContext.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string[] aFactXpath = sFactXpath.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            string[] aFullEntityContext = new string[aEntityContext.Length];
            int index = 0;
            int lastEntity = -1;
            int count = 0;
            int count2 = 0;
            string sEntity = string.Empty;
            string sIndex = string.Empty;
            string sConcatenatedXpath = string.Empty;
            string sMetadataFxpath = string.Empty;
            foreach (string sItem in aEntityContext)
            {
                sConcatenatedXpath += sItem + ".";
                // Each step tests the path so far, for example "A", then "A.B[3]", then
                // "A.B[3].C", converted to its metadata form.
                sMetadataFxpath = PrireNor.PAL.Util.BACEntityManagerUtil.convertXPathToMetadata(sConcatenatedXpath.TrimEnd(new char[] { '.' }));

                if (PrireNor.PAL.Util.BACEntityManagerUtil.GetEMFactXPath(this.m_oEntity, sMetadataFxpath) != null)
                {
                    // An indexed segment is stored with a comma before its bracket, for example
                    // "B[3]" becomes "B,[3]", so the name and the index can be split apart later.
                    int iIndexOf = sItem.IndexOf("[");
                    if (iIndexOf > -1)
                    {
                        //Entity with index
                        aFullEntityContext[index] = sItem.Substring(0, iIndexOf) + "," + sItem.Substring(iIndexOf, sItem.Length - iIndexOf);
                    }
                    else
                        aFullEntityContext[index] = sItem;
                    lastEntity = index;
                }
                else
                {
                    //Fact
                    aFullEntityContext[index] = sItem;
                }
                index += 1;
            }

            // count is the length of the context prefix that the fact path must match: up to and
            // including the last resolving segment, or the whole context if none resolves.
            if (lastEntity == -1)
                count = aEntityContext.Length;
            else
                count = lastEntity + 1;

            int i;
            for (i = 0; i < aFactXpath.Length; i++)
            {
                // Within the prefix, each fact segment must equal the context name; the context
                // index is then put back. Example: context "A.B[3].C" where "A" and "A.B[3]"
                // resolve gives count 2, and fact "A.B.D" becomes "A.B[3].D".
                if (i < count)
                {
                    sEntity = sIndex = string.Empty;
                    if (aFullEntityContext[i].Contains(","))
                    {
                        sEntity = (aFullEntityContext[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))[0];
                        sIndex = (aFullEntityContext[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))[1];
                    }
                    else
                        sEntity = aFullEntityContext[i];

                    // A mismatch stops the walk, and the result then falls back to the plain
                    // concatenation.
                    if (aFactXpath[i] != sEntity)
                        break;
                    sReturn += sEntity + sIndex + ".";
                    count2 += 1;
                }
                else
                {
                    // Fact segments beyond the prefix are appended unchanged.
                    sReturn += aFactXpath[i] + ".";
                }
            }

            // An empty fact path, or a fact path that is shorter than the prefix or differs from
            // it, discards the built path.
            if (i == 0 || (i > 0 && count2 != count))
                sReturn = string.Empty;
            else
            {
                for (int j = i; j < aFactXpath.Length; j++)
                {
                    sReturn += aFactXpath[j] + ".";
                }
            }

            // Fallback: "A.B[3].C" with fact "X" gives "A.B[3].C.X". An empty context gives just
            // the fact path, and a context ending in "." gets no extra dot.
            if (String.IsNullOrEmpty(sReturn))
                sReturn = sEntityContext + (sEntityContext.Length > 0 && !sEntityContext.EndsWith(".") ? "." : "") + sFactXpath;
            else
                sReturn = sReturn.TrimEnd(new char[] { '.' });

            return sReturn;
        }
        #endregion

    }
}
