/*
 * Maps SQL Server SqlDbType values to ODP.NET OracleDbType values through a fixed table that the
 * static constructor fills once. ToOracleDbType hands the lookup to Find, which scans the table in
 * insertion order and throws when nothing matches. Several SqlDbType values share one Oracle type:
 * Date, DateTime and SmallDateTime all give Date. Because of this the table can only be used in
 * one direction, from SQL Server to Oracle.
 */
using System;
using System.Collections;
using System.Data;

using Oracle.DataAccess.Client;

namespace Prirenor.Cloud.Catalog.Server.Store.Oracle
{
    public static class TypeConvertor
    {
        /// <summary>
        /// Pairs one Oracle type with one SQL Server type. Since it is a struct, each entry is
        /// boxed when it is stored in the ArrayList and unboxed when it is read.
        /// </summary>
        private struct DbTypeMapEntry
        {
            public OracleDbType OracleDbType;
            public SqlDbType SqlDbType;
            public DbTypeMapEntry(OracleDbType oracleDbType, SqlDbType sqlDbType)
            {
                OracleDbType = oracleDbType;
                SqlDbType = sqlDbType;
            }
        }

        /// <summary>
        /// A non-generic list of boxed DbTypeMapEntry values. Only the static constructor writes to
        /// it, and every SqlDbType appears in exactly one of its 26 entries.
        /// </summary>
        static private readonly ArrayList DbTypeList = new ArrayList();

        /// <summary>
        /// Runs before the class is first used. The order of the entries would matter to Find only
        /// if a SqlDbType were listed twice, since the first match wins.
        /// </summary>
        static TypeConvertor()
        {
            DbTypeMapEntry item = new DbTypeMapEntry(OracleDbType.Int64, SqlDbType.BigInt);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Blob, SqlDbType.Binary);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Byte, SqlDbType.Bit);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.NChar, SqlDbType.NChar);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Char, SqlDbType.Char);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Date, SqlDbType.Date);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Date, SqlDbType.DateTime);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Date, SqlDbType.SmallDateTime);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Decimal, SqlDbType.Decimal);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Double, SqlDbType.Float);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Blob, SqlDbType.Image);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Int32, SqlDbType.Int);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Decimal, SqlDbType.Money);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Decimal, SqlDbType.SmallMoney);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.NVarchar2, SqlDbType.NVarChar);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Varchar2, SqlDbType.VarChar);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Int16, SqlDbType.SmallInt);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Clob, SqlDbType.NText);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Clob, SqlDbType.Text);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.TimeStamp, SqlDbType.Time);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.TimeStamp, SqlDbType.Timestamp);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Byte, SqlDbType.TinyInt);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Char, SqlDbType.UniqueIdentifier);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.Blob, SqlDbType.VarBinary);
            DbTypeList.Add(item);
            item = new DbTypeMapEntry(OracleDbType.XmlType, SqlDbType.Xml);
            DbTypeList.Add(item);
            // Structured, which is SQL Server's table-valued parameter type, is mapped to
            // OracleDbType.Array.
            item = new DbTypeMapEntry(OracleDbType.Array, SqlDbType.Structured);
            DbTypeList.Add(item);
        }

        /// <summary>
        /// For example, SqlDbType.SmallMoney matches the entry at index 13 and returns
        /// OracleDbType.Decimal, while SqlDbType.Real has no entry and throws ApplicationException.
        /// </summary>
        public static OracleDbType ToOracleDbType(SqlDbType sqlDbType)
        {
            DbTypeMapEntry result = Find(sqlDbType);
            return result.OracleDbType;
        }

        static private DbTypeMapEntry Find(SqlDbType sqlDbType)
        {
            // Typed as Object rather than DbTypeMapEntry so that null can mean "not found"; a
            // struct variable can't hold null.
            Object obj = null;

            for (int i = 0; i < DbTypeList.Count; i++)
            {
                DbTypeMapEntry entry = (DbTypeMapEntry)DbTypeList[i];
                if (entry.SqlDbType == sqlDbType)
                {
                    obj = entry;
                    break;
                }
            }

            // Reached with obj still null only after a full pass over all entries finds no match.
            if (obj == null)
                throw new ApplicationException("Referenced an unsupported SqlDbType");
            else
                return (DbTypeMapEntry)obj;
        }
    }
}
