namespace PrireNor.Interop.InterfaceConnectors.Excel
{
    /// <summary>
    /// Interface IExcelConnectorManagerFacade
    /// </summary>
    public interface IExcelConnectorManagerFacade
    {
        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="template">The template.</param>
        /// <param name="data">The data.</param>
        /// <param name="continueOnError">Continue the execution of the template even if there is an error</param>
        /// <returns>JSON</returns>
        string ExecuteAction(string template, string data, bool continueOnError);
    }
}
