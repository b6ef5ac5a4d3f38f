/*
 * Copies the cells of one DataRow into the public properties of a relational object. Map looks up
 * an optional alias and column-name mapping for the object's type, then passes every public
 * instance property to MapProperty. MapProperty picks a column name, skips properties whose column
 * is absent from the row's table, and writes either null for a database null or the cell converted
 * by ConvertValue. ConvertValue unwraps nullable types and converts by the target type's name;
 * DateTime values keep their ticks but are marked as UTC.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Data;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class DataRowRelationalObjectMapper : IDataRowRelationalObjectMapper
    {
        /// <summary>
        /// Supplies per-type alias and column-name maps; a type it has no instance for is mapped by
        /// plain property names.
        /// </summary>
        private readonly ITableColumnsMappingFactory _columnsMappingFactory;

        public DataRowRelationalObjectMapper(ITableColumnsMappingFactory columnsMappingFactory)
        {
            _columnsMappingFactory = columnsMappingFactory;
        }

        public void Map<T>(DataRow dataRow, T relationalObject)
            where T : IRelationalObject
        {
            var type = typeof(T);
            // These stay empty when the factory has no mapping for T, so every lookup in
            // MapProperty falls back to the property name.
            var columnsType = new Dictionary<string, string>();
            var aliasColumns = new Dictionary<string, string>();

            ITableColumnsMapping columnsMapping;
            if (_columnsMappingFactory.TryGetInstance(type, out columnsMapping))
            {
                columnsType = columnsMapping.GetMapping();
                aliasColumns = columnsMapping.GetAliasColumns();
            }

            var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty |
                                                BindingFlags.SetProperty);

            foreach (var property in properties)
            {
                MapProperty(relationalObject, property, dataRow, columnsType, aliasColumns);
            }
        }

        private static void MapProperty(object relationalObject, PropertyInfo property, DataRow dataRow,
            Dictionary<string, string> columnsType, Dictionary<string, string> aliasColumns)
        {
            // Only value types and string are mapped; any other reference-type property, such as a
            // list or a nested object, is left as it is.
            if (!property.PropertyType.IsValueType && string.Compare(property.PropertyType.Name, "String") != 0)
            {
                return;
            }

            // An alias wins over a mapped column name, which wins over the property name; e.g.
            // with alias Name→TITLE and mapping Name→NAME_COL, the column read is TITLE.
            var columnName = aliasColumns.ContainsKey(property.Name)
                ? aliasColumns[property.Name]
                : (columnsType.ContainsKey(property.Name) ? columnsType[property.Name] : property.Name);

            // A property whose column is not in the result keeps whatever value the object already
            // had.
            if (dataRow.Table.Columns.Contains(columnName))
            {
                if (dataRow[columnName] != DBNull.Value)
                {
                    property.SetValue(relationalObject, ConvertValue(dataRow[columnName], property.PropertyType), null);
                }
                else
                {
                    property.SetValue(relationalObject, null, null);
                }
            }
        }

        /// <summary>
        /// Types not listed in the switch, such as long or string, come back unchanged, so such a
        /// cell must already be assignable to the property.
        /// </summary>
        private static object ConvertValue(object source, Type targetType)
        {
            Type underlyingType = Nullable.GetUnderlyingType(targetType);

            // A nullable property is converted as its underlying type, so an int? property goes
            // through the Int32 case.
            if (underlyingType != null)
            {
                targetType = underlyingType;
                source = source == DBNull.Value ? null : source;
            }

            switch (targetType.Name)
            {
                case "Guid":
                    if (source != null)
                    {
                        // The Guid is built from the cell's text, so a column holding either a
                        // Guid or its string form maps.
                        source = new Guid(source.ToString());
                    }
                    break;
                case "Byte":
                    // Byte, Single, Double and Decimal use the invariant culture, while Int32 uses
                    // the current culture.
                    source = Convert.ToByte(source, CultureInfo.InvariantCulture);
                    break;
                case "Int32":
                    source = Convert.ToInt32(source);
                    break;
                case "Boolean":
                    source = PrireNor.Commons.Converter.ConvertType.To<bool>(source);
                    break;
                case "Int16":
                    source = PrireNor.Commons.Converter.ConvertType.To<short>(source);
                    break;
                case "Single":
                    source = Convert.ToSingle(source, CultureInfo.InvariantCulture);
                    break;
                case "Double":
                    source = Convert.ToDouble(source, CultureInfo.InvariantCulture);
                    break;
                case "Decimal":
                    source = Convert.ToDecimal(source, CultureInfo.InvariantCulture);
                    break;
                case "DateTime":
                    source = SetUtcKindToDateTime(source);
                    break;
            }
            return source;
        }

        private static object SetUtcKindToDateTime(object source)
        {
            // Anything that is not a DateTime, including null, is returned untouched.
            if (source is DateTime)
            {
                // The time will be saved as is (not converted) but marked as UTC.
                // https://msdn.microsoft.com/en-us/library/system.datetimekind.aspx
                source = new DateTime(((DateTime) source).Ticks, DateTimeKind.Utc);
            }

            return source;
        }
    }
}
