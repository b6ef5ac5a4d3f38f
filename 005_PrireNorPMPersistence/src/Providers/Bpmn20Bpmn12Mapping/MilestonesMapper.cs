/*
 * Converts the milestones of a pool or participant between the BPMN 1.2 and BPMN 2.0 models. The
 * injected graphical element mapper converts each milestone, and the result is cast to the target
 * model's milestone type. Each converted milestone is then attached to the given parent, so the
 * caller must build the target pool or participant first.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using Milestone = PrireNor.PM.BusinessEntities.BPMN.Milestone;
using Milestone20 = PrireNor.PM.BusinessEntities.BPMN20.Milestone;
using Participant = PrireNor.PM.BusinessEntities.BPMN20.Participant;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    [DefaultInterfaceImplementation]
    internal class MilestonesMapper : IMilestonesMapper
    {
        private readonly IGraphicalElementMapper _graphicalElementMapper;

        /// <summary>
        /// The graphical element mapper comes in through the constructor and performs every
        /// milestone conversion in both directions.
        /// </summary>
        public MilestonesMapper(IGraphicalElementMapper graphicalElementMapper)
        {
            _graphicalElementMapper = graphicalElementMapper;
        }

        /// <summary>
        /// Maps bpmn20 mileston to its corresponding bpmn12 milestone
        /// </summary>
        /// <param name="bpmn20Milestones"></param>
        /// <param name="bpmn12Pool"></param>
        /// <returns></returns>
        public List<Milestone> ToBpmn12(List<Milestone20> bpmn20Milestones, PM.BusinessEntities.BPMN.Pool bpmn12Pool)
        {
            // Both arguments are checked before any conversion, so a null input throws before the
            // mapper is called.
            if (bpmn20Milestones == null) { throw new ArgumentNullException("bpmn20Milestones"); }
            if (bpmn12Pool == null) { throw new ArgumentNullException("bpmn12Pool"); }

            // ConvertAll keeps the input order and count, so an empty list yields an empty list.
            // The parent pool is set in a second pass over the converted results.
            var bpmn12Milestones = bpmn20Milestones.ConvertAll((bpmn20Milestone) => _graphicalElementMapper.ToBpmn12(bpmn20Milestone).CastTo<Milestone>());
            bpmn12Milestones.ForEach((bpmn12Milestone) => bpmn12Milestone.ParentPool = bpmn12Pool);
            return bpmn12Milestones;
        }

        /// <summary>
        /// Maps bpmn12 mileston to its corresponding bpmn20 milestone
        /// </summary>
        /// <param name="bpmn12Milestones"></param>
        /// <param name="bpmn20Participant"></param>
        /// <returns></returns>
        public List<Milestone20> ToBpmn20(List<Milestone> bpmn12Milestones, Participant bpmn20Participant)
        {
            // Both arguments are validated first, as in ToBpmn12.
            if (bpmn12Milestones == null) { throw new ArgumentNullException("bpmn12Milestones"); }
            if (bpmn20Participant == null) { throw new ArgumentNullException("bpmn20Participant"); }

            // Each milestone is converted and cast to the BPMN 2.0 milestone type, then given
            // bpmn20Participant as its parent; order and count follow the input list.
            var bpmn20Milestones = bpmn12Milestones.ConvertAll((bpmn12Milestone) => _graphicalElementMapper.ToBpmn20(bpmn12Milestone).CastTo<Milestone20>());
            bpmn20Milestones.ForEach((bpmn20Milestone) => bpmn20Milestone.ParentParticipant = bpmn20Participant);
            return bpmn20Milestones;
        }
    }
}
