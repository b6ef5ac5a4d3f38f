using System;
using PrireNor.PM.BusinessEntities.Documentation;
using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessEntities.Util
{
    /// <summary>
    /// Helpers over the extended attribute definitions of a model
    /// </summary>
    public static class ExtendedAttributeUtil
    {
        /// <summary>
        /// Gets the extended attribute definitions that apply to the given element: those defined for its element type,
        /// or, for a custom artifact, for its custom artifact type.
        /// </summary>
        public static ExtendedAttributeCollection<BPMN20.ElementType> GetExtendedAttributes(ExtendedAttributesHolder<BPMN20.ElementType> holder, BPMN20.BaseElement element)
        {
            ExtendedAttributeCollection<BPMN20.ElementType> result = new ExtendedAttributeCollection<BPMN20.ElementType>();
            if (holder == null || element == null)
                return result;

            BPMN20.CustomArtifact customArtifact = element as BPMN20.CustomArtifact;
            foreach (ExtendedAttribute<BPMN20.ElementType> attribute in holder.Definitions)
            {
                bool applies = customArtifact != null
                    ? attribute.ElementTypes.Contains(customArtifact.CustomArtifactTypeId)
                    : attribute.ElementTypes.Contains(element.ElementType);
                if (applies)
                    result.Add(attribute);
            }
            return result;
        }
    

        /// <summary>
        /// Removes the values every element holds for the given attribute (after its type changed
        /// the stored values no longer fit it).
        /// </summary>
        public static void RemoveSharedValues(ExtendedAttributesHolder<BPMN20.ElementType> holder, ExtendedAttribute<BPMN20.ElementType> attribute)
        {
            foreach (DiagramAttributeValues diagramValues in holder.Values.Values)
            {
                foreach (ElementAttributeValues elementValues in diagramValues)
                {
                    elementValues.Values.RemoveAll(value => value.ExtendedAttributeId == attribute.Id);
                }
            }
        }
    }
}
