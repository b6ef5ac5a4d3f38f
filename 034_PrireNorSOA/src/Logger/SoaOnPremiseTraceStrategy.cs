/*
 * Writes SOA traces to one local file per service and day under Temp/WeltarenApi/SOA. When a file
 * is first created it gets a formatter header, and then the base class appends the message.
 */
using System.IO;
using PrireNor.Defs.Traces;

namespace PrireNor.SOA.Logger
{
    public class SoaOnPremiseTraceStrategy : OnPremiseTraceBase<SoaTraceProperties>
    {
        string logFormat { get { return string.Format("{0} {1} ==> ", System.DateTime.Now.ToShortDateString(), System.DateTime.Now.ToLongTimeString()); } }

        public override void Trace(SoaTraceProperties properties, string data)
        {
            // Produces lines like "<date> <time> ==> [Warning]: {endpoint}text", with the current
            // culture's short date and long time.
            string message = string.Format("{0}[{1}]: {{{2}}}{3}", logFormat, properties.LogType, properties.Endpoint, data);
            var fullFilePath = Path.Combine(GetFilePath(properties), GetFileName(properties));
            SetFormatLogHeader(fullFilePath);
            base.Trace(properties, message);
        }

        /// <summary>
        /// Service "Orders" gives PrirenorAPI_SOA_Orders, then the yyyyMMdd date and .log, so a new
        /// file starts each day.
        /// </summary>
        public override string GetFileName(SoaTraceProperties properties)
            => $"PrirenorAPI_SOA_{properties.Service}{GetNameSuffix()}.log";

        public override string GetNameSuffix(string separator = "_")
            => $"{System.DateTime.Now:yyyyMMdd}";

        public override string GetFilePath(SoaTraceProperties properties)
            => Prirenor.Settings.CPathManager.CombinePath(
                Path.Combine(Prirenor.Settings.CPathManager.PrireNorPaths.GetProjectFolder(Prirenor.Settings.CPathManager.EProjectFolder.Temporary), "WeltarenApi"),
                "SOA");

        private void SetFormatLogHeader(string filePath)
        {
            // Only a missing file gets the header; the append-mode writer creates that file.
            if (!File.Exists(filePath))
            {
                var formatter = new Prirenor.Trace.Formatters.TextFormatter();
                using (var writer = new StreamWriter(filePath, true))
                {
                    writer.WriteLine(formatter.GetHeader());
                    writer.Flush();
                }
            }
        }
    }
}
