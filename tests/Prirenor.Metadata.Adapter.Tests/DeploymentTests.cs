/*
 * Tests deploying from the studio and from the catalog into relational rows. The tests cover
 * filling in the type of an untyped delete and mapping an entity's forms and external source
 * filter. They also cover releasing every data provider when created objects are saved, resetting
 * a transition's type when its source is an ordinary task, and keeping a task's fractional cost.
 * GuidIds here hands out ids on demand, so any guid resolves. The providers and factories are
 * fakes that answer by member name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.DA;
using Prirenor.MD.Persistence;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterPostDeployment;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Mapper;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.BoundaryEvent;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Common.fastJson;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.FlowElement;
using Prirenor.Metadata.Adapter.Process.FlowElement.Activity;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping;
using Prirenor.Metadata.Adapter.Process.SequenceFlow;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Process.Catalog;
using Xunit;

namespace Prirenor.Metadata.Adapter.Tests
{
    /// <summary>
    /// Deploying from the studio and the catalog.
    /// </summary>
    public class DeploymentTests
    {
        private class GuidIds : IRelationGuidId
        {
            private readonly Dictionary<Tuple<Guid, TableType>, int> _ids = new Dictionary<Tuple<Guid, TableType>, int>();
            /// <summary>
            /// A new pair gets the next number from 1, so the first pair is 1 and the second 2;
            /// asking again for a pair returns the same number.
            /// </summary>
            public int GetId(Guid id, TableType tableType) { var key = Tuple.Create(id, tableType); if (!_ids.ContainsKey(key)) _ids[key] = _ids.Count + 1; return _ids[key]; }
            /// <summary>
            /// This is never null, because GetId creates any missing id.
            /// </summary>
            public int? GetIdIfExists(Guid guid, TableType tableType) { return GetId(guid, tableType); }
            public void Reset() { _ids.Clear(); }
        }

        // A studio change set with an untyped delete (typed from the catalog table) beside deletes that carry their type.
        [Fact]
        public void TypedDeletesStayBesideAnExpandedUntypedDelete()
        {
            string typed = Guid.NewGuid().ToString(), untyped = Guid.NewGuid().ToString();
            // The scalar query returns Entity's numeric value, so the untyped delete gets the type
            // "Entity".
            var provider = new Fake<IDataProvider>().On("RunQueryScalar", a => (int)Objects.Entity).Object;
            var factory = new Fake<IDataProviderFactory>().On("GetDataProvider", a => provider).Object;
            var changeSet = new ChangeSet();
            changeSet.Actions.Add(new ChangeSetAction { Action = "delete", Type = "Attrib", Id = typed });
            // This delete names its target only in Ids and has no Type.
            changeSet.Actions.Add(new ChangeSetAction { Action = "delete", Ids = new[] { untyped } });

            var actions = new CompleteTypes(factory).Complete(changeSet).Actions;

            Assert.Contains(actions, a => a.Id == typed && a.Type == "Attrib");
            Assert.Contains(actions, a => a.Id == untyped && a.Type == "Entity");
            // The typed delete stays as it was, and the single untyped id becomes one typed
            // action.
            Assert.Equal(2, actions.Count);
        }

        // An entity with its forms and an external source filter, deployed from the catalog and from the metadata.
        [Fact]
        public void EntityFormsAndExternalFilterAreStoredAsModelled()
        {
            Guid edit = Guid.NewGuid(), display = Guid.NewGuid(), entityId = Guid.NewGuid();
            // The filter holds '&' and '<', which must be escaped in XML; LoadXml and the
            // InnerText compare below prove they were.
            const string filter = "amount < 10 & active = 1";
            var util = new RelationalObjectUtil(new GuidIds(), null, null, null, null, null, null);
            util.SetBusinessKeysDictionary(new Dictionary<int, Dictionary<int, Guid>>());
            util.SetEntityKeysDictionary(new Dictionary<int, Dictionary<int, Guid>>());
            util.SetEntityExDictionary(new Dictionary<int, Guid>());
            var entity = new EntityRelationalAdapter();
            entity.MapFromCatalog(new CatalogObject(entityId, Guid.NewGuid(), "Customer", Objects.Entity, false, 1)
            {
                Content = "{ type: 'Master', sourceType: 'Virtual', source: 'CUSTOMER', logged: false, displayName: 'Customer', surrogateKey: 'idCustomer',"
                    + " forms: { editForm: { baref: { ref: '" + edit + "' } }, displayForm: { baref: { ref: '" + display + "' } } },"
                    + " external: { sourceFilter: '" + filter + "' } }"
            }, util);
            // The same filter goes through the metadata path, with its own fresh id lookup.
            var entityEx = EntityExMapper.BuildRelationalObjectFromCatalogObject(
                new Entity { Id = entityId, External = new EntityExternal { SourceFilter = filter } },
                new EntityExMapperContext { RelationGuidId = new GuidIds(), EntityExGuidRelativeToEntityId = new Dictionary<int, Guid>() });

            // The form ids come from each form's baref.ref in the content.
            Assert.Equal(edit, entity.IdEditForm);
            Assert.Equal(display, entity.IdDisplayForm);
            // Both paths must produce the same ExternalSourceFilter text.
            foreach (var xml in new[] { entity.EntityExs.Single().EntXml, entityEx.EntXml })
            {
                var document = new XmlDocument();
                document.LoadXml(xml);
                Assert.Equal(filter, document.DocumentElement["ExternalSourceFilter"].InnerText);
            }
        }

        // Saving the created objects of a deployment: every provider it opens, for a table's schema and for the merge, is released.
        [Fact]
        public void SavingCreatedObjectsReleasesEveryProviderItOpens()
        {
            int created = 0, disposed = 0;
            var merged = new List<DataTable>();
            var provider = Fake<IDataProvider>.Create((name, args) =>
            {
                switch (name)
                {
                    case "RunQuery":
                        var data = new DataSet();
                        // The second argument names the table. The returned table has only a
                        // CatName column and serves as its schema.
                        data.Tables.Add((string)args[1]).Columns.Add("CatName", typeof(string));
                        return data;
                    // Each merged table is captured so its rows can be checked.
                    case "BulkCopyAndMerge": merged.Add((DataTable)args[0]); return null;
                    case "Dispose": disposed++; return null;
                    default: return null;
                }
            }, out _);
            // Each call counts a created provider; the same fake is returned every time, so each
            // Dispose on it is counted in disposed.
            var factory = new Fake<IDataProviderFactory>().On("CreateDataProvider", a => { created++; return provider; }).Object;
            // TryGetInstance reports no column mapping for any table, setting its out argument to
            // null.
            var mappings = new Fake<ITableColumnsMappingFactory>().On("TryGetInstance", a => { a[1] = null; return false; }).Object;
            var shaper = new Fake<IShapeDataAccordingToForeignKeys>().On("GetDataWithforeignKeysToAdapt", a => new DataSet()).Object;
            var persister = new AdapterPostDeploymentPersister(new DataRowCreator(mappings, factory), factory, shaper, null);

            persister.SaveCreatedObjects(new IRelationalObject[] { new AdapterPostDeployment.ApplicationsAndCategories.Entities.Relational.CategoryRelational { CatName = "Sales" } }, null);

            Assert.Equal("Sales", merged.Single().Rows[0]["CatName"]);
            // The save opens two providers, one to read the table's schema and one for the merge,
            // and disposes each.
            Assert.Equal(2, created);
            Assert.Equal(created, disposed);
        }

        // A stored transition whose source was a boundary timer event and is now an ordinary task, from the catalog and from the studio.
        [Fact]
        public void TransitionFromAnOrdinaryTaskIsNormalAgain()
        {
            Guid workflow = Guid.NewGuid(), task = Guid.NewGuid();
            string flow = "{\"sourceRef\": {\"baref\": {\"ref\": \"" + task + "\"}}, \"targetRef\": {\"baref\": {\"ref\": \"" + Guid.NewGuid() + "\"}}}";
            var util = new RelationalObjectUtil(new GuidIds(), null, null, null, null, null, null);
            // The transition's source resolves to an ordinary Task with empty content in the
            // catalog dictionary.
            util.SetCatalogDictionary(new Dictionary<Guid, CatalogObject> { { task, new CatalogObject(task, workflow, "Task", Objects.Task, false, 1) { Content = "{}" } } });
            // Both rows start at type 7, so ending at 1 shows the mapping reset them.
            var fromCatalog = new TransitionRelational { idTransitionType = 7 };
            fromCatalog.MapFromCatalog(new CatalogObject(Guid.NewGuid(), workflow, "Flow", Objects.FlowElement, false, 1) { Content = flow }, util);
            // The fake says no reference is a boundary event, as for an ordinary task.
            var boundary = new Fake<IBoundaryEventCatalogReferenceMapper>().On("IsReferenceABoundaryEvent", a => false).Object;
            var fromStudio = new TransitionRelational { idTransitionType = 7 };
            new SequenceFlowTransitionTypeMapper(boundary, new ReferenceMapper())
                .MapTransitionType(fromStudio, new MetaDataCatalogObject(), new FastJsonDeserializer().Deserialize(flow), new Dictionary<Guid, MetaDataCatalogObject>());

            Assert.Equal(1, fromCatalog.idTransitionType);
            Assert.Equal(1, fromStudio.idTransitionType);
        }

        // A user task with a fractional runtime cost, deployed from the studio.
        [Fact]
        public void ActivityCostKeepsItsFraction()
        {
            var task = new TaskRelational();
            var json = new FastJsonDeserializer().Deserialize("{\"taskType\": \"User\", \"runtime\": {\"cost\": 12.5, \"duration\": 3}}");

            // The runtime section supplies cost 12.5 and duration 3; the cost must arrive as the
            // decimal 12.5, not rounded.
            new ActivityRuntimePropertiesToRelationalMapper(new TaskTypeMapper(), new ReferenceMapper()).BuildRuntimePropertiesToRelational(json, task);

            Assert.Equal(12.5m, task.tskCost);
            Assert.Equal(3, task.tskDuration);
        }
    }
}
