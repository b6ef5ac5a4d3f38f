/*
 * Stored RPA control room connection: a server with user credentials, plus a separate
 * InternalRpaConnection for each of the development, test and production environments, each null
 * until set.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interop.RPA.AutomationAnywhere
{
    /// <summary>
    /// An Automation Anywhere control room connection.
    /// </summary>
    public class AutomationAnywhereConnection : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.InterfaceRpaAAConnection; }
        }

        public string Server { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public InternalRpaConnection Development { get; set; }

        public InternalRpaConnection Test { get; set; }

        public InternalRpaConnection Production { get; set; }
    }
}
