using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.ProcessTriggers
{
    /// <summary>
    /// The trigger that starts a process, read by the process id (035's TriggerService).
    /// </summary>
    public class ProcessTrigger : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ProcessTrigger; }
        }

        /// <summary>The rule whose result decides and feeds the trigger (017 CProcessTriggerTask, CConditionalTask).</summary>
        public System.Guid Rule { get; set; }
    }
}
