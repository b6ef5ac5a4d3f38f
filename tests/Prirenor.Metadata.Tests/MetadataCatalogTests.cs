/*
 * Exercises the metadata manager, the adapter service, the resource and form facades and the
 * entity cache over one fake catalog client. Catalog answers that client's calls from the _stored
 * dictionary: Save writes into it, and Load, LoadByParent, Query and ExistsByName read from it.
 * _referenced lists the ids that CanBeDelete reports as in use. Tests can also plant objects
 * directly in _stored, with types no metadata class saves, and then read them through the
 * services. xUnit builds a new instance per test, so the dictionary starts empty each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Metadata;
using Prirenor.Metadata.Authorization;
using Prirenor.Metadata.BusinessRules.Policies;
using Prirenor.Metadata.BusinessRules.Vocabularies;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Cache.Entities;
using Prirenor.Metadata.Catalog.Adapter.Facade;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Multilanguage;
using Xunit;

namespace Prirenor.Metadata.Tests
{
    /// <summary>
    /// The metadata objects of the catalog (the portal's application reads its policies, resources and
    /// languages so): the manager, the adapter service and the resource facades over the catalog
    /// client, whose database server this machine lacks; the test answers the client from a list.
    /// </summary>
    public class MetadataCatalogTests
    {
        /// <summary>
        /// Keyed by catalog object id; saving an object whose id is already stored replaces it.
        /// </summary>
        private readonly Dictionary<Guid, CatalogObject> _stored = new Dictionary<Guid, CatalogObject>();
        /// <summary>
        /// Ids that CanBeDelete reports as still referenced by other objects.
        /// </summary>
        private readonly List<Guid> _referenced = new List<Guid>();
        private readonly ICatalogQLClientServices _catalog;
        private readonly Interfaces.MetadataManager _manager;

        public MetadataCatalogTests()
        {
            _catalog = Fake<ICatalogQLClientServices>.Create(Catalog, out _);
            // The manager, and every facade the tests build from _catalog, share this one fake
            // client and so see the same stored objects.
            _manager = new Interfaces.MetadataManager(_catalog, new MetadataSerializer());
        }

        /// <summary>
        /// Dispatches on the member name. Any member not listed throws NotSupportedException, so a
        /// catalog call a test does not expect fails the test.
        /// </summary>
        private object Catalog(string method, object[] args)
        {
            switch (method)
            {
                case "Save": var saved = (CatalogObject)args[0]; _stored[saved.Id] = saved; return null;
                case "Delete": _stored.Remove((Guid)args[0]); return null;
                case "CanBeDelete": return !_referenced.Contains((Guid)args[0]);
                case "Load":
                    // A Guid second argument means lookup by id, returning null when it is absent.
                    // Otherwise the arguments are type, name and parent, and the first object
                    // matching all three is returned.
                    return args[1] is Guid id
                        ? (_stored.TryGetValue(id, out var byId) ? byId : null)
                        : _stored.Values.FirstOrDefault(o => o.Type == (Objects)args[0] && o.Name == (string)args[1] && o.ParentId == (Guid?)args[2]);
                case "LoadByParent": return _stored.Values.Where(o => o.Type == (Objects)args[0] && o.ParentId == (Guid?)args[1]).ToList();
                // Matches on the query's JSON text: an Authorization object is returned when the
                // text contains "type":"Authorization".
                case "Query": return _stored.Values.Where(o => ((string)args[0]).Contains("\"type\":\"" + o.Type + "\"")).ToList();
                case "ExistsByName": return _stored.Values.Any(o => o.Name == (string)args[0] && o.Type == (Objects)args[1] && o.ParentId == (Guid?)args[2]);
                // An id not in the dictionary is reported with type COMMON.
                case "GetTypeById": return _stored.TryGetValue(((Guid?)args[0]).Value, out var typed) ? typed.Type : Objects.COMMON;
                // Change sets are accepted but do nothing, since every write goes straight into
                // _stored.
                case "BeginChangeSet": case "CommitChangeSet": case "RollbackChangeSet": return null;
            }
            throw new NotSupportedException(method);
        }

        [Fact]
        public void A_saved_object_keeps_its_catalog_fields_apart_from_its_content_and_reads_back()
        {
            var id = Guid.NewGuid();
            var parent = Guid.NewGuid();
            // Id, CatalogName, ParentId and DeployOnParent become the catalog object's own fields;
            // Code and Active are serialized into Content.
            _manager.Save(new Language { Id = id, CatalogName = "es", ParentId = parent, DeployOnParent = true, Code = "es-CO", Active = true });

            var stored = _stored[id];
            Assert.Equal(Objects.Language, stored.Type);
            Assert.Equal("es", stored.Name);
            Assert.Equal(parent, stored.ParentId);
            Assert.True(stored.DeployOnParent);
            var content = JObject.Parse(stored.Content);
            Assert.Equal("es-CO", (string)content["Code"]);
            // The fields stored on the catalog object are left out of the serialized content.
            Assert.Null(content["Id"]);
            Assert.Null(content["CatalogName"]);
            Assert.Null(content["Type"]);

            // The catalog's own fields win over a content that repeats them.
            stored.Content = "{\"Code\":\"es-CO\",\"Active\":true,\"CatalogName\":\"other\"}";
            // The content's CatalogName "other" is ignored in favour of the stored name "es",
            // while Active, held only in the content, still reads back.
            var language = _manager.GetById<Language>(id);
            Assert.Equal("es", language.CatalogName);
            Assert.Equal(parent, language.ParentId);
            Assert.True(language.Active);
            // Lookup by name and parent reaches the same object as lookup by id.
            Assert.Same(language.GetType(), _manager.GetByName<Language>("es", parent, LoadType.FullLoad).GetType());
            Assert.Null(_manager.GetById<Language>(Guid.NewGuid()));
        }

        [Fact]
        public void An_object_that_others_reference_is_deleted_only_without_the_check()
        {
            var id = Guid.NewGuid();
            _manager.Save(new Language { Id = id, CatalogName = "fr" });
            _referenced.Add(id);

            // With the reference check on, Delete throws and leaves the object stored; with it
            // off, the object is removed although it is still referenced.
            Assert.Throws<InvalidOperationException>(() => _manager.Delete(id, true));
            Assert.True(_stored.ContainsKey(id));
            _manager.Delete(id, false);
            Assert.False(_stored.ContainsKey(id));
        }

        [Fact]
        public void The_adapter_reads_and_writes_a_kind_in_its_json_form_and_an_object_as_its_stored_type()
        {
            var adapter = new MetadataAdapterService(_catalog);
            var policy = Guid.NewGuid();
            var vocabulary = Guid.NewGuid();
            // Policy and Vocabulary are written with the PolicyJson and VocabularyJson catalog
            // types, while Authorization keeps its own type.
            adapter.Add(new Policy { Id = policy, CatalogName = "Discounts" }, Objects.Policy);
            adapter.Add(new VocabularyJson { Id = vocabulary, CatalogName = "Vocabulary_1", ParentId = policy }, Objects.Vocabulary);
            adapter.Add(new Authorization.Authorization { Id = Guid.NewGuid(), CatalogName = "Admin" }, Objects.Authorization);

            Assert.Equal(Objects.PolicyJson, _stored[policy].Type);
            Assert.Equal(Objects.VocabularyJson, _stored[vocabulary].Type);
            Assert.Contains(_stored.Values, o => o.Type == Objects.Authorization);
            // Reading back turns the stored PolicyJson into a Policy. ExistByName asked about
            // Objects.Policy finds the object stored as PolicyJson.
            Assert.IsType<Policy>(adapter.GetById(policy));
            Assert.IsType<VocabularyJson>(Assert.Single(adapter.GetByParentId(policy, Objects.Vocabulary)));
            Assert.True(adapter.ExistByName(Objects.Policy, "Discounts", null));
            Assert.Single(adapter.GetAll(Objects.Authorization));

            // An update keeps the type the object is stored as; a type no metadata class has comes back with it.
            adapter.Update(new VocabularyJson { Id = vocabulary, CatalogName = "Vocabulary_2", ParentId = policy });
            Assert.Equal(Objects.VocabularyJson, _stored[vocabulary].Type);
            var process = Guid.NewGuid();
            // Planted directly with type BamQuery, a type none of the saved metadata classes use.
            _stored[process] = new CatalogObject(process, "Process", Objects.BamQuery) { Content = "{}" };
            Assert.Equal(Objects.BamQuery, adapter.LoadCatalogObject(process).Type);
        }

        [Fact]
        public void A_resource_in_a_language_falls_back_to_the_default_language_and_a_personalization_is_reset()
        {
            var submodule = Guid.NewGuid();
            // The submodule is planted as the parent of the shipped resource, which has English
            // text only.
            _stored[submodule] = new CatalogObject(submodule, "Workportal", Objects.SubModule);
            var shipped = new CatalogResource { Id = Guid.NewGuid(), CatalogName = "save", ParentId = submodule, Uri = "workportal.save", Category = "workportal" };
            shipped.Languages.Add(new LanguageValue { Code = "en", Value = "Save" });
            _manager.Save(shipped);
            var catalogResources = new CatalogResourcesMultilanguageFacade(_manager, _catalog);
            var facade = new ResourceServicesFacade(_manager, catalogResources);

            // Converting to "es" with "en" as default leaves Value null, because no Spanish text
            // exists, and fills DefaultValue with "Save". The resource's Uri becomes the Key.
            var spanish = facade.ConvertToResource(catalogResources.GetDefaultResources().Single(), "es", "en");
            Assert.Null(spanish.Value);
            Assert.Equal("Save", spanish.DefaultValue);
            Assert.Equal("workportal.save", spanish.Key);

            // A translation of a text the catalog does not hold is saved as an extended resource: the personalization.
            facade.SaveResources("es", new List<Resource> { new Resource { Uri = "workportal.save", Category = "workportal", Value = "Guardar" } });
            // The Spanish text is stored as one extended resource, separate from the shipped
            // default resource.
            var personalization = Assert.Single(catalogResources.GetExtendedResources());
            // Merging the personalization with the shipped resource keeps the Spanish value
            // "Guardar".
            Assert.Equal("Guardar", facade.MergeWithDefaultResource(facade.ConvertToResource(personalization, "es", "en"), shipped).Value);
            // With no exclusions both resources come back; passing the SubModule type number as an
            // exclusion leaves one.
            Assert.Equal(2, catalogResources.GetAllExcept(null).Count);
            Assert.Single(catalogResources.GetAllExcept(new List<int> { (int)Objects.SubModule }));

            // Resetting removes the extended resource and keeps the shipped one.
            facade.ResetPersonalization();
            Assert.Empty(catalogResources.GetExtendedResources());
            Assert.Single(catalogResources.GetDefaultResources());
        }

        [Fact]
        public void A_form_is_its_json_and_an_entitys_form_version_is_read_from_the_entity()
        {
            var entity = Guid.NewGuid();
            _manager.Save(new Entity { Id = entity, CatalogName = "Customer", FormsVersion = 2 });
            _manager.Save(new Forms.Form { Id = Guid.NewGuid(), CatalogName = "CustomerForm", ParentId = entity, Json = "{\"type\":\"form\"}" });
            // The form's Json is stored unchanged as the catalog object's Content and read back
            // from it.
            var forms = new FormsMetadataFacade(_catalog, new MetadataSerializer(), _manager);

            var form = Assert.Single(forms.GetByParentId(entity, Objects.Form, LoadType.FullLoad));
            Assert.Equal("{\"type\":\"form\"}", form.Json);
            Assert.Equal("{\"type\":\"form\"}", _stored[form.Id.Value].Content);
            Assert.Equal(2, forms.GetFormVersion(entity));
            // An id with no stored entity gives form version 0.
            Assert.Equal(0, forms.GetFormVersion(Guid.NewGuid()));
        }

        [Fact]
        public void An_entitys_virtual_members_are_those_of_the_entity_it_extends()
        {
            var person = Guid.NewGuid();
            var customer = Guid.NewGuid();
            _manager.Save(new Entity { Id = person, CatalogName = "Person" });
            // Customer extends Person, and each entity gets one attribute of its own.
            _manager.Save(new Entity { Id = customer, CatalogName = "Customer", ExtendsFrom = person });
            _manager.Save(new Attrib { Id = Guid.NewGuid(), CatalogName = "Name", ParentId = person });
            _manager.Save(new Attrib { Id = Guid.NewGuid(), CatalogName = "Code", ParentId = customer });
            // The fake cache manager always invokes the loader delegate passed as its third
            // argument, so nothing is cached and every read goes through the manager.
            var cache = new EntityCache(_manager, Fake<ICacheManager>.Create((method, args) => ((Delegate)args[2]).DynamicInvoke(), out _));

            // GetAttributes returns only Customer's own attribute. GetAttributeWithVirtual still
            // finds Person's "Name" when asked for "name" in lowercase.
            Assert.Single(cache.GetAttributes(customer));
            Assert.Equal(person, cache.GetAttributeWithVirtual(customer, "name").ParentId);
            // Inheritance runs one way: Person does not see the Code attribute of the Customer
            // entity that extends it.
            Assert.Null(cache.GetAttributeWithVirtual(person, "Code"));
            Assert.Null(cache.GetFactWithVirtual(customer, "Orders"));
            Assert.Equal(2, cache.GetAllEntitiesByName().Count);
        }
    }
}
