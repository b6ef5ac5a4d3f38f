/*
 * Passes a JSON actions template, JSON data inputs and a continue-on-error flag to a data-access
 * object made in the constructor, and returns its string result as is.
 */
using Prirenor.Excel.Connector.DA;

namespace Prirenor.Excel.Connector
{
    public class ExcelConnectorManager
    {
        private ExcelConnectorManagerDA _excelConnectorManagerDA;
        public ExcelConnectorManager()
        {
            _excelConnectorManagerDA = new ExcelConnectorManagerDA();
        }
        /// <summary>
        /// Every call on one manager uses that same data-access instance.
        /// </summary>
        public string ExecuteExcelActions(string jsonActionsTemplate, string jsonDataInputs, bool continueOnError)
        {
            return _excelConnectorManagerDA.ExecuteExcelActions(jsonActionsTemplate, jsonDataInputs, continueOnError);
        }
    }
}
