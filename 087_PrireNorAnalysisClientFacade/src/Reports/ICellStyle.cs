/*
 * Supplies the Aspose.Cells styles used for data cells and title cells.
 */
using Aspose.Cells;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    interface ICellStyle
    {
        Style GetDataStyle();

        Style GetTitleStyle();
    }
}
