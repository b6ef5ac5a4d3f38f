using System.IO;
using PrireNor.Defs.Traces;
using static Prirenor.Settings.CPathManager;

namespace PrireNor.Interop.InterfaceConnectors.Trace
{
    /// <summary>
    /// Sap CloudPlatform trace strategy on premise
    /// </summary>
    /// <seealso cref="OnPremiseTraceBase{SapTraceProperties}" />
    public class SapOnPremiseTraceStrategy : OnPremiseTraceBase<SapTraceProperties>
    {
        private const string SapCloudPlatformFolder = "SapCloudPlatform";
        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <returns>
        /// File name with complete format: {Prefix}_SAP-CP_{Title}_{RadNumber}_{SapFunction}.{Extension}
        /// </returns>
        public override string GetFileName(SapTraceProperties properties)
        {
            // Only SapFunction is cleaned of invalid characters; Title and RadNumber are used as
            // given.
            var sapFunctionTrunc = FileNameUtil.RemoveInvalidCharsFromFileName(properties.SapFunction ?? string.Empty);
            var fileName = $"{GetNamePrefix()}_SAP-CP_{properties.Title}_{properties.RadNumber}_{sapFunctionTrunc}";

            // The 256-character cut is made before the extension is added, so the full name can be
            // longer than 256.
            if (fileName.Length > 256)
            {
                fileName = fileName.Substring(0, 256);
            }

            return $"{fileName}.{properties.Extension}";
        }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        public override string GetFilePath(SapTraceProperties propertiesBase)
        {
            return Path.Combine(PrireNorPaths.GetProjectFolder(EProjectFolder.Trace), SapCloudPlatformFolder);
        }
    }
}
