/*
 * Settings for one trace entry: the level, a base file name, a category, a delegate that produces
 * the folder, and an extension that defaults to "log".
 */
using System;
using System.Diagnostics;

namespace PrireNor.Defs.Traces
{
    public class TracePropertiesBase
    {
        private const string LogExtension = "log";

        public TraceLevel Level { get; set; }

        public string FileName { get; set; }

        public virtual string Category { get; set; }

        public Func<string> FilePath { get; set; }

        public string Extension { get; set; } = LogExtension;
    }
}
