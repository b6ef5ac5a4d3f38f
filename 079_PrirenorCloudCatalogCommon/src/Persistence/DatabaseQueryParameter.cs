/*
 * Holds one named query parameter: its SQL Server type, an optional type name, and the value to
 * bind.
 */
using System;
using System.Data;

namespace Prirenor.Cloud.Catalog.Common.Persistence
{
    public class DatabaseQueryParameter
    {
        

        public SqlDbType Type { get; set; }
        public String TypeName { get; set; }
        public String Name { get; set; }
        public object Value { get; set; }
        }
}
