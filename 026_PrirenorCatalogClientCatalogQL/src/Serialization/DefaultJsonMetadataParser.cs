/*
 * Strips the catalog object's own top-level fields (Id, ParentId, Name, Type, DeployOnParent,
 * OverrideStyle, HasOverride) from its JSON Content and writes Content back as compact JSON.
 * Deserialize leaves objects unchanged.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Prirenor.Catalog.Client.CatalogQL.Serialization
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class DefaultJsonMetadataParser : ICatalogQLClientParser
    {
        public void Deserialize(CatalogObject obj)
        {
            // Only serialize parts of appliction
            return;
        }

        public void Serialize(CatalogObject obj)
        {
            // Content must hold a JSON object; JObject.Parse throws on an array or on text that is
            // not JSON.
            var content = JObject.Parse(obj.Content);
            // Key lookups are case-sensitive, so a lowercase "id" is kept.
            if (content["Id"] != null) { content.Remove("Id"); }
            if (content["ParentId"] != null) { content.Remove("ParentId"); }
            if (content["Name"] != null) { content.Remove("Name"); }
            if (content["Type"] != null) { content.Remove("Type"); }
            if (content["DeployOnParent"] != null) { content.Remove("DeployOnParent"); }
            if (content["OverrideStyle"] != null) { content.Remove("OverrideStyle"); }
            if (content["HasOverride"] != null) { content.Remove("HasOverride"); }
            obj.Content = content.ToString(Formatting.None);
        }
    }
}
