/*
 * Converts a diagram between the BPMN 2.0 Collaboration model and the BPMN 1.2
 * BusinessProcessDiagram model in both directions. It copies the header properties directly and
 * hands participants or pools, groups or artifacts, and message flows to injected mappers. Each
 * Associate method runs on an already converted diagram. It gathers every graphical element from
 * that diagram into one flat list and passes the list to the graphical element mapper.
 */
namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    using System;
    using System.Collections.Generic;

    using PrireNor.PM.BusinessEntities.BPMN;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.Resources.General;
    using PrireNor.PM.BusinessEntities.Common;
    using Participant = PrireNor.PM.BusinessEntities.BPMN20.Participant;
    using Process = PrireNor.PM.BusinessEntities.BPMN20.Process;
    using ElementType = PrireNor.PM.BusinessEntities.BPMN.ElementType;

    internal class CollaborationMapper
    {
        readonly IGraphicalElementMapper _graphicalElementMapper;
        readonly IParticipantsMapper _participantsMapper;
        readonly IGroupsMapper _groupsMapper;
        readonly IMessageFlowsMapper _messageFlowsMapper;

        /// <summary>
        /// Stores the four mappers as given, with no null checks, so a missing one fails only when
        /// a conversion method calls it.
        /// </summary>
        public CollaborationMapper(
            IGraphicalElementMapper graphicalElementMapper,
            IParticipantsMapper participansMapper,
            IGroupsMapper groupsMapper,
            IMessageFlowsMapper messageFlowsMapper)
        {
            _graphicalElementMapper = graphicalElementMapper;
            _participantsMapper = participansMapper;
            _groupsMapper = groupsMapper;
            _messageFlowsMapper = messageFlowsMapper;
        }

        public BusinessProcessDiagram ToBpmn12(Collaboration bpmn20Diagram)
        {
            var bpmn12Diagram = new BusinessProcessDiagram();
            bpmn12Diagram.Id = bpmn20Diagram.Id;
            bpmn12Diagram.Name = bpmn20Diagram.DisplayName;
            bpmn12Diagram.CreationDate = bpmn20Diagram.CreationDate;
            // Uses AddRange, so the source dates are appended to whatever list the new diagram
            // already holds rather than replacing it.
            bpmn12Diagram.ModificationDate.AddRange(bpmn20Diagram.ModificationDate);
			bpmn12Diagram.Documentation = bpmn20Diagram.Documentation;
			bpmn12Diagram.CreationVersion = bpmn20Diagram.CreationVersion;
            bpmn12Diagram.Author = bpmn20Diagram.Author;
            bpmn12Diagram.IsOnlyOneProcess = bpmn20Diagram.IsOnlyOneProcess;
            bpmn12Diagram.Version = bpmn20Diagram.Version;
            
            bpmn12Diagram.HasChanged = bpmn20Diagram.HasChanged;
            bpmn12Diagram.Modifications.AddRange(bpmn20Diagram.Modifications);

            // The partly built target diagram is passed along with the participants, after its
            // header fields have been set.
            var pools = _participantsMapper.ToBpmn12(bpmn20Diagram.Participants, bpmn12Diagram);
            bpmn12Diagram.Pools.AddRange(pools);

            bpmn12Diagram.Groups.AddRange(_groupsMapper.ToBpmn12(bpmn20Diagram.Artifacts));
			
			// BPMN 1.2 keeps message flows among a pool's process elements, so all of them go to
			// the main pool. A pool flagged MainPool must exist at this point, because Find
			// returns null otherwise and the next line dereferences the result.
			Pool poolToAssociateFlowElements = bpmn12Diagram.Pools.Find(pool => pool.MainPool);
			
            poolToAssociateFlowElements.ProcessRef.GraphicalElements.AddRange(_messageFlowsMapper.ToBpmn12(bpmn20Diagram.MessageFlows));
            return bpmn12Diagram;
        }

        /// <summary>
        /// Builds the flat list in this order: pools, groups, then each pool's lanes, milestones
        /// and process graphical elements. The process elements include the message flows that
        /// ToBpmn12 placed in the main pool.
        /// </summary>
        public void AssociateBpmn12Elements(BusinessProcessDiagram bpmn12Diagram)
        {
            var allElements = new List<GraphicalElement>();
            allElements.AddRange(bpmn12Diagram.Pools.ConvertAll(pool => (GraphicalElement) pool));
            allElements.AddRange(bpmn12Diagram.Groups.ConvertAll(group => (GraphicalElement) group));
            bpmn12Diagram.Pools.ForEach(pool => allElements.AddRange(pool.Lanes.ConvertAll(lane => (GraphicalElement)lane)));
            bpmn12Diagram.Pools.ForEach(pool => allElements.AddRange(pool.Milestones.ConvertAll(milestone => (GraphicalElement)milestone)));
            bpmn12Diagram.Pools.ForEach(pool => allElements.AddRange(pool.ProcessRef.GraphicalElements));

            _graphicalElementMapper.AssociateBpmn12Elements(allElements);
        }

        /// <summary>
        /// Mirrors ToBpmn12. If no pool is flagged as main, a main participant is added first,
        /// before the mapped participants.
        /// </summary>
        public Collaboration ToBpmn20(BusinessProcessDiagram bpmn12Diagram)
        {
            var bpmn20Diagram = new Collaboration();
            bpmn20Diagram.Id = bpmn12Diagram.Id;
            bpmn20Diagram.DisplayName = bpmn12Diagram.Name;
            bpmn20Diagram.CreationDate = bpmn12Diagram.CreationDate;
            bpmn20Diagram.ModificationDate.AddRange(bpmn12Diagram.ModificationDate);
            bpmn20Diagram.Documentation = bpmn12Diagram.Documentation;
            bpmn20Diagram.CreationVersion = bpmn12Diagram.CreationVersion;
            bpmn20Diagram.Author = bpmn12Diagram.Author;
            bpmn20Diagram.IsOnlyOneProcess = bpmn12Diagram.IsOnlyOneProcess;
            bpmn20Diagram.Version = bpmn12Diagram.Version;
            
            bpmn20Diagram.Modifications.AddRange(bpmn12Diagram.Modifications);
            // Equals(true) here means the same as testing MainPool directly.
            var mainPool = bpmn12Diagram.Pools.Find(pool => pool.MainPool.Equals(true));

            if (mainPool == null)
            {
                // The synthesized participant and its process each get fresh Guids and the
                // localized MainPool name.
                var mainParticipant = new Participant();
                mainParticipant.Id = Guid.NewGuid();
                mainParticipant.IsMainParticipant = true;
                mainParticipant.DisplayName = PropertiesStrings.MainPool;
                mainParticipant.Process = new Process();
                mainParticipant.Process.Id = Guid.NewGuid();
                mainParticipant.Process.DisplayName = PropertiesStrings.MainPool;
                // The empty LaneSet is needed because AssociateBpmn20Elements reads LaneSets[0] on
                // every participant.
                mainParticipant.Process.LaneSets.Add(new LaneSet());
                bpmn20Diagram.Participants.Add(mainParticipant);
            }

            bpmn20Diagram.Participants.AddRange(_participantsMapper.ToBpmn20(bpmn12Diagram.Pools, bpmn20Diagram));
            // Assigns the artifacts list outright instead of appending to it.
            bpmn20Diagram.Artifacts = _groupsMapper.ToBpmn20(bpmn12Diagram.Groups);
            
            // Message flows are gathered from every pool by filtering on ElementType.MessageFlow,
            // not only from the main pool. For example, a pool holding two message flows and one
            // task contributes exactly two flows.
            foreach (var bpmn12Pool in bpmn12Diagram.Pools)
            {
                var bpmn12MessageFLows = bpmn12Pool.ProcessRef.GraphicalElements.FindAll(
                    bpmn12MessageFlow => bpmn12MessageFlow.ElementType == ElementType.MessageFlow);
                bpmn20Diagram.MessageFlows.AddRange(_messageFlowsMapper.ToBpmn20(bpmn12MessageFLows));
            }
            return bpmn20Diagram;
        }

        /// <summary>
        /// Flattens participants, message flows, collaboration artifacts, then each participant's
        /// lanes, milestones, flow elements and process artifacts, and passes the list and the
        /// resources to the graphical element mapper.
        /// </summary>
        public void AssociateBpmn20Elements(Collaboration bpmn20Diagram, ElementCollection<Resource> resources)
        {
            var allElements = new List<GraphicalElementBase>();
            allElements.AddRange(bpmn20Diagram.Participants.
                ConvertAll(participant => (GraphicalElementBase)participant));
            
            allElements.AddRange(bpmn20Diagram.MessageFlows
                .ConvertAll(messageFlow => (GraphicalElementBase)messageFlow));
            allElements.AddRange(bpmn20Diagram.Artifacts
                .ConvertAll(artifact => (GraphicalElementBase)artifact));

            // Only the first lane set of each process is read, so every participant's process must
            // have at least one lane set.
            bpmn20Diagram.Participants.ForEach(
                participant => allElements.AddRange(
                    participant.Process.LaneSets[0].Lanes
                    .ConvertAll(lane => (GraphicalElementBase)lane))
                );

            bpmn20Diagram.Participants.ForEach(
                participant => allElements.AddRange(
                participant.Milestones.ConvertAll(milestone => (GraphicalElementBase)milestone))
            );

            bpmn20Diagram.Participants.ForEach(
                participant => allElements.AddRange(
                    participant.Process.FlowElements
                    .ConvertAll(flowElement => (GraphicalElementBase)flowElement))
                );

            bpmn20Diagram.Participants.ForEach(
                participant => allElements.AddRange(
                    participant.Process.Artifacts
                    .ConvertAll(artifact => (GraphicalElementBase)artifact))
                );

            _graphicalElementMapper.AssociateBpmn20Elements(allElements, resources);
        }
    }
}
