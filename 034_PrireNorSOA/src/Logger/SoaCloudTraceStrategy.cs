/*
 * Formats a cloud trace as level, endpoint in braces and text, as in "Error {orders} failed", and
 * names the target by service alone, with no date suffix.
 */
using PrireNor.Defs.Traces;

namespace PrireNor.SOA.Logger
{
    public class SoaCloudTraceStrategy : CloudTraceBase<SoaTraceProperties>
    {
        public override void Trace(SoaTraceProperties properties, string data)
        {
            string message = string.Format("{0} {{{1}}} {2}", properties.LogType, properties.Endpoint, data);
            base.Trace(properties, message);
        }

        public override string GetFileName(SoaTraceProperties properties)
            => $"PrirenorAPI_SOA_{properties.Service}.log";
    }
}
