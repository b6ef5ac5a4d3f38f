/*
 * Checks three data queries against fake providers. The first is the deployment loader that merges
 * the packaged entities with those read from the database. The second is the migration mapper that
 * looks up a value's final entity and a related record. The third is the studio's RelationalTypes,
 * which asks the catalog whether a connector is a sequence flow. Every fake provider appends each
 * SQL text it receives to one list, so assertions read the statements in the order they were sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.MD.Persistence;
using Prirenor.Metadata.Adapter.AdapterForStudio.Process;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues;
using Prirenor.Metadata.Adapter.MigratorForStudio.EntityValues.Mappers;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Xunit;

namespace Prirenor.Metadata.Adapter.Tests
{
    /// <summary>
    /// The entity-value queries (deployment and migration) and the process adapter's catalog queries.
    /// </summary>
    public class EntityValuesAndProcessQueriesTests
    {
        /// <summary>
        /// Filled by every RunQuery, RunQueryScalar and ExecuteQuery call. xUnit builds a new
        /// test-class instance for each test, so each test starts with an empty list.
        /// </summary>
        private readonly List<string> _sent = new List<string>();

        /// <summary>
        /// The fake provider answers by member name. RunQuery wraps the table that rows picks for
        /// the SQL text in a DataSet. RunQueryScalar returns scalar, ExecuteQuery returns 0, and
        /// every other member returns null.
        /// </summary>
        private IDataProviderFactory Factory(EProviderType type, Func<string, DataTable> rows, object scalar = null)
        {
            var provider = Fake<IDataProvider>.Create((name, args) =>
            {
                switch (name)
                {
                    case "get_ProviderType": return type;
                    case "RunQuery":
                        _sent.Add((string)args[0]);
                        var data = new DataSet();
                        var table = rows((string)args[0]);
                        // The table takes the name passed as the query's second argument, so the
                        // DataSet holds it under the name the caller asked for.
                        table.TableName = (string)args[1];
                        data.Tables.Add(table);
                        return data;
                    case "RunQueryScalar":
                    case "ExecuteQuery":
                        _sent.Add((string)args[0]);
                        return name == "ExecuteQuery" ? (object)0 : scalar;
                    default: return null;
                }
            }, out _);
            // Every CreateDataProvider call returns the same provider, so all statements land in
            // _sent whichever component sends them.
            return new Fake<IDataProviderFactory>().On("CreateDataProvider", a => provider).Object;
        }

        // Deploying entity values: the entities and attributes of the package, completed with those the database holds.
        [Fact]
        public void EntityValuesAreMappedAgainstThePackageAndTheDatabasesEntities()
        {
            // packaged is in both the package and the database, under different names; stored and
            // its attribute exist only in the database.
            Guid packaged = Guid.NewGuid(), stored = Guid.NewGuid(), attribute = Guid.NewGuid();
            var entities = new DataTable();
            // Columns.Add with only a name creates string columns, so these entity values are held
            // as text, unlike the object-typed attribute columns below.
            foreach (var column in "idEnt GuidEnt EntSrc EntType EntDisplayName EntSurrogateKey EntContentType HasIdentity".Split(' '))
                entities.Columns.Add(column);
            entities.Rows.Add(10, packaged, "OLDNAME", 2, "Old", "idOld", 0, false);
            entities.Rows.Add(11, stored, "COUNTRY", 2, "Country", "idCountry", 0, true);
            var attributes = new DataTable();
            foreach (var column in "idAttrib idEnt GuidAttrib AttribSrc AttribType idEntRelated".Split(' '))
                attributes.Columns.Add(column, typeof(object));
            attributes.Rows.Add(20, 11, attribute, "Code", 6, DBNull.Value);
            // Any SQL containing "FROM ATTRIB" gets the attribute table; every other query gets
            // the entity table.
            var loader = new LoaderEntityValuesAdapter(Factory(EProviderType.SqlServer, sql => sql.Contains("FROM ATTRIB") ? attributes : entities));

            // The package holds one entity, renamed to NEWNAME, and no attributes.
            var set = loader.LoadDataParameterEntities(new[] { new EntityRelationalAdapter { GuidEnt = packaged, EntSrc = "NEWNAME" } }, new AttribRelationalAdapter[0], null);

            Assert.StartsWith("SELECT idEnt, guidEnt, entSrc", _sent[0]);
            // The second statement filters on entity type 2, the type both rows carry.
            Assert.EndsWith("WHERE ENTITY.entType = 2", _sent[1]);
            // For the same guid the packaged name NEWNAME wins over the database's OLDNAME, while
            // the database-only entity keeps its HasIdentity flag.
            Assert.Equal("NEWNAME", set.EntityRelationals[packaged].EntSrc);
            Assert.True(set.EntityRelationals[stored].HasIdentity);
            Assert.Equal(11, set.AttribRelational[attribute].IdEnt);
        }

        // Migrating a value: its final entity's guid by the final entity's id, and an entity-type field's record guid.
        [Theory]
        [InlineData(EProviderType.SqlServer, "QUOTENAME(@table) + N' WHERE ' + QUOTENAME(@key) + N' = @value'", "@value = N'42'")]
        [InlineData(EProviderType.Oracle, "CREATE OR REPLACE FUNCTION GetGuidEntityByIdEnt", "SELECT GetGuidEntityByIdEnt(11, '42') FROM DUAL")]
        public void AMigratedValueFindsItsFinalEntityAndRelatedRecords(EProviderType type, string lookup, string call)
        {
            // The parent entity is 10 but the final entity is 12; the single field points at
            // record 42 of entity 11.
            var value = new EntityValuesRelational
            {
                GuidEntityValue = Guid.NewGuid(), GuidEntityParent = Guid.NewGuid(), IdEntityParent = 10, FinalEnt = 12,
                Fields = new Dictionary<Guid, object> { [Guid.NewGuid()] = new ValueOfFieldEntityType { IdRelatedEntity = 11, Value = 42 } }
            };

            // Every query returns an empty table and every scalar returns Guid.Empty.
            new EntityValuesMapper(Factory(type, sql => new DataTable(), Guid.Empty)).BuildCatalogObject(value, null);

            // The final entity's guid is the last statement sent and is looked up by FinalEnt 12,
            // not by IdEntityParent 10.
            Assert.Equal("SELECT guidEnt FROM ENTITY WHERE idEnt = 12", _sent.Last());
            // SQL Server builds the record lookup as dynamic SQL with QUOTENAME and passes the
            // value as N'42'. Oracle first creates the GetGuidEntityByIdEnt function, then calls
            // it from DUAL with 11 and '42'.
            Assert.Contains(_sent, s => s.Contains(lookup));
            Assert.Contains(_sent, s => s.Contains(call));
        }

        // The studio adapter tells a connector that is a sequence flow (a transition) from one that is not (a task).
        [Theory]
        [InlineData("[]", typeof(TaskRelational))]
        [InlineData("[{\"id\":\"x\"}]", typeof(TransitionRelational))]
        public void AConnectorIsATransitionWhenItIsASequenceFlow(string answer, Type expected)
        {
            string query = null;
            // The fake catalog records the query text and answers with the test's JSON: an empty
            // array means no matching flow element.
            var catalog = new Fake<ICatalogQLClientServices>().On("QueryJson", a => { query = (string)a[0]; return answer; }).Object;

            // The id contains a single quote so the test can check how the query escapes it.
            Type type = new RelationalTypes(catalog).GetType(Objects.Connect, "o'1");

            Assert.Equal(expected, type);
            var item = JsonConvert.DeserializeObject<Select>(query).Items.Single();
            Assert.Equal(Objects.FlowElement, item.Type);
            // The quote in "o'1" is doubled in the query's id filter.
            Assert.Equal(new[] { "o''1" }, item.Where.Id);
            Assert.Equal("elementType = 'SequenceFlow'", item.Where.Tags);
        }
    }
}
