/*
 * Holds the five IDataSourceProcessor classes, which turn a DataSourceElement into an expression
 * string. A model field yields its xpath, an external-system field yields a quoted literal, and a
 * constant function yields a constant(...) call. Concat and Substring find their operand elements
 * by literal field name and follow PortFromElement to the element linked into each operand. They
 * choose that element's processor through DataSourceProcessorMapService and the factory, then
 * embed the results, so nested functions expand recursively. A null result spreads upward whenever
 * an operand is missing or cannot be resolved.
 */
using PrireNor.WFES.Util.MapInfoService.Model;
using System;

namespace PrireNor.WFES.Util.MapInfoService
{
    internal class PrirenorDataSourceProcessor : IDataSourceProcessor
    {
        /// <summary>
        /// Returns the element's model xpath, prefixed by the context when one is given. For
        /// example, context "Order" with xpath "Customer.Name" gives "Order.Customer.Name", and a
        /// null or empty context gives "Customer.Name".
        /// </summary>
        public string Process(DataSourceElement element, string xpathContext)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // Each processor checks its parent source type first, so a processor picked for the
            // wrong source throws instead of producing an expression.
            if (!element.Parent.Type.Equals(DataSourceTypes.PrirenorModel))
                throw new InvalidOperationException("Data source must be PrirenorModel type");

            var fieldPrirenor = element.Field as DataSourceElementFieldModelXpath;
            if (fieldPrirenor == null || fieldPrirenor.PrirenorXpath == null || fieldPrirenor.PrirenorXpath.Xpath == null)
                throw new InvalidOperationException("field element has no valid or null xpath");

