/*
 * Stored RPA bot whose settings are kept per environment in a dictionary keyed by environment
 * type, plus a fire-and-forget flag; the dictionary is null until set.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Configuration.Environment;
using System.Collections.Generic;

namespace Prirenor.Metadata.Interop.RPA.AutomationAnywhere
{
    /// <summary>
    /// An Automation Anywhere bot of a connection.
    /// </summary>
    public class AutomationAnywhereBot : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceRpaAABot; }
        }

        public Dictionary<EnvironmentType, AutomationAnywhereBotEnvironment> Environments { get; set; }

        public bool IsFireAndForget { get; set; }
    }
}
