using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Multilanguage.Interfaces.Model;

namespace Prirenor.Metadata.Multilanguage
{
    /// <summary>
    /// A catalog resource in one language (010's multilanguage managers), and the translations saved
    /// back into the catalog. A translation of a resource that the catalog does not hold, such as a
    /// text of the shipped modules changed in the work portal, is saved as an extended resource (no
    /// parent) with the same uri: that is the personalization, which completes its default resource
    /// and which ResetPersonalization drops.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class ResourceServicesFacade : IResourceServicesFacade
    {
        private readonly IMetadataManager _metadataManager;
        private readonly ICatalogResourcesMultilanguageFacade _catalogResources;

        public ResourceServicesFacade(IMetadataManager metadataManager, ICatalogResourcesMultilanguageFacade catalogResources)
        {
            _metadataManager = metadataManager;
            _catalogResources = catalogResources;
        }

        public void SaveResources(string language, List<Resource> resources)
        {
            InChangeSet(() => resources.ForEach(resource => Save(language, resource, null)));
        }

        public void SaveResources(string language, Dictionary<string, ChangeSetResource> resources)
        {
            foreach (var channel in resources.Values)
            {
                InChangeSet(() => channel.Resources.ForEach(resource => Save(language, resource, channel.CachedResources)));
            }
        }

        public void ResetPersonalization()
        {
            var defaultUris = new HashSet<string>(_catalogResources.GetDefaultResources().Select(r => r.Uri));
            InChangeSet(() =>
            {
                foreach (var personalization in _catalogResources.GetExtendedResources().Where(r => defaultUris.Contains(r.Uri)))
                {
                    _metadataManager.Delete(personalization.Id.Value, false);
                }
            });
        }

        public List<CatalogResource> GetCatalogResources()
        {
            return _metadataManager.GetAll<CatalogResource>(LoadType.FullLoad);
        }

        /// <summary>Its value in the language; its default value, that of the default language.</summary>
        public Resource ConvertToResource(CatalogResource resource, string language, string defaultLanguage)
        {
            return new Resource
            {
                Id = resource.Id ?? Guid.Empty,
                Category = resource.Category,
                Uri = resource.Uri,
                Field = resource.Field,
                Key = resource.Uri,
                Value = ValueIn(resource, language),
                DefaultValue = resource.DefaultValue ?? ValueIn(resource, defaultLanguage)
            };
        }

        /// <summary>The catalog read is the workspace's own, so its resources are its personalization.</summary>
        public Resource ConvertToResource(CatalogResource resource, string language, string defaultLanguage, Guid workspaceId)
        {
            return ConvertToResource(resource, language, defaultLanguage);
        }

        /// <summary>A default resource gives its default text, or its first translation, as value.</summary>
        public Resource ConvertToDefaultResource(CatalogResource defaultResource)
        {
            var value = defaultResource.DefaultValue ?? defaultResource.Languages.Select(l => l.Value).FirstOrDefault();
            var resource = ConvertToResource(defaultResource, null, null);
            resource.Value = value;
            resource.DefaultValue = value;
            return resource;
        }

        public Resource MergeWithDefaultResource(Resource resource, CatalogResource defaultResource)
        {
            var defaults = ConvertToDefaultResource(defaultResource);
            resource.Category = resource.Category ?? defaults.Category;
            resource.Field = resource.Field ?? defaults.Field;
            resource.Key = resource.Key ?? defaults.Key;
            resource.DefaultValue = resource.DefaultValue ?? defaults.DefaultValue;
            resource.Value = string.IsNullOrEmpty(resource.Value) ? defaults.Value : resource.Value;
            return resource;
        }

        private static string ValueIn(CatalogResource resource, string language)
        {
            return resource.Languages.Where(l => string.Equals(l.Code, language, StringComparison.OrdinalIgnoreCase)).Select(l => l.Value).FirstOrDefault();
        }

        /// <summary>
        /// Sets the resource's translation: on the catalog resource with its id (among the given
        /// ones first), else on the extended resource of its uri, made when there is none.
        /// </summary>
        private void Save(string language, Resource resource, List<CatalogResource> known)
        {
            var catalogResource = known?.FirstOrDefault(r => r.Id == resource.Id)
                ?? (resource.Id == Guid.Empty ? null : _metadataManager.GetById<CatalogResource>(resource.Id))
                ?? _catalogResources.GetExtendedResources().FirstOrDefault(r => r.Uri == resource.Uri)
                ?? new CatalogResource { Id = Guid.NewGuid(), CatalogName = resource.Uri, Uri = resource.Uri, Category = resource.Category, Field = resource.Field };
            catalogResource.Languages.RemoveAll(l => string.Equals(l.Code, language, StringComparison.OrdinalIgnoreCase));
            catalogResource.Languages.Add(new LanguageValue { Code = language, Value = resource.Value });
            _metadataManager.Save(catalogResource);
        }

        private void InChangeSet(Action action)
        {
            _metadataManager.BeginChangeSet();
            try
            {
                action();
                _metadataManager.CommitChangeSet();
            }
            catch
            {
                _metadataManager.RollbackChangeSet();
                throw;
            }
        }
    }
}
