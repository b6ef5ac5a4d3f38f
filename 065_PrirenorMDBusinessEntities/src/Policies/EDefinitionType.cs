/*
 * Two definition kinds: Constant, and XPath, which implicitly takes 2.
 */
namespace Prirenor.MD.BusinessEntities.Policies
{
    public enum EDefinitionType
    {
        Constant = 1,
        XPath
    }
}
