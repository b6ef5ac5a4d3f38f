using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
    /// <summary>
    /// Maps header artifacts both ways. Name, documentation, graphical properties and display name
    /// swap roles between the models.
    /// </summary>
    internal class HeaderArtifactMapper : IConcreteArtifactMapper
    {
        /// <summary>
        /// Returns a BPMN 1.2 Header Artifact, based on a BPMN 2.0 Header Artifact
        /// </summary>
        /// <param name="bpmn20Artifact"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="System.ArgumentException" />
        public GraphicalElement ToBpmn12(BusinessEntities.BPMN20.Artifact bpmn20Artifact)
        {
            //If the parameter is null
            if (bpmn20Artifact == null)
            {
                // The null check comes before the type test so a null gets its own exception.
                throw new System.ArgumentNullException("bpmn20Artifact");
            }
            //If the parameter is a valid BPMN2.0 header artifact
            if (!(bpmn20Artifact is BusinessEntities.BPMN20.HeaderArtifact))
            {
                // The runtime type is tested, not an ElementType value, so subclasses are accepted
                // too.
                throw new System.ArgumentException("The parameter must be a valid HeaderArtifact");
            }

            //The object to persist the information
            BusinessEntities.BPMN.HeaderArtifact output = new BusinessEntities.BPMN.HeaderArtifact();

            //now we set the information in the header artifact into the output item.

            //Name
            output.BAName = bpmn20Artifact.Name;
            //Documentation
            output.Documentation = bpmn20Artifact.Documentation;
            //GraphicalProperties
            output.GraphicalProperties.CopyValues(bpmn20Artifact.GraphicalProperties);
            //DisplayName
            output.Name = bpmn20Artifact.DisplayName;

            //the artifact is complete
            return output;
        }

        /// <summary>
        /// Returns a BPMN 2.0 Header Artifact, based on a BPMN 1.2 Header Artifact
        /// </summary>
        /// <param name="bpmn12Artifact"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="System.ArgumentException" />
        public BusinessEntities.BPMN20.Artifact ToBpmn20(BusinessEntities.BPMN.GraphicalElement bpmn12Artifact)
        {
            //If the parameter is null
            if (bpmn12Artifact == null)
            {
                // The null check comes before the type test so a null gets its own exception.
                throw new System.ArgumentNullException("bpmn12Artifact");
            }
            
            //If the parameter is a valid BPMN1.2 artifact
            if (!(bpmn12Artifact is BusinessEntities.BPMN.HeaderArtifact))
            {
                // The runtime type is tested, so only HeaderArtifact instances or subclasses pass.
                throw new System.ArgumentException("The parameter must be a valid HeaderArtifact");
            }

            //The object to persist the information
            BusinessEntities.BPMN20.HeaderArtifact output = new BusinessEntities.BPMN20.HeaderArtifact();

            //now we set the information in the header artifact into the output item.

            //Name
            output.Name = bpmn12Artifact.BAName;
            //Documentation
            output.Documentation = bpmn12Artifact.Documentation;
            //GraphicalProperties
            output.GraphicalProperties.CopyValues(bpmn12Artifact.GraphicalProperties);
            //DisplayName
            output.DisplayName = bpmn12Artifact.Name;

            //the artifact is complete
            return output;
        }

        /// <summary>
        /// Associates any extra elements that might contain a part in this element's definition
        /// </summary>
        /// <param name="allElements">A list of all the elements in the diagram</param>
        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
        }

        /// <summary>
        /// Associates any extra elements that might contain a part in this element's definition
        /// </summary>
        /// <param name="allElements">A list of all the elements in the diagram</param>
        public void AssociateBpmn20Elements(List<BusinessEntities.BPMN20.GraphicalElementBase> allElements)
        {
        }
    }
}
