/*
 * Turns entity-handler results into JSONObject trees for REST responses, with one public Serialize
 * overload for each input shape: a business-key map, a titled list of administrable entities,
 * paged metadata, entity instances, and entity admin records. Each call builds a new object from
 * its argument alone. The class has no fields, so the overloads can be called in any order.
 * Private helpers shape the shared parts: EntityInfo serves both the metadata and admin-list
 * overloads, ListJsonObject wraps the administrable list, and EntityHeaders builds the column
 * descriptions.
 */
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.JSON;
using PrireNor.Web.Services.Rest.EntityHandler.Model.Response;
using PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.EntityHandler.Serializer
{
    [DefaultInterfaceImplementation]
    class JsonEntityHandlerSerializer : IJsonEntityHandlerSerializer
    {
        /// <summary>
        /// Produces {"values":[{"idSurrogateKey":v,"businessKeys":[k1,k2]}]}, with one element per
        /// dictionary entry in enumeration order. An empty dictionary still yields "values" as an
        /// empty array.
        /// </summary>
        public JSONObject Serialize(Dictionary<EntityBusinessKey, object> value)
        {
            var jsonObject = new JSONObject();
            var jsonArray = new JSONArray();

            foreach (KeyValuePair<EntityBusinessKey, object> kvp in value)
            {
                var entityJson = new JSONObject();
                var jsonBusinessKeys = new JSONArray();
                // The businessKeys array keeps the order of KeyValues, so the position of each
                // value in the output matches its position in the key.
                foreach (object businessKey in kvp.Key.KeyValues)
                {
                    jsonBusinessKeys.put(businessKey);
                }
                entityJson.put("idSurrogateKey", kvp.Value);
                entityJson.put("businessKeys", jsonBusinessKeys);
                jsonArray.put(entityJson);
            }
            jsonObject.put("values", jsonArray);
            return jsonObject;
        }

        /// <summary>
        /// Item1 becomes the title and Item2 supplies the items. The items are not returned
        /// directly but nested by ListJsonObject under administrableEntities.
        /// </summary>
        public JSONObject Serialize(Tuple<string, List<EntityAdministrable>> entities)
        {
            //items    
            var jsonArray = new JSONArray();

            foreach (EntityAdministrable entity in entities.Item2)
            {
                var jsonObjectOP = new JSONObject();
                jsonObjectOP.put("idEnt", entity.IdEnt);
                jsonObjectOP.put("entType", entity.EntDisplayName);
                jsonObjectOP.put("entDisplayName", entity.EntDisplayName);
                jsonObjectOP.put("entContentType", entity.EntContentType);
                jsonObjectOP.put("entAdministrable", entity.EntAdministrable);
                jsonObjectOP.put("dplyEnt", entity.DplyEnt);
                jsonObjectOP.put("guidEnt", entity.GuidEnt);

                jsonArray.put(jsonObjectOP);
            }
            return ListJsonObject(jsonArray, entities.Item1);
        }

        /// <summary>
        /// Combines three sources into one response. Headers are rebuilt through EntityHeaders,
        /// rows are inserted as given, and the admin record goes through EntityInfo. The paging
        /// fields are renamed: TotalRecords goes to "records", TotalPages to "total" and ActualPage
        /// to "page".
        /// </summary>
        public JSONObject Serialize(EntityMetadata entityMetadata)
        {
            var jsonObject = new JSONObject();

            JSONArray jsonArrayHeader = EntityHeaders(entityMetadata.EntityHeaderList);
            // EntityDataList is already a JSONArray, so it is attached without any per-row
            // conversion.
            JSONArray jsonArrayRows = entityMetadata.EntityDataList;
            JSONObject entityAdminInfoJson = EntityInfo(entityMetadata.EntityAdmin);

            jsonObject.put("header", jsonArrayHeader);
            jsonObject.put("rows", jsonArrayRows);
            jsonObject.put("entity", entityAdminInfoJson);

            jsonObject.put("records", entityMetadata.PagInfo.TotalRecords);
            jsonObject.put("total", entityMetadata.PagInfo.TotalPages);
            jsonObject.put("page", entityMetadata.PagInfo.ActualPage);

            return jsonObject;
        }

        /// <summary>
        /// Each instance becomes a flat object that starts with "id" from its surrogate key. Every
        /// entry of Values is then added as its own property. The attribute names from
        /// EntityInformation are added once at the top level, not per entity.
        /// </summary>
        public JSONObject Serialize(EntityHandlerResponseInfo responseInfo)
        {
            var jsonObject = new JSONObject();

            var jsonArray = new JSONArray();

            foreach (EntityVO entity in responseInfo.EntityInstances)
            {
                var entityJson = new JSONObject();
                entityJson.put("id", entity.SurrogateKeyValue);
                foreach (string key in entity.Values.Keys)
                {
                    entityJson.put(key, entity.Values[key]);
                }
                jsonArray.put(entityJson);
            }
            jsonObject.put("entities", jsonArray);
            jsonObject.put("displayAttributeName", responseInfo.EntityInformation.DisplayAttrib);
            jsonObject.put("selfRecursiveAttributeName", responseInfo.EntityInformation.SelfRecursiveAttribName);
            jsonObject.put("orderAttributeName", responseInfo.EntityInformation.OrderAttrib);
            jsonObject.put("idEntity", responseInfo.EntityInformation.IdEntity);
            return jsonObject;
        }

        /// <summary>
        /// Each item goes through the same EntityInfo helper as the "entity" part of the metadata
        /// response, so both responses use one shape for an entity.
        /// </summary>
        public JSONObject Serialize(List<EntityAdminVO> Entities)
        {
            var jsonObject = new JSONObject();

            var jsonArray = new JSONArray();

            foreach (EntityAdminVO entity in Entities)
            {
                var jsonObjectOP = EntityInfo(entity);
                jsonArray.put(jsonObjectOP);
            }
            jsonObject.put("entities", jsonArray);
            return jsonObject;
        }

        /// <summary>
        /// With the title "Admin", the result is
        /// {"administrableEntities":{"title":"Admin","entities":[...]}}.
        /// </summary>
        private JSONObject ListJsonObject(JSONArray jsonArray, string title)
        {
            //administrableEntities
            var jsonItemsProgram = new JSONObject();
            jsonItemsProgram.put("title", title);
            jsonItemsProgram.put("entities", jsonArray);

            var administrableEntitiesJson = new JSONObject();
            administrableEntitiesJson.put("administrableEntities", jsonItemsProgram);
            return administrableEntitiesJson;
        }

        /// <summary>
        /// Builds one header object per metadata entry, keeping the list order.
        /// </summary>
        private JSONArray EntityHeaders(List<EntityMetadata> EntityHeaderList)
        {
            var jsonArrayHeader = new JSONArray();

            foreach (EntityMetadata header in EntityHeaderList)
            {
                var jsonObjectHeader = new JSONObject();
                jsonObjectHeader.put("displayName", header.DisplayName);
                jsonObjectHeader.put("fieldValue", header.FieldValue);
                jsonObjectHeader.put("dataType", header.DataType);
                Guid? relatedEntity = header.RelatedEntity;
                // Only Guid.Empty leaves the "entity" key out. Any other value is written through
                // ToString.
                if (relatedEntity != Guid.Empty)
                {
                    jsonObjectHeader.put("entity", relatedEntity.ToString());
                }
                jsonObjectHeader.put("attributeType", header.AttributeType);

                jsonArrayHeader.put(jsonObjectHeader);
            }
            return jsonArrayHeader;
        }

        /// <summary>
        /// The form identifiers are emitted twice. IdDisplayForm, IdAddForm and IdEditForm are
        /// converted with ToString, while IdFormDisplay, IdFormAdd and IdFormEdit are put as they
        /// are.
        /// </summary>
        private JSONObject EntityInfo(EntityAdminVO entity)
        {
            var jsonObjectOP = new JSONObject();

            jsonObjectOP.put("idEnt", entity.IdEnt);
            jsonObjectOP.put("entName", entity.EntName);
            jsonObjectOP.put("localizedEntName", entity.LocalizedEntName);
            jsonObjectOP.put("allowViewData", entity.AllowViewData);
            jsonObjectOP.put("allowAdd", entity.AllowAdd);
            jsonObjectOP.put("allowEdit", entity.AllowEdit);
            jsonObjectOP.put("allowDelete", entity.AllowDelete);
            jsonObjectOP.put("idDisplayForm", entity.IdDisplayForm.ToString());
            jsonObjectOP.put("idAddForm", entity.IdAddForm.ToString());
            jsonObjectOP.put("idEditForm", entity.IdEditForm.ToString());
            jsonObjectOP.put("idFormDisplay", entity.IdFormDisplay);
            jsonObjectOP.put("idFormAdd", entity.IdFormAdd);
            jsonObjectOP.put("idFormEdit", entity.IdFormEdit);
            return jsonObjectOP;
        }
    }
}
