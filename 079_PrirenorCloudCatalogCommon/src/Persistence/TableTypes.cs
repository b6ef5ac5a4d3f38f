namespace Prirenor.Cloud.Catalog.Common.Persistence
{
    /// <summary>
    /// Table type names. PrirenorCatalogType ends in "_1" here but not in TableTypesOnPremises.
    /// Each value must equal the table type name on the server.
    /// </summary>
    public class TableTypes
    {
        public static string BaCatalogStatisticsType = "BACatalogStatisticsType";
        public static string PrirenorCatalogType = "PrirenorCatalogType_1";
        public static string CatalogIndexedObjectsType = "CatalogIndexedObjectsType";
        public static string GuidList = "GuidList";
        public static string IeIndexesTable = "IEIndexesTable";
        public static string IeObjectsTable = "IEObjectsTable";
        public static string IeReferencesTable = "IEReferencesTable";
        public static string IeTagsTable = "IETagsTable";
        public static string NewContentsTable = "NewContentsTable";
        public static string ReferencesTable = "ReferencesTable";
        public static string TagValueType = "TagValueType";
        public static string ComposedGuidList = "ComposedGuidList";
        public static string TypeList = "TypeList";
    }
}
