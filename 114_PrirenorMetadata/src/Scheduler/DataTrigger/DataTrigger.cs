using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Scheduler.DataTrigger
{
    /// <summary>
    /// A data trigger of an entity (its ParentId): when it is enabled, on which event it fires and
    /// the rule that must hold for it to fire (035's TriggerService and TriggerManager).
    /// </summary>
    public class DataTrigger : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.DataTrigger; }
        }

        public bool Enabled { get; set; }

        public EventType When { get; set; }

        /// <summary>
        /// Id of the condition rule; null when the trigger has no condition.
        /// </summary>
        public Guid? Condition { get; set; }

        /// <summary>
        /// What the trigger runs when it fires (read by 047's data trigger processors).
        /// </summary>
        public System.Collections.Generic.List<Action> Actions { get; set; }
    }
}
