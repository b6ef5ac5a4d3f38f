/*
 * Builds trace file names for the cloud trace store as the prefix, a dot and the extension, with
 * RadNumber and an underscore in front when RadNumber is set. For example, prefix "Request",
 * extension "xml" and RadNumber "R1" give "R1_Request.xml".
 */
using PrireNor.Defs.Traces;

namespace PrireNor.WFES.Interfaces.Trace
{
    public class InterfaceCloudTraceStrategy : CloudTraceBase<InterfaceTraceProperties>
    {
        public override string GetFileName(InterfaceTraceProperties properties)
        {
            var fileName = properties.NamePrefix +
                "." + properties.Extension;

            if (!string.IsNullOrEmpty(properties.RadNumber))
            {
                return properties.RadNumber + "_" + fileName;
            }
            else
            {
                return fileName;
            }
        }
    }
}
