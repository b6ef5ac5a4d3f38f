using System.Xml;

using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Represents an item aware element that should be shown in the project explorer.
    /// </summary>
    public interface IItemAwareElement : IElement
    {
        /// <summary>
        /// References an ItemDefinition contained in an ItemAwareElement.
        /// </summary>
        System.Xml.XmlQualifiedName ItemSubjectRefId { get; set; }
        /// <summary>
        /// Gets or sets a reference to an ItemDefinition element.
        /// </summary>
        ItemDefinition ItemSubjectRef { get; set; }
        /// <summary>
        /// Gets or sets Data state.
        /// </summary>
        DataState DataState { get; set; }
    }
}
