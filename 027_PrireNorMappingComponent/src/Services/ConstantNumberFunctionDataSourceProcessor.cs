using System;
using System.Globalization;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    /// <summary>
    /// Emits constant(n) for a number and records in the context whether it is negative, for use by
    /// the caller.
    /// </summary>
    internal class ConstantNumberFunctionDataSourceProcessor : IDataSourceProcessor
    {
        private const string FUNCTION_NAME = "ConstantNumber";

        /// <summary>
        /// Processes the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">element</exception>
        /// <exception cref="System.InvalidOperationException">
        /// Data source must be a Function type
        /// or
        /// Data source must be a Constant Function
        /// </exception>
        public string Process(DataSourceElement element, ProcessorFactoryDataContext context)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (!element.Parent.Type.Equals(DataSourceTypes.Function))
            {
                throw new InvalidOperationException("Data source must be a Function type");
            }

            if (!element.Parent.Name.StartsWith(FUNCTION_NAME))
            {
                throw new InvalidOperationException("Data source must be a Constant Function");
            }

            var elementField = element.Field as DataSourceElementFieldLiteralXpath;

            if (null == elementField)
            {
                return null;
            }

            // The decoded value must parse as a double under the invariant culture, or this throws;
            // "-2[{dot}]5" decodes to -2.5 and sets the flag.
            context.IsNumberNegative = Convert.ToDouble(DecodeMappingValueText(elementField.Value.Replace("\"", "")), CultureInfo.InvariantCulture) < 0;

            // The expression keeps the encoded text; only the quotes are removed.
            return string.Format("constant({0})", elementField.Value.Replace("\"", ""));
        }


        /// <summary>
        /// Parses the mapping value text.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private string DecodeMappingValueText(string value)
        {
            // Setup defaults for string operations according to fallback mapping
            return value
                .Replace("[{dot}]", ".")
                .Replace("[{quote}]", "'");
        }
    }
}
