/*
 * Supplies the properties and file naming for RPA mapping traces, with a cloud strategy and an
 * on-premise strategy built on the shared trace base classes.
 */
using PrireNor.Defs.Traces;
using Prirenor.Trace;
using Prirenor.Settings;
using System.IO;

namespace PrireNor.Interop.Rpa
{
    internal class RpaMappingTraceProperties : TracePropertiesBase
    {
        /// <summary>
        /// The "G" format gives the enum member's name, which is used as the category unless a
        /// caller sets another.
        /// </summary>
        private static readonly string DefaultCategory = PrirenorTraceCategory.RPAMapping.ToString("G");

        public string RadNumber { get; set; }
        public string RpaName { get; set; }
        public string ProcessName { get; set; }
        public string Title { get; set; }
        public override string Category { get; set; } = DefaultCategory;
    }

    internal class RpaMappingCloudTraceStrategy : CloudTraceBase<RpaMappingTraceProperties>
    {
        public override string GetFileName(RpaMappingTraceProperties properties)
        {
            // RadNumber, Title, RpaName and ProcessName are joined with underscores (for example
            // 12_T_R_P), passed to FileNameUtil.Truncate with 220, then given the base suffix and
            // the extension. Null properties interpolate as empty text.
            return $"{FileNameUtil.Truncate($"{properties.RadNumber}_{properties.Title}_{properties.RpaName}_{properties.ProcessName}", 220)}{GetNameSuffix("_")}.{properties.Extension}";
        }
    }

    internal class RpaMappingOnPremiseTraceStrategy : OnPremiseTraceBase<RpaMappingTraceProperties>
    {
        private const string RpaPath = "Rpa";


        public override string GetFileName(RpaMappingTraceProperties properties)
        {
            var changeCaseFileName = $"{properties.RadNumber}_{properties.Title}_{properties.RpaName}_{properties.ProcessName}";
            // Unlike the cloud name, the base prefix goes in front, joined by an underscore.
            return $"{GetNamePrefix()}_{FileNameUtil.Truncate(changeCaseFileName, 220)}.{properties.Extension}";
        }

        public override string GetFilePath(RpaMappingTraceProperties properties)
        {
            // Files go into an Rpa subfolder of the project trace folder.
            return Path.Combine(CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Trace), RpaPath);
        }
    }
}
