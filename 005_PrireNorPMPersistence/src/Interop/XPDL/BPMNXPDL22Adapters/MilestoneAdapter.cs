/*
 * Converts a BPMN participant's milestones to XPDL milestones and back. Persisting builds each
 * XPDL milestone with its id, name, owning pool id, documentation, one node graphics entry
 * carrying formatting, and extended attributes. Loading reads every milestone of a pool and lays
 * them out left to right from x = 50, regardless of the stored X. It then widens the participant
 * so it ends where the last milestone ends.
 */
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Resources;
using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;
using Milestone = PrireNor.PM.BusinessEntities.XPDL22.Milestone;
using Documentation = PrireNor.PM.BusinessEntities.XPDL.Documentation;
using XpdlPool = PrireNor.PM.BusinessEntities.XPDL22.Pool;

using Participant = PrireNor.PM.BusinessEntities.BPMN20.Participant;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    internal class MilestoneAdapter
    {
        private readonly ExtendedAttributesAdapter _extendedAttributesAdapter;
        private readonly ElementGraphicsInfoAdapter _elementGraphicsInfoAdapter;
        private readonly FormattingAdapter _formattingAdapter;
        private readonly ElementIdAdapter _elementIdAdapter;

        public MilestoneAdapter(ExtendedAttributesAdapter extendedAttributesAdapter,
                                ElementGraphicsInfoAdapter elementGraphicsInfoAdapter,
                                FormattingAdapter formattingAdapter,
                                ElementIdAdapter elementIdAdapter)
        {
            _extendedAttributesAdapter = extendedAttributesAdapter;
            _elementGraphicsInfoAdapter = elementGraphicsInfoAdapter;
            _formattingAdapter = formattingAdapter;
            _elementIdAdapter = elementIdAdapter;
        }

        public List<Milestone> PersistList(Participant participant)
        {
            // Milestones are written in the participant's order, and LoadList later places them
            // left to right in the order they are read back.
            return participant.Milestones.ConvertAll(bpmnMilestone => Persist(participant, bpmnMilestone));
        }

        public Milestone Persist(Participant participant, BPMN20.Milestone milestone)
        {
            var persistedMilestone = new Milestone();
            persistedMilestone.Id = milestone.Id.ToString();
            persistedMilestone.Name = milestone.DisplayName;
            // ParentPool stores the participant id, tying the milestone to the pool persisted for
            // that participant.
            persistedMilestone.ParentPool = participant.Id.ToString();
            persistedMilestone.Documentation = new Documentation();
            // Documentation is read through the BaseElement type, so the value comes from the
            // member as seen on that type.
            persistedMilestone.Documentation.Value = ((BaseElement)milestone).Documentation;

            persistedMilestone.NodeGraphicsInfos = new NodeGraphicsInfos();
            persistedMilestone.NodeGraphicsInfos.NodeGraphicsInfo.Add(_elementGraphicsInfoAdapter.Persist(milestone));
            // Formatting is attached to the entry at index 0, which expects the graphics entry
            // added on the previous line to be the first one in the new collection.
            persistedMilestone.NodeGraphicsInfos.NodeGraphicsInfo[0].Formatting = _formattingAdapter.Persist(milestone.GraphicalProperties.Formatting);

            persistedMilestone.ExtendedAttributes = _extendedAttributesAdapter.Persist(milestone);

            return persistedMilestone;
        }

        /// <summary>
        /// Loads the milestones of the provided pool item.
        /// </summary>
        /// <param name="diagram">The parent diagram.</param>
        /// <param name="participant">Process Participant Item</param>
        /// <param name="pool">Pool item holding the milestones.</param>
        public void LoadList(Collaboration diagram, Participant participant, XpdlPool pool)
        {
            if (pool.Milestones != null && pool.Milestones.Milestone != null)
            {
                // x is the running left edge: with widths 100 and 200, the first milestone is
                // placed at X 50 and the second at X 150.
                float x = 50;
                foreach (var milestone in pool.Milestones.Milestone)
                {
                    var loadedMilestone = Load(diagram, participant, milestone, x);
                    participant.Milestones.Add(loadedMilestone);
                    x += loadedMilestone.GraphicalProperties.Width;
                }

                // The count covers all milestones on the participant, including any present before
                // this call, and the width is taken from whichever one is last in the list.
                var countMilestones = participant.Milestones.Count;
                if (countMilestones > 0)
                {
                    participant.GraphicalProperties.Width = participant.Milestones[countMilestones - 1].GraphicalProperties.Right;
                }
            }
        }

        public BPMN20.Milestone Load(Collaboration diagram, Participant participant, Milestone xpdlMilestone, float start)
        {
            var milestone = new BPMN20.Milestone();
            milestone.Id = this._elementIdAdapter.GetId(xpdlMilestone.Id);
            milestone.DisplayName = xpdlMilestone.Name;
            if (xpdlMilestone.Documentation != null)
            {
                milestone.Documentation = xpdlMilestone.Documentation.Value;
            }
            this._elementGraphicsInfoAdapter.Load(milestone.GraphicalProperties, xpdlMilestone.NodeGraphicsInfos, milestone.DefaultGraphicalProperties);
            // The X read from the stored graphics is overwritten by the start position computed in
            // LoadList, while the other graphical values keep what the load above produced.
            milestone.GraphicalProperties.X = start;
            milestone.ParentParticipant = participant;
            this._extendedAttributesAdapter.Load(diagram.Id, milestone, xpdlMilestone.ExtendedAttributes);
            return milestone;
        }
    }
}
