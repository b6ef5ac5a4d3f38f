/*
 * Maps participants to pools and back through the injected single-element mapper, then sets header
 * artifacts to point at the target diagram. The element mapper is never given the diagram, so each
 * direction makes a second pass over the mapped results. BPMN 1.2 header artifacts are found
 * recursively through embedded subprocesses. BPMN 2.0 header artifacts are found in each process's
 * artifacts and in the artifacts of subprocesses listed directly among its flow elements.
 */
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using Bpmn12 = PrireNor.PM.BusinessEntities.BPMN;
using Bpmn20 = PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    /// <summary>
    /// Class to handle the mapping between BPMN 2.0 participants and BPMN 1.2 pools.
    /// </summary>
    [DefaultInterfaceImplementation]
    class ParticipantsMapper : IParticipantsMapper
    {
        #region Attributes

        private readonly IGraphicalElementMapper _graphicalElementMapper;

        #endregion

        #region Constructors

        public ParticipantsMapper(IGraphicalElementMapper graphicalElementMapper)
        {
            _graphicalElementMapper = graphicalElementMapper;
        }

        #endregion

        #region Methods

        public List<Bpmn12.Pool> ToBpmn12(ElementCollection<Bpmn20.Participant> bpmn20Participants, BusinessProcessDiagram bpmn12Diagram)
        {
            var pools = new List<Bpmn12.Pool>();

            foreach (var participant in bpmn20Participants)
            {
                // Pools come out in participant order; the element mapper does not receive the
                // diagram, which is why the pass below is separate.
                pools.Add(_graphicalElementMapper.ToBpmn12(participant) as Bpmn12.Pool);
            }

            foreach (var pool in pools)
            {
                // Only the top-level graphical elements of each pool's process are walked here;
                // SetGraphicalElementsDiagram descends into embedded subprocesses itself.
                foreach (var graphicalElement in pool.ProcessRef.GraphicalElements)
                {
                    SetGraphicalElementsDiagram(graphicalElement, bpmn12Diagram);
                }
            }

            return pools;
        }

        public ElementCollection<Bpmn20.Participant> ToBpmn20(List<Bpmn12.Pool> bpmn12Pools, Collaboration bpmn20Diagram)
        {
            var participants = new ElementCollection<Bpmn20.Participant>();

            foreach (var pool in bpmn12Pools)
            {
                participants.Add(_graphicalElementMapper.ToBpmn20(pool) as Bpmn20.Participant);
            }

            foreach (var participant in participants)
            {
                // Artifacts are handled at process level first, then inside subprocesses found
                // among the process's flow elements.
                foreach (var artifact in participant.Process.Artifacts)
                {
                    SetArtifactDiagram(artifact, bpmn20Diagram);
                }
				
                foreach (var flowElement in participant.Process.FlowElements)
                {
                    SetSubProcessArtifactsDiagram(flowElement, bpmn20Diagram);
                }
            }

            return participants;
        }

        private void SetGraphicalElementsDiagram(Bpmn12.GraphicalElement graphicalElement, BusinessProcessDiagram bpmn12Diagram)
        {
            // Header artifacts receive the diagram, embedded subprocesses are searched recursively
            // to any depth, and all other element types are left unchanged.
            if (graphicalElement.ElementType == Bpmn12.ElementType.HeaderArtifact)
            {
                var bpmn12HeaderArtifact = (Bpmn12.HeaderArtifact)graphicalElement;
                bpmn12HeaderArtifact.Diagram = bpmn12Diagram;
            }
            else if (graphicalElement.ElementType == Bpmn12.ElementType.EmbeddedSubProcess)
            {
                var bpmn12EmbeddedSubProcess = (Bpmn12.EmbeddedSubProcess)graphicalElement;

                bpmn12EmbeddedSubProcess.GraphicalElements.ForEach(subprocessElement =>
                    SetGraphicalElementsDiagram(subprocessElement, bpmn12Diagram));
            }
        }

        private void SetArtifactDiagram(Bpmn20.Artifact artifact, Collaboration bpmn20Diagram)
        {
            // Only header artifacts are given the diagram; other artifacts are left unchanged.
            if (artifact.ElementType == Bpmn20.ElementType.HeaderArtifact)
            {
                var bpmn20HeaderArtifact = (Bpmn20.HeaderArtifact)artifact;
                bpmn20HeaderArtifact.Diagram = bpmn20Diagram;
            }
        }

        private void SetSubProcessArtifactsDiagram(Bpmn20.FlowElement flowElement, Collaboration bpmn20Diagram)
        {
            // Only the subprocess's own Artifacts list is visited, one level below the process.
            if (flowElement.ElementType == Bpmn20.ElementType.SubProcess)
            {
                var subProcess = (Bpmn20.SubProcess)flowElement;
				
                subProcess.Artifacts.ForEach(artifact => SetArtifactDiagram(artifact, bpmn20Diagram));
            }
        }

        #endregion
    }
}
