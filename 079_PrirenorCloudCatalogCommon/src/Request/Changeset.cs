/*
 * Wraps the catalog objects sent under the JSON key "changeSet", and parses that form back from
 * text.
 */
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using ServiceStack.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Request
{
    [DataContract]
    public class Changeset
    {
        [DataMember(Name = "changeSet")] public List<CatalogObject> Changes { get; set; }

        internal static Changeset FromJson(ObjectDefinitionManager objectDefinitionManager, string text)
        {
            var jsonObject = JsonSerializer.DeserializeFromString<JsonObject>(text).Get<JsonArrayObjects>("changeSet");

            // Only the "changeSet" array is read. When it is absent the method returns null, not
            // an empty changeset.
            if (jsonObject == null)
            {
                return null;
            }
            // A new client builder is created for each element, and every builder shares the same
            // definition manager.
            var objects = jsonObject.ConvertAll(o => CatalogObjectBuilder.ForClient(objectDefinitionManager).FromJsonObject(o, CatalogObjectBuilder.ContentTypeSerializer.Text, false, CatalogObjectBuilder.ContentTypeDeserializer.Text));
            return new Changeset { Changes = objects };
        }
    }
}
