using PrireNor.Defs.Traces;
using static Prirenor.Settings.CPathManager;
using System.IO;

namespace PrireNor.Interop.InterfaceConnectors.Trace
{
    /// <summary>
    /// Connector on premise trace strategy
    /// </summary>
    /// <seealso cref="PrireNor.Defs.Traces.OnPremiseTraceBase{PrireNor.Interop.InterfaceConnectors.Trace.ConnectorTraceProperties}" />
    public class ConnectorOnPremiseTraceStrategy : OnPremiseTraceBase<ConnectorTraceProperties>
    {
        private const string ConnectorPath = "Connectors";

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <returns>File name with complete format: {Prefix}_{RadNumber}_{IdCase}_{Title}_{ConnectorName}_{ActionName}.json. If IdCase is equal with RadNumber then the format is {Prefix}_{IdCase}_{Title}_{ConnectorName}_{ActionName}.json</returns>
        public override string GetFileName(ConnectorTraceProperties properties)
        {
            // Only the action name is truncated, to 20 characters; the other parts keep their full
            // length.
            var actionNameTruncated = FileNameUtil.Truncate(properties.ActionName, 20);
            var fileName = $"{properties.IdCase}_{properties.Title}_{properties.ConnectorName}_{actionNameTruncated}.json";
            // The radication number is left out when it equals the case id, so it does not appear
            // twice.
            return properties.IdCase != properties.RadNumber ? $"{GetNamePrefix()}_{properties.RadNumber}_{fileName}" : $"{GetNamePrefix()}_{fileName}";
        }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        public override string GetFilePath(ConnectorTraceProperties propertiesBase)
        {
            return Path.Combine(PrireNorPaths.GetProjectFolder(EProjectFolder.Trace), ConnectorPath);
        }
    }
}
