namespace PrireNor.PM.BusinessLogic.General {
    using PrireNor.PM.BusinessEntities;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.Documentation;
    using PrireNor.PM.BusinessEntities.Interfaces;
    using PrireNor.PM.Persistence.Providers;

    /// <summary>
    /// Provides methods to manage extended attributes
    /// </summary>
    public class ExtendedAttributesManager
    {
        /// <summary>
        /// Exports the extended attributes to a file
        /// </summary>
        /// <param name="extendedAttributes">The extended attributes.</param>
        /// <param name="fileName">Name of the file to export to.</param>
        public void ExportExtendedAttributes(ExtendedAttributesHolder<ElementType> extendedAttributes, string fileName)
        {
            SerializableExtendedAttributes<ElementType> serializableEA = new SerializableExtendedAttributes<ElementType>();
            serializableEA.SerializableExtendedAttributeCollection = extendedAttributes.Definitions;
            serializableEA.SerializableExtendedAttributeOrder = new System.Collections.Generic.List<PrireNor.PM.BusinessEntities.Documentation.ExtendedAttributeOrder<ElementType>>();

            // Build the ExtendedAttributes order
            foreach (AttributeElementTypeItem<ElementType> eaOrder in extendedAttributes.ElementTypes)
            {
                // Element types with an empty order are not written to the file.
                if (eaOrder.AttributesOrder.ExtendedAttributes.Count > 0)
                {
                    serializableEA.SerializableExtendedAttributeOrder.Add(eaOrder.AttributesOrder);
                }
            }

            // Export always writes with this manager, whichever persistence manager is later used
            // to import the file.
            ExtendedAttributePersistenceManagerV4 persistenceManager = new ExtendedAttributePersistenceManagerV4();
            persistenceManager.PersistExtendedAttributes(serializableEA, fileName);
        }

        /// <summary>
        /// Imports the extended attributes from a file.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="persistenceManager">The persistence manager to use.</param>
        /// <param name="fileName">Name of the file to import from.</param>
        /// <param name="append">if set to <c>true</c> the extended attributes will be appended to the model, otherwise
        /// they'll replace the actual attributes in the model.</param>
        public void ImportExtendedAttributes(DiagramModel model, IPersistenceManager<DiagramModel, ElementType> persistenceManager, string fileName, bool append)
        {
            SerializableExtendedAttributes<ElementType> serializableEA;

            // Import the data
            serializableEA = persistenceManager.ExtendedAttributePersistenceManager.LoadExtendedAttributes(fileName);
            // A file with no definitions returns before the model is touched or saved, even if it
            // holds attribute orders.
            if (serializableEA.SerializableExtendedAttributeCollection == null || serializableEA.SerializableExtendedAttributeCollection.Count == 0)
            {
                return;
            }

            // Stays null when appending, so the removal step at the end is skipped.
            ExtendedAttributeCollection<ElementType> existingEAs = null;

            // If we're NOT appending remove all the extended attributes from the model.
            if (!append)
            {
                // Make a copy of the model definition
                existingEAs = new ExtendedAttributeCollection<ElementType>();
                existingEAs.AddRange(model.ExtendedAttributes.Definitions);

                // Clear all the definitions in the model.
                model.ExtendedAttributes.Definitions.Clear();
            }

            ExtendedAttribute<ElementType> exisingAttribute;

            // Now start transfering the definitions
            foreach (ExtendedAttribute<ElementType> externalEA in serializableEA.SerializableExtendedAttributeCollection)
            {
                // Find the attribute in the model
                exisingAttribute = model.ExtendedAttributes.Definitions[externalEA.Id];

                // If the attribute doesn't exist, add it to the model and import the element type associations.
                if (exisingAttribute == null)
                {
                    model.ExtendedAttributes.Definitions.Add(externalEA);
                    // The loaded object itself becomes the model's definition, so later lookups by
                    // its Id return it.
                    exisingAttribute = externalEA;
                }
                else
                {
                    // If the attribute already exist copy all the values from the loaded attribute.
                    exisingAttribute.CopyFrom(externalEA);
                }

                // Import/Update the Element Type association
                persistenceManager.ExtendedAttributePersistenceManager.UpdateExtendedAttributeElementTypes(exisingAttribute, model.ExtendedAttributes.ElementTypes);
            }

            if (serializableEA.SerializableExtendedAttributeOrder != null)
            {
                AttributeElementTypeItem<ElementType> destinationElementType;
                ExtendedAttribute<ElementType> existingAttribute;

                // Update the Attribute Order features
                foreach (ExtendedAttributeOrder<ElementType> sourceAttributeOrder in serializableEA.SerializableExtendedAttributeOrder)
                {
                    if (sourceAttributeOrder.ElementType != null)
                    {
                        // Get the destination order
                        destinationElementType = null;
                        if (sourceAttributeOrder.ElementType.ElementType == ElementType.CustomArtifact)
                        {
                            // Custom artifacts are looked up by their artifact type id rather than
                            // by element type, so this assumes the id is set.
                            destinationElementType = model.ExtendedAttributes.ElementTypes.GetOrCreateItem(sourceAttributeOrder.ElementType.CustomArtifactTypeId.Value);
                        }
                        else
                        {
                            destinationElementType = model.ExtendedAttributes.ElementTypes.GetOrCreateItem(sourceAttributeOrder.ElementType.ElementType);
                        }

                        // If we're NOT appending we need to clear all the attriutes
                        if (!append)
                        {
                            // Only element types named in the file lose their order. Orders of
                            // other element types are left as they are.
                            destinationElementType.AttributesOrder.ExtendedAttributes.Clear();
                        }

                        // Update the order
                        foreach (ExtendedAttribute<ElementType> sourceAttribute in sourceAttributeOrder.ExtendedAttributes)
                        {
                            // Get the attribute from the internal model
                            existingAttribute = model.ExtendedAttributes.Definitions[sourceAttribute.Id];
                            // Orders reference the model's own definition instance, found by Id,
                            // not the loaded copy. Ids unknown to the model are dropped, and an Id
                            // already in this order is not added twice.
                            if (existingAttribute != null && destinationElementType.AttributesOrder.ExtendedAttributes[existingAttribute.Id] == null)
                            {
                                destinationElementType.AttributesOrder.ExtendedAttributes.Add(existingAttribute);
                            }
                        }
                    }
                }
            }

            // If we're NOT appending the removed attributed from definitions, we'll remove them from the model
            if (!append && existingEAs != null)
            {
                foreach (ExtendedAttribute<ElementType> manEA in existingEAs)
                {
                    // Runs for every definition the model held before the import, taken from the
                    // copy made before the clear. Ids that were imported again are skipped.
                    if (model.ExtendedAttributes.Definitions[manEA.Id] == null)
                    {
                        persistenceManager.RemoveExtendedAttribute(model, manEA.Id);
                    }
                }
            }

            // Saved last so that the new definitions, the orders and the removals are all stored,
            // in both append and replace mode.
            persistenceManager.PersistExtendedAttributes(model);
        }
    }
}
