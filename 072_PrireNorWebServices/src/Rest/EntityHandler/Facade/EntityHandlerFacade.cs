/*
 * Serves entity listings and instance data to REST handlers by combining entity metadata, query,
 * authorization and localization services received through the constructor. ListEntities filters
 * administrable entity rows by content type and workspace environment. The EntityInstances
 * overloads query an entity's rows, reorder and sort them, and hand them to an
 * EntityHandlerAssembler for headers, surrogate paging and value objects. QueryEntities runs a
 * column-projected query, optionally localizes it, and keeps only the rows the authorization
 * facade allows. GetEntityId parses JSON business keys and resolves each one to its entity's
 * surrogate key value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.UtilCommon.JSON;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.EntityManager;
using PrireNor.Globalization;
using PrireNor.UI.WFBase;
using PrireNor.Web.Interfaces.Entities;
using PrireNor.Web.Interfaces.Rest.EntityActions;
using PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.EntityHandler.Util;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.WFES.Query.Facade;
using PrireNor.Web.Services.Rest.EntityHandler.Model.Request;
using PrireNor.Web.Services.Rest.EntityHandler.Model.Response;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.WFES.Query;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.Web.Interfaces.PAL;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Entities;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata;
using Prirenor.Metadata.Authorization;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Interfaces;
using Prirenor.MD.BusinessEntities.Security;
using PrireNor.Web.Interfaces.Entities.Model;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.UI;

namespace PrireNor.Web.Services.Rest.EntityHandler.Facade
{
    /// <summary>
    /// The attribute registers this class as the default implementation of its interface with a
    /// singleton lifetime, so one instance serves every caller. It keeps only the readonly service
    /// references below, and each public method that needs per-credential work creates its own
    /// EntityHandlerAssembler rather than storing request data.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EntityHandlerFacade : IEntityHandlerFacade
    {
        private readonly IBLEntity _entityFacade;
        private readonly IBLLocalization _localizationFacade;
        private readonly IBLAuthorization _authorizationFacade;
        private readonly IFormsMetadataFacade _formsMetadataFacade;
        private readonly IEntityHelper _entityHelper;
        private readonly IMappingManager _mappingManager;
        private readonly IResourceCatalog _resourceCatalog;
        private readonly IMetadataManager _metadataManager;
        /// <summary>
        /// Qualified with its namespace so the name resolves to the WFES query facade among the
        /// several query namespaces imported above; it runs the NEWENTITIES queries.
        /// </summary>
        private readonly PrireNor.WFES.Query.IQueryFacade _queryFacade;
        private readonly IBusinessEnvironmentService _businessEnvironmentService;
        private readonly IBACEntityManagerUtilServices _entityManagerUtil;

        /// <summary>
        /// Read-only pass-through properties over three of the injected facades; they add no logic
        /// of their own.
        /// </summary>
        private IBLEntity EntityFacade
        {
            get { return _entityFacade; }
        }

        private IBLLocalization LocalizationFacade
        {
            get { return _localizationFacade; }
        }

        private IBLAuthorization AuthorizationFacade
        {
            get { return _authorizationFacade; }
        }

        /// <summary>
        ///     Initializes a new instance of <see cref="EntityHandlerFacade"/> class.
        /// </summary>
        /// <param name="entityFacade">Defs entity facade.</param>
        /// <param name="localizationFacade">Defs localizationFacade facade.</param>
        /// <param name="authorizationFacade">Defs authorizationFacade facade.</param>
        /// <param name="formsMetadataFacade">Forms metadata facade.</param>
        /// <param name="entityHelper">Defs entity helper.</param>
        /// <param name="mappingManager">The mapping manager</param>
        /// <param name="resourceCatalog">Instance of IResourceCatalog</param>
        /// <param name="queryFacade">Query facade to resolve queries</param>
        /// <param name="businessEnvironmentService">Instance of <see cref="IBusinessEnvironmentService"/> interface</param>
        /// <param name="entityManagerUtil">Instance of <see cref="IBACEntityManagerUtilServices"/> interface</param>
        /// <param name="metadataManager">Metadata manager instance</param>
        public EntityHandlerFacade(IBLEntity entityFacade, 
            IBLLocalization localizationFacade, 
            IBLAuthorization authorizationFacade, 
            IFormsMetadataFacade formsMetadataFacade, 
            IEntityHelper entityHelper, 
            IMappingManager mappingManager,
            IResourceCatalog resourceCatalog,
            IMetadataManager metadataManager,
            PrireNor.WFES.Query.IQueryFacade queryFacade,
            IBusinessEnvironmentService businessEnvironmentService,
            IBACEntityManagerUtilServices entityManagerUtil)
        {
            // Each dependency is stored as given with no null checks, so a null argument is kept
            // and fails only in the first method that dereferences it.
            _entityFacade = entityFacade;
            _localizationFacade = localizationFacade;
            _authorizationFacade = authorizationFacade;
            _formsMetadataFacade = formsMetadataFacade;
            _entityHelper = entityHelper;
            _mappingManager = mappingManager;
            _resourceCatalog = resourceCatalog;
            _metadataManager = metadataManager;
            _queryFacade = queryFacade;
            _businessEnvironmentService = businessEnvironmentService;
            _entityManagerUtil = entityManagerUtil;
        }

        /// <summary>
        ///     Get a list of mapped actions over an entity.
        /// </summary>
        /// <param name="credential">User Credential</param>
        /// <param name="guidEntity">Entity guid</param>
        /// <param name="accumulatedContext">Accumulated mapping context for actions with parameters</param>
        /// <param name="xpathContext">Mapping xpath context</param>
        /// <param name="collectionId">collection id</param> 
        /// <param name="collectionType">collection type</param> 
        public List<Mapping> GetMappedActions(ICredential credential, Guid guidEntity, AccumulatedContext accumulatedContext, string xpathContext, Guid collectionId, string collectionType)
        {            
            // Returns whatever the mapping manager produces for the credential, entity guid,
            // accumulated context and xpath context.
            return _mappingManager.GetMappedActions(credential, guidEntity, accumulatedContext, xpathContext);            
        }

        /// <summary>
        ///     Lists the administrable entities.
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <returns>A list of administrable entities.</returns>
        public Tuple<string, List<EntityAdministrable>> ListEntities(ICredential credential)
        {
            // Get administration entities
            var administrableIds = AuthorizationFacade.GetAdministrableEntities(credential);

            // True when the current business environment is a business unit; together with each
            // row's content type and deployment flag it decides which administrable entities are
            // listed.
            var isWorkSpaceBusinessUnitType = (_businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.BusinessUnit);
            // Localized title returned as the first item of the tuple, next to the entity list.
            var label = CResourceManager.RM.GetString("TitleParamEntities");

            // Full table of administrable entities from the entity facade; the credential's
            // administrable ids narrow it down in the loop below.
            var administrableEntities = EntityFacade.GetAdministrableEntities();

            // Sorted ascending by the raw display name before translation, so the returned list
            // follows the untranslated names even though translated names are returned.
            var dataSource = OrderDataTable(administrableEntities, "ASC", "entDisplayName");

            var entitiesResult = new List<EntityAdministrable>();
            foreach (DataRow row in dataSource.Rows)
            {
                // An entContentType of 1 marks a public entity and a dplyEnt of 1 a local one; any
                // other value counts as not public or not local.
                var isPublic = Convert.ToInt32(row["entContentType"]) == 1;
                var isLocal = Convert.ToInt32(row["dplyEnt"]) == 1;
                // Rows whose idEnt is not among the credential's administrable ids are skipped.
                if (administrableIds.Contains(Convert.ToInt32(row["idEnt"])))
                {
                    // Public entities are kept only in a business unit workspace; non-public ones
                    // are kept outside a business unit, or inside one only when not local. In a
                    // business unit a row with entContentType 0 and dplyEnt 1 is dropped while
                    // entContentType 0 and dplyEnt 0 is kept; outside a business unit every public
                    // row is dropped.
                    if ((isPublic && isWorkSpaceBusinessUnitType) || (!isPublic && !isWorkSpaceBusinessUnitType) || (!isPublic && isWorkSpaceBusinessUnitType && !isLocal))
                    {
                        // Looks up the translated DisplayName metadata for the entity guid with
                        // the raw entDisplayName passed as the default; the guidEnt column must
                        // hold a parseable guid or the Guid constructor throws.
                        var translatedEntityDisplayName = _resourceCatalog.GetStringMetadata((new Guid(row["guidEnt"].ToString())), "DisplayName", row["entDisplayName"].ToString());
                        // EntAdministrable is set to true for every item, since each has already
                        // passed the administrable id check.
                        var item = new EntityAdministrable
                        {
                            IdEnt = Convert.ToInt32(row["idEnt"]),
                            EntType = Convert.ToInt32(row["entType"]),
                            EntDisplayName = translatedEntityDisplayName,
                            EntContentType = Convert.ToInt32(row["entContentType"]),
                            EntAdministrable = true,
                            DplyEnt = Convert.ToInt32(row["dplyEnt"]),
                            GuidEnt = Convert.ToString(row["guidEnt"])
                        };
                        entitiesResult.Add(item);
                    }
                }
            }

            return new Tuple<string, List<EntityAdministrable>>(label, entitiesResult);
        }

        /// <summary>
        ///     Entities the instances.
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="idEntity">Entity ID</param>
        /// <param name="pagInfo">Pagination instance</param>
        /// <param name="orderType">Order type (asc, desc)</param>
        /// <param name="orderField">Order field (column)</param>
        /// <param name="filters">List of filters</param>
        /// <returns>EntityMetadata instance</returns>
        public EntityMetadata EntityInstances(ICredential credential, int idEntity, PaginationInfo pagInfo, string orderType, string orderField, List<Interfaces.Rest.Filter> filters)
        {
            // A new assembler per call binds the caller's credential to the header, surrogate
            // paging and value object steps below.
            var entityHandlerAssembler = new EntityHandlerAssembler(credential, _authorizationFacade, _entityFacade, _metadataManager);
            var entity = CEntityManager.GetEntity(idEntity);

            // Filter fields naming an attribute whose Name differs from its Source are rewritten
            // to the Source column, so the filter string built below refers to table columns; a
            // filter on an attribute Status with Source st_status becomes a filter on st_status.
            // This changes the caller's filter objects in place, and unknown fields are left as
            // given.
            foreach (var filter in filters)
            {
                //In case that display attrib doesn't exist in the queried filter, change the filter
                if (entity.Attributes.Contains(filter.Field))
                {
                    var attrib = entity.Attributes[filter.Field];
                    if (!attrib.Name.Equals(attrib.Source))
                    {
                        filter.Field = attrib.Source;
                    }
                }
            }

            // Fetches every attribute with no ordering, using the filters joined into one filter
            // string; all matching rows come back and paging is applied later by the assembler.
            var queryResponse = entity.GetDataTable("*", "", null, "", new Util.Util().FiltersToString(filters)); 
            // The all-attributes marker is removed from the table's extended properties before the
            // table is reshaped below.
            if (queryResponse.ExtendedProperties.Contains(CEMUtil.DataTableContainsAllAttribs))
            {
                queryResponse.ExtendedProperties.Remove(CEMUtil.DataTableContainsAllAttribs);
            }


            // For views the disabled-flag column, when present, is moved to the last position.
            if (entity.Type == EntityType.View && queryResponse.Columns.Contains(entity.DisabledColumnName))
            {
                queryResponse.Columns[entity.DisabledColumnName].SetOrdinal(queryResponse.Columns.Count - 1);
            }


            // The copy is taken before the column reordering so that if
            // SortDataTableByEntityAttribs throws partway, the table with its earlier column order
            // is used instead of a half-reordered one.
            var backupResponse = queryResponse.Copy();
            try
            {
                SortDataTableByEntityAttribs(entity, queryResponse);
            }
            catch
            { 
                queryResponse = backupResponse;
            }


            // TotalRecords counts every filtered row before any paging is applied.
            pagInfo.TotalRecords = queryResponse.Rows.Count;
            var entityInfo = EntityFacade.GetEntityDataTable(idEntity);
            // Headers are built from the table after its columns have been reordered.
            var headers = entityHandlerAssembler.GetHeadersEntities(queryResponse, entity);
            DataTable aux;

            //Check if orderfield is a surrogate key
            if (entity.SurrogateKey != orderField 
                && entity.DisabledColumnName != orderField 
                && (!string.IsNullOrEmpty(orderField) && entity.Attributes[orderField].RelatedEntity != null))
            {
                aux = entityHandlerAssembler.GetSurrogateEntities(queryResponse, entity, pagInfo, orderField, true);
            }
            else
            {
                aux = queryResponse;
            }

            // An order field naming an attribute whose Source differs is mapped to that Source
            // column, so the sort expression names a column that exists in the table.
            if (!String.IsNullOrEmpty(orderField))
            {
                var attribute = CEntityManager.GetAttribute(entity, orderField);
                if (attribute != null && attribute.Source != orderField)
                {
                    orderField = attribute.Source;
                }
            }

            // Uses the entity-aware overload, which for a localizable view attribute sorts on
            // translated values instead of stored ones.
            var orderedTable = OrderDataTable(entity, aux, orderType, orderField);

            // The second GetSurrogateEntities call, with the flag false, works on the sorted table
            // and the pagination info; GetDataEntities then shapes the result under the headers
            // for the entity guid.
            var surrogateEntities = entityHandlerAssembler.GetSurrogateEntities(orderedTable, entity, pagInfo, orderField, false);
            var dataEntities = entityHandlerAssembler.GetDataEntities(surrogateEntities, headers, pagInfo, entity.GuidEnt);


            var entityAdminVo = entityHandlerAssembler.GetEntityAdminVO(entityInfo);

            return new EntityMetadata(headers, dataEntities, entityAdminVo, pagInfo);
        }

        /// <summary>
        /// Entities the instances.
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="guidEntity">The unique guid identifier for the entity.</param>
        /// <param name="filterInstancesDisabled">Indicates if instances disabled should be filter from the query to be retrieved</param>
        /// <returns>A list with the entity metadata brief</returns>
        public List<EntityMetadataBrief> EntityInstances(ICredential credential, Guid guidEntity, bool filterInstancesDisabled)
        {
            var entityHandlerAssembler = new EntityHandlerAssembler(credential, _authorizationFacade, _entityFacade, _metadataManager);
            var entity = CEntityManager.GetEntity(guidEntity);
            string filter = string.Empty;
            // Only views get the disabled filter, so for other entity types
            // filterInstancesDisabled has no effect. For a view whose disabled column is
            // d_disabled the filter becomes "d_disabled = 0".
            if (filterInstancesDisabled && entity.Type == EntityType.View)
            {
                filter = $"{entity.DisabledColumnName} = 0";
            }

            // The query is ordered by the display attribute, or by the surrogate key when the
            // entity has no display attribute.
            var preferredDisplayAttribute = string.IsNullOrEmpty(entity.DisplayAttrib) ? entity.SurrogateKey : entity.DisplayAttrib;
            var queryFacadeResponse = entity.GetDataTable("*", "", null, preferredDisplayAttribute, filter);
            
            // A fullName column, when present, replaces that order with an ascending sort on
            // fullName; the column indexer returns null when the name is absent.
            if (queryFacadeResponse.Columns["fullName"] != null)
            {
                queryFacadeResponse = OrderDataTable(queryFacadeResponse, "ASC", "fullName");
            }

            // The pagination object is built here rather than taken from the caller, so every call
            // passes the same fixed window to the assembler.
            var unlimitedPagination = new PaginationInfo(0, 100000, -1);
            var surrogateEntities = entityHandlerAssembler.GetSurrogateEntities(queryFacadeResponse, entity, unlimitedPagination);
            return entityHandlerAssembler.GetDataEntities(surrogateEntities, entity);
        }

        /// <summary>
        ///     Entities the instances.
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="idEntity">Entity ID</param>
        /// <param name="pagInfo">Pagination instance</param>
        /// <param name="orderType">Order type (asc, desc)</param>
        /// <param name="orderField">Order field (column)</param>
        /// <param name="filters">List of filters</param>
        /// <returns>EntityMetadata instance</returns>
        public EntityMetadata EntityInstancesWithKeys(ICredential credential, int idEntity, PaginationInfo pagInfo, string orderType, string orderField, List<Interfaces.Rest.Filter> filters)
        {
            var entityHandlerAssembler = new EntityHandlerAssembler(credential, _authorizationFacade, _entityFacade, _metadataManager);
            var entity = CEntityManager.GetEntity(idEntity);

            
            // Unlike the id-based EntityInstances, filter fields are not mapped to Source columns
            // and the columns are not reordered, so filters must already name table columns.
            var queryResponse = entity.GetDataTable("*", "", null, "", new Util.Util().FiltersToString(filters)); 
            pagInfo.TotalRecords = queryResponse.Rows.Count;
            var entityInfo = EntityFacade.GetEntityDataTable(idEntity);


            var headers = entityHandlerAssembler.GetHeadersEntities(queryResponse, entity);
            // Banner hyperlink and checkbox headers are removed from the header list that is
            // passed to GetDataEntitiesKeys and returned to the caller.
            headers = headers.Where(x => x.DisplayType != (int)BAFormInstanceHyperlinkType.Banner && x.DisplayType != (int) BAFormInstanceDataType.CheckBox).ToList();

            // The empty table only gives the variable a value; both branches below replace it.
            var aux = new DataTable();

            //Check if orderfield is a surrogate key
            if (entity.SurrogateKey != orderField 
                && entity.DisabledColumnName != orderField 
                && (!string.IsNullOrEmpty(orderField) && entity.Attributes[orderField].RelatedEntity != null))
            {
                aux = entityHandlerAssembler.GetSurrogateEntities(queryResponse, entity, pagInfo, orderField, true);
            }
            else
            {
                aux = queryResponse;
            }


            // Uses the plain overload, so localizable attributes sort by stored value and the
            // order field is not mapped to a Source column here.
            var sortedResponse = OrderDataTable(aux, orderType, orderField);

            var surrogateEntities = entityHandlerAssembler.GetSurrogateEntities(sortedResponse, entity, pagInfo, orderField, false);
            var dataEntities = entityHandlerAssembler.GetDataEntitiesKeys(surrogateEntities, headers, pagInfo);

            var entityAdminVo = entityHandlerAssembler.GetEntityAdminVO(entityInfo);

            return new EntityMetadata(headers, dataEntities, entityAdminVo, pagInfo);
        }

        /// <summary>
        /// Entities the instances.
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <param name="guidEntity">The unique guid identifier for the entity.</param>
        /// <param name="guidAttribute">The unique guid identifier for the attribute.</param>
        /// <param name="displayAttribFilter">Text to filter the display attribute by.</param>
        /// <param name="allData">Indicates if all rows should be returned.</param>
        public List<EntityMetadataBrief> EntityInstances(ICredential credential, Guid guidEntity, Guid guidAttribute, string displayAttribFilter, bool allData)
        {
            // Builds an entity query over the attribute's parent entity that outputs the target
            // entity's surrogate key and display attribute through the attribute.
            var queryDefinition = BuildQueryDefinitionForGetEntities(guidEntity, guidAttribute);

            var queryResults = _queryFacade.ExecuteQuery(EQueryClass.NEWENTITIES, queryDefinition, credential, CultureInformation.InvariantCulture(), null);

            // Shapes the results into distinct, sorted, optionally filtered id and display pairs,
            // possibly capped in size.
            return GetEntityMetadataList(queryResults, displayAttribFilter, allData);
        }

        /// <summary>
        /// Runs the same query that EntityInstances builds for the entity and attribute pair and
        /// reports only its count; the response carries the attribute guid in GuidEntity.
        /// </summary>
        public EntityMetadataCount EntityInstancesCount(ICredential credential, Guid guidEntity, Guid guidAttribute)
        {
            var queryDefinition = BuildQueryDefinitionForGetEntities(guidEntity, guidAttribute);

            var queryResults = _queryFacade.ExecuteQuery(EQueryClass.NEWENTITIES, queryDefinition, credential, CultureInformation.InvariantCulture(), null);

            return BuildEntityInstancesCountResponse(guidAttribute, queryResults);
        }

        /// <summary>
        /// Gets the form version of the entity.
        /// </summary>
        /// <param name="entityGuid">The unique identifier for the entity.</param>
        /// <returns>Form version of the entity.</returns>
        public int MigratedEntity(Guid entityGuid)
        {
            return _formsMetadataFacade.GetFormVersion(entityGuid);
        }

        /// <summary>
        /// Gets the content of the request file
        /// </summary>
        /// <param name="requestInfo">Request information</param>
        /// <returns>Response information for this request</returns>
        public EntityHandlerResponseInfo GetFileContent(EntityHandlerRequestInfo requestInfo)
        {
            var response = new EntityHandlerResponseInfo();

            // SurrogateKey and UploadId are nullable and read through .Value, so a request missing
            // either throws InvalidOperationException; UploadId is converted to long for the
            // lookup.
            FileDataVO fileData = _entityManagerUtil.GetFileData(requestInfo.IdEntity, requestInfo.SurrogateKey.Value, (long)requestInfo.UploadId.Value);
            response.FileData = fileData;

            return response;
        }

        /// <summary>
        ///     Query entities by defined conditions
        /// </summary>
        /// <param name="credential">User credential</param>
        /// <param name="requestInfo">Query information</param>
        /// <returns>Entity query results</returns>
        public EntityHandlerResponseInfo QueryEntities(ICredential credential, EntityHandlerRequestInfo requestInfo)
        {
            var entityHandlerAssembler = new EntityHandlerAssembler(credential, _authorizationFacade, _entityFacade, _metadataManager);
            // The assembler derives from the request the entity id, attributes to display, order
            // attribute, filter, display attribute and surrogate key name used below.
            var entityQueryInformation = entityHandlerAssembler.GetEntityInformationVO(requestInfo);

            // Execute the query
            var rawData = ExecuteEntityQuery(entityQueryInformation);

            // Localize data if required
            if (requestInfo.LocalizeValules)
            {
                // Localization runs before rows become value objects, so each EntityVO is built
                // from the translated table.
                rawData = LocalizeDataTable(rawData, entityQueryInformation);
            }

            // When the object type converts to -1, no per-instance check is made and every row is
            // kept.
            var objectType = AuthorizationFacade.GetAuthorizationObjectTypeFromEntity(entityQueryInformation.IdEntity);
            var instanceAuthorized = new List<EntityVO>();

            // Create entities list
            foreach (DataRow row in rawData.Rows)
            {
                var entity = entityHandlerAssembler.GetEntityVO(row, entityQueryInformation);

                var authorized = true;
                if ((int)objectType != -1)
                {
                    // Each row costs one permission check against its own surrogate key value.
                    authorized = ValidateEntityAuthorization(requestInfo, objectType, entity);
                }

                if (authorized)
                {
                    instanceAuthorized.Add(entity);
                }
            }

            var response = new EntityHandlerResponseInfo
            {
                EntityInstances = instanceAuthorized, EntityInformation = entityQueryInformation
            };

            return response;
        }

        /// <summary>
        ///     Gets the administrable entities
        /// </summary>
        /// <param name="credential">Credentials</param>
        /// <returns>A list with the administrable entities</returns>
        public List<EntityAdminVO> GetAdministrableEntities(ICredential credential)
        {
            var entityHandlerAssembler = new EntityHandlerAssembler(credential, _authorizationFacade, _entityFacade, _metadataManager);
            // Takes the credential-filtered list straight from the authorization facade, unlike
            // ListEntities, which intersects the entity facade's table with the administrable ids.
            var administrableEntities = AuthorizationFacade.GetAdministrableEntitiesList(credential);
            return entityHandlerAssembler.GetEntities(administrableEntities);
        }

        /// <summary>
        /// Get entity id from execute SA
        /// </summary>
        /// <param name="entityName">entity name</param>
        /// <param name="jsonIdBusinessKey">Business Key</param>
        /// <returns>It returns a dictionary with the entity info per id/businessKey sent it</returns>
        public Dictionary<EntityBusinessKey, object> GetEntityId(string entityName, string jsonIdBusinessKey)
        {
            var idBusinessKeys = new List<EntityBusinessKey>();

            // Expects JSON of the form {"businessKeys": [[v1, v2], [v3, v4]]}: an array of arrays,
            // each inner array holding one entity's business key values in order.
            var jsonEntity = new JSONObject(jsonIdBusinessKey);

            var idsBusinessKey = (JSONArray)jsonEntity.get("businessKeys");
            for (var indexKeys = 0; indexKeys < idsBusinessKey.length(); indexKeys++)
            {
                // Each inner array becomes one EntityBusinessKey whose values are added as read
                // from the JSON, without conversion.
                var businessKeys = new EntityBusinessKey();
                businessKeys.KeyValues = new List<object>();
                var keyIds = (JSONArray)idsBusinessKey.get(indexKeys);
                for (var indexKey = 0; indexKey < keyIds.length(); indexKey++)
                {
                    businessKeys.KeyValues.Add(keyIds.get(indexKey));
                }

                idBusinessKeys.Add(businessKeys);
            }

            // Resolution goes through the private overload, which keys its result by these
            // EntityBusinessKey objects.
            return GetEntityId(entityName, idBusinessKeys);
        }

        public List<CasesImagesVO> GetCaseImage(string entityParams)
        {
            return _entityHelper.GetImageFormXpath(entityParams);
        }

        /// <summary>
        /// Validates if the user has permissions to entity instance
        /// </summary>
        /// <param name="requestInfo">Request information</param>
        /// <param name="authorizationObjectType">Type of authorization for this instance</param>
        /// <param name="entityVO">Information about instance</param>
        /// <returns>Returns if the user has permissions to this instance</returns>
        private bool ValidateEntityAuthorization(EntityHandlerRequestInfo requestInfo, AuthorizationObjectType authorizationObjectType, EntityVO entityVO)
        {
            var isAuthorized = false;

            // Only an explicit Allow grants access; any other status, NoDefined included, yields
            // false, so the instance is left out of QueryEntities results.
            var authorizationResult = AuthorizationFacade.IsPermissionGranted(authorizationObjectType, entityVO.SurrogateKeyValue, requestInfo.RequestedPermission, requestInfo.Credential);
            isAuthorized = authorizationResult == AuthorizationJsonPermissionStatus.Allow;

            if (!isAuthorized && authorizationResult != AuthorizationJsonPermissionStatus.NoDefined)
            {
                isAuthorized = false;
            }

            return isAuthorized;
        }

        /// <summary>
        ///     Excecutes the entities query
        /// </summary>
        /// <param name="entityInformation">Entity query information instance</param>
        /// <returns>Entities list</returns>
        private DataTable ExecuteEntityQuery(EntityInformationVO entityInformation)
        {
            // Joins the attributes to display with commas and no spaces; for attributes a, b and c
            // the list is "a,b,c", and an empty attribute list gives an empty string.
            var attributesList = new StringBuilder();
            foreach (var attribute in entityInformation.AttributesToDisplay)
            {
                if (attributesList.Length > 0)
                {
                    attributesList.Append(",");
                }

                attributesList.Append(attribute);
            }

            return EntityFacade.GetDataTable(
                entityInformation.IdEntity,
                attributesList.ToString(),
                entityInformation.OrderAttrib,
                entityInformation.Filter);
        }

        /// <summary>
        ///     Localizes th DataTable with the localized information
        /// </summary>
        /// <param name="dataTable">Data Table to localize</param>
        /// <param name="entityInfo">Entity information instance</param>
        /// <returns>Data table instance with localized information</returns>
        private DataTable LocalizeDataTable(DataTable dataTable, EntityInformationVO entityInfo)
        {
            // When the entity has no localization metadata type this returns null and the table
            // comes back unchanged.
            var localizationType = LocalizationFacade.GetMetadataTypeFromEntity(entityInfo.IdEntity);

            if (localizationType != null)
            {
                var columnsToLocalize = new ArrayList();

                // Only the display attribute column is listed for localization; the surrogate key
                // column name is passed along with it.
                columnsToLocalize.Add(entityInfo.DisplayAttrib);

                // localizationType is nullable; its Value is cast to the Defs metadata type enum
                // that the facade expects.
                dataTable = LocalizationFacade.LocalizeDataTable(
                    dataTable,
                    (PrireNor.Defs.eMetadataType)localizationType.Value,
                    columnsToLocalize,
                    entityInfo.SurrogateKeyName);
            }

            return dataTable;
        }

        /// <summary>
        /// Get entity id from a business key
        /// </summary>
        /// <param name="entityName">Entity name</param>
        /// <param name="idBusinessKey">Business Keys</param>
        /// <returns>Dictionary contains EntityBusinessKey vs EntityId</returns>
        private Dictionary<EntityBusinessKey, object> GetEntityId(string entityName, IEnumerable<EntityBusinessKey> idBusinessKey)
        {
            var entitiesId = new Dictionary<EntityBusinessKey, object>();

            foreach (var businessKey in idBusinessKey)
            {
                // Each business key loads its entity through CEntityManager, one lookup per key.
                var entity = CEntityManager.GetEntity(entityName, businessKey.KeyValues.ToArray());
                // Maps each key object to its entity's surrogate key value; Dictionary.Add throws
                // if a key compares equal to one already added.
                entitiesId.Add(businessKey, entity.SurrogateKeyValue);
            }

            return entitiesId;
        }

        /// <summary>
        /// Orders a datatable depending on an especified order type and field
        /// </summary>
        /// <param name="oEnt">Entity the data table belongs to</param>
        /// <param name="dt">DataTable to order</param>
        /// <param name="orderType">Order type (asc, desc)</param>
        /// <param name="orderField">Field. allowed</param>
        /// <returns>Sorted DataTable</returns>
        private DataTable OrderDataTable(CEntity oEnt, DataTable dt, string orderType, string orderField)
        {
            var realOrderField = orderField;

            // Only for views, and only when the order field is a localizable attribute, does the
            // sort run on a translated copy of the column; otherwise the field passes through
            // unchanged.
            if (oEnt.Type == EntityType.View &&
                !string.IsNullOrEmpty(orderField) &&
                oEnt.Attributes.TryGetValue(orderField, out var attribute) &&
                attribute.Localizable)
            {
                // The helper column is added to the caller's table itself and is carried into the
                // sorted table, since the default view's ToTable copies every column.
                var columnName = CreateUnexistingColumnName(dt.Columns, orderField);
                dt.Columns.Add(columnName);

                foreach (var row in dt.Rows.OfType<DataRow>())
                {
                    // Each row gets the resource for "<guid>:<attribute name>", with the row's own
                    // value of the order field as the default.
                    row.SetField(columnName, LocalizedValue(oEnt.SurrogateGuidKeyV2, attribute.Name, orderField, row));
                }

                realOrderField = columnName;
            }

            return OrderDataTable(dt, orderType, realOrderField);
        }

        private static string CreateUnexistingColumnName(DataColumnCollection dcc, string orderField)
        {
            // The base name is the order field plus the current UI culture name in brackets,
            // upper-cased; the field Name under en-US gives NAME_[EN-US].
            var columnName = (orderField + "_[" + System.Threading.Thread.CurrentThread.CurrentUICulture.Name + "]").ToUpper();
            // While the name is taken, a counter suffix is appended to the already-suffixed name,
            // so suffixes pile up: NAME_[EN-US] becomes NAME_[EN-US](1), then NAME_[EN-US](1)(2).
            for (var post = 0; dcc.Contains(columnName);)
            {
                columnName = $"{columnName}({post += 1})";
            }

            return columnName;
        }

        private static string LocalizedValue(string guidName, string attribName, string defaultValueAttribName, DataRow row)
        {
            string attribValue = null;

            // The guid column may hold a Guid or a string; either way the key takes the form
            // "<guid>:<attribute name>".
            if (row[guidName] is Guid guid)
            {
                attribValue = string.Format("{0}:{1}", guid, attribName);
            }
            else
            {
                // row.Field<string> throws InvalidCastException when the column holds some other
                // non-Guid type; a DBNull value becomes null, giving a key that starts with ":".
                attribValue = row.Field<string>(guidName) + ":" + attribName;
            }

            // Being static, the method reaches the resource catalog through the global service
            // locator instead of the injected _resourceCatalog; the order field's own value in the
            // row is the default.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResourceOrDefault(attribValue, row.Field<string>(defaultValueAttribName));
        }

        /// <summary>
        /// Orders a datatable depending on an especified order type and field
        /// </summary>
        /// <param name="dt">DataTable to order</param>
        /// <param name="orderType">Order type (asc, desc)</param>
        /// <param name="orderField">Field. allowed</param>
        /// <returns>Sorted DataTable</returns>
        private DataTable OrderDataTable(DataTable dt, string orderType, string orderField)
        {
            // "ASC" in any letter case, or an empty or null value, sorts ascending. Any other
            // value sorts descending.
            orderType = string.IsNullOrEmpty(orderType) || orderType.Equals("ASC", StringComparison.OrdinalIgnoreCase) ? " ASC" : " DESC";

            // An empty table or an empty order field returns the table as given; otherwise a new
            // sorted table is built from the default view, and the rows of the input table are not
            // reordered.
            if (dt.Rows.Count > 0 && !string.IsNullOrEmpty(orderField))
            {
                var dataView = dt.DefaultView;
                // A column named with a trailing underscore takes precedence as the sort key; for
                // the order field Price, a Price_ column is sorted on when present.
                if (dt.Columns.Contains(orderField + "_"))
                {
                    dataView.Sort = $"{orderField}_ {orderType}";
                }
                else
                {
                    dataView.Sort = $"{orderField} {orderType}";
                }

                dt = dataView.ToTable();
            }

            return dt;
        }

        private void SortDataTableByEntityAttribs(CEntity oEnt, DataTable table)
        {
            // Matching attribute columns are placed from ordinal 1 upward in display order,
            // leaving ordinal 0 to a column not moved here and pushing unmatched columns after
            // them. The caller catches any exception thrown here and falls back to its copy.
            var counter = 1;
            foreach (var attrib in oEnt.AttributesSortedByDisplayOrder)
            {
                if (table.Columns.Contains(attrib.Source))
                {
                    table.Columns[attrib.Source].SetOrdinal(counter);
                    counter++;
                }
            }
        }

        private List<EntityMetadataBrief> GetEntityMetadataList(QueryResultsHandler queryResult, string displayAttribFilter, bool allData)
        {
            var data = queryResult.Data;

            // The first two columns are renamed by position, so the query must output the key
            // first and the display attribute second, as BuildQueryDefinitionForGetEntities adds
            // its output paths in that order.
            data.Tables[0].Columns[0].ColumnName = "id";
            data.Tables[0].Columns[1].ColumnName = "displayAttrib";

            // Rows are grouped on the id and display text pair so duplicates collapse, sorted by
            // display text, and rows with a DBNull id are dropped; when a filter is given, only
            // display texts containing it, ignoring case, are kept. For the filter "ab", a row
            // showing "Abc" is kept and one with a null display is dropped.
            IEnumerable<EntityMetadataBrief> entities = data.Tables[0]
                                                            .AsEnumerable()
                                                               .GroupBy(row => new { Id = row["id"], DisplayAttrib = row["displayAttrib"]?.ToString() })
                                                               .OrderBy(rowSumary => rowSumary.Key.DisplayAttrib)
                                                               .Where(rowSumary => string.IsNullOrEmpty(displayAttribFilter) ? !rowSumary.Key.Id.Equals(DBNull.Value) : !rowSumary.Key.Id.Equals(DBNull.Value) && !string.IsNullOrEmpty(rowSumary.Key.DisplayAttrib) && rowSumary.Key.DisplayAttrib.ToLower().Contains(displayAttribFilter.ToLower()))
                                                               .Select(rowSumary => new EntityMetadataBrief
                                                               {
                                                                   Id = Convert.ToInt32(rowSumary.Key.Id), DisplayAttrib = rowSumary.Key.DisplayAttrib
                                                               });

            // The query is still deferred here, so any cap applies after the grouping, sorting and
            // filtering.
            entities = QueryMaxRowsLimit(queryResult, entities, allData);

            return entities.ToList();
        }

        private static IEnumerable<EntityMetadataBrief> QueryMaxRowsLimit(QueryResultsHandler queryResult, IEnumerable<EntityMetadataBrief> entities, bool allData)
        {
            // Only a NewEntityQueryResultsHandler that reports too many results is capped, and
            // only when the caller did not ask for all data; the cap keeps the first 1001 sorted
            // entries.
            if (queryResult is NewEntityQueryResultsHandler && ((NewEntityQueryResultsHandler)queryResult).TooMuchResults && !allData)
            {
                entities = entities.Take(1001);
            }

            return entities;
        }

        private QueryDefinition BuildQueryDefinitionForGetEntities(Guid guidEntity, Guid guidAttribute)
        {
            // The attribute is loaded without relations; its ParentId must have a value, since
            // .Value on an empty nullable throws.
            var attribute = _metadataManager.GetById<Attrib>(guidAttribute, LoadType.NoRelations);

            // The query runs over the entity that owns the attribute, not over guidEntity.
            var parentEntityId = CEntityManager.GetEntityIdFromGuid(attribute.ParentId.Value);

            // guidEntity supplies the target entity whose surrogate key and display attribute
            // names are appended to the attribute's Source to form the output paths.
            var entity = CEntityManager.GetEntity(CEntityManager.GetEntityIdFromGuid(guidEntity));

            var queryDefinition = new EntityQueryDefinition(parentEntityId);

            queryDefinition.Configuration.PageSize = 0;
            queryDefinition.Configuration.Page = 0;
            // For an attribute with Source Customer on an entity with surrogate key idCustomer and
            // display attribute name, the outputs are Customer.idCustomer then Customer.name;
            // GetEntityMetadataList relies on this order when renaming columns.
            queryDefinition.AddOutputXPaths(attribute.Source + "." + entity.SurrogateKey);
            queryDefinition.AddOutputXPaths(attribute.Source + "." + entity.DisplayAttrib);
            return queryDefinition;
        }

        private EntityMetadataCount BuildEntityInstancesCountResponse(Guid guidAttribute, QueryResultsHandler queryResult)
        {
            return new EntityMetadataCount
            {
                GuidEntity = guidAttribute,
                Count = queryResult.Count
            };
        }
    }
}
