using PrireNor.Interop.InterfaceConnectors.Model;
using Newtonsoft.Json.Linq;
using System;

namespace PrireNor.Interop.InterfaceConnectors.Excel
{
    /// <summary>
    /// Interface IExcelConnectorEngine
    /// </summary>
    public interface IExcelConnectorEngine
    {
        /// <summary>
        /// Executes the excel action.
        /// </summary>
        /// <param name="connectorPath">The connector path.</param>
        /// <param name="data">The data.</param>
        /// <param name="connectorSystemId"></param>
        /// <param name="continueOnError">Continue the execution of the template even if there is an error</param>
        /// <param name="runtimeVersion"></param>
        /// <param name="idExcelConnector"></param>
        /// <param name="folderName"></param>
        /// <param name="shortVersion"></param>
        /// <returns></returns>
        JObject ExecuteExcelAction(string connectorPath, JObject data, bool continueOnError, Guid? connectorSystemId, 
            string runtimeVersion, Guid idExcelConnector, string folderName, string shortVersion);
    }
}
