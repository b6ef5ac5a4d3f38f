/*
 * Converts extended attributes between the editor's holder and XPDL name/value pairs, in both
 * directions. Persist reads the definitions that apply to one element together with that element's
 * stored values, and turns each value into an XPDL attribute. Load works the other way: it writes
 * imported values into the holder, reusing an existing definition by name or creating a new one.
 * Both directions act only when the application type is Modeler. The holder is shared state: Load
 * and the helpers add definitions, element-type links and values to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.XPDL22;

using ExtendedAttribute = PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute;
using ApplicationType = PrireNor.PM.BusinessEntities.ApplicationType;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    internal class ExtendedAttributesAdapter
    {
        /// <summary>
        /// Gates both directions. Persist returns an empty list and Load returns without changes
        /// for any value other than Modeler.
        /// </summary>
        private readonly ApplicationType _applicationType;
        /// <summary>
        /// Holds the attribute definitions, element-type items and per-diagram element values.
        /// Persist tolerates it being null, but Load dereferences it, so Load needs a non-null
        /// holder when the type is Modeler.
        /// </summary>
        private readonly ExtendedAttributesHolder<ElementType> _extendedAttributesHolder;

        public ExtendedAttributesAdapter(ApplicationType applicationType, ExtendedAttributesHolder<ElementType> extendedAttributesHolder)
        {
            _applicationType = applicationType;
            _extendedAttributesHolder = extendedAttributesHolder;
        }

        /// <summary>
        /// Yields one XPDL attribute for each definition that applies to the element and has a
        /// stored value for it. The list is empty when nothing applies or the application type is
        /// not Modeler.
        /// </summary>
        public List<ExtendedAttribute> Persist(BaseElement bpmnElement)
        {
            var xpdlExtendedAttributes = new List<ExtendedAttribute>();

            if (
                _applicationType != ApplicationType.PrireNorAnalyst && _applicationType == ApplicationType.PrireNorModeler && _extendedAttributesHolder != null)
            {
                ExtendedAttributeCollection<ElementType> extendedAttributes = ExtendedAttributeUtil.GetExtendedAttributes(_extendedAttributesHolder, bpmnElement);
                ElementAttributeValues elementValues = _extendedAttributesHolder.GetElementValues(bpmnElement.Id);

                if (extendedAttributes != null && elementValues != null)
                    foreach (ExtendedAttribute<ElementType> extendedAttribute in extendedAttributes)
                    {
                        // Values are looked up by definition id. A definition with a null entry
                        // here produces no XPDL attribute at all.
                        ExtendedAttributeValue extendedAttributeValue = elementValues.Values[extendedAttribute.Id];
                        if (extendedAttributeValue != null)
                        {
                            var xpdlExtendedAttribute = new ExtendedAttribute();

                            xpdlExtendedAttribute.Name = extendedAttribute.Name;
                            // The raw content is the default, so null or empty content is exported
                            // unchanged and the trimming below is skipped.
                            xpdlExtendedAttribute.Value = extendedAttributeValue.Content;

                            if (!string.IsNullOrEmpty(extendedAttributeValue.Content))
                            {
                                if (extendedAttribute.AttributeType == ExtendedAttributeType.UploadFile)
                                {
                                    // Only the last path segment is kept. For example,
                                    // "C:\docs\plan.pdf" splits into three parts and exports as
                                    // "plan.pdf".
                                    string[] splittedText = extendedAttributeValue.Content.Split('\\');
                                    xpdlExtendedAttribute.Value = splittedText[splittedText.Length - 1];
                                }

                                // One trailing '|' is removed, so "x|y|" is exported as "x|y".
                                // An upload path ending in a backslash leaves an empty value here,
                                // so the length is checked first.
                                if (xpdlExtendedAttribute.Value.Length > 0 && xpdlExtendedAttribute.Value[xpdlExtendedAttribute.Value.Length - 1].CompareTo('|') == 0)
                                {
                                    xpdlExtendedAttribute.Value = xpdlExtendedAttribute.Value.Remove(xpdlExtendedAttribute.Value.Length - 1);
                                }
                            }

                            xpdlExtendedAttributes.Add(xpdlExtendedAttribute);
                        }
                    }
            }

            return xpdlExtendedAttributes;
        }

        /// <summary>
        /// Merges imported XPDL attributes into the holder for one element of one diagram. A null
        /// or empty list changes nothing.
        /// </summary>
        public void Load(Guid diagramId, BaseElement baseElement, List<ExtendedAttribute> xpdlExtendedAttributes)
        {
            Type objType = baseElement.GetType();

            if (xpdlExtendedAttributes != null && xpdlExtendedAttributes.Count > 0)
            {
                if (_applicationType == ApplicationType.PrireNorAnalyst)
                    return;

                if (_applicationType == ApplicationType.PrireNorModeler)
                {
                    // Makes sure both the diagram entry and the element entry exist before the
                    // element's values are fetched and appended.
                    if (!_extendedAttributesHolder.Values.ContainsKey(diagramId))
                        _extendedAttributesHolder.Values.Add(diagramId, new DiagramAttributeValues());

                    if (!_extendedAttributesHolder.Values[diagramId].Contains(baseElement.Id))
                        _extendedAttributesHolder.Values[diagramId].Add(new ElementAttributeValues(baseElement.Id));

                    ElementAttributeValues attributeValues = _extendedAttributesHolder.GetElementValues(baseElement.Id);

                    foreach (ExtendedAttribute extendedAttribute in xpdlExtendedAttributes)
                    {
                        // Returns a definition with the same name from the holder, or null when
                        // none matches.
                        ExtendedAttribute<ElementType> existingExtendedAttribute = GetExistingImportedAttribute(extendedAttribute, baseElement);

                        if (existingExtendedAttribute == null)
                        {
                            // An unmatched name becomes a new Simple definition with a fresh id.
                            // Once it is added below, a later element of the same type that
                            // carries the same name finds it in the first search of
                            // GetExistingImportedAttribute.
                            existingExtendedAttribute = new ExtendedAttribute<ElementType>();
                            existingExtendedAttribute.AttributeType = ExtendedAttributeType.Simple;
                            existingExtendedAttribute.Name = extendedAttribute.Name;
                            existingExtendedAttribute.Id = Guid.NewGuid();

                            AddElementTypeToExtendedAttribute(existingExtendedAttribute, baseElement);

                            if (!_extendedAttributesHolder.Definitions.Contains(existingExtendedAttribute.Id))
                                _extendedAttributesHolder.Definitions.Add(existingExtendedAttribute);
                        }

                        // Each imported pair is added as a new value tied to the definition's id.
                        // No value already stored for that definition is removed here.
                        var newAttributeValue = new ExtendedAttributeValue();
                        newAttributeValue.Content = extendedAttribute.Value;
                        newAttributeValue.ExtendedAttributeId = existingExtendedAttribute.Id;

                        attributeValues.Values.Add(newAttributeValue);
                    }

                    _extendedAttributesHolder.Values[diagramId][baseElement.Id].Values = attributeValues.Values;
                }
            }
        }

        /// <summary>
        /// Links a definition to the element's type and appends the definition to that type's
        /// attribute order. Custom artifacts are keyed by their custom artifact type id, and all
        /// other elements by their element type. Nothing changes if the link already exists. The
        /// type item is created in the holder when missing.
        /// </summary>
        private void AddElementTypeToExtendedAttribute(ExtendedAttribute<ElementType> extendedAttribute, BaseElement bpmnElement)
        {
            var customArtifact = bpmnElement as CustomArtifact;
            if (customArtifact != null)
            {
                if (!extendedAttribute.ElementTypes.Contains(customArtifact.CustomArtifactTypeId))
                {
                    AttributeElementTypeItem<ElementType> attributeElementType = _extendedAttributesHolder.ElementTypes.GetOrCreateItem(customArtifact.CustomArtifactTypeId);
                    extendedAttribute.ElementTypes.Add(attributeElementType);

                    if (!attributeElementType.AttributesOrder.ExtendedAttributes.Contains(extendedAttribute.Id))
                        attributeElementType.AttributesOrder.ExtendedAttributes.Add(extendedAttribute);
                }
            }
            else
            {
                if (!extendedAttribute.ElementTypes.Contains(bpmnElement.ElementType))
                {
                    AttributeElementTypeItem<ElementType> attributeElementType =
                        _extendedAttributesHolder.ElementTypes.GetOrCreateItem(bpmnElement.ElementType);
                    extendedAttribute.ElementTypes.Add(attributeElementType);

                    if (!attributeElementType.AttributesOrder.ExtendedAttributes.Contains(extendedAttribute.Id))
                        attributeElementType.AttributesOrder.ExtendedAttributes.Add(extendedAttribute);
                }
            }
        }

        /// <summary>
        /// Searches in two passes, always among Simple definitions with a case-sensitive exact name
        /// match. The first pass requires the definition to be linked to the element's type
        /// already.
        /// </summary>
        private ExtendedAttribute<ElementType> GetExistingImportedAttribute(ExtendedAttribute xpdlExtAttrib, BaseElement foElem)
        {
            ExtendedAttribute<ElementType> res;

            var customArtifact = foElem as CustomArtifact;

            res = _extendedAttributesHolder.Definitions.Find(
                extAtt =>
                    {
                        if (extAtt.AttributeType == ExtendedAttributeType.Simple
                            && string.Compare(extAtt.Name, xpdlExtAttrib.Name) == 0)
                        {
                            if (customArtifact != null && extAtt.ElementTypes.Contains(customArtifact.CustomArtifactTypeId)
                                || customArtifact == null && extAtt.ElementTypes.Contains(foElem.ElementType))
                            {
                                return true;
                            }
                        }

                        return false;
                    });

            if (res == null)
            {
                // This fallback takes the first same-named Simple definition, whatever its type,
                // and links the element's type to it as a side effect inside the predicate.
                // Because Find stops at the first match, only that definition is changed.
                res = _extendedAttributesHolder.Definitions.Find(
                    extAtt =>
                    {
                        if (extAtt.AttributeType == ExtendedAttributeType.Simple
                             && string.Compare(extAtt.Name, xpdlExtAttrib.Name) == 0)
                        {
                            AddElementTypeToExtendedAttribute(extAtt, foElem);
                            return true;
                        }

                        return false;
                    });
            }

            return res;
        }
    }
}
