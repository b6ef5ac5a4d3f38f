/*
 * Holds a byte array together with a catalog object's Guid and a column name, as one blob value.
 */
namespace Prirenor.MD.Catalog.QueryLanguage
{
    using System;

    public class CatalogBlobUpdate
    {
        public Guid ObjectGuid { get; set; }
        public string ColumnName { get; set; }
        public byte[] ContentValue { get; set; }
    }
}
