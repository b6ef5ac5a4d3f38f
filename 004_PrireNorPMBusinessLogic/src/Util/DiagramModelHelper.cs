/*
 * Collects the attachment values stored in a diagram model's extended attributes and groups them
 * by the element they belong to. GetAttachments checks each qualifying attribute definition
 * against the stored element values. It keeps attachment values that have content, and uses
 * GetElement to turn element ids into elements by searching the model's diagrams.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Util
{
    /// <summary>
    /// Contains helper methods for DiagramModel class.
    /// </summary>
    public static class DiagramModelHelper
    {
        /// <summary>
        /// Only LongText, Simple, FileEmbedded and Table definitions are considered. For each one,
        /// all element values in every diagram entry are scanned, so the work grows with
        /// definitions times stored values.
        /// </summary>
        public static Dictionary<BaseElement, List<AttachmentAttributeValue>> GetAttachments(DiagramModel diagramModel)
        {
            var attachments = new Dictionary<BaseElement, List<AttachmentAttributeValue>>();
            var attributes = new List<AttachmentAttributeValue>();

            foreach (var attribute in diagramModel.ExtendedAttributes.Definitions)
            {
                if (attribute.AttributeType == ExtendedAttributeType.LongText ||
                    attribute.AttributeType == ExtendedAttributeType.Simple ||
                    attribute.AttributeType == ExtendedAttributeType.FileEmbedded ||
                    attribute.AttributeType == ExtendedAttributeType.Table)
                {
                    foreach (var diagramValue in diagramModel.ExtendedAttributes.Values.Values)
                    {
                        attributes = new List<AttachmentAttributeValue>();

                        foreach (var elementValue in diagramValue)
                        {
                            foreach (var attributeValue in elementValue.Values)
                            {
                                // A value belongs to the current definition when its
                                // ExtendedAttributeId equals the definition id, which CompareTo
                                // reports as 0.
                                if (attributeValue.ExtendedAttributeId.CompareTo(attribute.Id) == 0)
                                {
                                    // Table values hold rows of cells, and each cell that is an
                                    // AttachmentAttributeValue with non-empty Content is taken.
                                    // For example, two rows of two cells with three filled
                                    // attachment cells add three values.
                                    if (attribute.AttributeType == ExtendedAttributeType.Table)
                                    {
                                        foreach (var row in attributeValue.TableValues)
                                        {
                                            foreach (var val in row)
                                            {
                                                var value = val as AttachmentAttributeValue;

                                                if (value != null && !String.IsNullOrEmpty(value.Content))
                                                {
                                                    attributes.Add(value);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Other values count only if they are themselves
                                        // attachment values with content, so a plain Simple or
                                        // LongText value adds nothing.
                                        var value = attributeValue as AttachmentAttributeValue;
                                        if (value != null && !String.IsNullOrEmpty(value.Content))
                                        {
                                            attributes.Add(value);
                                        }
                                    }
                                }
                            }
                            // Values gathered for one element value are kept only if its element
                            // id resolves to an element in some diagram.
                            if (attributes.Count > 0)
                            {
                                var element = GetElement(diagramModel, elementValue.ElementId);

                                if (element != null)
                                {
                                    // A later hit for the same element, from another definition or
                                    // diagram entry, is merged into its list, and Contains stops
                                    // an equal value from being listed twice.
                                    if (!attachments.ContainsKey(element))
                                    {
                                        var attachmentsList = new List<AttachmentAttributeValue>(attributes);
                                        attachments.Add(element, attachmentsList);
                                    }
                                    else
                                    {
                                        foreach (var elementAttribute in attributes)
                                        {
                                            if (attachments[element] != null && !attachments[element].Contains(elementAttribute))
                                            {
                                                attachments[element].Add(elementAttribute);
                                            }
                                        }
                                    }
                                    // A fresh list is started after the hand-off so the next
                                    // element value does not inherit these values.
                                    attributes = new List<AttachmentAttributeValue>();
                                }
                            }
                        }
                    }
                }
            }
            return attachments;
        }
        /// <summary>
        /// Searches the diagrams in order and returns the first element found recursively with the
        /// given id, or null when no diagram has it.
        /// </summary>
        private static BaseElement GetElement(DiagramModel diagramModel, Guid obj)
        {
            foreach (var diagram in diagramModel.Diagrams)
            {
                var element = BPMN20ModelUtil.GetElementRecursive(diagram, obj);

                if (element != null)
                {
                    return element;
                }
            }

            return null;
        }
    }
}
