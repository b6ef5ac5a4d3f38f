/*
 * Carries render data for one render type and source, and shows in the debugger as
 * "RenderType:Source".
 */
using System.Diagnostics;

namespace Prirenor.AutoTesting.Scenario.Model
{
    [DebuggerDisplay("{RenderType}:{Source}")]
    internal class RenderDataModel
    {
        public string RenderType { get; set; }

        public string Source { get; set; }

        public string Values { get; set; }

        public string Type { get; set; }

        public bool IncludeDataAssert { get; set; }

        public int ExcludeIndex { get; set; }

        public RenderDataModel()
        {
            // ExcludeIndex starts at -1 rather than 0 unless it is set.
            ExcludeIndex = -1;
        }
    }
}
