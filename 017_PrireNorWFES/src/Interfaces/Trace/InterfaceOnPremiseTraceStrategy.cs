/*
 * Builds file names and the folder for on-premises traces. A name is the prefix, then
 * GetNameSuffix("_"), a dot and the extension, with RadNumber and an underscore in front when
 * RadNumber is set. The path is always the project's Trace folder, whatever the properties hold.
 */
using static Prirenor.Settings.CPathManager;
using PrireNor.Defs.Traces;

namespace PrireNor.WFES.Interfaces.Trace
{
    public class InterfaceOnPremiseTraceStrategy : OnPremiseTraceBase<InterfaceTraceProperties>
    {
        public override string GetFileName(InterfaceTraceProperties properties)
        {
            var fileName = properties.NamePrefix +
                GetNameSuffix("_") +
                "." + properties.Extension;

            // Null and empty RadNumber both skip the RadNumber prefix.
            if (!string.IsNullOrEmpty(properties.RadNumber))
            {
                return properties.RadNumber + "_" + fileName;
            }
            else
            {
                return fileName;
            }
            
        }

        public override string GetFilePath(InterfaceTraceProperties properties)
        {
            return PrireNorPaths.GetProjectFolder(EProjectFolder.Trace);
        }
    }
}
