/*
 * Feeds CatalogLoader an in-memory catalog dataset through a fake persister factory and checks
 * what the loader collects for a deployment and for referers. The dataset holds catalog tables:
 * objects with parent and deploy-on-parent columns, references between objects, tag values and
 * localized properties. Only GetCatalogAsDataset is implemented on the fake persister; every other
 * call throws, so a loader change that starts using another persister call fails the test. The
 * fake also counts how often the dataset is read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.MD.Catalog;
using Prirenor.MD.CatalogServices.Deployment;
using Prirenor.MD.Persistence;
using PrireNor.Commons.ProgressStatus;
using Xunit;

namespace Prirenor.MD.CatalogServices.Tests
{
    public class CatalogLoaderTests
    {
        /// <summary>
        /// Static, so the ids are created once and every Catalog() call and both tests share them.
        /// </summary>
        static readonly Guid Folder = Guid.NewGuid(), Form = Guid.NewGuid(), Entity = Guid.NewGuid(),
            Rule = Guid.NewGuid(), Lost = Guid.NewGuid(), Gone = Guid.NewGuid(), TagType = Guid.NewGuid();

        // Folder holds Form (deployed with it); Form refers to Entity; Entity refers to a missing
        // object (Lost); Rule refers to Entity; a reference from Gone (no row) also points at Entity.
        static DataSet Catalog()
        {
            var data = new DataSet();
            DataTable objects = data.Tables.Add("BABIZAGICATALOG");
            objects.Columns.Add("guidObject", typeof(Guid));
            objects.Columns.Add("objName", typeof(string));
            objects.Columns.Add("guidObjectParent", typeof(Guid));
            objects.Columns.Add("objType", typeof(int));
            objects.Columns.Add("deployOnParent", typeof(bool));
            objects.Columns.Add("mtdVersion", typeof(int));
            // The primary key on guidObject lets rows be looked up by id.
            objects.PrimaryKey = new[] { objects.Columns["guidObject"] };
            // Folder has no parent (DBNull) and is not deployed with one; Form's parent is Folder,
            // with deployOnParent set.
            objects.Rows.Add(Folder, "folder", DBNull.Value, (int)Objects.Application, false, 1);
            objects.Rows.Add(Form, "form", Folder, (int)Objects.Form, true, 1);
            objects.Rows.Add(Entity, "entity", DBNull.Value, (int)Objects.Entity, false, 1);
            objects.Rows.Add(Rule, "rule", DBNull.Value, (int)Objects.Rule, false, 1);

            DataTable references = data.Tables.Add("BACATALOGREFERENCE");
            references.Columns.Add("guidPointer", typeof(Guid));
            references.Columns.Add("guidObjectRef", typeof(Guid));
            references.Columns.Add("guidObjectTarget", typeof(Guid));
            // Each reference row holds a pointer id, the referring object and the target object.
            references.Rows.Add(Guid.NewGuid(), Form, Entity);
            references.Rows.Add(Guid.NewGuid(), Entity, Lost);
            references.Rows.Add(Guid.NewGuid(), Rule, Entity);
            // Gone appears only as a referring object and never in the objects table.
            references.Rows.Add(Guid.NewGuid(), Gone, Entity);

            DataTable tags = data.Tables.Add("BATAGVALUE");
            tags.Columns.Add("id", typeof(int));
            tags.Columns.Add("tagType", typeof(Guid));
            tags.Columns.Add("taggedObject", typeof(Guid));
            tags.Columns.Add("value", typeof(string));
            // The only tag value, and it tags Entity.
            tags.Rows.Add(1, TagType, Entity, "Customer");

            DataTable localization = data.Tables.Add("BALOCALIZATION");
            localization.Columns.Add("idObject", typeof(Guid));
            localization.Columns.Add("uri", typeof(string));
            localization.Columns.Add("objContent", typeof(string));
            localization.Rows.Add(Form, "displayName", "Form");
            return data;
        }

        [Fact]
        public void LoadingObjectsForDeployCollectsTheirDependencies()
        {
            var persister = new FakePersister();
            var loader = new CatalogLoader(new FakePersisterFactory(persister));
            List<Guid> missing;

            // Starting from Form and Gone, Form brings in its parent Folder and its target Entity.
            // Entity's target Lost has no row, and neither does Gone, so both are reported
            // missing. Rule refers to Entity but is not loaded.
            Prirenor.MD.Deployment.Catalog catalog = loader.LoadObjects(new List<Guid> { Form, Gone }, out missing, new ProgressStatusAdapter());

            Assert.Equal(new[] { Form, Folder, Entity }.OrderBy(g => g), catalog.Objects.Select(o => o.Id).OrderBy(g => g));
            // Gone comes first as a requested id, then Lost, found while following references.
            Assert.Equal(new[] { Gone, Lost }, missing);
            // Of the four reference rows, two are kept: the ones from Form and from Entity, the
            // loaded objects that refer onward.
            Assert.Equal(2, catalog.References.Count);
            Assert.Equal("Customer", catalog.IndexValues.Single(v => v.ObjectId == Entity).Value);
            Assert.Equal("displayName", catalog.LocalizableProperties.Single().URI);
            // The dataset is read once for all the lookups of this call.
            Assert.Equal(1, persister.Reads);
        }

        [Fact]
        public void ShallowReferersAreReadFreshAndReferrersWithoutARowAreReported()
        {
            var persister = new FakePersister();
            var loader = new CatalogLoader(new FakePersisterFactory(persister));
            // ExistsById reads the dataset once; GetShallowRefererObjects then reads it again
            // rather than reusing that copy, which makes two reads.
            loader.ExistsById(Entity);
            List<Guid> missing;

            List<CatalogObject> referers = loader.GetShallowRefererObjects(Entity, out missing);

            // Form and Rule refer to Entity directly; Gone refers to it too but has no row, so it
            // goes to missing instead.
            Assert.Equal(new[] { Form, Rule }.OrderBy(g => g), referers.Select(o => o.Id).OrderBy(g => g));
            Assert.Equal(new[] { Gone }, missing);
            Assert.Equal(2, persister.Reads);
        }

        class FakePersisterFactory : ICatalogPersisterFactory
        {
            readonly ICatalogPersister _persister;
            public FakePersisterFactory(ICatalogPersister persister) { _persister = persister; }
            /// <summary>
            /// Only the Catalog key returns the fake persister; any other key gives null.
            /// </summary>
            public ICatalogPersister GetInstance(CatalogPersisterType key) { return key == CatalogPersisterType.Catalog ? _persister : null; }
            public bool TryGetInstance(CatalogPersisterType key, out ICatalogPersister instance) { throw new NotSupportedException(); }
            public Dictionary<CatalogPersisterType, ICatalogPersister> GetAllInstances() { throw new NotSupportedException(); }
            public ICatalogPersister GetInstance(CatalogPersisterType key, params Func<object, object>[] assistedFields) { throw new NotSupportedException(); }
        }

        class FakePersister : ICatalogPersister
        {
            /// <summary>
            /// Counts dataset reads; each read builds a new DataSet.
            /// </summary>
            public int Reads;
            public DataSet GetCatalogAsDataset() { Reads++; return Catalog(); }

            public void Save(CatalogObject catalogObject) { throw new NotSupportedException(); }
            public void Delete(Guid guid) { throw new NotSupportedException(); }
            public void Update(CatalogObject catalogObject) { throw new NotSupportedException(); }
            public CatalogObject Load(Guid guid, EMetadataItem catalogItem = EMetadataItem.Kpis) { throw new NotSupportedException(); }
            public CatalogObject ShallowLoad(Guid guid) { throw new NotSupportedException(); }
            public List<CatalogObject> Load(Objects objects, EMetadataItem catalogItem = EMetadataItem.Kpis) { throw new NotSupportedException(); }
            public List<CatalogObject> LoadFull(Objects type, EMetadataItem catalogItem) { throw new NotSupportedException(); }
            public List<CatalogObject> ShallowLoad(Objects objects, EMetadataItem catalogItem = EMetadataItem.Kpis) { throw new NotSupportedException(); }
            public List<CatalogObject> LoadByParentId(Objects objects, Guid? parentId) { throw new NotSupportedException(); }
            public List<CatalogObject> LoadByParentIdFull(Objects objects, Guid? parentId) { throw new NotSupportedException(); }
            public List<CatalogObject> ShallowLoadByParentId(Objects objects, Guid? parentId) { throw new NotSupportedException(); }
            public List<CatalogObject> Query(Objects objects, string definitionName, Operator ope, object value) { throw new NotSupportedException(); }
            public List<CatalogObject> Query(Objects type, string definitionName, Operator ope, object value, bool withNullParent) { throw new NotSupportedException(); }
            public List<CatalogObject> Query(Objects type, string definitionName, Operator ope, object value, Guid? parent, bool withNullParent) { throw new NotSupportedException(); }
            public CatalogObject LoadByName(Objects type, string name) { throw new NotSupportedException(); }
            public CatalogObject LoadByName(Objects type, string name, Guid? parentId) { throw new NotSupportedException(); }
            public bool ExistsById(Guid id) { throw new NotSupportedException(); }
            public bool ExistsById(Objects type, Guid id) { throw new NotSupportedException(); }
            public bool ExistsByName(Objects type, string name) { throw new NotSupportedException(); }
            public bool ExistsByName(Objects type, string name, Guid? parentId) { throw new NotSupportedException(); }
            public bool ExistsTargetReferencesFirstLevel(Guid guid) { throw new NotSupportedException(); }
            public List<CatalogObject> ShallowLoadByParentId(Guid? parentId) { throw new NotSupportedException(); }
            public DataSet GetCatalogData() { throw new NotSupportedException(); }
            public string LoadContent(Guid id) { throw new NotSupportedException(); }
            public CatalogObject ShallowLoad(Objects type, Guid guid) { throw new NotSupportedException(); }
        }
    }
}
