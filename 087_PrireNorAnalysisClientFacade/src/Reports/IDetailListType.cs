/*
 * Extracts detail list headers and rows from a DataSet.
 */
using System.Collections.Generic;
using System.Data;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IDetailListType
    {
        IEnumerable<DetailListHeaders> GetModelHeaders(DataSet data);

        IEnumerable<DetailListRow> GetModelRows(DataSet data);
    }
}
