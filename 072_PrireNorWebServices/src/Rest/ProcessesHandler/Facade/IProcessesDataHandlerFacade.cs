using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Process.Models;
using System.Collections.Generic;
using System.Web;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Facade
{
    /// <summary>
    /// Case listing data for the processes handler.
    /// </summary>
    public interface IProcessesDataHandlerFacade
    {
        /// <summary>
        /// Gets the cases.
        /// </summary>
        /// <param name="context">The HTTP context.</param>
        /// <param name="caseStateType">Type of the case state.</param>
        /// <param name="pagInf">The pag inf.</param>
        /// <param name="orderFieldName">Name of the order field.</param>
        /// <param name="order">The order.</param>
        /// <param name="orderType">Type of the order.</param>
        /// <param name="idWorkflow">The identifier workflow.</param>
        /// <param name="idCase">The case identifier.</param>
        /// <param name="taskState">The task state.</param>
        /// <param name="isMobileDevice">if set to <c>true</c> [is mobile device].</param>
        /// <returns></returns>
        CollectionsDataFiltered GetCaseData(HttpContext context, PrireNor.Web.Interfaces.Entities.Model.EnumCaseStateType caseStateType, PaginationInf pagInf, string orderFieldName, string order, string orderType, int idWorkflow, int idCase, string taskState, bool isMobileDevice);

        /// <summary>
        /// idCases arrives as a single string, and results are returned for each case it lists.
        /// </summary>
        List<AssigneesAndEventsVO> AssigneesAndEvents(HttpContext context, string idCases);
    }
}
