/*
 * Stored placement of an RPA bot in a workflow. The bot and its input and output mappings are
 * referenced by id, next to an error-mapping switch and an error transition id.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System;

namespace Prirenor.Metadata.Interop.RPA.AutomationAnywhere
{
    /// <summary>
    /// An Automation Anywhere bot placed in a workflow, with its mappings.
    /// </summary>
    public class AutomationAnywhereBotInstance : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceRpaAABotInstance; }
        }

        public string DisplayName { get; set; }

        public Guid? AutomationAnywhereBot { get; set; }

        public Guid? InputMapping { get; set; }

        public Guid? OutputMapping { get; set; }

        public bool AllowErrorMapping { get; set; }

        public Guid? TransitionErrorGuid { get; set; }
    }
}
