#region Using

using System.Data;

using Prirenor.Diagnostics;
using System.Xml.Schema;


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
