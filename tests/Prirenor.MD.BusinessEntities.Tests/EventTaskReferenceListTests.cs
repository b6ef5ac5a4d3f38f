/*
 * Reads an EventTask back from its JSON, assigns each of its four reference lists, and checks that
 * the getters return exactly what was assigned. One list is fetched, appended to and assigned
 * back; one is replaced, one emptied and one swapped for another Guid. A setter that appended
 * instead of replacing, or that ignored an empty list, would leave the Guids it was read with.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Prirenor.MD.BusinessEntities.ActionEvents;
using Xunit;

namespace Prirenor.MD.BusinessEntities.Tests
{
    /// <summary>
    /// Assigning a reference list of an EventTask replaces what it held, as for a task
    /// read from the catalog and edited.
    /// </summary>
    public class EventTaskReferenceListTests
    {
        [Fact]
        public void EventTask_AssigningReferenceLists_ReplacesThem()
        {
            Guid rule1 = Guid.NewGuid(), rule2 = Guid.NewGuid(), other = Guid.NewGuid();
            var task = JsonConvert.DeserializeObject<EventTask>(JsonConvert.SerializeObject(new EventTask
            {
                TaskEventType = EventType.OnExit,
                Rules = new List<Guid> { rule1 },
                InterfacesInstances = new List<Guid> { other },
                DocumentsTemplatesBinding = new List<Guid> { other },
                MessagesTemplatesBinding = new List<Guid> { other },
            }));

            // The list handed out by the getter is changed and then assigned back, so the setter
            // receives a list that already holds the old Guid.
            var rules = task.Rules;
            rules.Add(rule2);
            task.Rules = rules;
            task.InterfacesInstances = new List<Guid> { rule1 };
            // Assigning an empty list has to clear the one Guid the task was read with.
            task.DocumentsTemplatesBinding = new List<Guid>();
            task.MessagesTemplatesBinding = new List<Guid> { rule2 };

            Assert.Equal(new[] { rule1, rule2 }, task.Rules);
            Assert.Equal(new[] { rule1 }, task.InterfacesInstances);
            Assert.Empty(task.DocumentsTemplatesBinding);
            Assert.Equal(new[] { rule2 }, task.MessagesTemplatesBinding);
        }
    }
}
