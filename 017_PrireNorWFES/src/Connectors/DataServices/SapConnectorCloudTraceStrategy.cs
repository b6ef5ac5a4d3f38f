/*
 * Names cloud SAP connector trace files as radication number, function and title joined by
 * underscores, plus the extension.
 */
using PrireNor.Defs.Traces;

namespace PrireNor.WFES.Connectors.DataServices
{
    public class SapConnectorCloudTraceStrategy : CloudTraceBase<SapConnectorTraceProperties>
    {
        public override string GetFileName(SapConnectorTraceProperties properties)
        {
            // For example "R1", "F", "T" and "xml" give "R1_F_T.xml"; only the joined name, not
            // the extension, is cleaned and truncated.
            return $"{(properties.RadNumber + "_" + properties.Function + "_" + properties.Title)
                    .RemoveInvalidCharsFromFileName()
                    .Truncate(250)}.{properties.Extension}";
        }
    }
}
