/*
 * Maps group artifacts between the BPMN 1.2 and BPMN 2.0 models and fills each group with the
 * elements it contains. The conversions swap naming fields: 1.2 BAName becomes 2.0 Name, and 1.2
 * Name becomes 2.0 DisplayName, and back again. Graphical properties are copied with CopyValues.
 * Both association methods test every element against every group with IsElementInContainer and
 * skip the group itself.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using ElementType = PrireNor.PM.BusinessEntities.BPMN20.ElementType;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
    class GroupArtifactMapper : IConcreteArtifactMapper
    {
        /// <summary>
        /// Work grows as groups times elements. An element inside several groups is added to each
        /// of them, and a group inside another group becomes its member.
        /// </summary>
        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
            var groupArtifacts = allElements.FindAll(flowElement => flowElement is BusinessEntities.BPMN.Group);

            // The cast cannot fail here because FindAll kept only BPMN.Group instances.
            foreach (BusinessEntities.BPMN.Group groupArtifact in groupArtifacts)
            {
                foreach (var graphicalElement in allElements)
                {
                    if (BPMN20ModelUtil.IsElementInContainer(graphicalElement, groupArtifact)
                        && graphicalElement.Id != groupArtifact.Id)
                    {
                        groupArtifact.GraphicalElements.Add(graphicalElement);
                    }
                }
            }
        }

        /// <summary>
        /// Only a BPMN 2.0 Group is accepted. A null argument throws ArgumentNullException, and any
        /// other artifact throws ArgumentException.
        /// </summary>
        public GraphicalElement ToBpmn12(BusinessEntities.BPMN20.Artifact bpmn20Artifact)
        {
            if (bpmn20Artifact == null) throw new ArgumentNullException("bpmn20Artifact");

            if (!(bpmn20Artifact is BusinessEntities.BPMN20.Group))
                throw new ArgumentException("The parameter must be a valid Group");

            var group = new BusinessEntities.BPMN.Group();

            group.BAName = bpmn20Artifact.Name;
            group.Documentation = bpmn20Artifact.Documentation;
            group.GraphicalProperties.CopyValues(bpmn20Artifact.GraphicalProperties);
            group.Name = bpmn20Artifact.DisplayName;

            return group;
        }

        public BusinessEntities.BPMN20.Artifact ToBpmn20(GraphicalElement bpmn12Artifact)
        {
            if (bpmn12Artifact == null) throw new ArgumentNullException("bpmn12Artifact");

            if (!(bpmn12Artifact is BusinessEntities.BPMN.Group))
                throw new ArgumentException("The parameter must be a valid Group");

            var group = new BusinessEntities.BPMN20.Group();

            group.Name = bpmn12Artifact.BAName;
            group.Documentation = bpmn12Artifact.Documentation;
            group.GraphicalProperties.CopyValues(bpmn12Artifact.GraphicalProperties);
            group.DisplayName = bpmn12Artifact.Name;

            return group;
        }

        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements)
        {
            // Groups are picked by ElementType rather than by class. The foreach cast below
            // therefore relies on every element reporting Group being a BPMN20.Group.
            var groupArtifacts = allElements.FindAll(flowElement => flowElement.ElementType == ElementType.Group);

            foreach (BusinessEntities.BPMN20.Group groupArtifact in groupArtifacts)
            {
                foreach (var graphicalElement in allElements)
                {
                    if (BPMN20ModelUtil.IsElementInContainer(graphicalElement, groupArtifact)
                        && graphicalElement.Id != groupArtifact.Id)
                    {
                        groupArtifact.GraphicalElements.Add(graphicalElement);
                    }
                }
            }
        }
    }
}
