/*
 * Lists, groups and saves the catalog's translatable resources through the metadata manager. The
 * listing methods all start from WithParentTypes, which loads every resource and tags it with its
 * parent's object type, then filter on that tag: SubModule gives the defaults, Module gives the
 * internal ones, and GetAll keeps everything else. Lookups by parent id skip the tagging and ask
 * the metadata manager directly. The methods about relational tables of objects always throw
 * NotSupportedException, and SaveResources groups its writes in one change set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Multilanguage
{
    /// <summary>
    /// The translatable resources of the catalog (Resource objects) by the object they belong to: the
    /// default resources are those of the shipped modules (their parent is a SubModule, as 011's
    /// multilanguage registers order them: module, submodule, resource), the extended ones have no
    /// parent, the others belong to a metadata object (a form, an entity, ...).
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CatalogResourcesMultilanguageFacade : ICatalogResourcesMultilanguageFacade
    {
        /// <summary>The kinds whose names can be localized: those LocalizableMetadata has a key for.</summary>
        private static readonly Objects[] LocalizableTypes =
        {
            Objects.Application, Objects.Entity, Objects.Workflow, Objects.Fact, Objects.CustomizedResultColumn, Objects.UserProperty,
            Objects.Category, Objects.ScopeItemDef, Objects.EntityAction, Objects.FunctionalArea, Objects.Phase, Objects.ProcessShortcut,
            Objects.ColumnClassification, Objects.MySearch, Objects.UserGroup, Objects.EntityTrigger, Objects.EntityVirtualCollection, Objects.Attrib
        };

        /// <summary>The kinds whose subtypes are localized, by subtype.</summary>
        private static readonly Dictionary<LocalizableMetadataSubType, Objects> SubTypes = new Dictionary<LocalizableMetadataSubType, Objects>
        {
            { LocalizableMetadataSubType.Area, Objects.Area }, { LocalizableMetadataSubType.Location, Objects.Location },
            { LocalizableMetadataSubType.Position, Objects.OrgPosition }, { LocalizableMetadataSubType.Role, Objects.Role },
            { LocalizableMetadataSubType.Skill, Objects.Skill }, { LocalizableMetadataSubType.Transition, Objects.Transition },
            { LocalizableMetadataSubType.Task, Objects.Task }
        };

        private readonly IMetadataManager _metadataManager;
        private readonly ICatalogQLClientServices _catalog;

        public CatalogResourcesMultilanguageFacade(IMetadataManager metadataManager, ICatalogQLClientServices catalog)
        {
            _metadataManager = metadataManager;
            _catalog = catalog;
        }

        public List<CatalogResource> GetAll()
        {
            // Keeps parentless resources (tagged COMMON), module resources and those of other
            // objects; only the defaults are left out.
            return WithParentTypes().Where(r => r.Value != Objects.SubModule).Select(r => r.Key).ToList();
        }

        public List<CatalogResource> GetAllExcept(List<int> excludedTypes)
        {
            // Compares the parent type as an int, and a null list keeps everything. For example,
            // passing (int)Objects.SubModule gives the same list as GetAll.
            return WithParentTypes().Where(r => excludedTypes == null || !excludedTypes.Contains((int)r.Value)).Select(r => r.Key).ToList();
        }

        public List<CatalogResource> GetDefaultResources()
        {
            return WithParentTypes().Where(r => r.Value == Objects.SubModule).Select(r => r.Key).ToList();
        }

        public IEnumerable<LocalizableMetadata> GetLocalizableMetadata()
        {
            // The 18 plain kinds come first with no subtype, then one entry per SubTypes pair, 25
            // in all, in a fresh list on each call.
            return LocalizableTypes.Select(type => new LocalizableMetadata(type, null))
                .Concat(SubTypes.Select(subType => new LocalizableMetadata(subType.Value, subType.Key)))
                .ToList();
        }

        public List<CatalogResource> GetResources(Guid parentId)
        {
            // Both parent lookups read the metadata manager directly and skip the parent-type
            // tagging.
            return _metadataManager.GetByParentId<CatalogResource>(parentId);
        }

        public List<CatalogResource> GetExtendedResources()
        {
            return _metadataManager.GetByParentId<CatalogResource>(null);
        }

        /// <summary>The resources of the modules themselves (not of a submodule).</summary>
        public List<CatalogResource> GetInternalResources()
        {
            return WithParentTypes().Where(r => r.Value == Objects.Module).Select(r => r.Key).ToList();
        }

        public List<CatalogResource> GetPrirenorObjectsResources(string prirenorTable)
        {
            throw new NotSupportedException("The resources of the relational tables of objects are not held in the catalog.");
        }

        public List<CatalogResource> GetDefaultPrirenorObject()
        {
            throw new NotSupportedException("The resources of the relational tables of objects are not held in the catalog.");
        }

        public IDictionary<Guid, IList<CatalogResource>> GetResources(IList<Guid> parentsIds)
        {
            // Distinct stops a repeated id from making ToDictionary throw. Each remaining id costs
            // one GetResources call, so three ids where one repeats mean two queries.
            return parentsIds.Distinct().ToDictionary(id => id, id => (IList<CatalogResource>)GetResources(id));
        }

        public void SaveResources(List<CatalogResource> resources)
        {
            // All saves share one change set. If any Save throws, everything saved so far is
            // rolled back and the original exception is rethrown unchanged. A null list also ends
            // here, because its NullReferenceException is thrown inside the try, while an empty
            // list commits an empty change set.
            _metadataManager.BeginChangeSet();
            try
            {
                resources.ForEach(_metadataManager.Save);
                _metadataManager.CommitChangeSet();
            }
            catch
            {
                _metadataManager.RollbackChangeSet();
                throw;
            }
        }

        public void SaveResource(CatalogResource resource)
        {
            // Saved on its own, outside any change set, so nothing rolls it back if a later save
            // fails.
            _metadataManager.Save(resource);
        }

        public List<LocalizePropertyObjects> GetObjectsProperties(int idPrirenorTable, string prirenorTable, Objects type)
        {
            throw new NotSupportedException("The resources of the relational tables of objects are not held in the catalog.");
        }

        /// <summary>The category of a table's resources: "prirenorObjects." and the name without blanks, first letter lower.</summary>
        public string BuildCategoryName(string displayNameTable)
        {
            var name = (displayNameTable ?? string.Empty).Replace(" ", string.Empty);
            // Only spaces are removed. For example, "Customer Orders" becomes
            // "prirenorObjects.customerOrders", and null or all spaces gives "prirenorObjects.".
            return "prirenorObjects." + (name.Length == 0 ? name : char.ToLowerInvariant(name[0]) + name.Substring(1));
        }

        /// <summary>Every resource with the type of its parent (COMMON for none).</summary>
        private Dictionary<CatalogResource, Objects> WithParentTypes()
        {
            // Maps parent id to type for this call only, so each distinct parent costs one catalog
            // lookup: 40 resources under 3 parents make 3 GetTypeById calls. The map is rebuilt on
            // every call, so each listing method reloads all resources.
            var parentTypes = new Dictionary<Guid, Objects>();
            return _metadataManager.GetAll<CatalogResource>(LoadType.FullLoad).ToDictionary(resource => resource, resource =>
            {
                // A parentless resource is tagged COMMON without asking the catalog.
                if (!resource.ParentId.HasValue)
                {
                    return Objects.COMMON;
                }
                Objects type;
                if (!parentTypes.TryGetValue(resource.ParentId.Value, out type))
                {
                    parentTypes[resource.ParentId.Value] = type = _catalog.GetTypeById(resource.ParentId);
                }
                return type;
            });
        }
    }
}
