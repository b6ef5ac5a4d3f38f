/*
 * Turns a Concat function node of the mapping graph into a concat(a,b) expression string. Process
 * checks the node and finds its two inputs. It follows each input's link back to the upstream
 * element and asks DataSourceProcessorMapService which processor kind that element's source needs.
 * It gets that processor from the injected factory and calls it, so nested functions build nested
 * expressions. The shared context is passed down unchanged, and its negative-number flag is
 * cleared on the way out.
 */
using System;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    internal class ConcatFunctionDataSourceProcessor : IDataSourceProcessor
    {
        private const string FUNCTION_NAME = "Concat";
        /// <summary>
        /// Supplies the processor for each upstream element during the recursive calls on both
        /// inputs.
        /// </summary>
        private readonly IDataSourceProcessorFactory _sourceProcessorFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConcatFunctionDataSourceProcessor"/> class.
        /// </summary>
        /// <param name="sourceProcessorFactory">The source processor factory.</param>
        public ConcatFunctionDataSourceProcessor(IDataSourceProcessorFactory sourceProcessorFactory)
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
        /// Data source must be a Concat Function
        /// </exception>
        public string Process(DataSourceElement element, ProcessorFactoryDataContext context)
        {
            string dsProccesResult = null;

            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // The element must belong to a Function source whose name begins with Concat; the
            // check is a prefix match, so longer names with that prefix pass too.
            if (!element.Parent.Type.Equals(DataSourceTypes.Function))
            {
                throw new InvalidOperationException("Data source must be a Function type");
            }

            if (!element.Parent.Name.StartsWith(FUNCTION_NAME))
            {
                throw new InvalidOperationException("Data source must be a Concat Function");
            }

            DataSourceElement child1 = element.Parent.GetElementByLiteral("param1");
            DataSourceElement child2 = element.Parent.GetElementByLiteral("param2");
            
            // An input with no link gives null, and then the concat yields null.
            if (child1 != null && child2 != null)
			{
				// PortFromElement is the element at the other end of the link into this input;
				// that element's own Parent decides which processor renders it.
				DataSourceElement child1Element = child1.PortFromElement;
				string childProccesResult1 = child1Element == null
				                                 ? null
				                                 : _sourceProcessorFactory.GetInstance(
				                                 	DataSourceProcessorMapService.GetProcessor(child1Element.Parent)).
				                                 	Process(child1Element, context);

				DataSourceElement child2Element = child2.PortFromElement;
				string childProccesResult2 = child2Element == null
				                                 ? null
				                                 : _sourceProcessorFactory.GetInstance(
				                                 	DataSourceProcessorMapService.GetProcessor(child2Element.Parent)).
				                                 	Process(child2Element, context);

				if (childProccesResult1 != null && childProccesResult2 != null)
				{
				    // Example: param1 linked to an external field Name gives 'Name', and param2
				    // linked to a ConstantString with value x gives constant("x")constant, so the
				    // result is concat('Name',constant("x")constant).
				    dsProccesResult = string.Format("concat({0},{1})", childProccesResult1, childProccesResult2);
				}

			}

            // Cleared after the inputs are processed, because a nested ConstantNumber input may
            // have set it and a concat result is not a number.
            context.IsNumberNegative = false;
            return dsProccesResult;
        }
    }
}
