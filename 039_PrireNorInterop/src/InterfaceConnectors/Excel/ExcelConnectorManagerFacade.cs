/*
 * Thin singleton wrapper that creates a new library Excel connector manager on every call and
 * passes it the template, the input JSON string and the continue-on-error flag, returning its
 * result string.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Excel.Connector;

namespace PrireNor.Interop.InterfaceConnectors.Excel
{

    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class ExcelConnectorManagerFacade : IExcelConnectorManagerFacade
    {
        public string ExecuteAction(string template, string data, bool continueOnError)
        {
            var excelConnectorManager = new Prirenor.Excel.Connector.ExcelConnectorManager();
            return excelConnectorManager.ExecuteExcelActions(template, data, continueOnError);
        }
    }
}
