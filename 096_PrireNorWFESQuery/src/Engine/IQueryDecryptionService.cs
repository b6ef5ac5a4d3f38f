/*
 * Collects columns with AddColumn, each with an output type, and applies DecryptData to a
 * DataTable.
 */
using Prirenor.DA.Defs;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using System.Data;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IQueryDecryptionService
    {
        void AddColumn(CQueryParam param, EDataType outputType);
        DataTable DecryptData(DataTable data);
    }
}
