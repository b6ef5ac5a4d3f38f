/*
 * Declares conversion of a cell value object into XML text.
 */
using PrireNor.BusinessEntities.Rules.Policies;namespace PrireNor.DataServices.Rules.Policies
{
    public interface ICellSerializer
    {
        string GetXmlCode(CellVO cell);
    }
}
