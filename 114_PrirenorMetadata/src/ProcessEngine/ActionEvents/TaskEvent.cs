using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.ProcessEngine.ActionEvents
{
    /// <summary>
    /// One event of a task (its catalog parent) with the actions that run on it, in order.
    /// </summary>
    public class TaskEvent : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ActionEvent; }
        }

        public EventType EventType { get; set; }

        public List<EventAction> Actions { get; set; } = new List<EventAction>();
    }

    /// <summary>
    /// One action of a task event: its kind and the catalog object (rule, interface, template, ...) it runs.
    /// </summary>
    public class EventAction
    {
        public ActionType Type { get; set; }

        public Guid Reference { get; set; }
    }
}
