using PrireNor.Defs.Traces;
namespace PrireNor.Interop.InterfaceConnectors.Trace
{
    /// <summary>
    /// Sap CloudPlatform trace strategy on cloud
    /// </summary>
    /// <seealso cref="CloudTraceBase{SapTraceProperties}" />
    public class SapCloudTraceStrategy : CloudTraceBase<SapTraceProperties>
    {
        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <returns>
        /// File name with complete format: {RadNumber}_SAP_CP_{SapFunction}_{Title}.{Extension}
        /// </returns>
        public override string GetFileName(SapTraceProperties properties)
        {
            // A null SapFunction is replaced by an empty string so the name keeps its layout.
            var sapFunctionTrunc = FileNameUtil.RemoveInvalidCharsFromFileName(properties.SapFunction ?? string.Empty);

            return $"{properties.RadNumber}_SAP_CP_{sapFunctionTrunc}_{properties.Title}.{properties.Extension}";
        }
    }
}
