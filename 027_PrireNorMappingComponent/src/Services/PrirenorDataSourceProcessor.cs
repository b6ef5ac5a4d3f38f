/*
 * Renders an element of a PrirenorModel source as the xpath from its model field, wrapped in
 * single quotes. It is a leaf processor and leaves the context untouched.
 */
using System;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    internal class PrirenorDataSourceProcessor : IDataSourceProcessor
    {
        public string Process(DataSourceElement element, ProcessorFactoryDataContext context)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (!element.Parent.Type.Equals(DataSourceTypes.PrirenorModel))
            {
                throw new InvalidOperationException("Data source must be PrirenorModel type");
            }

            // Model sources carry a model-xpath field rather than a literal one. A missing field,
            // xpath object or xpath text all raise the same error.
            var elementField = element.Field as DataSourceElementFieldModelXpath;

            if (elementField == null || elementField.PrirenorXpath == null || elementField.PrirenorXpath.Xpath == null)
            {
                throw new InvalidOperationException("field element has no valid or null xpath");
            }

            return string.Format("'{0}'", elementField.PrirenorXpath.Xpath);
        }
    }
}
