using System;
using System.Collections.Generic;
using System.Xml;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using Association = PrireNor.PM.BusinessEntities.BPMN.Association;
using Association20 = PrireNor.PM.BusinessEntities.BPMN20.Association;
using ElementType = PrireNor.PM.BusinessEntities.BPMN20.ElementType;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
    /// <summary>
    /// Provides the mapping between BPMN1.2 and BPMN2.0 for 
    /// the Association artifact
    /// </summary>
    class AssociationArtifactMapper : IConcreteArtifactMapper
    {
        /// <summary>
        /// Used to reference relationship between a BPMN12 source element and associations
        /// </summary>
        private const string SourceAssociationKey = "SourceAssociationKey"; 

        /// <summary>
        /// Used to reference relationship between a BPMN12 target element and associations
        /// </summary>
        private const string TargetAssociationKey = "TargetAssociationKey";

        #region Bpmn12
        /// <summary>
        /// Used to confirm that all the entry elements have their final configuration 
        /// defined, as their properties depends each other, for instance the mapper can't 
        /// know the number of output transitions until it finishes processing the other elements
        /// </summary>
        /// <param name="allElements">All the available BPMN elements</param>
        public void AssociateBpmn12Elements(List<BusinessEntities.BPMN.GraphicalElement> allElements)
        {
            // Associations are picked by runtime type, so subclasses of Association are included
            // too.
            List<BusinessEntities.BPMN.GraphicalElement> associations =
                allElements.FindAll(flowElement => flowElement is Association);

            foreach (var flowElement in associations)
            {
                var associationElement = (Association)flowElement;
                // The lookup compares each element's Id as a string with the value ToBpmn12 stored
                // under SourceAssociationKey. Every association must therefore be mapped by
                // ToBpmn12 before this runs. If several elements share that Id, Find returns the
                // first one.
                BusinessEntities.BPMN.GraphicalElement sourceElement =
                    allElements.Find(flowElement2 => flowElement2.Id.ToString().Equals(associationElement.References[SourceAssociationKey]));

                // When no element matches, SourceRef keeps whatever value it already had. The key
                // is left in References.
                if (sourceElement != null)
                    associationElement.SourceRef = sourceElement;
                
                // target
                BusinessEntities.BPMN.GraphicalElement targetElement =
                    allElements.Find(flowElement2 => flowElement2.Id.ToString().Equals(associationElement.References[TargetAssociationKey]));

                if (targetElement != null)
                    associationElement.TargetRef = targetElement;
            }
        }

        /// <summary>
        /// Maps a Bpmn 2.0 Connecting object to Bpmn 1.2
        /// </summary>
        /// <param name="bpmn20Artifact">Artifact in bpmn 2.0 to be transformed</param>
        /// <returns>BPMN 1.2 Artifact object</returns>
        public BusinessEntities.BPMN.GraphicalElement ToBpmn12(BusinessEntities.BPMN20.Artifact bpmn20Artifact)
        {
            // should not be null
            if (bpmn20Artifact == null)
                throw new ArgumentNullException("bpmn20Artifact");

            // should be a valid association
            if (!(bpmn20Artifact is Association20))
                throw new ArgumentException("The parameter must be a valid Association");

            var association20 = (Association20) bpmn20Artifact;

            // creates the BPMN12 object
            var association = new Association();
            // The direction value is cast in both directions, so the two direction enums must
            // list the same members in the same order.
            association.Direction = (BusinessEntities.BPMN.Direction)association20.AssociationDirection;

            // The names cross over between versions: the 2.0 Name becomes the 1.2 BAName, and the
            // 2.0 DisplayName becomes the 1.2 Name. ToBpmn20 applies the reverse pairing. Changing
            // one side without the other breaks round trips.
            association.BAName = association20.Name;
            association.Documentation = association20.Documentation;
            // The values are copied into the graphical properties the new association already
            // owns. The new association does not take over the 2.0 instance's properties.
            association.GraphicalProperties.CopyValues(association20.GraphicalProperties);
            association.Name = association20.DisplayName;
            association.Points.AddRange(association20.Points);
            association.SourcePort = association20.SourcePort;
            association.TargetPort = association20.TargetPort;

            // The association defines the source and target for bpmn1.2
            // so the association keys are set to relate the source and target 
            // on bpmn20
            if (association20.Source != null)
                association.References[SourceAssociationKey] = association20.Source.Id.ToString();
            // A missing source or target leaves its key unset. AssociateBpmn12Elements then reads
            // that key from References for every association, including ones without a target.
            if (association20.Target != null)
                association.References[TargetAssociationKey] = association20.Target.Id.ToString();
            
            // return the mapped element
            return association;
        }
        #endregion

        #region Bpmn20
        /// <summary>
        /// Maps an Bpmn12 to Bpmn20 artifact
        /// </summary>
        /// <param name="bpmn12Artifact">Bpmn12 object</param>
        /// <returns>Bpmn20 connecting object item</returns>
        public BusinessEntities.BPMN20.Artifact ToBpmn20(BusinessEntities.BPMN.GraphicalElement bpmn12Artifact)
        {
            // should not be null
            if (bpmn12Artifact == null)
                throw new ArgumentNullException("bpmn12Artifact");

            // should be a valid association
            if (!(bpmn12Artifact is Association))
                throw new ArgumentException("The parameter must be a valid Association");

            var association12 = (Association)bpmn12Artifact;

            // creates the BPMN20 object
            var association = new Association20();
            // This mirrors the direction assignment in ToBpmn12.
            association.AssociationDirection = (AssociationDirection)association12.Direction;
            association.Name = association12.BAName;
            association.Documentation = association12.Documentation;
            association.GraphicalProperties.CopyValues(association12.GraphicalProperties);
            association.DisplayName = association12.Name;
            association.Points.AddRange(association12.Points);

            // A 1.2 association that was never resolved to an element produces a 2.0 association
            // with a null SourceRef. That association is skipped again when references are
            // attached.
            if (association12.SourceRef != null)
            {
                // The qualified name carries only the element Id, with an empty namespace.
                // AssociateBpmn20Elements later matches its Name against the Id strings of the
                // loaded elements, so both sides must use the same Id text.
                association.SourceRef = new XmlQualifiedName(association12.SourceRef.Id.ToString());
                // The port is copied only when a source element exists. ToBpmn12, by contrast,
                // copies both ports unconditionally.
                association.SourcePort = association12.SourcePort;
            }

            // The same rule applies to the target: its port is copied only together with the
            // reference.
            if (association12.TargetRef != null)
            {
                association.TargetRef = new XmlQualifiedName(association12.TargetRef.Id.ToString());
                association.TargetPort = association12.TargetPort;
            }
            
            // return the mapped element
            return association;
        }

        /// <summary>
        /// Updates the associations references (attaches the objects)
        /// </summary>
        /// <param name="allElements">Every BPMN 2.0 Artifact</param>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements)
        {
            // Every element in the list is cast to BaseElement inside the predicate. An element of
            // any other type throws InvalidCastException and aborts the whole pass.
            List<GraphicalElementBase> associations =
                allElements.FindAll(
                    flowElement => ((BaseElement)flowElement).ElementType == ElementType.Association);

            // An element whose ElementType is Association is assumed to be an Association20
            // instance. Any other class reporting that type fails the cast below.
            foreach (var flowElement in associations)
            {
                // cast the object
                var associationElement = (Association20)flowElement;

                // define the reference for the association
                GraphicalElementBase relatedObject = null;

                // source
                if (associationElement.SourceRef != null &&
                    !string.IsNullOrEmpty(associationElement.SourceRef.Name))
                {
                    // find the source
                    relatedObject =
                        allElements.Find(flowElement2 => flowElement2.Id.ToString().Equals(associationElement.SourceRef.Name));

                    // if we can related the source
                    // we update the link
                    if (relatedObject != null)
                        associationElement.Source = relatedObject;
                }

                // target
                if (associationElement.TargetRef != null &&
                  !string.IsNullOrEmpty(associationElement.TargetRef.Name))
                {
                    // find the target
                    relatedObject =
                        allElements.Find(flowElement2 => flowElement2.Id.ToString().Equals(associationElement.TargetRef.Name));

                    // if we can related the source
                    // we update the link
                    if (relatedObject != null)
                        associationElement.Target = relatedObject;
                }

                // updates the assciation info
                // related to data inputs and data outputs
                BPMN20ModelUtil.UpdateAssociationDataInputDataOutputs(associationElement);
            }
        }
        #endregion
    }
}
