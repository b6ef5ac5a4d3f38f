/*
 * Supplies the fixed set of embedded system-metadata payloads, keyed by name. The name-to-bytes
 * map is built on first use through the Resources property and then reused, so both public methods
 * read the same map. LoadResources wraps each entry in a new SystemMetadataResource, while
 * GetAllNameFilesResources returns only the names.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.Server.SystemMetadata.Entities;
using System.Linq;
using Prirenor.Catalog.Server.SystemMetadata.Resources;
using Prirenor.Injection.Attributes;

namespace Prirenor.Catalog.Server.SystemMetadata.LoaderResources
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class SystemMetadaResourcesLoader : ISystemMetadaResourcesLoader
    {
        /// <summary>
        /// Stays null until Resources is first read; only that property assigns it.
        /// </summary>
        private Dictionary<string, byte[]> _resources;

        /// <summary>
        /// The ?? assignment builds the map once, and later reads return the cached dictionary.
        /// </summary>
        private Dictionary<string, byte[]> Resources => _resources ?? (_resources = Initialize());

        /// <summary>
        /// Each key becomes a resource's nameResource, which the converter parses with Enum.Parse
        /// as an Objects member. A key must therefore match a member name exactly, case included,
        /// or conversion throws. Keys must also be unique, because a duplicate makes the
        /// initializer's Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, byte[]> Initialize()
        {
            return new Dictionary<string, byte[]>
            {
                {"Language", SystemMetadataResources.Language},
                {"LayoutDefinition", SystemMetadataResources.LayoutDefinition},
                {"Holidays", SystemMetadataResources.Holidays},
                {"WorkCalendar", SystemMetadataResources.WorkCalendar},
                {"CaseNumber", SystemMetadataResources.CaseNumber},
                {"Assembly", SystemMetadataResources.Assembly},
                {"AssemblyClass", SystemMetadataResources.AssemblyClass},
                {"UserProperty", SystemMetadataResources.UserProperty},
                {"BR_Rule", SystemMetadataResources.BR_Rule},
                {"EnvironmentConfiguration", SystemMetadataResources.EnvironmentConfiguration},
                {"BusinessConfiguration", SystemMetadataResources.BusinessConfiguration},
                {"LDAPConfiguration", SystemMetadataResources.LDAPConfiguration},
                {"UserGroup", SystemMetadataResources.UserGroup},
                {"Dimension", SystemMetadataResources.Dimension},
                {"Authentication", SystemMetadataResources.Authentication},
                {"JobScheduler", SystemMetadataResources.JobScheduler},
                {"CustomizedColumn", SystemMetadataResources.CustomizedColumn},
                {"EntityValue", SystemMetadataResources.EntityValue},
                {"Entity", SystemMetadataResources.Entity},
                {"Attribute", SystemMetadataResources.Attribute},
                {"Fact", SystemMetadataResources.Fact},
                {"InternalFunction", SystemMetadataResources.InternalFunction},
                {"OAuth2ServerApplication", SystemMetadataResources.OAuth2ServerApplication},
                {"WebPage", SystemMetadataResources.WebPage},
                {"SoaService", SystemMetadataResources.SoaService},
                {"BR_RuleFamily", SystemMetadataResources.BR_RuleFamily},
                {"VocabularyJson", SystemMetadataResources.VocabularyJson},
                {"CollectorThresholds", SystemMetadataResources.CollectorThresholds}
            };
        }

        /// <summary>
        /// Each call creates new wrapper objects, but their bytes fields point at the arrays held
        /// in the cached map. Altering the contents of one wrapper's array therefore shows up in
        /// later loads.
        /// </summary>
        public List<SystemMetadataResource> LoadResources()
        {
            return Resources.Select(resource => new SystemMetadataResource
            {
                nameResource = resource.Key,
                bytes = resource.Value
            }).ToList();
        }

        /// <summary>
        /// Returns the 28 names without touching the byte arrays. If nothing has read the map yet,
        /// this call also triggers its one-time build.
        /// </summary>
        public string[] GetAllNameFilesResources()
        {
            return Resources.Select(x => x.Key).ToArray();
        }
    }
}
