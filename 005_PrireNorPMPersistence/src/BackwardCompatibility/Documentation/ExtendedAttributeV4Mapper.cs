/*
 * Converts documentation extended attributes between the V3.X-and-earlier BPMN element-type model
 * and the BPMN 2.0 model, in both directions. Upgrade and Downgrade first rebuild every attribute
 * definition and link it to element-type items fetched through GetOrCreateItem from one shared
 * collection. Each link also appends the attribute to that item's order list. The per-type order
 * lists are then rebuilt from the source order data, which replaces the default order built during
 * linking. The attribute pass must come first because the order pass finds attributes by Id in the
 * collection that pass filled.
 */
using System;
using PrireNor.PM.BusinessEntities.Documentation;
using System.Linq;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.Persistence.BackwardCompatibility.Documentation
{
    /// <summary>
    /// Mapper for transform extended attributes of V3.X and earlier, into BPMN 2.0. Also manage de reverse
    /// conversion 
    /// </summary>
    static class ExtendedAttributeV4Mapper
    {
        /// <summary>
        /// Convert a V3 X and older extended attribute, into a extended attribute, but of BPMN 2.0 type
        /// </summary>
        /// <param name="oldExtendedAttribute"></param>
        /// <returns></returns>
        public static ExtendedAttribute<ElementType> Upgrade(ExtendedAttribute<PM.BusinessEntities.BPMN.ElementType> oldExtendedAttribute)
        {
            // A fresh collection means the element-type items created here are shared with no
            // other call. The table-column recursion below uses this overload, so each column's
            // links end up in a collection of its own.
            AttributeElementCollection<PM.BusinessEntities.BPMN20.ElementType> elementTypesCollection =
                new AttributeElementCollection<PM.BusinessEntities.BPMN20.ElementType>();

            return Upgrade(oldExtendedAttribute, elementTypesCollection);
        }


        /// <summary>
        /// Convert a V3 X and older extended attribute, into a extended attribute, but of BPMN 2.0 type
        /// </summary>
        /// <param name="oldExtendedAttribute"></param>
        /// <param name="elementTypesCollection"></param>
        /// <returns></returns>
        public static ExtendedAttribute<PM.BusinessEntities.BPMN20.ElementType> Upgrade(ExtendedAttribute<PM.BusinessEntities.BPMN.ElementType> oldExtendedAttribute, 
            AttributeElementCollection<PM.BusinessEntities.BPMN20.ElementType> elementTypesCollection)
        { 
            // Builds a new attribute and copies scalar fields, options and table columns.
            // Element-type links are resolved against the caller's collection, so attributes
            // upgraded in one pass share the same item for each element type.
            ExtendedAttribute<ElementType> upgradedExtendedAttribute = new ExtendedAttribute<PM.BusinessEntities.BPMN20.ElementType>();

            upgradedExtendedAttribute.AttributeType = oldExtendedAttribute.AttributeType;
            upgradedExtendedAttribute.Description = oldExtendedAttribute.Description;
            upgradedExtendedAttribute.Id = oldExtendedAttribute.Id;
            upgradedExtendedAttribute.Name = oldExtendedAttribute.Name;
            upgradedExtendedAttribute.ExportAsTable = oldExtendedAttribute.ExportAsTable;
            upgradedExtendedAttribute.ModifiedBy = oldExtendedAttribute.ModifiedBy;
            upgradedExtendedAttribute.ModificationDate = oldExtendedAttribute.ModificationDate;

            // The list is cleared before AddRange so the result holds only the source options.
            upgradedExtendedAttribute.Options.Clear();
            upgradedExtendedAttribute.Options.AddRange(oldExtendedAttribute.Options);

            upgradedExtendedAttribute.TableColumns.Clear();
            // Each table column is itself an extended attribute and is upgraded recursively
            // through the one-argument overload, which gives it a fresh element-type collection.
            foreach (ExtendedAttribute<PM.BusinessEntities.BPMN.ElementType> tableColumnAttribute in oldExtendedAttribute.TableColumns)
            {
                upgradedExtendedAttribute.TableColumns.Add(Upgrade(tableColumnAttribute));
            }

            //link to element type
            foreach (AttributeElementTypeItem<PM.BusinessEntities.BPMN.ElementType> ati in oldExtendedAttribute.ElementTypes)
            {
                // Maps the old element type to its BPMN 2.0 counterpart; if two old types map to
                // the same new type, the checks below keep a single link.
                PM.BusinessEntities.BPMN20.ElementType currElementType = BPMN20ModelUtil.GetElementType(ati.ElementType);

                AttributeElementTypeItem<PM.BusinessEntities.BPMN20.ElementType> attribitem = null;
                // Custom artifacts are told apart by their custom artifact type id rather than by
                // element type, so they are looked up by that id, which must hold a value here.
                if (currElementType == PM.BusinessEntities.BPMN20.ElementType.CustomArtifact)
                {
                    attribitem = elementTypesCollection.GetOrCreateItem(ati.CustomArtifactTypeId.Value);
                }
                else
                {
                    attribitem = elementTypesCollection.GetOrCreateItem(currElementType);
                }

                // Skips the link when the attribute already has an item with this custom artifact
                // id, so the attribute is not appended twice to that item's order list.
                if (currElementType == PM.BusinessEntities.BPMN20.ElementType.CustomArtifact && upgradedExtendedAttribute.ElementTypes[attribitem.CustomArtifactTypeId.Value] != null)
                    continue;

                // The same guard for ordinary types, keyed by the new element type. For example,
                // two old types that both map to one new type yield one link and one order entry.
                if (currElementType != PM.BusinessEntities.BPMN20.ElementType.CustomArtifact && upgradedExtendedAttribute.ElementTypes[attribitem.ElementType] != null)
                    continue;

                // Links both ways: the attribute records the item, and the attribute is appended
                // to the item's order list. Until order data is applied, that list follows the
                // sequence in which attributes were upgraded.
                upgradedExtendedAttribute.ElementTypes.Add(attribitem);
                attribitem.AttributesOrder.ExtendedAttributes.Add(upgradedExtendedAttribute);
            }

            return upgradedExtendedAttribute;
        }

        /// <summary>
        /// Upgrade the previous version extended attributes holder (V3.X and earlier) into the new bpmn 2.0 extended attributes holder.
        /// </summary>
        /// <param name="previousVersionAttributes"></param>
        /// <returns></returns>
        public static SerializableExtendedAttributes<ElementType> Upgrade(SerializableExtendedAttributes<PM.BusinessEntities.BPMN.ElementType> previousVersionAttributes)
        {
            // One element-type collection is shared by every attribute upgraded below, so all
            // links to the same type land on a single item whose order list can later be
            // rewritten.
            AttributeElementCollection<PM.BusinessEntities.BPMN20.ElementType> elementTypesCollection = new AttributeElementCollection<PM.BusinessEntities.BPMN20.ElementType>();
            ExtendedAttributeCollection<ElementType> serializableExtededAttributes = new ExtendedAttributeCollection<ElementType>();
            List<ExtendedAttributeOrder<PM.BusinessEntities.BPMN20.ElementType>> attributesOrderCollection = new List<ExtendedAttributeOrder<PM.BusinessEntities.BPMN20.ElementType>>();



            // Loading the attributes also fills elementTypesCollection and gives each item its
            // default order list.
            LoadExtendedAttributes(previousVersionAttributes.SerializableExtendedAttributeCollection, serializableExtededAttributes, elementTypesCollection);

            // Order data may be absent; in that case the default order from linking is kept.
            if (previousVersionAttributes.SerializableExtendedAttributeOrder != null)
            {
                LoadExtendedAttributesOrder(previousVersionAttributes.SerializableExtendedAttributeOrder, serializableExtededAttributes, elementTypesCollection);
            }

            // Only items with at least one attribute in their order list are kept. Items that end
            // up with an empty list are dropped, including any created by GetOrCreateItem during
            // the order pass.
            foreach (AttributeElementTypeItem<PM.BusinessEntities.BPMN20.ElementType> eti in elementTypesCollection)
            {
                if (eti.AttributesOrder.ExtendedAttributes.Count > 0)
                {
                    attributesOrderCollection.Add(eti.AttributesOrder);
                }
            }


            return new SerializableExtendedAttributes<ElementType>
            {
                SerializableExtendedAttributeCollection = serializableExtededAttributes,
                SerializableExtendedAttributeOrder = attributesOrderCollection
            };

        }



        /// <summary>
        /// Follows the same flow as the serializable overload but writes straight into the new
        /// holder's Definitions and ElementTypes. The order pass always runs, using the
        /// AttributesOrder of every old element-type item.
        /// </summary>
        public static ExtendedAttributesHolder<ElementType> Upgrade(ExtendedAttributesHolder<PM.BusinessEntities.BPMN.ElementType> previousVersionAttributes)
        {
            //Gets elements from new solution extended attributes holder
            ExtendedAttributesHolder<ElementType> newExtendedAttributes = new ExtendedAttributesHolder<ElementType>();


            //Load extended attributes for
            LoadExtendedAttributes(previousVersionAttributes.Definitions, newExtendedAttributes.Definitions, newExtendedAttributes.ElementTypes);

            //Load extended attributes order information
            List<ExtendedAttributeOrder<PM.BusinessEntities.BPMN.ElementType>> extendedAttributesOrder = previousVersionAttributes.ElementTypes
                .ConvertAll<ExtendedAttributeOrder<PM.BusinessEntities.BPMN.ElementType>>(t => t.AttributesOrder);
            
            // Order lists of old Pool and Swimlane items are skipped inside
            // LoadExtendedAttributesOrder, so any item those types map to keeps the default order
            // from linking.
            LoadExtendedAttributesOrder(extendedAttributesOrder, newExtendedAttributes.Definitions, newExtendedAttributes.ElementTypes);

            return newExtendedAttributes;
        }

        /// <summary>
        /// Downgrade a current version extended attributes holder to the previous version (V3.X) format
        /// </summary>
        /// <param name="currentVersionAttributes"></param>
        /// <returns></returns>
        public static ExtendedAttributesHolder<PM.BusinessEntities.BPMN.ElementType> Downgrade(ExtendedAttributesHolder<ElementType> currentVersionAttributes)
        {
            //Gets elements from new solution extended attributes holder
            ExtendedAttributesHolder<PM.BusinessEntities.BPMN.ElementType> newExtendedAttributes = new ExtendedAttributesHolder<PM.BusinessEntities.BPMN.ElementType>();


            // Rebuilds each current attribute in the previous format, linked to items in the new
            // holder's ElementTypes. Note that the target definitions collection is passed first
            // and the current-version source second.
            LoadPreviousExtendedAttributes(newExtendedAttributes.Definitions, currentVersionAttributes.Definitions, newExtendedAttributes.ElementTypes);
            //Load extended attributes order information
            List<ExtendedAttributeOrder<PM.BusinessEntities.BPMN20.ElementType>> extendedAttributesOrder = currentVersionAttributes.ElementTypes
                .ConvertAll<ExtendedAttributeOrder<PM.BusinessEntities.BPMN20.ElementType>>(t => t.AttributesOrder);

            // Rewrites each previous-format item's order from the current order lists. This runs
            // after all definitions exist, so the Id lookups can find them.
            LoadPreviousExtendedAttributesOrder(extendedAttributesOrder, newExtendedAttributes.Definitions, newExtendedAttributes.ElementTypes);
            return newExtendedAttributes;
        }


        #region Private methods

       /// <summary>
        /// Transform a current extended attribute into an old extended attribute.
       /// </summary>
       /// <param name="currentExtendedAttribute"></param>
       /// <returns></returns>
       private static ExtendedAttribute<PM.BusinessEntities.BPMN.ElementType> CreateExtendedAttribute(ExtendedAttribute<PM.BusinessEntities.BPMN20.ElementType> currentExtendedAttribute)
       {
           // Copies only the attribute's own fields, options and table columns. Element-type links
           // are left empty, and LoadPreviousExtendedAttributes adds them for top-level
           // attributes.
           ExtendedAttribute<PM.BusinessEntities.BPMN.ElementType> oldExtendedAttribute = 
               new ExtendedAttribute<PM.BusinessEntities.BPMN.ElementType>();

           oldExtendedAttribute.AttributeType = currentExtendedAttribute.AttributeType;
           oldExtendedAttribute.Description = currentExtendedAttribute.Description;
           oldExtendedAttribute.Id = currentExtendedAttribute.Id;
           oldExtendedAttribute.Name = currentExtendedAttribute.Name;
           oldExtendedAttribute.ExportAsTable = currentExtendedAttribute.ExportAsTable;
           oldExtendedAttribute.ModifiedBy = currentExtendedAttribute.ModifiedBy;
           oldExtendedAttribute.ModificationDate = currentExtendedAttribute.ModificationDate;

           
           
           oldExtendedAttribute.Options.Clear();
           oldExtendedAttribute.Options.AddRange(currentExtendedAttribute.Options);

           oldExtendedAttribute.TableColumns.Clear();
           // Table columns are converted recursively with this same method, so they carry no
           // element-type links in the previous format.
           foreach (ExtendedAttribute<ElementType> tableColumnAttribute in currentExtendedAttribute.TableColumns)
           {
               oldExtendedAttribute.TableColumns.Add(CreateExtendedAttribute(tableColumnAttribute));
           }

           return oldExtendedAttribute;
       }

        /// <summary>
        /// Link the element types and the extended attributes, to the structures ready to be serialized previous versions (V3.X or earlier)
        /// </summary>
        /// <param name="oldAttributesCollection"></param>
        /// <param name="newAttributesCollection"></param>
        /// <param name="elementTypesCollection"></param>
        private static void LoadPreviousExtendedAttributes(ExtendedAttributeCollection<PM.BusinessEntities.BPMN.ElementType> oldAttributesCollection,
            ExtendedAttributeCollection<ElementType> newAttributesCollection, AttributeElementCollection<PM.BusinessEntities.BPMN.ElementType> elementTypesCollection)
        {
            // newAttributesCollection is read as the current-version source, and
            // oldAttributesCollection is the previous-format target being filled.
            foreach (ExtendedAttribute<PM.BusinessEntities.BPMN20.ElementType> currExtendedAttribute in newAttributesCollection)
            {
                ExtendedAttribute<PM.BusinessEntities.BPMN.ElementType> oldExtendedAttribute = CreateExtendedAttribute(currExtendedAttribute);

                foreach (AttributeElementTypeItem<PM.BusinessEntities.BPMN20.ElementType> ati in currExtendedAttribute.ElementTypes)
                {
                    // Here the BPMN 2.0 type is mapped back to the previous element type, so the
                    // CustomArtifact comparisons below use the previous enum.
                    var currElementType = BPMN20ModelUtil.GetElementType(ati.ElementType);

                    AttributeElementTypeItem<PM.BusinessEntities.BPMN.ElementType> attribitem = null;
                    if (currElementType == PM.BusinessEntities.BPMN.ElementType.CustomArtifact)
                    {
                        attribitem = elementTypesCollection.GetOrCreateItem(ati.CustomArtifactTypeId.Value);
                    }
                    else
                    {
                        attribitem = elementTypesCollection.GetOrCreateItem(currElementType);
                    }

                    // Skips a custom artifact id the rebuilt attribute already links to, so one
                    // source attribute adds at most one entry to each item's order list.
                    if (currElementType == PM.BusinessEntities.BPMN.ElementType.CustomArtifact && oldExtendedAttribute.ElementTypes[attribitem.CustomArtifactTypeId.Value] != null)
                        continue;

                    // Skips an ordinary element type the rebuilt attribute already links to, for
                    // the same reason.
                    if (currElementType != PM.BusinessEntities.BPMN.ElementType.CustomArtifact && oldExtendedAttribute.ElementTypes[attribitem.ElementType] != null)
                        continue;

                    oldExtendedAttribute.ElementTypes.Add(attribitem);
                    // Appending here gives each previous-format item a default order that follows
                    // the source collection's sequence.
                    attribitem.AttributesOrder.ExtendedAttributes.Add(oldExtendedAttribute);
                }

                // Each source attribute is added to the target once, after all its links are set.
                oldAttributesCollection.Add(oldExtendedAttribute);
            }
        }

        /// <summary>
        /// Load the extended attributes element types and order
        /// </summary>
        /// <param name="newExtendedAttributesOrder"></param>
        /// <param name="oldAttributesCollection"></param>
        /// <param name="oldElementTypeItems"></param>
        private static void LoadPreviousExtendedAttributesOrder(List<ExtendedAttributeOrder<PM.BusinessEntities.BPMN20.ElementType>> newExtendedAttributesOrder, ExtendedAttributeCollection<PM.BusinessEntities.BPMN.ElementType> oldAttributesCollection,
            AttributeElementCollection<PM.BusinessEntities.BPMN.ElementType> oldElementTypeItems)
        {
            foreach (ExtendedAttributeOrder<PM.BusinessEntities.BPMN20.ElementType> extendedAttributeOrder in newExtendedAttributesOrder)
            {
                // Finds or creates the previous-format item for this order list, keyed by custom
                // artifact id for custom artifacts and by element type otherwise.
                var currEType = BPMN20ModelUtil.GetElementType(extendedAttributeOrder.ElementType.ElementType);
                AttributeElementTypeItem<PM.BusinessEntities.BPMN.ElementType> oldETI = null;

                if (currEType == PM.BusinessEntities.BPMN.ElementType.CustomArtifact)
                {
                    oldETI = oldElementTypeItems.GetOrCreateItem(extendedAttributeOrder.ElementType.CustomArtifactTypeId.Value);
                }
                else
                {
                    oldETI = oldElementTypeItems.GetOrCreateItem(currEType);
                }

                // Cleared on every visit, unlike the upgrade path. If two current types map to the
                // same previous type, only the last order list processed remains.
                oldETI.AttributesOrder.ExtendedAttributes.Clear();
                

                foreach (ExtendedAttribute<PM.BusinessEntities.BPMN20.ElementType> extendedAttribute in extendedAttributeOrder.ExtendedAttributes)
                {
                    // Looks up the rebuilt attribute by Id; Ids with no rebuilt attribute are
                    // skipped.
                    ExtendedAttribute<PM.BusinessEntities.BPMN.ElementType> oldExtendedAttribute = oldAttributesCollection[extendedAttribute.Id];

                    if (oldExtendedAttribute != null)
                    {
                        oldETI.AttributesOrder.ExtendedAttributes.Add(oldExtendedAttribute);
                    }
                }
            }
        }

        /// <summary>
        /// Load the attributes from a previous verion extended attributes collection, which contains only extended attributes,
        /// and not the order information of attributes.
        /// </summary>
        /// <param name="oldAttributesCollection"></param>
        /// <param name="newAttributesCollection"></param>
        private static void LoadExtendedAttributes(ExtendedAttributeCollection<PM.BusinessEntities.BPMN.ElementType> oldAttributesCollection, 
            ExtendedAttributeCollection<PM.BusinessEntities.BPMN20.ElementType> newAttributesCollection, AttributeElementCollection<PM.BusinessEntities.BPMN20.ElementType> elementTypesCollection)
        {
            // Each old attribute is upgraded against the shared element-type collection and
            // appended in source order.
            foreach (ExtendedAttribute<PM.BusinessEntities.BPMN.ElementType> oldExtendedAttribute in oldAttributesCollection)
            {
                ExtendedAttribute<ElementType> currExtendedAttribute = Upgrade(oldExtendedAttribute, elementTypesCollection);

                newAttributesCollection.Add(currExtendedAttribute);
            }
        }

        /// <summary>
        /// Load the extended attributes element types and order
        /// </summary>
        /// <param name="oldExtendedAttributesOrder"></param>
        /// <param name="newAttributesCollection"></param>
        /// <param name="newElementTypeItems"></param>
        private static void LoadExtendedAttributesOrder(List<ExtendedAttributeOrder<PM.BusinessEntities.BPMN.ElementType>> oldExtendedAttributesOrder,
            ExtendedAttributeCollection<ElementType> newAttributesCollection, AttributeElementCollection<PM.BusinessEntities.BPMN20.ElementType> newElementTypeItems)
        {
            // Records which items have already had their default order cleared. An item reached
            // from several old order lists is cleared only the first time and then gathers entries
            // from all of them.
            HashSet<AttributeElementTypeItem<PM.BusinessEntities.BPMN20.ElementType>> clearedItems =
                new HashSet<AttributeElementTypeItem<PM.BusinessEntities.BPMN20.ElementType>>();
            // Order lists belonging to old Swimlane and Pool types are not applied at all.
            foreach (ExtendedAttributeOrder<PM.BusinessEntities.BPMN.ElementType> extendedAttributeOrder 
                in oldExtendedAttributesOrder.Where(e => e.ElementType.ElementType != PM.BusinessEntities.BPMN.ElementType.Swimlane && e.ElementType.ElementType != PM.BusinessEntities.BPMN.ElementType.Pool))
            {
                var currEType = BPMN20ModelUtil.GetElementType(extendedAttributeOrder.ElementType.ElementType);
                AttributeElementTypeItem<PM.BusinessEntities.BPMN20.ElementType> newETI = null;

                if (currEType == PM.BusinessEntities.BPMN20.ElementType.CustomArtifact)
                {
                    newETI = newElementTypeItems.GetOrCreateItem(extendedAttributeOrder.ElementType.CustomArtifactTypeId.Value);
                }
                else
                {
                    newETI = newElementTypeItems.GetOrCreateItem(currEType);
                }

                // HashSet.Add returns true only on first insertion. For example, suppose old types
                // A with order [a1, a2] and B with [a2, a3] both map to new type X. X is cleared
                // once and ends with a1, a2, a3.
                if (clearedItems.Add(newETI))
                    newETI.AttributesOrder.ExtendedAttributes.Clear();


                foreach (ExtendedAttribute<PM.BusinessEntities.BPMN.ElementType> extendedAttribute in extendedAttributeOrder.ExtendedAttributes)
                {
                    ExtendedAttribute<ElementType> upgradedExtendedAttribute = newAttributesCollection[extendedAttribute.Id];

                    // Contains stops an attribute reached from two old lists from appearing twice;
                    // Ids with no upgraded attribute are skipped.
                    if (upgradedExtendedAttribute != null && !newETI.AttributesOrder.ExtendedAttributes.Contains(upgradedExtendedAttribute))
                    {
                        newETI.AttributesOrder.ExtendedAttributes.Add(upgradedExtendedAttribute);
                    }
                }
            }
        }
        #endregion

    }
}
