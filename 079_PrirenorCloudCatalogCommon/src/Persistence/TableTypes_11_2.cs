/*
 * Holds table type names prefixed with BA for eight members of TableTypes, under the same member
 * names.
 */
namespace Prirenor.Cloud.Catalog.Common.Persistence
{
    public class TableTypes_11_2
    {
        public static string PrirenorCatalogType = "BAPrirenorCatalogType";
        public static string CatalogIndexedObjectsType = "BACatalogIndexedObjectsType";
        public static string NewContentsTable = "BANewContentsTable";
        public static string ReferencesTable = "BAReferencesTable";
        public static string TagValueType = "BATagValueType";
        public static string ComposedGuidList = "BAComposedGuidList";
        public static string TypeList = "BATypeList";
        /// <summary>
        /// GuidList maps to BAGuidListType, not BAGuidList.
        /// </summary>
        public static string GuidList = "BAGuidListType";
    }
}
