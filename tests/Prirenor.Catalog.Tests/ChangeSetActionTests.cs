using System;
using Newtonsoft.Json;
using Prirenor.Catalog.Entities;
using Xunit;

namespace Prirenor.Catalog.Tests
{
    public class ChangeSetActionTests
    {
        /// <summary>
        /// An action added to a change set read from JSON leaves the read actions findable, and
        /// one for an object they already cover is refused.
        /// </summary>
        [Fact]
        public void ActionAddedToAChangeSetFromJsonKeepsTheReadActions()
        {
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            var changeSet = JsonConvert.DeserializeObject<ChangeSet>(@"{ ""changeSet"": [ { ""action"": ""update"", ""id"": """ + a + @""" } ] }");

            changeSet.AddAction(new ChangeSetAction { Action = "create", Id = b.ToString() });

            Assert.Equal("update", changeSet.GetAction(a).Action);
            Assert.Throws<ArgumentException>(() => changeSet.AddAction(new ChangeSetAction { Action = "delete", Id = a.ToString() }));
        }
    }
}
