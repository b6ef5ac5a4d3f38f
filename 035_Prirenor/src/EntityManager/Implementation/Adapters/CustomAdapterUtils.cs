/*
 * Converts business-key descriptions into the KeyColumn arrays used by custom data sources. Each
 * overload walks the key's items in enumeration order and builds one KeyColumn per item, carrying
 * its column name and its type through ToCustomizedDataType. An empty key yields an empty array.
 */
using Prirenor.DA.Defs;
using PrireNor.EntityManager.Interfaces.CustomSource;
using System.Collections.Generic;

namespace PrireNor.EntityManager.Implementation.Adapters
{
    internal class CustomAdapterUtils {
        /// <summary>
        /// Copies name, mapped type and current value of each key item, preserving the key's order.
        /// </summary>
        public static KeyColumn[] CustomizeKey(BusinessKeyValue businessKey)
        {
            List<KeyColumn> result = new List<KeyColumn>();
            foreach (var item in businessKey)
            {
                result.Add(new KeyColumn() { Name = item.ColumnName, DataType = ToCustomizedDataType(item.ColumnType), Value = item.Value });
            }
            return result.ToArray();
        }

        /// <summary>
        /// Same conversion as the BusinessKeyValue overload, applied to the key form used when
        /// adding an entity.
        /// </summary>
        public static KeyColumn[] CustomizeKey(BusinessKeyValueForAdding businessKey)
        {
            List<KeyColumn> result = new List<KeyColumn>();
            foreach (var item in businessKey)
            {
                result.Add(new KeyColumn() { Name = item.ColumnName, DataType = ToCustomizedDataType(item.ColumnType), Value = item.Value });
            }
            return result.ToArray();
        }

        /// <summary>
        /// Metadata carries no values, so the resulting KeyColumns describe the key's shape only
        /// and leave Value unset.
        /// </summary>
        internal static KeyColumn[] CustomizeKey(BusinessKeyMetadata businessKeyMetadata)
        {
            List<KeyColumn> result = new List<KeyColumn>();
            foreach (var item in businessKeyMetadata)
            {
                result.Add(new KeyColumn() { Name = item.ColumnName, DataType = ToCustomizedDataType(item.ColumnType) });
            }
            return result.ToArray();
        }

        /// <summary>
        /// A plain numeric cast, so it relies on both enums sharing the same underlying values; a
        /// value missing from PrirenorDataType passes through unchecked.
        /// </summary>
        public static PrirenorDataType ToCustomizedDataType(EDataType columnType)
        {
            return (PrirenorDataType)columnType;
        }
    }
}
