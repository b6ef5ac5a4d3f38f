/*
 * Describes one parameter bound to an Oracle command: its provider type, name, value and
 * direction, plus two type-name strings for parameters whose value is an Oracle object or
 * collection.
 */
using System.Data;
using Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;

namespace Prirenor.Cloud.Catalog.Server.Store.Oracle
{
    public class OracleQueryParameter
    {
        public OracleDbType Type { get; set; }

        public string TypeName { get; set; }

        public string Name { get; set; }

        public object Value { get; set; }

        public ParameterDirection Direction { get; set; }

        public string UdtTypeName { get; set; }
    }
}
