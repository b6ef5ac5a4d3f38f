/*
 * Round-trips an EventTask through Json.NET the way the catalog stores it and checks the JSON
 * shape as well as what reads back. The event type is written by name under "type", and each rule
 * is a nested "rulesRef"/"baref"/"ref" object. Task is never written. On reading, absent reference
 * lists become empty lists, and an unknown event type or a reference that is not a Guid fails with
 * a JsonException.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.MD.BusinessEntities.ActionEvents;
using Xunit;

namespace Prirenor.MD.BusinessEntities.Tests
{
    /// <summary>
    /// Activity action events: 001's ActionEventMetadataCatalog stores an EventTask as
    /// JsonConvert.SerializeObject(eventTask) and reads it back with DeserializeObject.
    /// </summary>
    public class EventTaskJsonTests
    {
        [Fact]
        public void SavedEventTask_WritesCatalogReferences_AndReadsThemBack()
        {
            Guid rule1 = Guid.NewGuid(), rule2 = Guid.NewGuid(), iface = Guid.NewGuid();
            var task = new EventTask
            {
                DisplayName = "On exit",
                TaskEventType = EventType.OnExit,
                Task = Guid.NewGuid(),
                Rules = new List<Guid> { rule1, rule2 },
                InterfacesInstances = new List<Guid> { iface },
            };

            string json = JsonConvert.SerializeObject(task);
            JObject doc = JObject.Parse(json);
            Assert.Equal("OnExit", (string)doc["type"]);
            Assert.Equal(rule2, (Guid)doc["rulesRef"][1]["baref"]["ref"]);
            // Task is not written at all, so after reading it is Guid.Empty even though it was
            // set.
            Assert.Null(doc["Task"]);

            EventTask read = JsonConvert.DeserializeObject<EventTask>(json);
            Assert.Equal(new[] { rule1, rule2 }, read.Rules);
            Assert.Equal(new[] { iface }, read.InterfacesInstances);
            // DocumentsTemplatesBinding was never set, yet it reads back as an empty list, not
            // null.
            Assert.Empty(read.DocumentsTemplatesBinding);
            Assert.Equal(Guid.Empty, read.Task);
        }

        [Fact]
        public void StoredEventTask_WithoutReferences_ReadsEmptyLists()
        {
            // JSON holding only a display name and a type, with no reference arrays.
            EventTask read = JsonConvert.DeserializeObject<EventTask>("{\"displayName\":\"x\",\"type\":\"OnSave\"}");

            Assert.Equal(EventType.OnSave, read.TaskEventType);
            Assert.Empty(read.Rules);
            Assert.Empty(read.InterfacesInstances);
        }

        [Theory]
        [InlineData("{\"type\":\"OnLoad\"}")]
        [InlineData("{\"rulesRef\":[{\"baref\":{\"ref\":\"not-a-guid\"}}]}")]
        public void StoredEventTask_WithUnknownTypeOrBadReference_FailsToRead(string json)
        {
            Assert.ThrowsAny<JsonException>(() => JsonConvert.DeserializeObject<EventTask>(json));
        }
    }
}
