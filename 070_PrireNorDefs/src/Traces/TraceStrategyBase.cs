/*
 * Shared trace pipeline. The name-only and properties overloads work out a folder and a file name,
 * then call the abstract Trace(path, fileName, data) that each subclass implements.
 */
using System;
using System.Diagnostics;

namespace PrireNor.Defs.Traces
{
    public abstract class TraceStrategyBase<T> : ITraceStrategy<T> where T : TracePropertiesBase, new()
    {
        public abstract void Trace(string path, string fileName, string data);
        public virtual void Trace(T properties, string data)
        {
            this.Trace(this.GetFilePath(properties), this.GetFileName(properties), data);
        }

        public virtual void Trace(string fileName, string data)
        {
            this.Trace(new T { FileName = fileName }, data);
        }

        public virtual string GetFileName(T properties)
        {
            // A FileName of "engine" with the default Extension gives "engine.log".
            return properties.FileName + "." + properties.Extension;
        }

        public virtual string GetFilePath(T properties)
        {
            return properties.FilePath();
        }

        public virtual string GetNamePrefix()
        {
            return GetTraceUniqueId() ?? "";
        }

        public virtual string GetNameSuffix(string separator = "_")
        {
            // With the default separator, the result is "_" followed by the 20-character id.
            return separator + GetTraceUniqueId();
        }

        private static string GetTraceUniqueId()
        {
            var guid = string.Format("{0:N}", Guid.NewGuid());
            // Produces a 17-digit UTC timestamp down to milliseconds, followed by the first three
            // hex digits of a new Guid, for 20 characters in all.
            return string.Format("{0:yyyyMMddHHmmssfff}{1}", DateTime.UtcNow, guid.Substring(0, 3));
        }

        protected string UpperTraceLevel(TraceLevel level)
        {
            // TraceLevel.Warning becomes "WARNING".
            return level.ToString("G").ToUpper();
        }
    }
}
