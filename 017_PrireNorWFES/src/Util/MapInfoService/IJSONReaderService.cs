using System.Linq;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Defines available methods to extract info from a generic JSON
    /// </summary>
    internal interface IJSONReaderService
    {
        /// <summary>
        /// Returns the functions found in the given JSON text.
        /// </summary>
        string GetFunctions(string json);
    }
}
