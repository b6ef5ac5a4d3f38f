/*
 * Describes the WfConfig table: eight identically named columns covering the logging, alarm and
 * notification flags and the owning class id, with idWfConfig as the identity and no aliases.
 */
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    internal class WFConfigColumnsMapping : ITableColumnsMapping
    {
        private readonly Dictionary<string, string> _columnsMapping = new Dictionary<string, string>
        {
            {"idWfConfig", "idWfConfig"},
            {"enableTaskLogging", "enableTaskLogging"},
            {"enablePropertyLogging", "enablePropertyLogging"},
            {"enableAlarms", "enableAlarms"},
            {"enableNotifications", "enableNotifications"},
            {"idWfClass", "idWfClass"},
            {"guidWfConfig", "guidWfConfig"},
            {"dplyWfConfig", "dplyWfConfig"}
        };

        #region ITableColumnsMapping members

        public Dictionary<string, string> GetMapping() { return _columnsMapping; }

        public List<string> GetIdentityColumns()
        {
            // This is a literal, not a dictionary lookup, so it must be kept in step with the
            // idWfConfig entry by hand.
            return new List<string> { "idWfConfig" };
        }

        public Dictionary<string, string> GetAliasColumns()
        {
            return new Dictionary<string, string>();
        }

        #endregion
    }
}
