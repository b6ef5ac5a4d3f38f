/*
 * Names on-premise SAP connector trace files and places them in the project's trace folder.
 */
using PrireNor.Defs.Traces;
using static Prirenor.Settings.CPathManager;

namespace PrireNor.WFES.Connectors.DataServices
{
    public class SapConnectorOnPremiseTraceStrategy: OnPremiseTraceBase<SapConnectorTraceProperties>
    {
        public override string GetFileName(SapConnectorTraceProperties properties)
        {
            // Here the title comes first and the prefix from GetNamePrefix leads; cleanup and
            // Truncate(250) apply only to the joined middle part.
            return $"{GetNamePrefix()}_{(properties.Title + "_" + properties.RadNumber + "_" + properties.Function).RemoveInvalidCharsFromFileName().Truncate(250)}.{properties.Extension}";
        }

        /// <inheritdoc />
        public override string GetFilePath(SapConnectorTraceProperties properties)
        {
            // The folder does not depend on the properties passed in.
            return PrireNorPaths.GetProjectFolder(EProjectFolder.Trace);
        }
    }
}
