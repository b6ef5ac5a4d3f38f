using System.IO;
using PrireNor.Defs.Traces;
using Prirenor.Trace;

namespace PrireNor.Util.Traces
{
    /// <summary>
    /// Rules trace strategy cloud implementation
    /// </summary>
    public class RulesCloudTraceStrategy : CloudTraceBase<TracePropertiesBase>
    {
        /// <summary>
        /// The Rules category name is computed once and used as the "path" for every cloud trace,
        /// so all rules traces share one category.
        /// </summary>
        private static readonly string DefaultCategory = PrirenorTraceCategory.Rules.ToString("G");
        /// <summary>
        /// Returns a File name given a FilePath and a Name
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        public override string GetFileName(TracePropertiesBase properties)
        {
            // Only the final segment of FileName plus its extension is used as the entry name,
            // like the on-premise strategy.
            return $"{Path.GetFileName(properties.FileName)}.{properties.Extension}";
        }

        public override string GetFilePath(TracePropertiesBase properties)
        {
            return DefaultCategory;
        }
    }
}
