/*
 * A fixed table that maps SqlDbType to DbType, built once in a static dictionary. ToDbType returns
 * the mapped type, or Object for any SqlDbType the table lacks.
 */
using System.Collections.Generic;
using System.Data;

namespace Prirenor.Cloud.Catalog.Client.Persistence
{
    /// <summary>
    /// Gives the provider-neutral DbType for the SQL Server type a query parameter is declared with,
    /// so the same parameter definitions serve the local SQLite store.
    /// </summary>
    internal static class DBTypeConverter
    {
        /// <summary>
        /// Several SQL types share one DbType. Money, SmallMoney and Decimal all give Decimal, and
        /// Binary, Image, Timestamp and VarBinary all give Binary. The ANSI or Unicode split
        /// follows the SQL type: VarChar gives AnsiString but NVarChar gives String. The dictionary
        /// is only read after static initialization.
        /// </summary>
        private static readonly Dictionary<SqlDbType, DbType> _types = new Dictionary<SqlDbType, DbType>
        {
            { SqlDbType.BigInt, DbType.Int64 },
            { SqlDbType.Binary, DbType.Binary },
            { SqlDbType.Bit, DbType.Boolean },
            { SqlDbType.Char, DbType.AnsiStringFixedLength },
            { SqlDbType.Date, DbType.Date },
            { SqlDbType.DateTime, DbType.DateTime },
            { SqlDbType.DateTime2, DbType.DateTime2 },
            { SqlDbType.DateTimeOffset, DbType.DateTimeOffset },
            { SqlDbType.Decimal, DbType.Decimal },
            { SqlDbType.Float, DbType.Double },
            { SqlDbType.Image, DbType.Binary },
            { SqlDbType.Int, DbType.Int32 },
            { SqlDbType.Money, DbType.Decimal },
            { SqlDbType.NChar, DbType.StringFixedLength },
            { SqlDbType.NText, DbType.String },
            { SqlDbType.NVarChar, DbType.String },
            { SqlDbType.Real, DbType.Single },
            { SqlDbType.SmallDateTime, DbType.DateTime },
            { SqlDbType.SmallInt, DbType.Int16 },
            { SqlDbType.SmallMoney, DbType.Decimal },
            { SqlDbType.Text, DbType.AnsiString },
            { SqlDbType.Time, DbType.Time },
            { SqlDbType.Timestamp, DbType.Binary },
            { SqlDbType.TinyInt, DbType.Byte },
            { SqlDbType.UniqueIdentifier, DbType.Guid },
            { SqlDbType.VarBinary, DbType.Binary },
            { SqlDbType.VarChar, DbType.AnsiString },
            { SqlDbType.Variant, DbType.Object },
            { SqlDbType.Xml, DbType.Xml },
        };

        /// <summary>
        /// Types with no DbType counterpart (Structured, Udt) are passed as Object.
        /// </summary>
        internal static DbType ToDbType(SqlDbType type)
        {
            DbType dbType;
            // TryGetValue means the lookup never throws.
            return _types.TryGetValue(type, out dbType) ? dbType : DbType.Object;
        }
    }
}
