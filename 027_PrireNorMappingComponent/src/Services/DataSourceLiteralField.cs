/*
 * Builds literal-xpath fields, either from a JSON link field or from a bare string; both paths
 * return a DataSourceElementFieldLiteralXpath whose field type defaults to Value.
 */
namespace PrireNor.MappingComponent.Services
{
    using System;
    using PrireNor.MappingComponent.Model;
    using Newtonsoft.Json.Linq;

    internal class DataSourceLiteralField : IDataSourceField
    {
        public IDataSourceElementField CreateField(JToken jTokenField, bool sourceIsPrirenor)
        {
            if (jTokenField == null)
            {
                throw new ArgumentNullException("jTokenField");
            }

            DataSourceElementFieldLiteralXpath result =
                new DataSourceElementFieldLiteralXpath { FieldType = DataSourceElementType.Value };
            // A token with no children keeps the Value type and a null value, format and type.
            // Otherwise the value, format and type strings come from the literalxpath object, and
            // fieldtype replaces the default.
            if (jTokenField.HasValues)
            {
                result.Value = jTokenField["literalxpath"].Value<string>("value");
                result.ValueFormat = jTokenField["literalxpath"].Value<string>("format");
                result.ValueType = jTokenField["literalxpath"].Value<string>("type");
                // fieldtype must hold a DataSourceElementType name, matched case-sensitively, or a
                // number; any other text makes Enum.Parse throw.
                result.FieldType = (DataSourceElementType)Enum.Parse(typeof(DataSourceElementType), jTokenField["fieldtype"].ToString());
                // The ".=Choice=" marker is stripped only when the source is not Prirenor. A
                // missing "value" key leaves Value null, and the Replace call then throws.
                if (!sourceIsPrirenor)
                {
                    result.Value = result.Value.Replace(".=Choice=", "");
                }
            }

            return result;
        }

        public IDataSourceElementField CreateField(string xpathValue)
        {
            // Empty strings are rejected as well as null, both with ArgumentNullException.
            if (string.IsNullOrEmpty(xpathValue))
            {
                throw new ArgumentNullException("xpathValue");
            }

            return new DataSourceElementFieldLiteralXpath
                       {
                           Value = xpathValue,
                           FieldType = DataSourceElementType.Value
                       };
        }
    }
}
