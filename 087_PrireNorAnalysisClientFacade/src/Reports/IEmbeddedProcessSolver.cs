/*
 * Contract for embedded processes: one method builds a model, the other returns detail rows as a
 * DataSet, both from query parameters, a database helper and a credential.
 */
using System.Data;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IEmbeddedProcessSolver
    {
        IModel GetEmbeddedProcessesInfo(
            IQueryParams parameters,
            IDatabaseHelper helper,
            ICredential credential);
        
        DataSet GetEmbeddedDetailList(
            IQueryParams parameters,
            IDatabaseHelper helper,
            ICredential credential);
    }
}
