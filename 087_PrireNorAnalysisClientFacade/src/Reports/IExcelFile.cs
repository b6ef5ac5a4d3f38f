/*
 * Produces Excel file bytes for the given filters and credential.
 */
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IExcelFile
    {
        byte[] GetFile(FilterParameter filters, ICredential credential);
    }
}
