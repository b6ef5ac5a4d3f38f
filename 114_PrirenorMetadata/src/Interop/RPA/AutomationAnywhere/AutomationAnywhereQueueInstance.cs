/*
 * Stored placement of an RPA queue in a workflow, shaped like the bot placement: ids for the queue
 * and its mappings, an error-mapping switch and an error transition, plus Retries and Interval
 * counts.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System;

namespace Prirenor.Metadata.Interop.RPA.AutomationAnywhere
{
    /// <summary>
    /// An Automation Anywhere queue placed in a workflow, with its mappings.
    /// </summary>
    public class AutomationAnywhereQueueInstance : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceRpaAAQueueInstance; }
        }

        public string DisplayName { get; set; }

        public Guid? AutomationAnywhereQueue { get; set; }

        public Guid? InputMapping { get; set; }

        public Guid? OutputMapping { get; set; }

        public bool AllowErrorMapping { get; set; }

        public Guid? TransitionErrorGuid { get; set; }

        public int Retries { get; set; }

        public int Interval { get; set; }
    }
}
