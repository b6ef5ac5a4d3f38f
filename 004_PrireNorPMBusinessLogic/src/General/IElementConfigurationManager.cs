using System.Collections.Generic;
using System.Drawing;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessLogic.General
{
    /// <summary>
    /// Responsible for managing many user enviroment configurations.
    /// </summary>
    public interface IElementConfigurationManager
    {
        /// <summary>
        /// Gets or sets the default size collection of the properties for the BPMN element.
        /// </summary>
        /// <value>The default size collection of the element.</value>
        DefaultBpmnElementSizeCollection DefaultBpmnElementSizeCollection { get; set; }

        /// <summary>
        /// Gets or sets the element font.
        /// </summary>
        /// <value>The element font.</value>
        Font ElementFont { get; set; }

        /// <summary>
        /// Gets the milestone font size.
        /// </summary>
        /// <value>The milestone font size.</value>
        float MilestoneFontSize { get; }

        /// <summary>
        /// Gets the font sizes.
        /// </summary>
        /// <value>The font sizes.</value>
        List<float> FontSizes { get; }

        /// <summary>
        /// Resets the BPMN element default size values.
        /// </summary>
        void ResetBpmnElementDefaultSizeValues();


        /// <summary>
        /// Loads the default BPMN element size definition.
        /// </summary>
        void LoadDefaultBpmnElementSizeDefinition();

        /// <summary>
        /// Saves the default BPMN element size definition.
        /// </summary>
        void SaveDefaultBpmnElementSizeDefinition();

        /// <summary>
        /// Gets the size of the default element.
        /// </summary>
        /// <param name="bpmnElement">The BPMN element.</param>
        /// <returns></returns>
        SizeF GetDefaultElementSize(GraphicalElementBase bpmnElement);

        /// <summary>
        /// Declared here without the interface inheriting IDisposable, so callers must call Dispose
        /// on the interface itself; a using block on this type does not compile.
        /// </summary>
        void Dispose();
    }
}
