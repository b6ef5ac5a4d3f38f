/*
 * Applies an uploaded spreadsheet of resources for one language. Each category's rows are matched
 * by Uri against the existing resources, and only rows whose value differs are kept. Changed rows
 * are saved in one call through the resource services facade, after which the upload output
 * refreshes the resources. The result is whether any category already had resources, plus the
 * number of categories that had changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Metadata.Multilanguage.Interfaces.Model;
using PrireNor.Defs;

namespace PrireNor.Resources.Multilanguage
{
    internal class ExcelUploadManager
    {
        /// <summary>
        /// Static, so uploads from every instance run one at a time.
        /// </summary>
        private static readonly object _lockObject = new object();
        private readonly IResourceServicesFacade _resourceServicesFacade;

        public ExcelUploadManager(IResourceServicesFacade resourceServicesFacade)
        {
            _resourceServicesFacade = resourceServicesFacade;
        }

        public Tuple<bool, int> UploadExcelLanguage(IResourceHelper resourceHelper, IUploadOutput uploadOutput, Dictionary<string, List<Resource>> resources, string languageName)
        {
            bool doUpdateResources = false;
            int uploadCount = 0;
            lock (_lockObject)
            {
                // Throws for an unknown culture name; for a neutral name it returns a specific
                // culture, e.g. "es" gives "es-ES".
                var customCulture = CultureInfo.CreateSpecificCulture(languageName);
                Dictionary<string, ChangeSetResource> resourceChangeset = new Dictionary<string, ChangeSetResource>();
                var affectedResources = new List<Resource>();
                foreach (var category in resources)
                {
                    var categoryName = category.Key;
                    var oldCategoryResources = resourceHelper.GetResources(languageName, categoryName);

                    // True when any category processed so far has existing resources.
                    doUpdateResources |= oldCategoryResources.Count > 0;
                    var changedResources = GetChangedItems(oldCategoryResources, category.Value);

                    if (changedResources.Count > 0)
                    {
                        // Strips one leading "EXT_" and then adds one, so "EXT_Title" and "Title"
                        // both end as "EXT_Title"; this edits the copies made by GetChangedItems,
                        // not the uploaded objects.
                        if (categoryName.Equals("extended"))
                        {
                            RemoveExtendedPrefix(changedResources);
                            AddExtendedPrefix(changedResources);
                        }
                        resourceChangeset.Add(categoryName, new ChangeSetResource
                        {
                            Resources = changedResources
                        });
                        affectedResources.AddRange(changedResources);
                    }
                }

                if (resourceChangeset.Count > 0)
                {
                    // Counts categories with changes, not resources: 5 changed rows in 2
                    // categories give 2.
                    uploadCount = resourceChangeset.Count;
                    SaveResources(resourceHelper, languageName, resourceChangeset);
                    // With "es" the list is "es-ES" then "es"; with "fr-FR" it is only "fr-FR".
                    List<string> updatedLanguages = new List<string> { customCulture.Name };
                    if (!customCulture.Name.Equals(languageName))
                    {
                        updatedLanguages.Add(languageName);
                    }
                    uploadOutput.UpdateResources(updatedLanguages, affectedResources);
                }

                return new Tuple<bool, int>(doUpdateResources, uploadCount);
            }
        }

        /// <summary>
        /// Attaches the full catalog resource list to every category changeset before saving them
        /// together for the language.
        /// </summary>
        private void SaveResources(IResourceHelper resourceHelper, string languageName, Dictionary<string, ChangeSetResource> resources)
        {
            if (string.IsNullOrEmpty(languageName))
            {
                throw new CResourceException(BaseApplicationException.ENumberError.ERROR_VALIDATING_CULTURE, "Error: No Culture Selected");
            }

            var cachedResources = resourceHelper.GetAllResources();
            foreach (var channel in resources.Keys)
            {
                resources[channel].CachedResources = cachedResources;
            }

            _resourceServicesFacade.SaveResources(languageName, resources);
        }

        private void RemoveExtendedPrefix(IEnumerable<Resource> resources)
        {
            foreach (var resource in resources)
            {
                if (resource.Key.StartsWith("EXT_"))
                {
                    resource.Key = resource.Key.Substring(4);
                }
            }
        }

        private void AddExtendedPrefix(IEnumerable<Resource> resources)
        {
            foreach (var resource in resources)
            {
                resource.Key = string.Format("EXT_{0}", resource.Key);
            }
        }

        /// <summary>
        /// Inner join on Uri: uploaded rows with no existing match, and existing rows with no
        /// uploaded row, are dropped, and a Uri found twice yields one pair per match.
        /// </summary>
        private List<Resource> GetChangedItems(IEnumerable<Resource> oldList, IEnumerable<Resource> newList)
        {
            return oldList.Join(
                    newList,
                    oldResources => oldResources.Uri,
                    newResources => newResources.Uri,
                    (oldResources, newResources) => new { oldResources, newResources })
                .Where(a => a.oldResources.Value != a.newResources.Value)
                .Select(a => new Resource
                {
                    Category = a.oldResources.Category,
                    Value = a.newResources.Value,
                    Field = a.oldResources.Field,
                    Uri = a.oldResources.Uri,
                    Key = a.oldResources.Key,
                    Id = a.oldResources.Id,
                    DefaultValue = a.oldResources.DefaultValue
                })
                .ToList();
        }
    }

}
