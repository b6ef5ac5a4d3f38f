/*
 * Turns entity rows and metadata into value objects and JSON rows for views, and applies the
 * caller's permissions along the way. GetEntityInformationVO builds the display settings and
 * filter text for a request, and GetEntityVO then reads a result row using those settings. For
 * grids, GetHeadersEntities turns each data column into a header. GetSurrogateEntities copies the
 * instance table, localizes values and adds "<source>_" columns that hold related display text.
 * GetDataEntities then reads those "_" columns before the raw ones and writes one JSON array per
 * row, in header order. GetEntities and GetEntityAdminVO combine entity metadata rows with
 * permissions fetched for the credential given to the constructor.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.EntityHandler.Controller;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon;
using Prirenor.Injection;
using PrireNor.Web.Services.Rest.ExceptionManagement;
using PrireNor.Web.Services.Rest.EntityHandler.Model.Request;
using PrireNor.Defs.EntityManager;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject;
using Prirenor.Interfaces.Entities;

using Prirenor.Metadata.Authorization;
using Prirenor.Metadata.Entities;
using PrireNor.PAL;
using PrireNor.UI.AJAX;
using PrireNor.UI.WFBase;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using AttibuteDataType = Prirenor.DA.Defs.EDataType;
using AttributeType = Prirenor.DA.Defs.EAttributeType;
using PrireNor.UI;

namespace PrireNor.Web.Services.Rest.EntityHandler.Util
{
    /// <summary>
    /// Class that converts a table of entities into an appropriate data
    /// to be consumed by a View
    /// </summary>
    public class EntityHandlerAssembler
    {
        /// <summary>
        /// Sent with every permission lookup, so all permission flags in this class are computed
        /// for this one caller.
        /// </summary>
        private readonly ICredential _credential;
        private readonly IBLAuthorization _authorizationFacade;
        private readonly IBLEntity _entityFacade;
        private readonly IMetadataManager _metadataManager;
        /// <summary>
        /// Used only by ValidatePermission to test whether a column value counts as null.
        /// </summary>
        private readonly Util util;

        /// <summary>
        /// Within this class only LIKE and IS NULL are used, to build the filter text in
        /// GetEntityInformationVO; the other operators are public constants for outside use.
        /// </summary>
        public const string sOperatorEQUAL = "=";
        public const string sOperatorDIFERENT = "<>";
        public const string sOperatorGREATHERTHAN = ">";
        public const string sOperatorLESSTHAN = "<";
        public const string sOperatorGREATHEREQUALTHAN = ">=";
        public const string sOperatorLESSEQUALTHAN = "<=";
        public const string sOperatorLIKE = "LIKE";
        public const string sOperatorIN = "IN";
        public const string sOperatorNULL = "IS NULL";
        public const string sOperatorNOTNULL = "IS NOT NULL";

        private IBLEntity EntityFacade { get { return _entityFacade; } }

        private IBLAuthorization AuthorizationFacade { get { return _authorizationFacade; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityHandlerAssembler"/> class.
        /// </summary>
        /// <param name="credential">The credential information used to query the system.</param>
        /// <param name="authorizationFacade">The authorization facade.</param>
        /// <param name="entityFacade">The entity facade to be used to consume system core components.</param>
        /// <param name="metadataManager">The metadata manager.</param>
        public EntityHandlerAssembler(ICredential credential, IBLAuthorization authorizationFacade, IBLEntity entityFacade, IMetadataManager metadataManager)
        {
            util = new Util();
            _credential = credential;
            _authorizationFacade = authorizationFacade;
            _entityFacade = entityFacade;
            _metadataManager = metadataManager;
        }

        /// <summary>
        /// Gets the entities value object.
        /// </summary>
        /// <param name="entityData">The entity data to convert into a value object</param>
        /// <param name="entityInfo">The entity information object used to generate the entity data.</param>
        /// <returns>An entityVO that contains all of the attributes defined on the entity information.</returns>
        public EntityVO GetEntityVO(DataRow entityData, EntityInformationVO entityInfo)
        {
            var entityVO = new EntityVO();

            // The surrogate key column named in entityInfo must exist in the row, or the DataRow
            // indexer throws ArgumentException; its value is widened to Int64 whatever its column
            // type.
            entityVO.SurrogateKeyValue = Convert.ToInt64(entityData[entityInfo.SurrogateKeyName]);
            foreach (var attribute in entityInfo.AttributesToDisplay)
            {
                // Each attribute name must be a column of the row; database nulls are stored as
                // plain null so consumers never see DBNull.
                object value = entityData[attribute];
                if (value != null && value == DBNull.Value)
                {
                    value = null;
                }

                entityVO.Values.Add(attribute, value);
            }

            return entityVO;
        }

        /// <summary>
        /// Gets the entity information value object.
        /// </summary>
        /// <param name="requestInfo">The request information.</param>
        /// <returns>
        /// An <see cref="EntityInformationVO"/> that contains all of the information needed to generate 
        /// the value object.
        /// </returns>
        public EntityInformationVO GetEntityInformationVO(EntityHandlerRequestInfo requestInfo)
        {
            var entityInfo = new EntityInformationVO();

            EntityMDTO metadata; 
            // Any exception from the metadata lookup, including an unknown id, becomes a
            // ServiceArgumentException that carries the id; the original exception is not kept.
            try
            {
                metadata = EntityFacade.GetEntityMetadata(requestInfo.IdEntity);
            }
            catch(Exception)
            {
                throw new ExceptionManagement.ServiceArgumentException("Invalid entity Id:"+requestInfo.IdEntity + ". Unable to find entity information");
            }

            // Only System and Parameter entities pass this check, and every other type is rejected
            // before any field is filled in.
            if (metadata.EntityType != EntityType.System && metadata.EntityType != EntityType.Parameter)
            {
                throw new ExceptionManagement.ServiceArgumentException(string.Format("Entity: {0} is not a system entity and cannot be used in this operation", metadata.Name));
            }

            entityInfo.IdEntity = metadata.IdEntity;
            // The display attribute is the single attribute shown, the sort attribute and the
            // display attribute; the tree action below adds a second shown attribute.
            entityInfo.AttributesToDisplay.Add(metadata.DisplayAttribName);
            entityInfo.OrderAttrib = metadata.DisplayAttribName;
            entityInfo.DisplayAttrib = metadata.DisplayAttribName;
            entityInfo.SurrogateKeyName = metadata.SurrogateKeyName;

            entityInfo.Filter = null;

            string filter = null;

            if (!string.IsNullOrEmpty(requestInfo.Filter))
            {
                // Single quotes are doubled so the text stays inside the literal, e.g. display
                // attribute Name and filter O'Neil give: Name LIKE '%O''Neil%'.
                filter = string.Format("{0} {1} '%{2}%'", metadata.DisplayAttribName, sOperatorLIKE, requestInfo.Filter.Replace("'", "''"));
            }

            // The text filter is applied only by the two query actions. getAllEntities, and any
            // action not listed, leaves Filter null even when a filter string was sent.
            switch (requestInfo.Action)
            {
                case EntityHandlerActions.queryEntityFilteredByDisplayName:
                    entityInfo.Filter = filter;
                    break;
                case EntityHandlerActions.queryTreeEntityData:
                    // The tree action needs an attribute that points back to the same entity;
                    // without one the request fails here.
                    var recursiveAttributeName = EntityFacade.GetEntitySelfRecursionAttrib(requestInfo.IdEntity);
                    if (recursiveAttributeName == null)
                    {
                        throw new ExceptionManagement.ServiceArgumentException(string.Format("Entity: {0} does not contain self reference recursion attrib", metadata.Name));
                    }

                    // The parent reference is added to the displayed attributes so GetEntityVO
                    // also copies it into each row's values.
                    entityInfo.AttributesToDisplay.Add(recursiveAttributeName);
                    entityInfo.SelfRecursiveAttribName = recursiveAttributeName;

                    string parentFilter = null;
                    
                    // With no parent id the query returns the roots, e.g. "ParentId IS NULL". With
                    // parent 7 it returns that node's children, e.g. "ParentId = 7".
                    if (!requestInfo.ParentEntityId.HasValue)
                    {
                        parentFilter = string.Format("{0} {1}", entityInfo.SelfRecursiveAttribName, sOperatorNULL);
                    }
                    else
                    {
                        parentFilter = string.Format("{0} = {1}", entityInfo.SelfRecursiveAttribName, requestInfo.ParentEntityId);
                    }

                    // Both conditions must hold when a text filter exists, e.g. "Name LIKE '%ab%'
                    // AND ParentId = 7"; otherwise the parent condition is used alone.
                    if (string.IsNullOrEmpty(filter))
                    {
                        filter = parentFilter;
                    }
                    else
                    {
                        filter = filter + " AND " + parentFilter;
                    }

                    entityInfo.Filter = filter;
                    break;
                case EntityHandlerActions.getAllEntities:
                    break;
            }

            return entityInfo;
        }

        /// <summary>
        /// Gets All the Entities.
        /// </summary>
        /// <param name="dtEnt">The Data table contains the entities without filter</param>
        /// <returns>A list of <see cref="EntityAdminVO"/>.</returns>
        public List<EntityAdminVO> GetEntities(DataTable dtEnt)
        {
            List<EntityAdminVO> entityAdminVOList = new List<EntityAdminVO>();
            
            // The empty row filter keeps every current row, excluding deleted ones, and the rows
            // are sorted by entDisplayName. That column must exist in the table.
            foreach (DataRowView dtv in new DataView(dtEnt, "", "entDisplayName ASC", DataViewRowState.CurrentRows))
            {
                EntityAdminVO entityAdminVO = new EntityAdminVO();

                entityAdminVO.IdEnt = Convert.ToInt32(dtv["idEnt"]);
                entityAdminVO.EntName = dtv["entName"].ToString();
                // The guidEnt column must hold Guid text, or the Guid constructor throws
                // FormatException; entDisplayName is passed as the default text for the lookup.
                entityAdminVO.LocalizedEntName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(new Guid(dtv["guidEnt"].ToString()), "DisplayName", dtv["entDisplayName"].ToString());

                // Permissions are fetched once per entity row, so a table of N entities makes N
                // authorization calls.
                EntityPermissions permissions = GetEntityPermissions(entityAdminVO.IdEnt);

                // Delete needs a non-null AllowDelete column that converts to true, plus the
                // delete permission.
                entityAdminVO.AllowDelete = ValidatePermission(dtv, permissions.bCanDeleteRecords, "AllowDelete");
                // Edit is allowed only when an edit form is set and the modify permission is
                // granted.
                entityAdminVO.AllowEdit = ValidatePermission(dtv, permissions.bCanModifyRecords, "idEditForm");               
                entityAdminVO.IdEditForm = Prirenor.UtilCommon.UtilCommons.NullToGuid(dtv["idEditForm"], Guid.Empty);
               
                // A missing add form does not block adding when an edit form exists; see
                // ValidatePermission.
                entityAdminVO.AllowAdd = ValidatePermission(dtv, permissions.bCanCreateRecords, "idAddForm");                
                // IdEditForm is passed as the fallback, which matches the add rule above where an
                // entity with only an edit form can still add.
                entityAdminVO.IdAddForm = Prirenor.UtilCommon.UtilCommons.NullToGuid(dtv["idAddForm"], entityAdminVO.IdEditForm);


                // Viewing data depends only on the permission, with no form column check.
                entityAdminVO.AllowViewData = permissions.bCanViewData;
                entityAdminVO.IdDisplayForm = Prirenor.UtilCommon.UtilCommons.NullToGuid(dtv["idDisplayForm"], Guid.Empty);

                entityAdminVOList.Add(entityAdminVO);
            }

            return entityAdminVOList;
        }


        private EntityPermissions GetEntityPermissions(int idEnt)
        {
            return AuthorizationFacade.GetEntityPermissions(_credential, idEnt);
        }
        /// <summary>
        /// Returns the permission flag, limited by the named column. If the column is null, the
        /// result is false, except for idAddForm, which falls back to idEditForm and fails only
        /// when that column is null too. AllowDelete also ANDs in the column's own boolean.
        /// Example: AllowDelete = 0 with delete permission true gives false.
        /// </summary>
        private bool ValidatePermission(DataRowView dtvEntParam, bool permission, string permissionName)
        {
            if (util.IsNull(dtvEntParam[permissionName]))
            {
                if (permissionName != "idAddForm")
                {
                    return false;
                }
                else
                {
                    //If edit form is null then we don't have add form
                    if (util.IsNull(dtvEntParam["idEditForm"]))
                    {
                        return false;
                    }                    
                }
            }

            if (permissionName == "AllowDelete")
            {
                // The non-short-circuit & evaluates both sides; the result equals && here because
                // both operands are plain booleans.
                return Convert.ToBoolean(dtvEntParam[permissionName]) & permission;
            }

            // For a non-null form column its value is not checked further; only the permission
            // decides.
            return permission;
        }

        /// <summary>
        /// Serializes one page of rows as JSON arrays whose items follow the order of
        /// headersEntityMetadataList, so the client matches values to headers by position.
        /// </summary>
        public JSONArray GetDataEntities(DataTable dtInstances, List<EntityMetadata> headersEntityMetadataList, PaginationInfo pagInfo, Guid entityGuid)
        {
            JSONArray jsonData = new JSONArray();
            // i counts positions within the page, and currentIndex maps each position to a row
            // index in dtInstances; the loop stops when hasRecords reports no more rows.
            for (int i = 0; pagInfo.hasRecords(i); i++)
            {

                DataRow dtRow = dtInstances.Rows[pagInfo.currentIndex(i)];
                JSONObject jsonRow = new JSONObject();
                JSONArray arrItem = new JSONArray();

                foreach (EntityMetadata ent in headersEntityMetadataList)
                {
                    // The "<source>_" column is tried first because AddNewInstances stores related
                    // display text there; for example, FieldSource idCountry gives idCountry_.
                    // FieldValue takes its place when FieldSource is empty.
                    string fieldName = string.Format("{0}_", string.IsNullOrEmpty(ent.FieldSource) ? ent.FieldValue : ent.FieldSource);
                    object value = null;
                    
                    if (dtInstances.Columns.Contains(fieldName))
                    {
                        value = dtRow[fieldName];
                    }
                    else if (dtInstances.Columns.Contains(ent.FieldValue))
                    {
                        value = dtRow[ent.FieldValue];
                    }
                    else
                    {
                        // This is the last fallback; if FieldSource is empty or not a column
                        // either, the indexer throws ArgumentException.
                        value = dtRow[ent.FieldSource];
                    }

                    // A null Text value becomes the empty string, since DBNull's ToString returns
                    // String.Empty.
                    if (ent.DataType == (int)AttibuteDataType.Text)
                    {
                        value = value.ToString();
                    }
                    // TinyInt values with the default display type are left as read; other display
                    // types become booleans.
                    if (ent.DataType == (int)AttibuteDataType.TinyInt)
                    {
                        if (ent.DisplayType != (int)AttributeDisplayType.Default)
                        {
                            //Control Type
                            if (ent.DisplayType == (int)AttributeDisplayType.DoubleCheckBox || ent.DisplayType == (int)AttributeDisplayType.CheckBox)
                            {
                                //Get the files number
                                var xPath = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service
                                    .createAdminScope(entityGuid, Convert.ToInt64(dtRow[0])).getXPath(ent.FieldValue);

                                // For checkbox display types the stored value is ignored. The item
                                // is true only when the admin scope for this row, keyed by the
                                // first column read as Int64, returns a non-empty ArrayList or a
                                // FileUploadRecord for the field.
                                value = false;
                                if (xPath != null)
                                {
                                    var retList = xPath as System.Collections.ArrayList;
                                    if ((retList != null && retList.Count > 0) ||
                                        xPath is FileUploadRecord)
                                    {
                                        value = true;
                                    }
                                }
                            }
                            else
                            {
                                //Control Type
                                value = (value != DBNull.Value && Convert.ToBoolean(value));
                            }

                        }
                    }
                    // Guids and Int values are written as strings, so a null Int also becomes an
                    // empty string.
                    if (value is Guid)
                    {
                        value = value.ToString();
                    }
                    if (ent.DataType == (int)AttibuteDataType.Int)
                    {
                        value = value.ToString();
                    }
                    arrItem.put(value);
                }


                // Each row becomes an object of the form {"data": [v1, v2, ...]}.
                jsonRow.put("data", arrItem);
                jsonData.Add(jsonRow);
            }
            return jsonData;
        }

        /// <summary>
        /// Builds the same paged JSON shape as GetDataEntities, but reads FieldSource or else
        /// FieldValue directly. It skips the "_" display columns and the scope lookup, so any
        /// non-default TinyInt display, checkbox or not, becomes the stored value converted to
        /// bool, with DBNull as false.
        /// </summary>
        public JSONArray GetDataEntitiesKeys(DataTable dtInstances, List<EntityMetadata> headersEntityMetadataList, PaginationInfo pagInfo)
        {
            JSONArray jsonData = new JSONArray();
            for (int i = 0; pagInfo.hasRecords(i); i++)
            {

                DataRow dtRow = dtInstances.Rows[pagInfo.currentIndex(i)];
                JSONObject jsonRow = new JSONObject();
                JSONArray arrItem = new JSONArray();

                foreach (EntityMetadata ent in headersEntityMetadataList)
                {
                    object value = !string.IsNullOrEmpty(ent.FieldSource) ? dtRow[ent.FieldSource]: dtRow[ent.FieldValue];

                    if (ent.DataType == (int)AttibuteDataType.Text)
                    {
                        value = value.ToString();
                    }
                    if (ent.DataType == (int)AttibuteDataType.TinyInt)
                    {
                        if (ent.DisplayType != (int)AttributeDisplayType.Default)
                        {
                            //Control Type
                            if (ent.DisplayType == (int)AttributeDisplayType.DoubleCheckBox || ent.DisplayType == (int)AttributeDisplayType.CheckBox)
                                value = (value != DBNull.Value && Convert.ToBoolean(value));
                            else
                                value = (value != DBNull.Value && Convert.ToBoolean(value));
                        }
                    }

                    if (value is Guid)
                    {
                        value = value.ToString();
                    }
                    if (ent.DataType == (int)AttibuteDataType.Int)
                    {
                        value = value.ToString();
                    }
                    arrItem.put(value);
                }


                jsonRow.put("data", arrItem);
                jsonData.Add(jsonRow);
            }
            return jsonData;
        }

        /// <summary>
        /// Gets the headers list of entities from the data table resource.
        /// </summary>
        /// <param name="dtInstances">The dt instances data table that contains the entity</param>
        /// <param name="oEnt">The o ent.</param>
        /// <returns>List of entity metadata</returns>
        public List<EntityMetadata> GetHeadersEntities(DataTable dtInstances, CEntity oEnt)
        {
            // Builds one header per kept column, in column order; skipped columns add no header,
            // so the list can be shorter than the column count.
            List<EntityMetadata> headersEntityMetadataList = new List<EntityMetadata>();

            var entAttCol = oEnt.Attributes;
            for (int i = 0; i < dtInstances.Columns.Count; i++)
            {
                DataColumn dtcol = dtInstances.Columns[i];

                Guid? idRelatedEntity = null;
                Guid? guidAttribute = null;
                bool? bEntMaster = null;

                string displayName = "";
                string fieldValue = dtcol.ColumnName;
                string fieldSource = "";            
                // These starting type codes are used only when no attribute matches and the column
                // is neither the disabled nor the surrogate key column. Column 0 starts at 2 and
                // every other column starts at -1.
                int dataType = i == 0 ? 2 : -1;
                int displayType = dataType;
                int attributeType = dataType;
                bool isSurrogateKey = false;

                //Do not pull the guid fields
                if ((dtcol.DataType.Name == "Guid") || (string.Compare(dtcol.Caption, oEnt.SurrogateGuidKey, true) == 0) ||
                    dtcol.Caption.Equals("finalEnt", StringComparison.OrdinalIgnoreCase) || dtcol.ColumnName.Equals("finalEnt", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // An attribute is matched by its source column name; when found, it supplies the
                // localized label, the three type codes and the name and source that
                // GetDataEntities later uses to find the value.
                CAttribute att = oEnt.GetAttributeFromSource(dtcol.ColumnName);
                if (att != null)
                {
                    displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(att.GuidAttrib, "DisplayName", att.DisplayName);
                    dataType = (int)att.Type;
                    displayType = (int)att.DisplayType;
                    attributeType = (int)att.AttributeType.AttributeType;
                    fieldValue = att.Name;
                    fieldSource = att.Source;

                    // MasterEntity is set to true only when the related entity is Medular; in
                    // every other case it stays null rather than false.
                    if (att.RelatedEntity != null)
                    {
                        idRelatedEntity = att.RelatedEntity.GuidEnt;
                        if (att.RelatedEntity.Type == EntityType.Medular)
                        {
                            bEntMaster = true;
                        }
                    }

                    guidAttribute = att.GuidAttrib;

                    // Upload attributes are reported as NVarChar in both the data type and the
                    // attribute type, so clients treat them as text.
                    if (attributeType == (int)AttributeType.Upload)
                    {
                        dataType = (int)AttibuteDataType.NVarChar;
                        attributeType = (int)AttibuteDataType.NVarChar;
                    }
                    


                }

                // Check if is the disabled column
                if (string.Compare(dtcol.ColumnName, oEnt.DisabledColumnName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    fieldValue = oEnt.DisabledColumnName;
                    displayName = CResourceManager.RM.GetString("DisabledEntityColumnName");
                    const int DATATYPE = (int)AttibuteDataType.Boolean;
                    attributeType = DATATYPE;
                    displayType = DATATYPE;
                    dataType = DATATYPE;
                }

                //Check if is the surrogated key
                if (string.Compare(dtcol.ColumnName, oEnt.SurrogateKey, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    fieldValue = displayName = oEnt.SurrogateKey;
                    const int DATATYPE = (int)AttibuteDataType.Int;
                    attributeType = DATATYPE;
                    displayType = DATATYPE;
                    dataType = DATATYPE;
                    isSurrogateKey = true;
                }

                // Unmatched columns with no label fall back to the raw column name.
                if (string.IsNullOrEmpty(displayName)) 
                {
                    displayName = dtcol.ColumnName;
                }

                var header = new EntityMetadata()
                {
                    DisplayName = displayName,
                    FieldValue = fieldValue,
                    DataType = getDataTypeRelatedEntity(att,dataType),
                    DisplayType = displayType,
                    RelatedEntity = idRelatedEntity,
                    AttributeType = attributeType,
                    GuidAttribute = guidAttribute,
                    MaxLength = attributeType == (int) AttributeType.LargeText ? att.MaxLength : 0,
                    
                    MasterEntity = bEntMaster,
                    isSurrogateKey = isSurrogateKey,
                    FieldSource = fieldSource
                };
                headersEntityMetadataList.Add(header);
            }
            return headersEntityMetadataList;
        }
       

        /// <summary>
        /// Returns the data type of the related entity's display attribute and defaultType when the
        /// attribute, the related entity or its display attribute is null; AttribDataType is read
        /// through Value, so it must be set once a display attribute exists.
        /// </summary>
        public int getDataTypeRelatedEntity(CAttribute att, int defaultType)
        {
            if(att==null || att.RelatedEntity==null || att.RelatedEntity.DisplayAttribute==null)
            {
                return defaultType;
            }

            return (int)att.RelatedEntity.DisplayAttribute.AttribDataType.Value;
        }

        /// <summary>
        /// Get the text instances of the entities
        /// </summary>
        /// <param name="dtInstances">The DataTable with the Entity instances</param>
        /// <param name="oEnt">Prirenor entity</param>
        /// <returns>List of <see cref="EntityMetadataBrief"/></returns>
        public List<EntityMetadataBrief> GetDataEntities(DataTable dtInstances, CEntity oEnt)
        {
            // Produces one id/text pair per row of the whole table, with no paging.
            var DataEntityMetadataBriefList = new List<EntityMetadataBrief>();

            CAttributesHashTable entAttCol = oEnt.Attributes;

            foreach (DataRow dtDataRow in dtInstances.Rows)
            {
                // When no display attribute is defined, the surrogate key text is used as the
                // label. Id goes through Convert.ToInt32, so a key above Int32.MaxValue throws
                // OverflowException.
                if (!String.IsNullOrEmpty(oEnt.DisplayAttrib))
                {
                    DataEntityMetadataBriefList.Add(new EntityMetadataBrief()
                    {
                        DisplayAttrib = dtDataRow[oEnt.DisplayAttrib].ToString(),
                        Id = Convert.ToInt32(dtDataRow[oEnt.SurrogateKey])
                    });
                }
                else
                {
                    DataEntityMetadataBriefList.Add(new EntityMetadataBrief()
                    {
                        DisplayAttrib = dtDataRow[oEnt.SurrogateKey].ToString(),
                        Id = Convert.ToInt32(dtDataRow[oEnt.SurrogateKey])
                    });
                }
            }

            return DataEntityMetadataBriefList;
        }

        public DataTable GetSurrogateEntities(DataTable dtInstances, CEntity oEnt, PaginationInfo pagInfo)
        {
            // Pages without an order field, so every related attribute on the page gets a display
            // column.
            return GetSurrogateEntities(dtInstances, oEnt, pagInfo, "", false);
        }

        public DataTable GetSurrogateEntities(DataTable dtInstances, CEntity oEnt, PaginationInfo pagInfo, string orderField, bool bAllRecords)
        {
            // The source table must not be modified; it is also used by permissions when getting data
            var dtSurrogateInstances = dtInstances.Copy();

            var entAttCol = oEnt.Attributes;

            int index = 0;
            int k = 0;

            // to avoid calling services in a loop
            var oEntAttributes = _metadataManager.GetByParentId<Attrib>(oEnt.GuidEnt, LoadType.FullLoad);
            // Per-call cache of related entity attributes keyed by entity Guid, filled by
            // GetAttributesForRelatedEntity.
            var attsCache = new Dictionary<Guid, List<Attrib>>();
            // In all-records mode, k runs from 0 until the total record count and is itself the
            // row index; otherwise only the rows of the current page are visited, through
            // currentIndex.
            while (bAllRecords ? pagInfo.isIndexLessThanTotalRecords(k) : pagInfo.hasRecords(k))
            {
                index = bAllRecords ? k : pagInfo.currentIndex(k);

                var dtRow = dtInstances.Rows[index];
                foreach (var col in entAttCol)
                {
                    var att = (CAttribute)((DictionaryEntry)col).Value;
                    string sourceName = att.Source;

                    // Values are read from the untouched source table and written to the copy,
                    // which is also where the new "_" display columns are added.
                    var value = dtRow[sourceName];
                    if (value != DBNull.Value)
                    {
                        // In page mode, related attributes other than orderField get a display
                        // column and the rest are localized in place. In all-records mode only the
                        // orderField attribute gets a display column and all others are localized.
                        if (!bAllRecords)
                        {
                            if ((att.IdRelatedEntity > 0) && (att.Name != orderField))
                            {
                                var relatedEntityAttributes = GetAttributesForRelatedEntity(attsCache, att);
                                AddNewInstances(dtSurrogateInstances, index, att, sourceName, value, relatedEntityAttributes);
                            }
                            else
                            {
                                // The localization key is this row's surrogate Guid key, which
                                // must parse as a Guid, plus the attribute name; the current cell
                                // text is the default. This applies only when the attribute is in
                                // oEntAttributes.
                                dtSurrogateInstances.Rows[index][sourceName] = getLocalizeResource(oEntAttributes, att.GuidAttrib, new System.Guid(dtSurrogateInstances.Rows[index][oEnt.SurrogateGuidKey].ToString()), att.Name, dtSurrogateInstances.Rows[index][sourceName].ToString());
                            }
                        }
                        else 
                        {
                            if (att.Name == orderField)
                            {
                                var relatedEntityAttributes = GetAttributesForRelatedEntity(attsCache, att);
                                AddNewInstances(dtSurrogateInstances, index, att, sourceName, value, relatedEntityAttributes);
                            }
                            else
                            {
                                dtSurrogateInstances.Rows[index][sourceName] = getLocalizeResource(oEntAttributes, att.GuidAttrib, new System.Guid(dtSurrogateInstances.Rows[index][oEnt.SurrogateGuidKey].ToString()), att.Name, dtSurrogateInstances.Rows[index][sourceName].ToString());
                            }
                        }

                    }
                    else
                    {
                        // Null values get no lookup or localization and stay DBNull in the copy.
                        dtSurrogateInstances.Rows[index][sourceName] = value;
                    }
                }

                index++;
                k++;
            }

            return dtSurrogateInstances;
        }

        /// <summary>
        /// Loads each related entity's attributes from the metadata manager only the first time it
        /// is seen in this call; later attributes pointing to the same entity reuse the cached
        /// list.
        /// </summary>
        private List<Attrib> GetAttributesForRelatedEntity(Dictionary<Guid, List<Attrib>> attsCache, CAttribute att)
        {

            var relatedEntity = att.RelatedEntity;
            if (attsCache.ContainsKey(relatedEntity.GuidEnt))
            {
                return attsCache[relatedEntity.GuidEnt];
            }
            var attributes = _metadataManager.GetByParentId<Attrib>(relatedEntity.GuidEnt, LoadType.FullLoad);
            attsCache.Add(relatedEntity.GuidEnt, attributes);
            return attributes;
        }

        /// <summary>
        /// Adds the new instances and related display column to the data table.
        /// </summary>
        /// <param name="newdtInstances">The dt instances.</param>
        /// <param name="index">The index row.</param>
        /// <param name="att">The Attribute.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value to set.</param>
        private void AddNewInstances(DataTable newdtInstances, int index, CAttribute att, string column, object value, List<Attrib> relatedEntityAttributes = null)
        {
            // Loads the related entity instance that the foreign key value points to; the display
            // column is added only if that entity defines a display attribute.
            CEntity entRelated = CEntityManager.GetEntity(att.IdRelatedEntity, value);

            //Do it if the entity has a DistinctDisplayAttribute
            if (entRelated.DisplayAttrib.Length > 0)
            {
                // The "<column>_" string column is added once for the whole table, so rows that
                // never get a lookup keep DBNull in it.
                string name = string.Format("{0}_", column);
                if (!newdtInstances.Columns.Contains(name))
                {
                    var newColumn = new DataColumn(name, typeof(string));
                    newdtInstances.Columns.Add(newColumn);
                }

                //Calculate the new display name, it could be attribute in the related entity or 
                //it could be an attriute of the related so under this scenario we need to load this attribute from the PDM
                var relatedAttDisplayAttrib = entRelated.Attributes[entRelated.DisplayAttrib] as CAttribute;

                // Callers that pass no list trigger a metadata load for every call;
                // GetSurrogateEntities always passes the cached list.
                if (relatedEntityAttributes == null)
                {
                    relatedEntityAttributes = _metadataManager.GetByParentId<Attrib>(entRelated.GuidEnt, LoadType.FullLoad);
                }

                // The related instance's GUID keys the localized text, and the raw display value
                // is the default.
                newdtInstances.Rows[index][name] = getLocalizeResource(relatedEntityAttributes, relatedAttDisplayAttrib.GuidAttrib, entRelated.GUID, relatedAttDisplayAttrib.Name, relatedAttDisplayAttrib.Value.ToString());

            }
        }

        /// <summary>
        /// Localizes only attributes whose id appears in localizableAttribs; any other id returns
        /// defaultValue unchanged. Example: an id absent from the list with default "Spain" returns
        /// "Spain" without calling the resource catalog.
        /// </summary>
        private string getLocalizeResource(List<Attrib> localizableAttribs, Guid id, Guid guid, string name, string defaultValue)
        {
            if (localizableAttribs.Exists(x => x.Id == id))
            {
                return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(guid, name, defaultValue);
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the entity admin value object.
        /// </summary>
        /// <param name="dtEntMD">The data table entity metadata.</param>
        /// <returns>An <see cref="EntityAdminVO"/> that contains all of the information needed to generate 
        /// the value object.</returns>
        public EntityAdminVO GetEntityAdminVO(DataTable dtEntMD)
        {
            var entityAdminVO = new EntityAdminVO();

            // Only the first row is read; an empty table returns a value object with every member
            // at its default.
            if (dtEntMD.Rows.Count > 0)
            {
                var dataRow = dtEntMD.Rows[0];

                entityAdminVO.IdEnt = Convert.ToInt32(dataRow["idEnt"]);
                entityAdminVO.EntName = dataRow["entName"].ToString();
                entityAdminVO.LocalizedEntName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(new Guid(dataRow["guidEnt"].ToString()), "DisplayName", dataRow["entDisplayName"].ToString());

                EntityPermissions permissions = GetEntityPermissions(entityAdminVO.IdEnt);

                if (DBNull.Value == dtEntMD.Rows[0]["AllowDelete"])
                {
                    entityAdminVO.AllowDelete = false;
                }
                else
                {
                    // Same delete rule as ValidatePermission: the stored flag must be true and the
                    // delete permission granted.
                    entityAdminVO.AllowDelete = Convert.ToBoolean(dtEntMD.Rows[0]["AllowDelete"]) && permissions.bCanDeleteRecords;
                }

                // Unlike GetEntities, edit and add here depend only on permissions, not on whether
                // a form is set.
                entityAdminVO.AllowEdit = permissions.bCanModifyRecords;

                entityAdminVO.IdEditForm = Prirenor.UtilCommon.UtilCommons.NullToGuid(dataRow["idEditForm"], Guid.Empty);
                // An unset form gets -1 without a lookup; otherwise its Guid is resolved to an
                // integer id.
                entityAdminVO.IdFormEdit = entityAdminVO.IdEditForm == Guid.Empty ? -1 : getIdForm(entityAdminVO.IdEditForm);
                entityAdminVO.AllowAdd = permissions.bCanCreateRecords;
                entityAdminVO.IdAddForm = Prirenor.UtilCommon.UtilCommons.NullToGuid(dataRow["idAddForm"], Guid.Empty);
                entityAdminVO.IdFormAdd = entityAdminVO.IdAddForm == Guid.Empty ? -1 : getIdForm(entityAdminVO.IdAddForm);
                entityAdminVO.AllowViewData = permissions.bCanViewData;
                entityAdminVO.IdDisplayForm = Prirenor.UtilCommon.UtilCommons.NullToGuid(dataRow["idDisplayForm"], Guid.Empty);
                entityAdminVO.IdFormDisplay = entityAdminVO.IdDisplayForm == Guid.Empty ? -1 : getIdForm(entityAdminVO.IdDisplayForm);
            }

            return entityAdminVO;
        }

        /// <summary>
        /// Gets the id form from the form guid.
        /// </summary>
        /// <param name="guidForm">The form guid.</param>
        /// <returns>The identificator of the form.</returns>
        private int getIdForm(Guid guidForm)
        {
            // Stays -1 when no table or row comes back. int.TryParse sets resultForm to 0 when the
            // first cell is not numeric, so such a form yields 0, not -1.
            int resultForm = -1;
            DataTable dtForm = EntityFacade.GetEntityForms(guidForm);
            if (dtForm != null && dtForm.Rows.Count > 0)
            {
                int.TryParse(dtForm.Rows[0][0].ToString(), out resultForm);
            }
            return resultForm;
        }
    }
}
