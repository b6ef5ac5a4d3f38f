/*
 * Turns a Substring function node into a substring(text,start,length) expression string. Process
 * validates the node and looks up its string, start and length inputs by literal. It follows each
 * input's link to the upstream element and renders it through the processor
 * DataSourceProcessorMapService picks, obtained from the injected factory, so inputs can
 * themselves be functions. The string and start inputs are required, while length falls back to
 * constant(0). The negative-number flag on the shared context is cleared before returning.
 */
using System;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    internal class SubstringFunctionDataSourceProcessor : IDataSourceProcessor
    {
        private const string FUNCTION_NAME = "Substring";
        /// <summary>
        /// Supplies the processor for each linked input during the recursive calls.
        /// </summary>
        private readonly IDataSourceProcessorFactory _sourceProcessorFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubstringFunctionDataSourceProcessor"/> class.
        /// </summary>
        /// <param name="sourceProcessorFactory">The source processor factory.</param>
        public SubstringFunctionDataSourceProcessor(IDataSourceProcessorFactory sourceProcessorFactory)
        {
            _sourceProcessorFactory = sourceProcessorFactory;
        }

        /// <summary>
        /// Processes the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">element</exception>
        /// <exception cref="System.InvalidOperationException">
        /// Data source must be a Function type
        /// or
        /// Data source must be a Substring Function
        /// </exception>
        public string Process(DataSourceElement element, ProcessorFactoryDataContext context)
        {
            string dsProccesResult = null;

            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // The parent must be a Function source whose name has the Substring prefix; any other
            // node is rejected before any input is processed.
            if (!element.Parent.Type.Equals(DataSourceTypes.Function))
            {
                throw new InvalidOperationException("Data source must be a Function type");
            }

            if (!element.Parent.Name.StartsWith(FUNCTION_NAME))
            {
                throw new InvalidOperationException("Data source must be a Substring Function");
            }

            // An input with no link gives null; for the length that means constant(0) below.
            DataSourceElement firstChild = element.Parent.GetElementByLiteral("string");
            DataSourceElement secondChild = element.Parent.GetElementByLiteral("start");
            DataSourceElement thirdChild = element.Parent.GetElementByLiteral("length");
	        
            // Without a string or start input element the whole function yields null; a missing
            // length element is let through by the null-conditional below.
            if (firstChild != null && secondChild != null)
			{
				DataSourceElement child1Element = firstChild.PortFromElement;
				string firstChildProccesResult = child1Element == null
				                                 	? null
				                                 	: _sourceProcessorFactory.GetInstance(
				                                 		DataSourceProcessorMapService.GetProcessor(child1Element.Parent)).
				                                 		Process(child1Element, context);

				DataSourceElement child2Element = secondChild.PortFromElement;
				string secondChildProccesResult = child2Element == null
				                                  	? null
				                                  	: _sourceProcessorFactory.GetInstance(
				                                  		DataSourceProcessorMapService.GetProcessor(child2Element.Parent)).
				                                  		Process(child2Element, context);

				// thirdChild may be null, and ?. turns a missing length input into the same null
				// as an unlinked one.
				DataSourceElement child3Element = thirdChild?.PortFromElement;
                string thirdChildProccesResult = child3Element == null
                                                    ? "constant(0)"
                                                    : _sourceProcessorFactory.GetInstance(
                                                        DataSourceProcessorMapService.GetProcessor(
                                                            child3Element.Parent)).
                                                        Process(child3Element, context);

				// substring({0},{1},{2})  --->  first,second,third
				if (firstChildProccesResult != null && secondChildProccesResult != null &&
				    thirdChildProccesResult != null)
				{
				    // Example: string linked to an external field Code, start linked to a
				    // ConstantNumber with value 2, and length unlinked give
				    // substring('Code',constant(2),constant(0)).
				    dsProccesResult = string.Format("substring({0},{1},{2})", firstChildProccesResult,
				                                    secondChildProccesResult,
				                                    thirdChildProccesResult);
				}
			}

            // A ConstantNumber input such as a negative start sets this flag; it is reset because
            // the substring result itself is not a number.
            context.IsNumberNegative = false;
            return dsProccesResult;
        }
    }
}
