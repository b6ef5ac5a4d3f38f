/*
 * Builds the built-in system catalog objects from UTF-8 JSON byte arrays held as resources, one
 * array per object type. Each array deserializes with Json.NET into a list of CatalogObjects,
 * which are marked as system, given their content as resolved content and have a missing parent
 * replaced by Guid.Empty. Callers can load every type, one type, or every type with root objects
 * attached to a workspace; the type-to-resource map is rebuilt and the JSON deserialized on each
 * call, so each call returns new object instances.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using Prirenor.Injection.Attributes;
using Prirenor.Catalog.Server.SystemMetadata.Resources;

namespace Prirenor.Catalog.Server.SystemMetadata
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class SystemMetadataMemoryLoader : ISystemMetadataMemoryLoader
    {
        /// <summary>
        /// Loads the system metadata with workspace.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <returns></returns>
        public List<CatalogObject> LoadSystemMetadataWithWorkspace(Guid workspace)
        {
            // LoadSystemMetadata has already turned every null ParentId into Guid.Empty, so the
            // objects reaching the assignment below are those with an empty parent.
            List<CatalogObject> systemMetadata = LoadSystemMetadata();
            foreach (CatalogObject obj in systemMetadata)
            {
                // Objects with a real parent keep it; for example, a parent of Guid.Empty becomes
                // the workspace id, while an existing parent id is left as is.
                if (obj.ParentId.HasValue && obj.ParentId.Value != Guid.Empty)
                {
                    continue;
                }
                obj.ParentId = workspace;
            }
            return systemMetadata;
        }

        /// <summary>
        /// Loads the system metadata.
        /// </summary>
        /// <returns></returns>
        public List<CatalogObject> LoadSystemMetadata()
        {
            List<CatalogObject> listResult = new List<CatalogObject>();

            // Every mapped type is loaded and the objects of all types are concatenated into one
            // list.
            foreach (var resourceContent in GetResourceValues().Values)
            {
                // Each resource holds a JSON array, so one resource can yield several objects.
                var catalogObject = JsonConvert.DeserializeObject<List<CatalogObject>>(
                    Encoding.UTF8.GetString(resourceContent)
                    );

                catalogObject.ForEach(x =>
                    {
                        x.IsSystem = true;
                        // System objects start with resolved content equal to their content,
                        // which, with IsSystem, keeps them out of the data store's background save
                        // of unresolved content.
                        x.StringContentResolved = x.Content;
                    // A null parent is stored as Guid.Empty, which LoadSystemMetadataWithWorkspace
                    // treats as a root.
                    x.ParentId = x.ParentId.HasValue ? (Guid)x.ParentId : Guid.Empty;
                });
                listResult.AddRange(catalogObject);
            }

            return listResult;
        }

            public List<CatalogObject> LoadSystemMetadata(Objects type)
        {
            List<CatalogObject> result = new List<CatalogObject>();

            var resourceValues = GetResourceValues();

            // A type with no resource in the map yields an empty list rather than an error.
            if (resourceValues.ContainsKey(type))
            {
                var catalogObject = JsonConvert.DeserializeObject<List<CatalogObject>>(
                    Encoding.UTF8.GetString(resourceValues[type]));

                catalogObject.ForEach(x =>
                {
                    x.IsSystem = true;
                    x.StringContentResolved = x.Content;
                    x.ParentId = x.ParentId.HasValue ? (Guid) x.ParentId : Guid.Empty;
                });
                result.AddRange(catalogObject);
            }

            return result;
        }

        /// <summary>
        /// A new map is built on each call, and a type absent from it is never loaded by this
        /// class.
        /// </summary>
        private Dictionary<Objects, byte[]> GetResourceValues()
        {
            return new Dictionary<Objects, byte[]>()
            {
                { Objects.Assembly, SystemMetadataResources.Assembly },
                { Objects.AssemblyClass, SystemMetadataResources.AssemblyClass },
                { Objects.Attribute, SystemMetadataResources.Attribute },
                { Objects.Authentication, SystemMetadataResources.Authentication },
                { Objects.BR_Rule, SystemMetadataResources.BR_Rule },
                { Objects.BR_RuleFamily, SystemMetadataResources.BR_RuleFamily },
                { Objects.BusinessConfiguration, SystemMetadataResources.BusinessConfiguration },
                { Objects.CaseNumber, SystemMetadataResources.CaseNumber },
                { Objects.CollectorThresholds, SystemMetadataResources.CollectorThresholds },
                { Objects.CustomizedColumn, SystemMetadataResources.CustomizedColumn },
                { Objects.Device, SystemMetadataResources.Device },
                { Objects.Dimension, SystemMetadataResources.Dimension },
                { Objects.Entity, SystemMetadataResources.Entity },
                { Objects.EntityValue, SystemMetadataResources.EntityValue },
                { Objects.EnvironmentConfiguration, SystemMetadataResources.EnvironmentConfiguration },
                { Objects.Fact, SystemMetadataResources.Fact },
                { Objects.Holidays, SystemMetadataResources.Holidays },
                { Objects.InternalFunction, SystemMetadataResources.InternalFunction },
                { Objects.JobScheduler, SystemMetadataResources.JobScheduler },
                { Objects.Language, SystemMetadataResources.Language },
                { Objects.LayoutDefinition, SystemMetadataResources.LayoutDefinition },
                { Objects.LDAPConfiguration, SystemMetadataResources.LDAPConfiguration },
                { Objects.OAuth2ServerApplication, SystemMetadataResources.OAuth2ServerApplication },
                { Objects.UserGroup, SystemMetadataResources.UserGroup },
                { Objects.UserProperty, SystemMetadataResources.UserProperty },
                { Objects.VocabularyJson, SystemMetadataResources.VocabularyJson },
                { Objects.WebPage, SystemMetadataResources.WebPage },
                { Objects.SoaService, SystemMetadataResources.SoaService },
                { Objects.WorkCalendar, SystemMetadataResources.WorkCalendar }
            };
        }

    }
}
