/*
 * Converts a custom artifact between the BPMN 2.0 and BPMN 1.2 entity models, one object at a time
 * and in either direction. Each direction first checks that the input is not null and is the
 * custom artifact type. It then builds a new target object, copies the shared fields and copies
 * the graphical properties into the new object's own GraphicalProperties. Both association methods
 * are empty, so a custom artifact takes no part in the cross-element linking pass.
 */
#region Using

using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using CustomArtifact = PrireNor.PM.BusinessEntities.BPMN20.CustomArtifact;
using Artifact = PrireNor.PM.BusinessEntities.BPMN20.Artifact;

#endregion

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
    internal class CustomArtifactMapper : IConcreteArtifactMapper
    {
        public GraphicalElement ToBpmn12(Artifact bpmn20Artifact)
        {
            if (bpmn20Artifact == null)
            {
                throw new ArgumentNullException("bpmn20Artifact");
            }

            // Null has already been rejected above, so this throw is reached only when some other
            // artifact subtype is passed to this mapper.
            if (!(bpmn20Artifact is CustomArtifact))
            {
                throw new ArgumentException("The parameter must be a valid CustomArtifact");
            }

            var customArtifact = (CustomArtifact) bpmn20Artifact;
            // The two models pair the names crosswise: BPMN 2.0 Name goes to BAName and
            // DisplayName goes to Name. A BPMN 2.0 artifact with Name "a1" and DisplayName "Notes"
            // therefore yields BAName "a1" and Name "Notes".
            var retValue = new BusinessEntities.BPMN.CustomArtifact
                               {
                                   BAName = customArtifact.Name,
                                   CustomArtifactType = customArtifact.CustomArtifactType,
                                   Documentation = customArtifact.Documentation,
                                   Name = customArtifact.DisplayName
                               };
            retValue.GraphicalProperties.CopyValues(customArtifact.GraphicalProperties);

            return retValue;
        }


        public Artifact ToBpmn20(GraphicalElement bpmn12Artifact)
        {
            if (bpmn12Artifact == null)
            {
                throw new ArgumentNullException("bpmn12Artifact");
            }

            if (!(bpmn12Artifact is BusinessEntities.BPMN.CustomArtifact))
            {
                throw new ArgumentException("The parameter must be a valid CustomArtifact");
            }

            var customArtifact = (BusinessEntities.BPMN.CustomArtifact) bpmn12Artifact;
            // This is the reverse of the pairing in ToBpmn12, so mapping one way and back keeps
            // BAName with Name and Name with DisplayName.
            var retValue = new CustomArtifact
                               {
                                   Name = customArtifact.BAName,
                                   CustomArtifactType = customArtifact.CustomArtifactType,
                                   Documentation = customArtifact.Documentation,
                                   DisplayName = customArtifact.Name
                               };
            retValue.GraphicalProperties.CopyValues(((GraphicalElement)customArtifact).GraphicalProperties);

            return retValue;
        }

        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
        }

        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements)
        {
        }
    }
}
