/*
 * Reads every instance of an entity and reshapes it into the EntityData model that the Excel
 * export is built from. GetEntityDataFromDatabase drives the flow: it fetches instances with their
 * headers, turns the headers into HeaderAttribute objects, derives column metadata with
 * spreadsheet column letters, and converts each JSON row into a Guid-keyed value dictionary. Row
 * values are read by position, so header order and data order must stay aligned. The surrogate-key
 * and disabled columns are keyed by fixed GuidCollection guids rather than attribute guids, and
 * related-entity values are replaced by a readable business key. GetOptionsEntitySystem reuses the
 * same data to map instance ids to display values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.JSON;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Entities.Model.Excel;
using PrireNor.Web.Interfaces.Facts.Model;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.PAL;
using PrireNor.Web.Interfaces.Rest;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.EntityHandler.Facade;
using PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.EntityUpdateExcel.Util.Excel;
using PrireNor.Web.Services.Rest.EntityUpdateExcel.Util;
using Prirenor.DA.Defs;
using PrireNor.Organization;
using System.Web;
using PrireNor.EntityManager.Entity.BusinessKey;
using Prirenor.Interfaces.Entities;

namespace PrireNor.Web.Services.Rest.EntityUpdateExcel.Facade
{
    /// <summary>
    /// Registered as the default implementation of its interface with a lifetime-scoped instance.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class EntityUpdateGetDataHandlerFacede : IEntityUpdateGetDataHandlerFacede
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IEntityHandlerFacade _handlerFacade;
        private readonly IBACEntityManagerUtilServices _entityManagerUtil;
        private readonly IUserManager _userManager;
        public EntityUpdateGetDataHandlerFacede(IAuthenticationService authenticationService, IEntityHandlerFacade handlerFacade, IBACEntityManagerUtilServices entityManagerUtil,
            IUserManager oUserManager)
        {
            _authenticationService = authenticationService;
            _handlerFacade = handlerFacade;
            _entityManagerUtil = entityManagerUtil;
            _userManager = oUserManager;
        }


        /// <summary>
        /// Headers and rows come from one fetched instance set, so the column metadata and every
        /// row dictionary use the same keys. The CEntity supplies the surrogate-key and disabled
        /// column names that both helpers compare field names against.
        /// </summary>
        public EntityData GetEntityDataFromDatabase(Guid guidEntity)
        {
            var allEntities = GetEntityInstances(guidEntity);
            var headerAttributes = GetListHeadersAttributeFromEntityMetadata(allEntities);
            var entity = CEntityManager.GetEntity(guidEntity);

            var entityData = new EntityData
            {
                EntitiesMetadata = GetListEntityMetadataFromHeaders(headerAttributes, entity),
                EntitiesDataRows = GetEntityDataFromEntityMetadata(allEntities.EntityDataList, headerAttributes, entity),
                NameEntity = _entityManagerUtil.GetEntityName(guidEntity),
                Type = _entityManagerUtil.GetEntityType(guidEntity),
                BizKeysAttibuteNames = _entityManagerUtil.GetBizKeyAttributesNames(guidEntity),
                GuidEntity = guidEntity
            };

            return entityData;
        }

        public string GetIdUserFromUserAndDomain(string value)
        {
            string[] sbUserAndDomain = value.Split('\\');
            return _userManager.getUser(sbUserAndDomain[0], sbUserAndDomain[1]).Id.ToString();
        }

        public string GetNameFile(Guid guidEnitity)
        {
            var entity = CEntityManager.GetEntity(guidEnitity);
            return entity.Name;
        }


        /// <summary>
        /// Builds an id-to-display-value map from the full exported data. A repeated id would make
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, string> GetOptionsEntitySystem(Guid guidEntity)
        {
            var dataOptions = new Dictionary<string, string>();
            var datosEntidad = GetEntityDataFromDatabase(guidEntity);
            var entity = CEntityManager.GetEntity(guidEntity);
            // The display attribute's guid is the key under which GetValuesFromJSONDataArray
            // stored that column, so it selects the display value from each row.
            var displayKyAttributeGuid = entity.Attributes[entity.DisplayAttrib].GuidAttrib;
            foreach (var item in datosEntidad.EntitiesDataRows)
            {
                // Values holds the Dictionary<Guid, object> built by GetValuesFromJSONDataArray,
                // which is why this cast holds.
                var rowValues = (Dictionary<Guid, object>)item.Values;
                dataOptions.Add(rowValues[GuidCollection.GuidId].ToString(), rowValues[displayKyAttributeGuid].ToString());
            }
            return dataOptions;
        }

        #region private Methods

        /// <summary>
        /// Reads the credential from HttpContext.Current, so it needs an active request. It asks
        /// for instances with keys in ascending order, passing a page size argument of 200000,
        /// empty filter text and an empty filter list.
        /// </summary>
        private EntityMetadata GetEntityInstances(Guid guidEntity)
        {
            var paramEntityInstancesAndKeysVo = new ParameterDataCollectionsVO()
            {
                EntityGuid = guidEntity,
                Credential = _authenticationService.LoadCredential(HttpContext.Current),
                CalculateFilters = true
            };

            var credential = _authenticationService.LoadCredential(HttpContext.Current);
            var pagination = new PaginationInfo(0, 200000, -1);
            var entityInstances = _handlerFacade.EntityInstancesWithKeys(credential, _entityManagerUtil.GetEntityID(guidEntity), pagination, OrderDirection.Asc.ToString().ToUpper(), "", new List<Filter>());
            return entityInstances;
        }


        /// <summary>
        /// Copies each header in its original order; that order later decides which array position
        /// each value is read from. AttributeType is copied into both dataType and attributeType.
        /// </summary>
        private static List<HeaderAttribute> GetListHeadersAttributeFromEntityMetadata(EntityMetadata listEntity)
        {
            var lisHeaderAttributte = listEntity.EntityHeaderList.Select(header => new HeaderAttribute()
            {
                displayName = header.DisplayName,
                fieldValue = header.FieldValue,
                dataType = header.AttributeType,
                attributeType = header.AttributeType,
                RelatedEntity = header.RelatedEntity,
                GuidAttribute = header.GuidAttribute,
                MaxLength = header.MaxLength,
                MasterEntity = header.MasterEntity
            }).ToList();
            return lisHeaderAttributte;
        }

        private List<EntityMetadataColumn> GetListEntityMetadataFromHeaders(List<HeaderAttribute> headerAttributes, CEntity entity)
        {
            var listMetadataAttrib = new List<EntityMetadataColumn>();
            // Starts at 1 and is post-incremented, so the first header gets NumberToColumnName(1)
            // and each later header the next number.
            var columns = 1;

            foreach (var attribute in headerAttributes)
            {
                // Surrogate-key and disabled columns get the fixed GuidId and DslbGuid keys; any
                // other column uses its attribute guid, or Guid.Empty when none is set.
                var guidHeader = attribute.fieldValue == entity.SurrogateKey ? GuidCollection.GuidId : attribute.fieldValue == entity.DisabledColumnName ? GuidCollection.DslbGuid : attribute.GuidAttribute.GetValueOrDefault();
                var entityMetadata = new EntityMetadataColumn()
                {
                    GuidAttribute = guidHeader,
                    GuidRelatedEntity = attribute.RelatedEntity.GetValueOrDefault(),
                    MasterEntity = attribute.MasterEntity.GetValueOrDefault(),
                    NameAttribute = attribute.fieldValue,
                    DisplayName = attribute.displayName,
                    Type = ((EAttributeType)attribute.dataType).ToString(),
                    Format = attribute.dataType == (int)EAttributeType.DateTime ? StyleExcelHelper.GetFormatFullDate() : string.Empty,
                    ColumnName = DataExcelHelper.NumberToColumnName(columns++)
                };
                listMetadataAttrib.Add(entityMetadata);
            }
            return listMetadataAttrib;
        }


        /// <summary>
        /// Builds one row per JSON object, reading its "data" array. RowName is the zero-based
        /// index as text, so the first row is "0".
        /// </summary>
        private List<EntityDataRow> GetEntityDataFromEntityMetadata(JSONArray data, List<HeaderAttribute> headerAttributes, CEntity entity)
        {
            var entityDataFromJSONArray = new List<EntityDataRow>();
            for (int i = 0; i < data.length(); i++)
            {
                var attributesValues = data.getJSONObject(i).getJSONArray("data");

                var values = GetValuesFromJSONDataArray(attributesValues, headerAttributes, entity);

                entityDataFromJSONArray.Add(new EntityDataRow()
                {
                    Values = values,
                    RowName = i.ToString(),
                    HashRow = DataExcelHelper.GetHash(values),
                    BizKeyValue = GetBusinessKey(entity.GuidEnt, values[GuidCollection.GuidId].ToString()).ToString()
                });
            }
            return entityDataFromJSONArray;
        }

        /// <summary>
        /// Walks the headers and reads the array element at the same position. Empty values become
        /// the text "&lt;null&gt;" when the element is DBNull, when a DateTime value is empty, or
        /// when a related-entity reference is empty. Related references become business keys,
        /// booleans are converted, and everything else is stored as a string.
        /// </summary>
        private Dictionary<Guid, object> GetValuesFromJSONDataArray(JSONArray dataArray, List<HeaderAttribute> headerAttributes, CEntity entity)
        {
            var values = new Dictionary<Guid, object>();
            var position = 0;
            foreach (var attribute in headerAttributes)
            {
                if (attribute.fieldValue == entity.SurrogateKey)
                {
                    values.Add(GuidCollection.GuidId, dataArray.get(position).ToString());
                }
                else if (attribute.fieldValue == entity.DisabledColumnName)
                {
                    values.Add(GuidCollection.DslbGuid, GetBooleanValue(dataArray.get(position)));
                }
                else
                {
                    var value = dataArray.get(position);
                    if (value == DBNull.Value || (attribute.dataType == (int)EAttributeType.DateTime && string.IsNullOrEmpty(value.ToString())))
                    {
                        values.Add(attribute.GuidAttribute.GetValueOrDefault(), "<null>");
                    }
                    else if (attribute.RelatedEntity.HasValue)
                    {
                        if (string.IsNullOrEmpty(value.ToString()))
                        {
                            values.Add(attribute.GuidAttribute.GetValueOrDefault(), "<null>");
                        }
                        else
                        {
                            values.Add(attribute.GuidAttribute.GetValueOrDefault(), GetBusinessKey(attribute.RelatedEntity.GetValueOrDefault(), value.ToString()));
                        }
                    }
                    else if (attribute.dataType == (int)EAttributeType.Boolean)
                    {
                        values.Add(attribute.GuidAttribute.GetValueOrDefault(), GetBooleanValue(value));
                    }
                    else
                    {
                        values.Add(attribute.GuidAttribute.GetValueOrDefault(), value.ToString());
                    }
                }
                // Advances for every header, including the key and disabled columns, so each
                // header stays paired with its array element.
                position++;
            }
            return values;
        }


        /// <summary>
        /// An empty value gives false. Anything else goes to Convert.ToBoolean, which throws
        /// FormatException for text other than "true" or "false" in any case.
        /// </summary>
        private bool GetBooleanValue(object value)
        {
            return !string.IsNullOrEmpty(value.ToString()) && Convert.ToBoolean(value);
        }

        /// <summary>
        /// Loads the referenced instance by entity id and instance id. Process and catalog
        /// instances return their display-attribute value, and the user catalog returns domain +
        /// "\" + userName, the form GetIdUserFromUserAndDomain splits back. Any other type returns
        /// DisplayName.
        /// </summary>
        private object GetBusinessKey(Guid guidEntity, string idEntity)
        {
            var entidad = CEntityManager.GetEntity(_entityManagerUtil.GetEntityID(guidEntity), idEntity);
            if (entidad.Type == EntityType.Process)
            {
                return entidad.DisplayAttribValue();
            }
            if (entidad.Type == EntityType.CATALOG)
            {
                if (entidad.GuidEnt == GuidCollection.GuidWfuser)
                {
                    return entidad.Attributes["domain"].Value + "\\" + entidad.Attributes["userName"].Value;
                }
                return entidad.DisplayAttribValue();
            }

            return entidad.DisplayName;
        }

        #endregion
    }
}
