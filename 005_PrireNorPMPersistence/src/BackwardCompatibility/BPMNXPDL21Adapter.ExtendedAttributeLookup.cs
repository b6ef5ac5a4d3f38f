/*
 * Looks up and orders the extended-attribute definitions held in _extendedAttributes for BPMN
 * elements, and turns an XPDL expression into a BPMN Expression. Custom artifacts are matched by
 * their CustomArtifactTypeId and other elements by their ElementType. GetExtendedAttributes takes
 * the applicable set from GetExtendedAttributesByElement, merges it with the stored per-type order
 * and writes the merged order back, so the shared holder changes as a side effect.
 * GetExistingImportedAttribute can also hand a definition to AddElementTypeToExtendedAttribute
 * when it falls back to a match by name alone.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.XPDL;
using PrireNor.PM.Resources;

using Activity = PrireNor.PM.BusinessEntities.BPMN.Activity;

using Message = PrireNor.PM.BusinessEntities.BPMN.Message;
using Participant = PrireNor.PM.BusinessEntities.BPMN.Participant;
using Process = PrireNor.PM.BusinessEntities.BPMN.Process;
using ExpressionType = PrireNor.PM.BusinessEntities.XPDL22.ExpressionType;

namespace PrireNor.PM.Persistence.BackwardCompatibility {
    /// <summary>
    ///     Class that adapts a BPMNDiagram to a XPDL package, only for backwards compatibility
    /// </summary>
    public partial class BPMNXPDL21Adapter {
        #region Private methods

        /// <summary>
        /// Gets the existing imported attribute.
        /// </summary>
        /// <param name="xpdlExtAttrib">The xpdl extended attrib.</param>
        /// <param name="foElem">The fo elem.</param>
        /// <returns></returns>
        private ExtendedAttribute<ElementType> GetExistingImportedAttribute(PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute xpdlExtAttrib, BPMNElement foElem) {
            ExtendedAttribute<ElementType> ret;

            // First pass: a definition matches only when it is Imported, its name equals the XPDL
            // attribute's name under a case-sensitive comparison, and it already lists the
            // element's type: CustomArtifactTypeId for custom artifacts, ElementType for
            // everything else.
            ret = _extendedAttributes.Definitions.Find(delegate(ExtendedAttribute<ElementType> extAtt) {
                if (extAtt.AttributeType == ExtendedAttributeType.Imported &&
                    string.Compare(extAtt.Name, xpdlExtAttrib.Name) == 0) {
                    if (
                        (foElem is CustomArtifact && extAtt.ElementTypes.Contains(((CustomArtifact)foElem).CustomArtifactTypeId)) ||
                        (!(foElem is CustomArtifact) && extAtt.ElementTypes.Contains(foElem.ElementType))) {
                        return true;
                    }
                }

                return false;
            });

            // Fallback when no definition lists this element type: the first Imported definition
            // with the same name is accepted and passed with the element to
            // AddElementTypeToExtendedAttribute. The call sits inside the Find predicate, and Find
            // stops at the first true result, so the call runs at most once. If neither pass
            // matches, null is returned.
            if (ret == null) {
                ret = _extendedAttributes.Definitions.Find(extAtt => {
                    if (extAtt.AttributeType == ExtendedAttributeType.Imported &&
                        string.Compare(extAtt.Name, xpdlExtAttrib.Name) == 0) {
                        AddElementTypeToExtendedAttribute(extAtt, foElem);
                        return true;
                    }
                    return false;
                });
            }

            return ret;
        }

        /// <summary>
        /// Gets the extended attribute.
        /// </summary>
        /// <param name="extendedAttributes">The extended attributes.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute GetExtendedAttribute(
            PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute[] extendedAttributes,
            string name) {
            PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute ret = null;

            // A null or empty array yields null; otherwise the first attribute whose name equals
            // name wins, even when later entries share that name.
            if (extendedAttributes != null && extendedAttributes.Length > 0) {
                foreach (
                    PrireNor.PM.BusinessEntities.XPDL22.ExtendedAttribute extAttrib in extendedAttributes) {
                    if (string.Compare(extAttrib.Name, name) == 0) {
                        ret = extAttrib;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Creates the BPMN expression.
        /// </summary>
        /// <param name="xpdlExpression">The xpdl expression.</param>
        /// <returns></returns>
        private Expression createBpmnExpression(ExpressionType xpdlExpression) {
            // Never returns null: a null XPDL expression gives an Expression whose language and
            // body keep their defaults.
            Expression expr = new Expression();
            if (xpdlExpression != null) {
                expr.ExpressionLanguage = xpdlExpression.ScriptGrammar;
                // Only the first text fragment becomes the body: for Text = {"a > b", "c"} the
                // body is "a > b". A null or empty Text gives an empty body.
                if (xpdlExpression.Text != null && xpdlExpression.Text.Length > 0) {
                    expr.ExpressionBody = xpdlExpression.Text[0];
                } else {
                    expr.ExpressionBody = string.Empty;
                }
            }
            return expr;
        }

        /// <summary>
        /// Gets the extended attributes.
        /// </summary>
        /// <param name="bpmnElement">The BPMN element.</param>
        /// <returns></returns>
        private ExtendedAttributeCollection<ElementType> GetExtendedAttributes(PrireNor.PM.BusinessEntities.BPMN.BPMNElement bpmnElement) {
            // The applicable definitions come from GetExtendedAttributesByElement. The stored
            // order entry is keyed the same way as elsewhere in these methods, by the custom type
            // id for custom artifacts and by ElementType otherwise, and is fetched through
            // GetOrCreateItem.
            ExtendedAttributeCollection<ElementType> collElemExtAttrib = GetExtendedAttributesByElement(bpmnElement);
            ElementType elemType;
            CustomArtifact ca = bpmnElement as CustomArtifact;
            AttributeElementTypeItem<ElementType> extAttributeEntry = null;

            if (ca != null) {
                elemType = ca.ElementType;
                extAttributeEntry = _extendedAttributes.ElementTypes.GetOrCreateItem(ca.CustomArtifactTypeId);
            } else {
                elemType = bpmnElement.ElementType;
                extAttributeEntry =
                    _extendedAttributes.ElementTypes.GetOrCreateItem(bpmnElement.ElementType);
            }

            #region Extended attributes order
            ExtendedAttributeCollection<ElementType>
                orderedExtAttrib = new ExtendedAttributeCollection<ElementType>();
            ExtendedAttributeOrder<ElementType> extAtOrder = extAttributeEntry.AttributesOrder;

            // Merge step: definitions in the stored order are kept in that order only if they
            // still apply. Applicable definitions not yet in the order are then appended in their
            // definition order. Example: a stored order of B, A, C with applicable A, B, D gives
            // B, A, D.
            foreach (ExtendedAttribute<ElementType> extAttribOrder in extAtOrder.ExtendedAttributes) {
                if (collElemExtAttrib[extAttribOrder.Id] != null) {
                    orderedExtAttrib.Add(extAttribOrder);
                }
            }
            foreach (ExtendedAttribute<ElementType> extAttribElem in collElemExtAttrib) {
                if (orderedExtAttrib[extAttribElem.Id] == null) {
                    orderedExtAttrib.Add(extAttribElem);
                }
            }

            // The merged list replaces the stored order in the shared holder, so later calls see
            // entries that no longer apply removed and new ones added at the end.
            extAtOrder.ExtendedAttributes.Clear();
            extAtOrder.ExtendedAttributes.AddRange(orderedExtAttrib);
            #endregion

            return orderedExtAttrib;
        }

        /// <summary>
        /// Gets the extended attributes by element.
        /// </summary>
        /// <param name="bpmnElement">The BPMN element.</param>
        /// <returns></returns>
        private ExtendedAttributeCollection<ElementType>
            GetExtendedAttributesByElement(PrireNor.PM.BusinessEntities.BPMN.BPMNElement bpmnElement) {
            ExtendedAttributeCollection<ElementType>
                retVal = new ExtendedAttributeCollection<ElementType>();
            CustomArtifact ca = bpmnElement as CustomArtifact;

            // A definition qualifies when its ElementTypes holds the element's ElementType. For a
            // custom artifact, its CustomArtifactTypeId must also be present. A definition whose
            // Id is already collected is skipped, so each Id appears once.
            foreach (
                ExtendedAttribute<ElementType> extAttrib in _extendedAttributes.Definitions) {
                if (extAttrib.ElementTypes.Contains(bpmnElement.ElementType)) {
                    if (ca == null || (ca != null && extAttrib.ElementTypes[ca.CustomArtifactTypeId] != null)) {
                        if (retVal[extAttrib.Id] == null) {
                            retVal.Add(extAttrib);
                        }
                    }
                }
            }

            return retVal;
        }

        #endregion
    }
}
