/*
 * Maps formatted text artifacts between the BPMN 2.0 and BPMN 1.2 entity models as one
 * implementation of IConcreteArtifactMapper. Each direction rejects null and any other artifact
 * type, then builds a new target and copies text, documentation and graphical properties. Names
 * are paired across the models: BPMN 2.0 Name goes to BPMN 1.2 BAName, and BPMN 2.0 DisplayName
 * goes to BPMN 1.2 Name. ToBpmn20 uses the reverse pairing, so both names come back unchanged
 * after a round trip. Neither association step changes anything, because these artifacts reference
 * no other elements.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
    internal class FormattedTextArtifactMapper : IConcreteArtifactMapper
    {
        public PrireNor.PM.BusinessEntities.BPMN.GraphicalElement ToBpmn12(BusinessEntities.BPMN20.Artifact bpmn20Artifact)
        {
            if (bpmn20Artifact == null)
            {
                throw new ArgumentNullException("bpmn20Artifact");
            }

            // The `is` test also accepts subclasses. Any other artifact kind gets an
            // ArgumentException here instead of an InvalidCastException at the cast below.
            if (!(bpmn20Artifact is PrireNor.PM.BusinessEntities.BPMN20.FormattedTextArtifact))
            {
                throw new ArgumentException("The parameter must be a valid FormattedTextArtifact");
            }

            PrireNor.PM.BusinessEntities.BPMN20.FormattedTextArtifact source = (PrireNor.PM.BusinessEntities.BPMN20.FormattedTextArtifact)bpmn20Artifact;

            PrireNor.PM.BusinessEntities.BPMN.FormattedTextArtifact target = new PrireNor.PM.BusinessEntities.BPMN.FormattedTextArtifact();
            // Name and DisplayName are crossed over: the BPMN 2.0 Name becomes BAName, and
            // DisplayName becomes the BPMN 1.2 Name.
            target.BAName = source.Name;
            target.Documentation = source.Documentation;
            // CopyValues writes into the GraphicalProperties object that the new target already
            // holds, so the target's constructor must create it.
            target.GraphicalProperties.CopyValues(source.GraphicalProperties);
            target.Name = source.DisplayName;
            target.Text = source.Text;

            return target;
        }

        public PrireNor.PM.BusinessEntities.BPMN20.Artifact ToBpmn20(PrireNor.PM.BusinessEntities.BPMN.GraphicalElement bpmn12Artifact)
        {
            if (bpmn12Artifact == null)
            {
                throw new ArgumentNullException("bpmn12Artifact");
            }

            if (!(bpmn12Artifact is PrireNor.PM.BusinessEntities.BPMN.FormattedTextArtifact))
            {
                throw new ArgumentException("The parameter must be a valid FormattedTextArtifact");
            }

            PrireNor.PM.BusinessEntities.BPMN.FormattedTextArtifact source = (PrireNor.PM.BusinessEntities.BPMN.FormattedTextArtifact)bpmn12Artifact;
            
            PrireNor.PM.BusinessEntities.BPMN20.FormattedTextArtifact target = new PrireNor.PM.BusinessEntities.BPMN20.FormattedTextArtifact();
            // This mirrors the pairing in ToBpmn12: BAName returns to Name and the BPMN 1.2 Name
            // returns to DisplayName.
            target.Name = source.BAName;
            target.Documentation = source.Documentation;
            target.GraphicalProperties.CopyValues(source.GraphicalProperties);
            target.DisplayName = source.Name;
            target.Text = source.Text;
            
            return target;
        }

        public void AssociateBpmn12Elements(List<BusinessEntities.BPMN.GraphicalElement> allElements)
        {
            // This kind of artifacts do not have any association with other elements. 
            // We do not need to do anything.
        }

        public void AssociateBpmn20Elements(List<BusinessEntities.BPMN20.GraphicalElementBase> allElements)
        {
            // This kind of artifacts do not have any association with other elements. 
            // We do not need to do anything.
        }
    }
}
