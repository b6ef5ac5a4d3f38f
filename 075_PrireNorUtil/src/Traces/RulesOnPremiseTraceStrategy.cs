/*
 * Writes rule traces to files under the project's trace folder. Each entry is prefixed with a
 * timestamp, and raw paths are checked against path traversal before writes go to the base class.
 */
using System;
using System.IO;
using PrireNor.Defs.Traces;
using Prirenor.Settings;
using Prirenor.UtilCommon.FileUtil;

namespace PrireNor.Util.Traces
{
    /// <summary>
    /// Rules trace strategy on premise implementation
    /// </summary>
    public class RulesOnPremiseTraceStrategy : OnPremiseTraceBase<TracePropertiesBase>
    {
        /// <summary>
        /// Returns a File name given a FilePath and a Name
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        public override string GetFileName(TracePropertiesBase properties)
        {
            // Drops any directory part, so FileName "sub/rule" with Extension "log" gives
            // "rule.log".
            return $"{Path.GetFileName(properties.FileName)}.{properties.Extension}";
        }

        public override string GetFilePath(TracePropertiesBase properties)
        {
            var projectFolder =
                CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Trace);
            // With null properties the result is the trace folder itself. Otherwise it is the
            // directory of the full combined path, so "sub/rule" resolves to the trace folder's
            // "sub" subfolder.
            return properties == null ? projectFolder :
                Path.GetDirectoryName(CPathManager.CombinePath(projectFolder, $"{properties.FileName}.{properties.Extension}"));
        }

        public override void Trace(TracePropertiesBase properties, string data)
        {
            var date = FormattedDateNow();

            // Null and empty data both become "[null]", so every entry has text after the
            // timestamp.
            var message = String.IsNullOrEmpty(data) ? $"{date}: [null]" : $"{date}: {data}";

            base.Trace(properties, message);
        }

        public override void Trace(string path, string fileName, string data)
        {
            path.ValidatePathTraversalAttack();

            base.Trace(path, fileName, data);
        }

        /// <summary>
        /// Formats and return date now
        /// </summary>
        /// <returns></returns>
        public virtual string FormattedDateNow()
        {
            // Uses the millisecond format only when EnabledMillisecondsTrace is true; otherwise it
            // uses DateTime's default culture-dependent text.
            return CSettingsFactory.GetBoolean("EnabledMillisecondsTrace", false) ? $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}" : $"{DateTime.Now}";
        }
    }
}
