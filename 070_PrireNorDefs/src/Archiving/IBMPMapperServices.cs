#region Using

using System.Data;

using Prirenor.Diagnostics;
using System.Xml.Schema;
using Prirenor.Trace.ServiceLocatorDiagnostics;
using Prirenor.Util.BLToolkit.Mapping;
using Prirenor.Util.BLToolkit.Metadata;


#endregion
namespace PrireNor.Defs.Archiving {
    /// <summary>
    /// Description of IBMPMapperServices.
    /// </summary>
    public interface IBMPMapperServices
    {
        /// <summary>
        /// Parse the json log information into a datatable poi structure
        /// </summary>
        /// <param name="json">json string</param>
        /// <param name="data">output tabla</param>
        void MapLog(string json, DataTable data);

        /// <summary>
        /// "Parse the json log information into a datatable poi structure
        /// </summary>
        /// <param name="json">json string</param>
        DataTable MapLog(string json);
    }
}
