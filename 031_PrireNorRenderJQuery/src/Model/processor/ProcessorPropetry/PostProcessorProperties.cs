/*
 * Writes a default selection into the data scope for a list control whose current value is empty.
 * Process joins the context and container XPaths and checks that the control's value is a
 * menu-type property with defaultValue, xpath and data properties. It then sets the first default
 * item's id at the control's XPath, but only if that item is among the offered data items and the
 * scope has no value there yet.
 */
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs.Validations;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Metadata.Entities;

namespace PrireNor.Render.JQuery.Model.Processor.ProcessorPropetry
{
    /// <summary>
    /// Assign a default value to list ComponentGroup columns using the following priority: <br/>
    /// 1. Default Value xpath <br/>
    /// 2. Default Value Property     
    /// </summary>
    public class PostProcessorProperties
    {
        /// <summary>
        /// Target that receives the default value, read and written through XPath.
        /// </summary>
        private readonly IXPathable _scope;
        private readonly BasicControl _control;
        private readonly string _containerXPath;
        private readonly string _contextXPath;

        public PostProcessorProperties(IXPathable scope, BasicControl control, string containerXPath, string contextXPath)
        {
            _scope = scope;
            _control = control;
            _containerXPath = containerXPath;
            _contextXPath = contextXPath;
        }

        public void Process()
        {
            // Gets the entities and save
            AssignDefaultValueToScope();
        }


        /// <summary>
        /// Assign a value to the scope.  <br/>
        /// 1. Considerar el default value - si esta vacio. <br/>
        /// 2. Considerar la propiedad default - si esta vacio <br/>
        /// 3. Y salva
        /// </summary>
        private void AssignDefaultValueToScope()
        {
            // The context path comes first, then the container path; the control's own xpath is
            // appended to this base later.
            string fullXpathContext = XPathUtil.ConcatXPath(_contextXPath, _containerXPath);
            var listValue = _control.GetControlProperty("value");
           
            // Only menu-type value properties are handled; any other control is left untouched.
            if (listValue != null && listValue.Type == MetadataPropertyType.Menu)
            {
                var listDefaultValue = _control.GetControlProperty("defaultValue");

                var xpath = _control.GetControlProperty("xpath");
                var data = _control.GetControlProperty("data");

                // All three properties and a non-empty xpath definition are required; otherwise
                // nothing is written.
                if (listDefaultValue != null && xpath != null && data != null && !string.IsNullOrEmpty(xpath.Definition))
                {
                    AssignDefaultValueListToScope(fullXpathContext, listValue, listDefaultValue, data, xpath.Definition);
                }
            }
        }

        /// <summary>
        /// Assignes a default value for the list columns
        /// </summary>
        private void AssignDefaultValueListToScope(string fullXpathContext, ControlProperty value, ControlProperty defaultValue, ControlProperty data, string xpath)
        {
            // List control properties hold their items as List<ListItemData> (as XMLControl reads them)
            var values = value.Value as List<ListItemData>;
            // Values that are not List<ListItemData> become null and count as empty.
            var defaultValues = defaultValue.Value as List<ListItemData>;
            var dataItems = data.Value as List<ListItemData>;
            var isListEmpty = values == null || !values.Any();
            var hasDefaultValue = defaultValues != null && defaultValues.Any();

            // Example: value empty, defaultValue [A, B] and data [A, C] sets A; with data [C]
            // nothing is set, and B is never considered.
            if (isListEmpty && hasDefaultValue)
            {
                var idDefaultValue = defaultValues.FirstOrDefault();
                if (idDefaultValue != null)
                {
                    // Check if the current options has the item as a value
                    if (dataItems != null && dataItems.Exists(x => x.Id.Equals(idDefaultValue.Id)))
                    {
                        var xpathFull = XPathUtil.ConcatXPath(fullXpathContext, xpath);
                        // A value already present in the scope is never overwritten, so running it
                        // again leaves the data unchanged.
                        if (_scope.getXPath(xpathFull) == null)
                        {
                            _scope.setXPath(xpathFull, idDefaultValue.Id);
                        }
                    }
                }
            }
        }
    }
}
