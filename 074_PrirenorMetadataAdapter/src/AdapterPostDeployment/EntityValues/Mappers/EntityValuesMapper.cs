/*
 * Builds an EntityValuesRelationalAdapter from a typed EntityValue and turns guid references
 * inside its fields into integer ids. BuildRelationalObjects stores the given IRelationGuidId in a
 * static field that the lookup helpers read, so concurrent builds share one resolver. Each field
 * passes through CalculateFields and CalculateValueNoCache. From there it goes either to a
 * database lookup in EntityValuesMapperDA (deployment mode with a related entity) or to
 * CalculateValue, which picks a branch by attribute. Resolved references come back wrapped in
 * ValueOfFieldEntityTypeAdapter; unmatched entity references become DBNull.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational.Set;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities.Values;
using System.Text.RegularExpressions;
using Prirenor.Catalog.Server;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Mappers
{
    internal static class EntityValuesMapper
    {
        /// <summary>
        /// Set on each BuildRelationalObjects call and read by CalculateFinalEnt and the field
        /// helpers; it holds whatever resolver the most recent call passed.
        /// </summary>
        private static IRelationGuidId _relationGuidId;

        public static EntityValuesRelationalAdapter BuildRelationalObjects(
            IDataProvider dataProvider,
            EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter,
            EntityValue entityValueCatalog,
            Dictionary<object, EntityValue> idsByGuid,
            IRelationGuidId relationGuidId,
            bool isDeployment
        )
        {
            _relationGuidId = relationGuidId;

            return CreateEntityValueRelationalAdapter(idsByGuid, dataProvider, entityValuesRelationalSetAdapter, entityValueCatalog, isDeployment);
        }

        private static EntityValuesRelationalAdapter CreateEntityValueRelationalAdapter(Dictionary<object, EntityValue> idsByGuid, IDataProvider dataProvider, EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter, EntityValue entityValueCatalog, bool isDeployment)
        {
            // The initializer runs in order, so GetEntitySource is evaluated before FinalEnt and
            // Fields, and it needs the entity value's ParentId to be a key of EntityRelationals.
            EntityValuesRelationalAdapter entityValuesRelationalAdapter = new EntityValuesRelationalAdapter
            {
                IdEntityValue = entityValueCatalog.IdEntityValue,
                GuidEntityValue = entityValueCatalog.Id.Value,
                EntSRC = GetEntitySource(entityValuesRelationalSetAdapter, entityValueCatalog),
                FinalEnt = CalculateFinalEnt(entityValueCatalog),
                Disable = CalculateValueDisable(entityValueCatalog),
                Fields = CalculateFields(idsByGuid, entityValuesRelationalSetAdapter, entityValueCatalog,isDeployment),
                IsSystem = entityValueCatalog.IsSystem
            };
            return entityValuesRelationalAdapter;
        }

        private static bool? CalculateValueDisable(EntityValue entityValueCatalog)
        {
            return entityValueCatalog.Disable;
        }

        private static string GetEntitySource(EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter, EntityValue entityValueCatalog)
        {
            return entityValuesRelationalSetAdapter.EntityRelationals[entityValueCatalog.ParentId.Value].EntSrc;
        }

        private static Dictionary<string, object> CalculateFields(Dictionary<object, EntityValue> idsByGuid, EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter, EntityValue entityValueCatalog, bool isDeployment)
        {
            Dictionary<string, object> fields = new Dictionary<string, object>();
            // The cast needs Fields to hold a Dictionary<Guid, object> at runtime, or it throws
            // InvalidCastException. Fields whose guid is not a known attribute are skipped, and
            // Add throws if two attributes share an AttribSrc.
            foreach (KeyValuePair<Guid, object> keyValuePair in (Dictionary<Guid, object>) entityValueCatalog.Fields)
            {
                if (entityValuesRelationalSetAdapter.AttribRelational.ContainsKey(keyValuePair.Key))
                {
                    AttribRelationalAdapter attribRelationalAdapter = entityValuesRelationalSetAdapter.AttribRelational[keyValuePair.Key];
                    var value = CalculateValueNoCache(idsByGuid, entityValuesRelationalSetAdapter, attribRelationalAdapter, keyValuePair, isDeployment);
                    var source = attribRelationalAdapter.AttribSrc;
                    fields.Add(source, value);
                }
            }
            return fields;
        }

        /// <summary>
        /// In deployment mode, an attribute with a related entity is resolved by querying the
        /// database, and the result is a plain int or null rather than a wrapper; every other case
        /// goes through CalculateValue. The non-short-circuit &amp; gives the same result as
        /// &amp;&amp; here, because both sides are plain bools.
        /// </summary>
        private static object CalculateValueNoCache(Dictionary<object, EntityValue> idsByGuid, EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter, AttribRelationalAdapter attribRelationalAdapter, KeyValuePair<Guid, object> keyValuePair, bool isDeployment)
        {
            object value;
            var isDeploymentEntityValue = attribRelationalAdapter.IdEntRelated.HasValue & isDeployment;
            if (isDeploymentEntityValue)
            {
                value = EntityValuesMapperDA.GetSurrogateKeyWhenIsRequestedByStudio(keyValuePair);
            }
            else
            {
                value = CalculateValue(idsByGuid, entityValuesRelationalSetAdapter, attribRelationalAdapter, keyValuePair);
            }
            
            return value;
        }

        /// <summary>
        /// A related entity takes priority over the attribute name, so an IDHOLIDAYSCHEMA attribute
        /// with IdEntRelated set goes down the related-entity branch. Without one, IDHOLIDAYSCHEMA
        /// always maps to a HolidaySchema id, IDWORKINGTIMESCHEMA maps only when the attribute's
        /// IdEnt is 2, and all other values pass through as stored.
        /// </summary>
        private static object CalculateValue(Dictionary<object, EntityValue> idsByGuid, EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter, AttribRelationalAdapter attribRelationalAdapter, KeyValuePair<Guid, object> keyValuePair)
        {
            object value;
            if (attribRelationalAdapter.IdEntRelated.HasValue)
            {
                value = CalculateValueOfFieldWithEntityRelated(idsByGuid, entityValuesRelationalSetAdapter, attribRelationalAdapter, keyValuePair);                
            }
            else if (IsAttribIdHollydaySchema(attribRelationalAdapter))
            {
                value = CalculateValueOfFieldWithNoRelatedEntity(keyValuePair, TableType.HolidaySchema);                
            }
            else if (IsAttribIdWorkingTimeSchemaFromEntityLocation(attribRelationalAdapter))
            {
                value = CalculateValueOfFieldWithNoRelatedEntity(keyValuePair, TableType.WorkingTimeSchema);
            }
            else
            {
                value = keyValuePair.Value;
            }

            return value;
        }

        private static object CalculateValueOfFieldWithEntityRelated(Dictionary<object, EntityValue> idsByGuid, EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter, AttribRelationalAdapter attribRelationalAdapter, KeyValuePair<Guid, object> keyValuePair)
        {
            object value;
            // For a non-null value, an entity whose IdEnt equals the attribute's IdEntRelated must
            // be in EntityRelationals, because every branch below reads its IdEnt or EntSrc.
            EntityRelationalAdapter entityRelated = GetEntityRelated(entityValuesRelationalSetAdapter, attribRelationalAdapter);
            if (keyValuePair.Value == null)
            {
                value = null;
            }
            else if (IsAttribIdWorkingTimeSchema(attribRelationalAdapter))
            {
                // The working-time-schema check runs before the WfUser check. Both branches cast
                // the value to string, so it must be a guid string.
                value = CalculateValueOfFieldWorkCalendarType(entityRelated, new Guid((string)keyValuePair.Value));
            }
            else if (IsAttribRelatedToWfUser(entityRelated))
            {
                value = CalculateValueOfFieldWfUser(entityRelated, new Guid((string)keyValuePair.Value));
            }
            else
            {
                // A digits-only value such as "15" is taken as an id already and kept, and so is
                // the empty string; a guid string is resolved through idsByGuid.
                value = regexToIds.IsMatch(keyValuePair.Value.ToString()) ? keyValuePair.Value : CalculateValueOfFieldEntityType(idsByGuid, entityRelated, new Guid((string)keyValuePair.Value));
            }
            return value;
        }

        /// <summary>
        /// Returns null when the user guid has no id, so the field is stored as null rather than as
        /// a wrapper.
        /// </summary>
        private static object CalculateValueOfFieldWfUser(EntityRelationalAdapter relatedEntity, Guid value)
        {
            ValueOfFieldEntityTypeAdapter valueOfFieldEntityTypeAdapter = null;
            int? userId = _relationGuidId.GetIdIfExists(value, TableType.WfUser);
            if (userId.HasValue)
            {
                valueOfFieldEntityTypeAdapter = new ValueOfFieldEntityTypeAdapter
                {
                    IdRelatedEntity = relatedEntity.IdEnt,
                    Value = userId.Value
                };
            }
            return valueOfFieldEntityTypeAdapter;
        }

        /// <summary>
        /// IdRelatedEntity is left at 0 here, because these attributes have no related entity.
        /// </summary>
        private static object CalculateValueOfFieldWithNoRelatedEntity(KeyValuePair<Guid, object> keyValuePair, TableType type)
        {
            if (keyValuePair.Value == null)
            {
                return null;
            }
            ValueOfFieldEntityTypeAdapter valueOfFieldEntityTypeAdapter = new ValueOfFieldEntityTypeAdapter
            {
                Value = _relationGuidId.GetId(new Guid((string)keyValuePair.Value), type)
            };
            return valueOfFieldEntityTypeAdapter;
        }

        private static object CalculateValueOfFieldWorkCalendarType(EntityRelationalAdapter relatedEntity, Guid value)
        {
            ValueOfFieldEntityTypeAdapter valueOfFieldEntityTypeAdapter = new ValueOfFieldEntityTypeAdapter
            {
                IdRelatedEntity = relatedEntity.IdEnt,
                Value = _relationGuidId.GetId(value, TableType.WorkingTimeSchema)
            };
            return valueOfFieldEntityTypeAdapter;
        }

        /// <summary>
        /// idsByGuid is keyed by object, so the Guid argument is boxed and matches only keys that
        /// are boxed Guids of equal value; a string key holding the same guid does not match.
        /// </summary>
        private static object CalculateValueOfFieldEntityType(Dictionary<object, EntityValue> idsByGuid, EntityRelationalAdapter relatedEntity, Guid value)
        {
            ValueOfFieldEntityTypeAdapter relationalAdapter = new ValueOfFieldEntityTypeAdapter
            {
                IdRelatedEntity = relatedEntity.IdEnt
            };

            if (idsByGuid.ContainsKey(value))
            {
                relationalAdapter.Value = idsByGuid[value].IdEntityValue;
            }

            // When Value is still null, for example because the guid is not in idsByGuid,
            // DBNull.Value is returned instead of the wrapper. A known guid whose IdEntityValue is
            // 7 gives a wrapper holding 7.
            if (relationalAdapter.Value == null)
            {
                return DBNull.Value;
            }

            return relationalAdapter;
        }

        private static EntityRelationalAdapter GetEntityRelated(EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter, AttribRelationalAdapter attribRelationalAdapter)
        {
            // Returns the first entity whose IdEnt equals IdEntRelated, or null when none does.
            return (from entity in entityValuesRelationalSetAdapter.EntityRelationals.Values where entity.IdEnt == attribRelationalAdapter.IdEntRelated select entity).FirstOrDefault();
        }

        private static int CalculateFinalEnt(EntityValue entityValueCatalog)
        {
            // FinalEntity must be a guid string; new Guid throws on any other format.
            int finalEntityId = _relationGuidId.GetId(new Guid(entityValueCatalog.FinalEntity), TableType.Entity);
            return finalEntityId;
        }

        /// <summary>
        /// Attribute sources are compared after upper-casing, so idHolidaySchema and
        /// IDHOLIDAYSCHEMA both match.
        /// </summary>
        private static bool IsAttribIdHollydaySchema(AttribRelationalAdapter attribRelationalAdapter)
        {
            return attribRelationalAdapter.AttribSrc.ToUpper().Equals("IDHOLIDAYSCHEMA");
        }

        private static bool IsAttribRelatedToWfUser(EntityRelationalAdapter entityRelated)
        {
            var wfUserAttributeType = "WFUSER";
            return entityRelated.EntSrc.ToUpper().Equals(wfUserAttributeType);
        }

        private static bool IsAttribIdWorkingTimeSchemaFromEntityLocation(AttribRelationalAdapter attribRelationalAdapter)
        {
            // Only an attribute whose own IdEnt is 2 qualifies; any other IDWORKINGTIMESCHEMA
            // attribute without a related entity passes through unchanged.
            return attribRelationalAdapter.IdEnt == 2 && IsAttribIdWorkingTimeSchema(attribRelationalAdapter);
        }

        private static bool IsAttribIdWorkingTimeSchema(AttribRelationalAdapter attribRelationalAdapter)
        {
            return attribRelationalAdapter.AttribSrc.ToUpper().Equals("IDWORKINGTIMESCHEMA");
        }

        /// <summary>
        /// Shared by all calls; it matches digits-only strings, including the empty string.
        /// </summary>
        private static Regex regexToIds = new Regex("^[0-9]*$");
    }
}
