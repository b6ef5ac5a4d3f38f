using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interfaces
{
    /// <summary>
    /// A metadata object and its catalog object: the properties its [Metadata] attribute marks as the
    /// catalog's own (id, name, parent, deploy-on-parent, override flag, type) are the catalog object's
    /// fields, the others (and those marked Ignore left out) are its JSON content, as 026's CatalogQL
    /// serializer stores the objects it handles; a property marked Content holds the content itself
    /// (a form's JSON).
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class MetadataSerializer : IMetadataSerializer
    {
        private static readonly JsonSerializerSettings ContentSettings = new JsonSerializerSettings
        {
            ContractResolver = new ContentContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };

        public T Deserialize<T>(CatalogObject catalogObject) where T : MetadataObjectAdapter
        {
            var metadataObject = Deserialize<T>(catalogObject.Content);
            // The catalog's fields win over anything the content holds.
            metadataObject.Id = catalogObject.Id;
            metadataObject.CatalogName = catalogObject.Name;
            metadataObject.ParentId = catalogObject.ParentId;
            metadataObject.DeployOnParent = catalogObject.DeployOnParent;
            metadataObject.HasOverride = catalogObject.HasOverride;
            return metadataObject;
        }

        public T Deserialize<T>(string content) where T : MetadataObjectAdapter
        {
            return (T)Deserialize(typeof(T), content);
        }

        internal static MetadataObjectAdapter Deserialize(Type type, string content)
        {
            var contentProperty = ContentProperty(type);
            var metadataObject = string.IsNullOrWhiteSpace(content) || contentProperty != null ? null : JsonConvert.DeserializeObject(content, type, ContentSettings);
            var result = (MetadataObjectAdapter)(metadataObject ?? Activator.CreateInstance(type));
            contentProperty?.SetValue(result, content);
            return result;
        }

        private static PropertyInfo ContentProperty(Type type)
        {
            return type.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<MetadataAttribute>(true)?.PropertyType == PropertyType.Content);
        }

        /// <summary>
        /// The catalog object of a metadata object, stored under the given catalog type.
        /// </summary>
        internal static CatalogObject Serialize(MetadataObjectAdapter metadataObject, Objects type)
        {
            return new CatalogObject
            {
                Id = metadataObject.Id ?? Guid.Empty,
                ParentId = metadataObject.ParentId,
                Name = metadataObject.CatalogName,
                Type = type,
                DeployOnParent = metadataObject.DeployOnParent ?? false,
                HasOverride = metadataObject.HasOverride,
                Content = ContentProperty(metadataObject.GetType()) is PropertyInfo content
                    ? (string)content.GetValue(metadataObject)
                    : JsonConvert.SerializeObject(metadataObject, ContentSettings)
            };
        }

        /// <summary>
        /// Leaves out of the content the properties that are catalog fields or marked Ignore.
        /// </summary>
        private class ContentContractResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                var metadata = member.GetCustomAttribute<MetadataAttribute>(true);
                if (metadata != null && metadata.PropertyType != PropertyType.None && metadata.PropertyType != PropertyType.Reference
                    && metadata.PropertyType != PropertyType.Children)
                {
                    property.Ignored = true;
                }
                return property;
            }
        }
    }
}
