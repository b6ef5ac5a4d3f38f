/*
 * Maps one raw entity-value CatalogObject into relational form, reading most of its data from the
 * JSON in Content. MapFromCatalog needs the relational set from IRelationalObjectUtil to already
 * hold the parent entity and the attributes under their guids, because it casts those entries to
 * EntityRelationalAdapter and AttribRelationalAdapter. A live object gets its id, disable flag,
 * entity source, final entity id and fields. GetFields and CalculateFieldValue turn each JSON
 * field into a column value keyed by attribute source and resolve guid references to integer ids.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Prirenor.Catalog;
using Prirenor.Catalog.Server;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Mappers;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities.Values;
using Newtonsoft.Json.Linq;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational
{
    internal class EntityValuesRelationalAdapter : IRelationalEntityValues
    {
        public bool? IsSystem { get; set; }
        public Guid GuidEntityValue { get; set; }
        public int IdEntityValue { get; set; }
        public string EntSRC { get; set; }
        public int FinalEnt { get; set; }
        /// <summary>
        /// Keyed by the attribute's AttribSrc, not its guid; it stays null when the JSON has no
        /// fields object.
        /// </summary>
        public Dictionary<string, object> Fields { get; set; }
        public bool HasIdentity { get; set; }
        public bool? Disable { get; set; }
        public bool Deleted { get; set; }

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            GuidEntityValue = obj.Id;
            IsSystem = obj.IsSystem;
            // Only the value 1 counts as deleted; any other number is treated as live.
            Deleted = obj.Deleted == 1;
            if (!Deleted)
            {
                IDictionary<Guid, IRelationalObject> entityRelationalDict = relationalObjectUtil.GetRelationalSet();
                var entityRelational = (EntityRelationalAdapter)entityRelationalDict[obj.ParentId.Value];
                var contentJsonObject = JObject.Parse(obj.Content);
                // idEntityValue and finalEntity are required: a missing property gives a null
                // token and the chained call throws. disable may be absent and then stays null.
                IdEntityValue = contentJsonObject["idEntityValue"].ToObject<int>();
                Disable = contentJsonObject["disable"]?.ToObject<bool>();
                EntSRC = entityRelational.EntSrc;
                var finalEntity = contentJsonObject["finalEntity"].ToString();
                // finalEntity must be a guid string; new Guid throws FormatException otherwise.
                FinalEnt = relationalObjectUtil.GetRelationGuidId(new Guid(finalEntity), TableType.Entity);

                var fields = contentJsonObject["fields"] as JObject;
                if (fields != null)
                {
                    Fields = GetFields(fields, entityRelationalDict, relationalObjectUtil);
                }
            }
            else
            {
                // A deleted object keeps its default id, fields and source; only FinalEnt is set,
                // and it comes from the parent's guid rather than from the JSON.
                FinalEnt = relationalObjectUtil.GetRelationGuidId(obj.ParentId.Value, TableType.Entity);
            }
        }

        /// <summary>
        /// Field names in the JSON are attribute guids and must parse as guids. A field is dropped
        /// when its attribute is not in the relational set or is marked deleted, and Dictionary.Add
        /// throws if two attributes share an AttribSrc.
        /// </summary>
        private Dictionary<string, object> GetFields(JObject fields, IDictionary<Guid, IRelationalObject> relationalSet, IRelationalObjectUtil relationalObjectUtil)
        {
            Dictionary<string, object> fieldDictionary = new Dictionary<string, object>();
            foreach (KeyValuePair<string, JToken> fieldElement in fields)
            {
                Guid keyValue = new Guid(fieldElement.Key);
                if (relationalSet.ContainsKey(keyValue))
                {
                    var attribElement = (AttribRelationalAdapter)relationalSet[new Guid(fieldElement.Key)];
                    if (!attribElement.Deleted)
                    {
                        var value = CalculateFieldValue(attribElement, fieldElement.Value, relationalObjectUtil);
                        fieldDictionary.Add(attribElement.AttribSrc, value);
                    }
                }
            }
            return fieldDictionary;
        }

        /// <summary>
        /// Chooses the conversion in a fixed order. If the attribute has a related entity, an
        /// IDWORKINGTIMESCHEMA source maps the guid to a WorkingTimeSchema id, IdEntRelated 1 maps
        /// it through WfUser, a digits-only value such as "42" is kept, and anything else is looked
        /// up as an entity-value guid. If there is no related entity, IDHOLIDAYSCHEMA is always
        /// mapped, IDWORKINGTIMESCHEMA only when IdEnt is 2, and any other token is returned as is.
        /// </summary>
        private object CalculateFieldValue(AttribRelationalAdapter attribRelationalAdapter, object fieldValue, IRelationalObjectUtil relationalObjectUtil)
        {
            // The pattern also matches an empty string, which is then passed through unchanged.
            var regexToValidateIds = new Regex("^[0-9]*$");
            object value = null;
            if (fieldValue != null)
            {
                // A JSON null gives a null value, the same as a missing token.
                if (((JToken)fieldValue).Type != JTokenType.Null)
                {
                    if (attribRelationalAdapter.IdEntRelated != null)
                    {
                        if (attribRelationalAdapter.AttribSrc.ToUpper().Equals("IDWORKINGTIMESCHEMA"))
                        {
                            value = relationalObjectUtil.GetRelationGuidId(new Guid(fieldValue.ToString()), TableType.WorkingTimeSchema);
                        }
                        else if (attribRelationalAdapter.IdEntRelated.Value == 1)
                        {
                            value = relationalObjectUtil.GetRelationGuidIdIfExists(new Guid(fieldValue.ToString()), TableType.WfUser);
                        }
                        else if (regexToValidateIds.IsMatch(fieldValue.ToString()))
                        {
                            value = fieldValue;
                        }
                        else
                        {
                            value = GetRelatedEntityValue(fieldValue, relationalObjectUtil);    
                        }
                    }
                    else if (attribRelationalAdapter.AttribSrc.ToUpper().Equals("IDHOLIDAYSCHEMA"))
                    {
                        value = relationalObjectUtil.GetRelationGuidId(new Guid(fieldValue.ToString()), TableType.HolidaySchema);
                    }
                    else if (attribRelationalAdapter.IdEnt == 2 && attribRelationalAdapter.AttribSrc.ToUpper().Equals("IDWORKINGTIMESCHEMA"))
                    {
                        value = relationalObjectUtil.GetRelationGuidId(new Guid(fieldValue.ToString()), TableType.WorkingTimeSchema);
                    }
                    else
                    {
                        value = fieldValue;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Looks the guid up in the full catalog dictionary and returns the referenced entry's
        /// idEntityValue only when the entry exists and its Deleted is 0; otherwise it returns
        /// null.
        /// </summary>
        private object GetRelatedEntityValue(object fieldValue, IRelationalObjectUtil relationalObjectUtil)
        {
            Dictionary<Guid, CatalogObject> dictIntalCatalog = relationalObjectUtil.GetCatalogDictionary();
            Guid idEntityValue = new Guid(fieldValue.ToString());
            if (dictIntalCatalog.ContainsKey(idEntityValue))
            {
                CatalogObject localCatalog = dictIntalCatalog[idEntityValue];
                if (localCatalog.Deleted == 0)
                {
                    JObject localCatalogContent = JObject.Parse(localCatalog.Content);
                    return localCatalogContent["idEntityValue"].ToObject<object>();
                }
            }
            return null;
        }
    }
}
