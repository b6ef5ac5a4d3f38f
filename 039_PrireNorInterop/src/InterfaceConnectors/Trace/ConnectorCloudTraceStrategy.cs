using PrireNor.Defs.Traces;

namespace PrireNor.Interop.InterfaceConnectors.Trace
{
    /// <summary>
    /// Connector trace strategy on cloud
    /// </summary>
    /// <seealso cref="PrireNor.Defs.Traces.CloudTraceBase{PrireNor.Interop.InterfaceConnectors.Trace.ConnectorTraceProperties}" />
    public class ConnectorCloudTraceStrategy : CloudTraceBase<ConnectorTraceProperties>
    {
        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <returns>File name with complete format: {RadNumber}_{ConnectorName}_{ActionName}_{Title}.json</returns>
        public override string GetFileName(ConnectorTraceProperties properties)
        {
            // No truncation or invalid-character removal is applied, so the values must already be
            // valid in a file name.
            return $"{properties.RadNumber}_{properties.ConnectorName}_{properties.ActionName}_{properties.Title}.json";
        }
    }
}
