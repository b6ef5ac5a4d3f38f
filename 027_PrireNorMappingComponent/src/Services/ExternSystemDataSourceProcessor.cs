/*
 * Renders an external-system element as its literal xpath wrapped in single quotes; for example,
 * Customer.Name becomes 'Customer.Name'.
 */
using System;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    internal class ExternSystemDataSourceProcessor : IDataSourceProcessor
    {
        public string Process(DataSourceElement element, ProcessorFactoryDataContext context)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // Unlike the other processors, this one does not check the parent's type, so it also
            // serves the model sources routed here outside Version03; only a non-null literal
            // value is required.
            var elementField = element.Field as DataSourceElementFieldLiteralXpath;
            if (elementField == null || elementField.Value == null)
            {
                throw new InvalidOperationException("field element has no valid or null literal xpath");
            }

            return string.Format("'{0}'", elementField.Value);
        }
    }
}
