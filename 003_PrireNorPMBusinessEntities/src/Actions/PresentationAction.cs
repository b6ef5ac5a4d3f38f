using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.Actions
{
    /// <summary>
    /// What an element shows or does when it is clicked in a presentation.
    /// </summary>
    [Serializable]
    public class PresentationAction
    {
        [XmlAttribute]
        public Guid ElementId { get; set; }

        [XmlAttribute]
        public ActionType Type { get; set; }

        [XmlAttribute]
        public ActionTypeValue TypeValue { get; set; }

        public Guid? ExtendedAttributeId { get; set; }

        public string DisplayName { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// A copy of the action (its fields are values and strings).
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Where the content of a presentation action comes from.
    /// </summary>
    public enum ActionTypeValue
    {
        Message,
        File,
        Attachments,
        ExtendedAttribute,
        TextForViewer,
        Variable,
        Parameter,
        ReadOnly
    }
}
