/*
 * Stored RPA work queue, with its queue name, an input structure held as a string, and a
 * fire-and-forget flag.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interop.RPA.AutomationAnywhere
{
    /// <summary>
    /// An Automation Anywhere work queue of a connection.
    /// </summary>
    public class AutomationAnywhereQueue : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceRpaAAQueue; }
        }

        public string QueueName { get; set; }

        public string InputStructure { get; set; }

        public bool IsFireAndForget { get; set; }
    }
}
