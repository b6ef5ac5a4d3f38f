/*
 * Declares conversion of a generic column value object into XML text.
 */
using PrireNor.BusinessEntities.Rules.Policies;
using System.Text;namespace PrireNor.DataServices.Rules.Policies
{
    public interface IColumnSerializer
    {
        string GetXmlCode(GenericColumnVO column);
    }
}
