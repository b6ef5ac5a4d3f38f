namespace Prirenor.Cloud.Catalog.Common.Persistence
{
    /// <summary>
    /// On-premises value of PrirenorCatalogType, without the "_1" suffix used in TableTypes.
    /// </summary>
    public class TableTypesOnPremises
    {
        public static string PrirenorCatalogType = "PrirenorCatalogType";
    }
}