            if (!string.IsNullOrEmpty(xpathContext))
                return string.Format("{0}.{1}", xpathContext, fieldPrirenor.PrirenorXpath.Xpath);
            return fieldPrirenor.PrirenorXpath.Xpath;
        }
    }

    internal class ExternSystemDataSourceProcessor : IDataSourceProcessor
    {
        /// <summary>
        /// Wraps the literal value in single quotes, so ABC becomes 'ABC'; the xpath context is not
        /// used.
        /// </summary>
        public string Process(DataSourceElement element, string xpathContext)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            if (!element.Parent.Type.Equals(DataSourceTypes.ExternSystem))
                throw new InvalidOperationException("Data source must be ExternSystem type");

            var fieldExternSource = element.Field as DataSourceElementFieldLiteralXpath;
            if (fieldExternSource == null || fieldExternSource.Value == null)
                throw new InvalidOperationException("field element has no valid or null literal xpath");

            return string.Format("'{0}'", fieldExternSource.Value);
        }
    }

    internal class ConcatFunctionDataSourceProcessor : IDataSourceProcessor
    {
        private const string FUNCTION_NAME = "Concat";

        /// <summary>
        /// Used to get the processor for each operand. An operand may itself be another function,
        /// which is expanded recursively with the same context.
        /// </summary>
        private IDataSourceProcessorFactory _sourceProcessorFactory;

        public ConcatFunctionDataSourceProcessor(IDataSourceProcessorFactory sourceProcessorFactory)
        {
            _sourceProcessorFactory = sourceProcessorFactory;
        }

        /// <summary>
        /// element belongs to the Concat source itself. Its operands are that source's elements
        /// whose literal field value is param1 and param2, and each operand's value comes from the
        /// element linked into it.
        /// </summary>
        public string Process(DataSourceElement element, string xpathContext)
        {
            string result = null;

            if (element == null)
                throw new ArgumentNullException("element");

            if (!element.Parent.Type.Equals(DataSourceTypes.Function))
                throw new InvalidOperationException("Data source must be a Function type");

            // This is a prefix check, so any source name that begins with Concat is accepted.
            if (!element.Parent.Name.StartsWith(FUNCTION_NAME))
                throw new InvalidOperationException("Data source must be a Concat Function");

            var param1El = GetDataSourceElement(element.Parent, "param1");
            var param2El = GetDataSourceElement(element.Parent, "param2");

            if (param1El != null && param2El != null)
            {
                var param1ConcatEl = param1El.PortFromElement;
                var param1Expression = param1ConcatEl != null ? _sourceProcessorFactory.GetInstance(DataSourceProcessorMapService.GetProcessor(param1ConcatEl.Parent)).Process(param1ConcatEl, xpathContext) : null;
                var param2ConcatEl = param2El.PortFromElement;
                var param2Expression = param2ConcatEl != null ? _sourceProcessorFactory.GetInstance(DataSourceProcessorMapService.GetProcessor(param2ConcatEl.Parent)).Process(param2ConcatEl, xpathContext) : null;
                // Returns null when an operand element is missing, unlinked or resolves to null.
                // For example, with an empty context, param1 fed by a model field Name and param2
                // fed by a constant field X give concat(Name,constant("X")).
                if (param1Expression != null && param2Expression != null)
                {
                    result = string.Format("concat({0},{1})", param1Expression, param2Expression);
                }

            }
            return result;
        }

        /// <summary>
        /// When no element matches, the caller gets null.
        /// </summary>
        private DataSourceElement GetDataSourceElement(DataSource source, string fieldName)
        {
            DataSourceElement srcElem = null;
            foreach (DataSourceElement sourceElement in source.Elements)
            {
                var fieldLit = sourceElement.Field as DataSourceElementFieldLiteralXpath;
                // Picks the first element whose literal field value equals fieldName exactly;
                // elements with model fields are skipped.
                if (fieldLit != null && fieldLit.Value.Equals(fieldName))
                {
                    srcElem = sourceElement;
                    break;
                }
            }
            return srcElem;
        }
    }

    internal class ConstantFunctionDataSourceProcessor : IDataSourceProcessor
    {
        private const string FUNCTION_NAME = "Constant";

        /// <summary>
        /// Turns the element's literal value into a constant call and removes every double quote,
        /// so a"b becomes constant("ab"). Returns null for a non-literal field, and the context is
        /// ignored.
        /// </summary>
        public string Process(DataSourceElement element, string xpathContext)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            if (!element.Parent.Type.Equals(DataSourceTypes.Function))
                throw new InvalidOperationException("Data source must be a Function type");

            if (!element.Parent.Name.StartsWith(FUNCTION_NAME))
                throw new InvalidOperationException("Data source must be a Constant Function");

            var literal = element.Field as DataSourceElementFieldLiteralXpath;
            if (literal != null)
            {
                return string.Format("constant(\"{0}\")", literal.Value.Replace("\"", ""));
            }
            return null;
        }
    }

    internal class SubstringFunctionDataSourceProcessor : IDataSourceProcessor
    {
        private const string FUNCTION_NAME = "Substring";

        private IDataSourceProcessorFactory _sourceProcessorFactory;

        public SubstringFunctionDataSourceProcessor(IDataSourceProcessorFactory sourceProcessorFactory)
        {
            _sourceProcessorFactory = sourceProcessorFactory;
        }

        /// <summary>
        /// Follows the Concat pattern with three required operands named string, start and length.
        /// Operands that resolve to Name, constant("1") and constant("3") give
        /// substring(Name,constant("1"),constant("3")).
        /// </summary>
        public string Process(DataSourceElement element, string xpathContext)
        {
            string result = null;

            if (element == null)
                throw new ArgumentNullException("element");

            if (!element.Parent.Type.Equals(DataSourceTypes.Function))
                throw new InvalidOperationException("Data source must be a Function type");

            if (!element.Parent.Name.StartsWith(FUNCTION_NAME))
                throw new InvalidOperationException("Data source must be a Substring Function");

            var stringEl = GetDataSourceElement(element.Parent, "string");
            var startEl = GetDataSourceElement(element.Parent, "start");
            var lengthEl = GetDataSourceElement(element.Parent, "length");

            // If any of the three operand elements is missing, result stays null.
            if (stringEl != null && startEl != null && lengthEl != null)
            {
                var stringPortEl = stringEl.PortFromElement;
                var stringExpression = stringPortEl != null ? _sourceProcessorFactory.GetInstance(DataSourceProcessorMapService.GetProcessor(stringPortEl.Parent)).Process(stringPortEl, xpathContext) : null;
                var startPortEl = startEl.PortFromElement;
                var startExpression = startPortEl != null ? _sourceProcessorFactory.GetInstance(DataSourceProcessorMapService.GetProcessor(startPortEl.Parent)).Process(startPortEl, xpathContext) : null;
                var lengthPortEl = lengthEl.PortFromElement;
                // The length operand is resolved with the same context as the string and start operands.
                var lengthExpression = lengthPortEl != null ? _sourceProcessorFactory.GetInstance(DataSourceProcessorMapService.GetProcessor(lengthPortEl.Parent)).Process(lengthPortEl, xpathContext) : null;
                if (stringExpression != null && startExpression != null && lengthExpression != null)
                {
                    result = string.Format("substring({0},{1},{2})", stringExpression, startExpression, lengthExpression);
                }

            }
            return result;
        }

        /// <summary>
        /// Same search as in the concat processor: no match gives null.
        /// </summary>
        private DataSourceElement GetDataSourceElement(DataSource source, string fieldName)
        {
            DataSourceElement srcElem = null;
            foreach (DataSourceElement sourceElement in source.Elements)
            {
                var fieldLit = sourceElement.Field as DataSourceElementFieldLiteralXpath;
                if (fieldLit != null && fieldLit.Value.Equals(fieldName))
                {
                    srcElem = sourceElement;
                    break;
                }
            }
            return srcElem;
        }
    }
}
