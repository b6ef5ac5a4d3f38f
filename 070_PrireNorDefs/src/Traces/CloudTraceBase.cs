/*
 * Cloud trace strategy that hands each entry to CloudTraceListener, using the properties' Category
 * in place of a file path.
 */
using Prirenor.Trace;

namespace PrireNor.Defs.Traces
{
    public class CloudTraceBase<T> : TraceStrategyBase<T> where T : TracePropertiesBase, new()
    {
        public override void Trace(string path, string fileName, string data)
        {
            CloudTraceListener.AddTraceEntry(fileName, data, path);
        }

        public override string GetFilePath(T properties)
        {
            return properties.Category;
        }
    }
}
