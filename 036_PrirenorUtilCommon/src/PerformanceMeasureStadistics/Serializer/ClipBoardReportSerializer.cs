/*
 * Writes the given reports as one JSON array to the Windows clipboard text; the path argument is
 * ignored.
 */
using Newtonsoft.Json;
using System.Windows.Forms;

namespace Prirenor.UtilCommon.PerformanceMeasureStadistics.Serializer
{
    public class ClipBoardReportSerializer : IReportSerializer
    {
        public void SerializeReport(string path = null, params Report[] reports)
        {
            Clipboard.SetText(JsonConvert.SerializeObject(reports));
        }
    }
}
