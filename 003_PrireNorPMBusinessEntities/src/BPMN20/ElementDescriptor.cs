using System;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Describes the kind of element to create: its type and options.
    /// </summary>
    [Serializable]
    public class ElementDescriptor : ICloneable
    {
        public ElementDescriptor()
        {
        }

        public ElementDescriptor(ElementType type)
        {
            Type = type;
        }

        public ElementType Type { get; set; }

        public ElementTypeOptions Options { get; set; }

        public Guid? CustomArtifactTypeId { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
