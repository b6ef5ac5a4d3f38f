/*
 * Splits a deployment catalog's objects by type into two parallel views: raw CatalogObject lists
 * for every tracked type, deleted ones included, and deserialized metadata lists for the
 * non-deleted objects of the thirteen types that have a converter. The constructor does all the
 * work in one pass. It builds the type-to-converter map and the type-to-list map, then routes each
 * catalog object through both. The converters are method-group delegates that read the typed list
 * properties when they are called, so InitializeLists must finish before the loop runs. The eleven
 * process-related types share the single ProcessObjectsCatalog list and have no converter, so they
 * are only kept raw.
 */
using Prirenor.Catalog;
using Prirenor.MD.Deployment;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Values;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.ProcessEngine.Applications;
using Prirenor.Metadata.ProcessEngine.Calendar;
using Prirenor.Metadata.Provider;
using Prirenor.Metadata.Scopes;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    /// <summary>
    /// Holds results only: everything is filled in the constructor, so later changes to
    /// Catalog.Objects are not reflected in any list here.
    /// </summary>
    internal class CatalogObjectsSet
    {

        /// <summary>
        /// The catalog passed in, kept as given; every list below is filled from its Objects
        /// collection at construction.
        /// </summary>
        public Prirenor.MD.Deployment.Catalog Catalog { get; private set; }

        /// <summary>
        /// Deserialized objects, one list per converted type, in catalog order; only items whose
        /// Deleted value is exactly 0 land in these lists.
        /// </summary>
        public List<ScopeAttribute> ScopeAttributes { get; private set; }
        public List<ScopeItemDefinition> ScopeItemDefinitions { get; private set; }
        public List<EntityValue> EntityValues { get; private set; }
        public List<Holidays> Holidays { get; private set; }
        public List<WorkCalendar> WorkCalendars { get; private set; }
        /// <summary>
        /// Entities, Attribs and Providers have public setters; each converter appends to whatever
        /// list the property holds when it runs, and after construction nothing more is appended.
        /// </summary>
        public List<Entity> Entities { get; set; }
        public List<Attrib> Attribs { get; set; }
        public List<EntitySchema> EntitySchemas { get; private set; }
        public List<EntitySchemaXsl> EntitySchemaXsls { get; private set; }
        public List<Fact> Facts { get; private set; }
        public List<Application> Applications { get; private set; }
        public List<Category> Categories { get; private set; }
        public List<Prirenor.Metadata.Provider.Provider> Providers { get; set; }

        /// <summary>
        /// Raw catalog entries per type, deleted ones included, so a list here can be longer than
        /// its typed list above; for example, one live and one deleted Entity give EntitiesCatalog
        /// two items but Entities only one.
        /// </summary>
        public List<CatalogObject> ScopeAttributesCatalog { get; private set; }
        public List<CatalogObject> ScopeItemDefinitionsCatalog { get; private set; }
        public List<CatalogObject> EntityValuesCatalog { get; private set; }
        public List<CatalogObject> HolidaysCatalog { get; private set; }
        public List<CatalogObject> WorkCalendarsCatalog { get; private set; }
        public List<CatalogObject> EntitiesCatalog { get; set; }
        public List<CatalogObject> AttribsCatalog { get; set; }
        public List<CatalogObject> EntitySchemasCatalog { get; private set; }
        public List<CatalogObject> EntitySchemaXslsCatalog { get; private set; }
        public List<CatalogObject> FactsCatalog { get; private set; }
        public List<CatalogObject> ApplicationsCatalog { get; private set; }
        public List<CatalogObject> CategoriesCatalog { get; private set; }
        public List<CatalogObject> ProvidersCatalog { get; set; }
        /// <summary>
        /// Shared by the eleven process object types (WfClass, Task, Workflow and the rest), so its
        /// items are told apart only by their own Type, not by the list they are in.
        /// </summary>
        public List<CatalogObject> ProcessObjectsCatalog { get; set; }

        /// <summary>
        /// Routing map from type to raw list; each value is the same list instance as the matching
        /// *Catalog property, which is why adding through the dictionary fills those properties. A
        /// type with no entry is not filed at all.
        /// </summary>
        private Dictionary<Prirenor.Catalog.Objects, List<CatalogObject>> CatalogObjectsDictionary;
        /// <summary>
        /// Used by every converter to turn a CatalogObject into its metadata type.
        /// </summary>
        private readonly IMetadataSerializer _serializer;
        /// <summary>
        /// Map from type to converter; a type with no entry is never deserialized, whatever its
        /// Deleted flag.
        /// </summary>
        private Dictionary<Prirenor.Catalog.Objects, Action<CatalogObject>> _catalogObjectConverters;

        public CatalogObjectsSet(Prirenor.MD.Deployment.Catalog catalog, IMetadataSerializer serializer)
        {
            // Must be set before the loop below, because the converters call it while the loop
            // runs.
            _serializer = serializer;
            Catalog = catalog;
            // Both maps must exist before the loop; the converter map holds only delegates, while
            // the lists they append to are created by InitializeLists.
            InitializeCatalogObjectConverters();
            InitializeLists();
            foreach (var item in catalog.Objects)
            {
                // Raw filing ignores Deleted, so deleted objects of a tracked type still appear in
                // the *Catalog lists.
                if (CatalogObjectsDictionary.ContainsKey(item.Type))
                {
                    CatalogObjectsDictionary[item.Type].Add(item);
                }
                // Only objects whose Deleted value is exactly 0 are deserialized; any other value
                // skips conversion.
                if (item.Deleted == 0 && _catalogObjectConverters.ContainsKey(item.Type))
                {
                    // The converter deserializes the object and appends it to the matching typed
                    // list; an exception from the serializer is not caught and leaves the
                    // constructor.
                    _catalogObjectConverters[item.Type](item);
                }
            }
        }

        private void InitializeCatalogObjectConverters()
        {
            // Uses indexer assignment, so a repeated key would replace its earlier converter
            // rather than throw; each type is set here once.
            _catalogObjectConverters = new Dictionary<Prirenor.Catalog.Objects, Action<CatalogObject>>();
            _catalogObjectConverters[Prirenor.Catalog.Objects.ScopeAttribute] = ConvertInScopeAttribute;
            _catalogObjectConverters[Prirenor.Catalog.Objects.ScopeItemDefinition] = ConvertInScopeItemDefinition;
            _catalogObjectConverters[Prirenor.Catalog.Objects.Holidays] = ConvertInHolidays;
            _catalogObjectConverters[Prirenor.Catalog.Objects.EntityValue] = ConvertInEntityValue;
            _catalogObjectConverters[Prirenor.Catalog.Objects.WorkCalendar] = ConvertInWorkCalendar;
            _catalogObjectConverters[Prirenor.Catalog.Objects.Entity] = ConvertInEntity;
            _catalogObjectConverters[Prirenor.Catalog.Objects.Attrib] = ConvertInAttrib;
            _catalogObjectConverters[Prirenor.Catalog.Objects.EntitySchema] = ConvertInEntitySchema;
            _catalogObjectConverters[Prirenor.Catalog.Objects.EntitySchemaXsl] = ConvertInEntitySchemaXsl;
            _catalogObjectConverters[Prirenor.Catalog.Objects.Fact] = ConvertInFact;
            _catalogObjectConverters[Prirenor.Catalog.Objects.Application] = ConvertInApplication;
            _catalogObjectConverters[Prirenor.Catalog.Objects.Category] = ConvertInCategory;
            _catalogObjectConverters[Prirenor.Catalog.Objects.Provider] = ConvertInProvider;
        }

        /// <summary>
        /// Each ConvertIn method follows the same pattern: it deserializes with the shared
        /// serializer into the concrete type, then appends the result to its list, which keeps
        /// catalog order.
        /// </summary>
        private void ConvertInScopeAttribute(CatalogObject catalogObject)
        {
            ScopeAttribute scopeAttribute = _serializer.Deserialize<ScopeAttribute>(catalogObject);
            ScopeAttributes.Add(scopeAttribute);
        }

        private void ConvertInScopeItemDefinition(CatalogObject catalogObject)
        {
            ScopeItemDefinition item = _serializer.Deserialize<ScopeItemDefinition>(catalogObject);
            ScopeItemDefinitions.Add(item);
        }

        private void ConvertInHolidays(CatalogObject catalogObject)
        {
            Holidays item = _serializer.Deserialize<Holidays>(catalogObject);
            // Holidays here is the list property, which shares its name with the Holidays type
            // used on the line above.
            Holidays.Add(item);
        }

        private void ConvertInEntityValue(CatalogObject catalogObject)
        {
            EntityValue item = _serializer.Deserialize<EntityValue>(catalogObject);
            EntityValues.Add(item);
        }

        private void ConvertInWorkCalendar(CatalogObject catalogObject)
        {
            WorkCalendar item = _serializer.Deserialize<WorkCalendar>(catalogObject);
            WorkCalendars.Add(item);
        }

        private void ConvertInEntity(CatalogObject catalogObject)
        {
            Entity item = _serializer.Deserialize<Entity>(catalogObject);
            Entities.Add(item);
        }

        private void ConvertInAttrib(CatalogObject catalogObject)
        {
            Attrib item = _serializer.Deserialize<Attrib>(catalogObject);
            Attribs.Add(item);
        }

        private void ConvertInEntitySchema(CatalogObject catalogObject)
        {
            EntitySchema item = _serializer.Deserialize<EntitySchema>(catalogObject);
            EntitySchemas.Add(item);
        }

        private void ConvertInEntitySchemaXsl(CatalogObject catalogObject)
        {
            EntitySchemaXsl item = _serializer.Deserialize<EntitySchemaXsl>(catalogObject);
            EntitySchemaXsls.Add(item);
        }

        private void ConvertInFact(CatalogObject catalogObject)
        {
            Fact item = _serializer.Deserialize<Fact>(catalogObject);
            Facts.Add(item);
        }

        private void ConvertInApplication(CatalogObject catalogObject)
        {
            Application item = _serializer.Deserialize<Application>(catalogObject);
            Applications.Add(item);
        }

        private void ConvertInCategory(CatalogObject catalogObject)
        {
            Category item = _serializer.Deserialize<Category>(catalogObject);
            Categories.Add(item);
        }

        private void ConvertInProvider(CatalogObject catalogObject)
        {
            Prirenor.Metadata.Provider.Provider item = _serializer.Deserialize<Prirenor.Metadata.Provider.Provider>(catalogObject);
            Providers.Add(item);
        }

        /// <summary>
        /// Creates every list empty, so a catalog with no objects still yields non-null, empty
        /// lists for every property.
        /// </summary>
        private void InitializeLists()
        {
            ScopeAttributes = new List<ScopeAttribute>();
            ScopeItemDefinitions = new List<ScopeItemDefinition>();
            EntityValues = new List<EntityValue>();
            Holidays = new List<Holidays>();
            WorkCalendars = new List<WorkCalendar>();
            Entities = new List<Entity>();
            Attribs = new List<Attrib>();
            EntitySchemas = new List<EntitySchema>();
            EntitySchemaXsls = new List<EntitySchemaXsl>();
            Facts = new List<Fact>();
            Applications = new List<Application>();
            Categories = new List<Category>();
            Providers = new List<Prirenor.Metadata.Provider.Provider>();

            ScopeAttributesCatalog = new List<CatalogObject>();
            ScopeItemDefinitionsCatalog = new List<CatalogObject>();
            EntityValuesCatalog = new List<CatalogObject>();
            HolidaysCatalog = new List<CatalogObject>();
            WorkCalendarsCatalog = new List<CatalogObject>();
            EntitiesCatalog = new List<CatalogObject>();
            AttribsCatalog = new List<CatalogObject>();
            EntitySchemasCatalog = new List<CatalogObject>();
            EntitySchemaXslsCatalog = new List<CatalogObject>();
            FactsCatalog = new List<CatalogObject>();
            ApplicationsCatalog = new List<CatalogObject>();
            CategoriesCatalog = new List<CatalogObject>();
            ProvidersCatalog = new List<CatalogObject>();
            ProcessObjectsCatalog = new List<CatalogObject>();

            // Dictionary.Add throws on a duplicate key, so each Catalog.Objects value can be
            // registered only once here.
            CatalogObjectsDictionary = new Dictionary<Prirenor.Catalog.Objects, List<CatalogObject>>();
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.ScopeAttribute, ScopeAttributesCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.ScopeItemDefinition, ScopeItemDefinitionsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.EntityValue, EntityValuesCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.Holidays, HolidaysCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.WorkCalendar, WorkCalendarsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.Entity, EntitiesCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.Attrib, AttribsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.EntitySchema, EntitySchemasCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.EntitySchemaXsl, EntitySchemaXslsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.Fact, FactsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.Application, ApplicationsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.Category, CategoriesCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.Provider, ProvidersCatalog);
            // All of these process types map to the one ProcessObjectsCatalog instance, so their
            // entries end up interleaved in catalog order.
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.WfClass, ProcessObjectsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.Transition, ProcessObjectsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.Task, ProcessObjectsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.TaskCondition, ProcessObjectsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.Phase, ProcessObjectsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.FunctionalArea, ProcessObjectsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.FunctionalAreaPosition, ProcessObjectsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.WfClassEntity, ProcessObjectsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.ProcessDiagram, ProcessObjectsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.ProcessEntity, ProcessObjectsCatalog);
            CatalogObjectsDictionary.Add(Prirenor.Catalog.Objects.Workflow, ProcessObjectsCatalog);
        }
    }
}
