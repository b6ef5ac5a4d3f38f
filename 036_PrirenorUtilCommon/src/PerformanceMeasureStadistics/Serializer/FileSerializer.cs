/*
 * Writes the reports as one JSON array to the file at path, replacing any existing contents; path
 * must be supplied.
 */
using System.IO;
using Newtonsoft.Json;

namespace Prirenor.UtilCommon.PerformanceMeasureStadistics.Serializer
{
    public class FileSerializer : IReportSerializer
    {
        public void SerializeReport(string path = null, params Report[] reports)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(reports));
        }
    }
}
