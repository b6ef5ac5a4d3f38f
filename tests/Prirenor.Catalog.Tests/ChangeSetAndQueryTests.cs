/*
 * Reads and writes the JSON documents for change sets and queries with Newtonsoft.Json. A
 * ChangeSet maps each object id to the single action that names it, either through "id" or through
 * an "ids" list. A Select reads nested items with their where clauses, child items and index
 * includes. The tests also pin down when a duplicate id is rejected: on AddAction straight away,
 * but for actions read from JSON only on the first lookup.
 */
using System;
using Newtonsoft.Json;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using Xunit;

namespace Prirenor.Catalog.Tests
{
    /// <summary>
    /// The change set and query documents the catalog client sends and the server executes.
    /// </summary>
    public class ChangeSetAndQueryTests
    {
        /// <summary>
        /// These are fresh random ids, shared by the tests of one run.
        /// </summary>
        private static readonly Guid A = Guid.NewGuid(), B = Guid.NewGuid(), C = Guid.NewGuid();

        [Fact]
        public void ChangeSetFromJsonKeepsContentAsTextAndFindsTheActionOfEachObject()
        {
            // The create action carries content as a JSON object and contentAsString as a string,
            // while the delete action names two ids at once.
            string json = @"{ ""changeSet"": [
  { ""action"": ""create"", ""id"": """ + A + @""", ""name"": ""P"", ""type"": ""Process"", ""content"": { ""steps"": [ 1, 2 ] }, ""contentAsString"": ""{\""x\"":1}"" },
  { ""action"": ""delete"", ""ids"": [ """ + B + @""", """ + C + @""" ] } ] }";

            var changeSet = JsonConvert.DeserializeObject<ChangeSet>(json);

            var create = changeSet.GetAction(A);
            // The content object is kept as compact JSON text, with its whitespace dropped.
            Assert.Equal("{\"steps\":[1,2]}", create.Content);
            Assert.Equal("{\"x\":1}", create.ContentAsString);
            Assert.Equal("delete", changeSet.GetAction(B).Action);
            // Both ids of one delete action resolve to the same action instance.
            Assert.Same(changeSet.GetAction(B), changeSet.GetAction(C));
            // An id that no action names gives null rather than an exception.
            Assert.Null(changeSet.GetAction(Guid.NewGuid()));
            // Serializing writes Content back out as an escaped JSON string, not as an object.
            Assert.Contains("\"content\":\"{\\\"steps\\\":[1,2]}\"", JsonConvert.SerializeObject(create));
        }

        [Fact]
        public void AnObjectMayHaveOnlyOneActionInAChangeSet()
        {
            var changeSet = new ChangeSet();
            changeSet.AddAction(new ChangeSetAction { Action = "update", Ids = new[] { A.ToString(), B.ToString() } });

            // B is already covered by the update's Ids list, so adding a delete for B throws, and
            // the rejected action is not kept.
            Assert.Throws<ArgumentException>(() => changeSet.AddAction(new ChangeSetAction { Action = "delete", Id = B.ToString() }));
            Assert.Single(changeSet.Actions);

            // Actions read from JSON are checked on the first lookup.
            var fromJson = JsonConvert.DeserializeObject<ChangeSet>(@"{ ""changeSet"": [ { ""id"": """ + C + @""" }, { ""ids"": [ """ + C + @""" ] } ] }");
            // Deserializing the two actions that both name C succeeds. The ArgumentException
            // appears only on this first GetAction call.
            Assert.Throws<ArgumentException>(() => fromJson.GetAction(C));

            // Clearing the actions frees their ids, so B can be given a new action.
            changeSet.ClearActions();
            changeSet.AddAction(new ChangeSetAction { Action = "delete", Id = B.ToString() });
            Assert.Equal("delete", changeSet.GetAction(B).Action);
        }

        [Fact]
        public void QueryFromJsonReadsTypeWhereIndexAndNestedItems()
        {
            string json = @"{ ""select"": [ { ""type"": ""Process"", ""data"": ""*"",
  ""where"": { ""id"": [ """ + A + @""" ], ""parentId"": [ ""NULL"" ], ""name"": ""P"", ""tags"": ""processName = 'x'"" },
  ""children"": [ { ""type"": ""Entity"", ""index"": { ""name"": ""byEntity"", ""id"": [ """ + B + @""" ], ""include"": [ { ""type"": ""Entity"", ""tags"": ""a = 1"" } ] } } ] } ] }";

            var select = JsonConvert.DeserializeObject<Select>(json);

            var item = Assert.Single(select.Items);
            Assert.Equal(Objects.Process, item.Type);
            // Where values are read as strings. "NULL" stays literal text in ParentId.
            Assert.Equal(new[] { A.ToString() }, item.Where.Id);
            Assert.Equal(new[] { "NULL" }, item.Where.ParentId);
            Assert.Equal("P", item.Where.Name);
            Assert.Equal("processName = 'x'", item.Where.Tags);
            // The child item's index reads its name, its ids and its includes, and the type of an
            // include becomes its ObjectType.
            var index = Assert.Single(item.Children).Indexes;
            Assert.Equal("byEntity", index.Name);
            Assert.Equal(new[] { B.ToString() }, index.Ids);
            Assert.Equal(Objects.Entity, Assert.Single(index.Includes).ObjectType);
        }
    }
}
