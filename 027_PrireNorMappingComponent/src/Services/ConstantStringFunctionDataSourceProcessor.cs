/*
 * Emits a constant("...")constant expression for a constant-string function node, from the literal
 * value stored on the element's field. It is a leaf processor: it makes no recursive calls and
 * leaves the shared context untouched. The name check is a prefix match on Constant, so nodes
 * named ConstantNumber also pass, which fits the non-Version03 routing that sends every constant
 * here.
 */
using System;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    internal class ConstantStringFunctionDataSourceProcessor : IDataSourceProcessor
    {
        private const string FUNCTION_NAME = "Constant";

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

            // Only literal-xpath fields carry a constant; any other field kind leaves this null
            // and makes Process return null at the check below.
            var elementField = element.Field as DataSourceElementFieldLiteralXpath;
            string dataString = "";
            if (null != elementField)
            {
                // A value that begins with a double quote is bracketed with [iniQuo] markers, so
                // the Replace calls at the end remove the quote next to each marker. The stored
                // text "abc" becomes [iniQuo]"abc"[iniQuo], then abc, and the result is
                // constant("abc")constant.
                if (elementField.Value.StartsWith("\""))
                {
                    dataString = string.Format("[iniQuo]{0}[iniQuo]", elementField.Value);
                }
                else
                {
                    // Unquoted values contain no markers, so the final Replace calls leave them as
                    // they are.
                    dataString = elementField.Value;
                }
            }
            if (null == elementField)
            {
                return null;
            }

            return string.Format("constant(\"{0}\")constant", dataString.Replace("[iniQuo]\"", "").Replace("\"[iniQuo]", ""));
        }
    }
}
