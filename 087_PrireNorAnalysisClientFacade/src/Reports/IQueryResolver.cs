/*
 * Resolves report parameters for a credential either into a model or into a DataSet of details.
 */
using System.Data;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IQueryResolver
    {
        IModel GetData(IQueryParams reportParameters, ICredential credential);
        
        DataSet GetDetails(IQueryParams reportParameters, ICredential credential);
    }
}
