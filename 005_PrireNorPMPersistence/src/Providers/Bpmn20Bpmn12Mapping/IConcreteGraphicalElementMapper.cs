using PrireNor.PM.BusinessEntities.BPMN20;
using System.Collections.Generic;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    /// <summary>
    /// Maps a whole pool in both directions: a participant with its milestones, lanes and process
    /// becomes a pool, and back. The three sub-mappers are supplied by the caller and are used by
    /// both directions.
    /// </summary>
    internal class ParticipantMapper : IConcreteGraphicalElementMapper
    {
        /// <summary>
        /// Mapper for the process the participant represents.
        /// </summary>
        private readonly IProcessMapper _processMapper;
        /// <summary>
        /// Mapper for the milestones of the participant.
        /// </summary>
        private readonly IMilestonesMapper _milestonesMapper;
        /// <summary>
        /// Mapper for the lanes of the participant.
        /// </summary>
        private readonly ILanesMapper _lanesMapper;

        /// <summary>
        /// Creates a participant mapper with the mappers it depends on.
        /// </summary>
        /// <param name="processMapper">Mapper for the process</param>
        /// <param name="milestonesMapper">Mapper for the milestones</param>
        /// <param name="lanesMapper">Mapper for the lanes</param>
        public ParticipantMapper(IProcessMapper processMapper, IMilestonesMapper milestonesMapper, ILanesMapper lanesMapper)
        {
            // The constructor stores the mappers without checking them, so a null argument only
            // fails later, when a mapping method calls it.
            _processMapper = processMapper;
            _milestonesMapper = milestonesMapper;
            _lanesMapper = lanesMapper;
        }

        /// <summary>
        /// Empty method.
        /// </summary>
        /// <param name="allElements">A list of all the elements in the diagram</param>
        public void AssociateBpmn12Elements(List<PrireNor.PM.BusinessEntities.BPMN.GraphicalElement> allElements)
        {
        }

        /// <summary>
        /// Returns a BPMN 1.2 Pool, based on a pool in BPMN 2.0
        /// </summary>
        /// <param name="bpmn20FlowElement"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="System.ArgumentException" />
        public BusinessEntities.BPMN.GraphicalElement ToBpmn12(GraphicalElementBase bpmn20FlowElement)
        {
            //If the parameter is null
            if (bpmn20FlowElement == null)
            {
                // The null check comes first because the next check reads ElementType from the
                // argument.
                throw new System.ArgumentNullException("bpmn20FlowElement");
            }
            //If the parameter is a valid BPMN2.0 participant
            if (bpmn20FlowElement.ElementType != ElementType.Participant)
            {
                // The check compares ElementType, not the runtime type, so the cast below relies
                // on any element reporting Participant really being a Participant.
                throw new System.ArgumentException("The parameter must be a valid Participant");
            }

            //we obtain the participant to be mapped
            Participant participant =
                Commons.UtilCommon.CastTo<Participant>(bpmn20FlowElement);

            //we create the pool to persist the information
            BusinessEntities.BPMN.Pool pool = new BusinessEntities.BPMN.Pool();

            //now we set the information in the participant into the pool.

            //Main Pool
            pool.MainPool = participant.IsMainParticipant;
            //Bounday visible
            pool.BoundaryVisible = !pool.MainPool;

            //Name
            pool.Name = participant.DisplayName;
            //ID
            pool.Id = participant.Id;
            //Documentation
            pool.Documentation = participant.Documentation;

            //BAAccessType
            pool.BAAccessType = participant.BAAccessType;
            //BACategory
            pool.BACategory = participant.BACategory;
            //BAEnableAlarms
            pool.BAEnableAlarms = participant.BAEnableAlarms;
            //BAEnableNotifications
            pool.BAEnableNotifications = participant.BAEnableNotifications;
            //BAGlobalForm
            pool.BAGlobalForm = participant.BAGlobalForm;
            //BAHelpText
            pool.BAHelpText = participant.BAHelpText;
            //BAName
            pool.BAName = participant.Name;
            //BAOrder
            pool.BAOrder = participant.BAOrder;
            //BASummaryForm
            pool.BASummaryForm = participant.BASummaryForm;
            //BAUrlHelp
            pool.BAUrlHelp = participant.BAUrlHelp;
            //BAUseParentCaseNumber
            pool.BAUseParentCaseNumber = participant.BAUseParentCaseNumber;
            //BAVersion
            if (participant.BAVersion != null)
            {
                // This needs a null guard because Clone is called on the value; when the
                // participant has no version, the pool keeps whatever version it was created with.
                pool.BAVersion = participant.BAVersion.Clone();
            }

            //now we map the milestones
            List<BusinessEntities.BPMN.Milestone> pMilestones =
                _milestonesMapper.ToBpmn12(participant.Milestones, pool);
            // The result is appended to the new pool's list rather than assigned. The pool is
            // passed in so the milestone mapper can refer back to its owner.
            pool.Milestones.AddRange(pMilestones);

            //the lanes
            List<BusinessEntities.BPMN.Lane> pLanes =
                _lanesMapper.ToBpmn12(participant.Process.LaneSets, pool);
            // Lanes are read from the participant's process, so participant.Process must be
            // non-null here, or this line throws before the process itself is mapped.
            pool.Lanes.AddRange(pLanes);

            //finally, we map the process
            BusinessEntities.BPMN.Process pProcess =
                _processMapper.ToBpmn12(participant.Process);
            //**** we assign it to the pool
            pool.ProcessRef = pProcess;

            //the pool is complete
            return pool;
        }

        /// <summary>
        /// Returns a Pool as Participant
        /// </summary>
        /// <param name="bpmn12GraphicalElement"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="System.ArgumentException" />
        public GraphicalElementBase ToBpmn20(BusinessEntities.BPMN.GraphicalElement bpmn12GraphicalElement)
        {
            //If the parameter is null
            if (bpmn12GraphicalElement == null)
            {
                // The null check comes first because the next check reads ElementType from the
                // argument.
                throw new System.ArgumentNullException("bpmn12GraphicalElement");
            }
            //If the parameter is a valid BPMN1.2 pool
            if (bpmn12GraphicalElement.ElementType != BusinessEntities.BPMN.ElementType.Pool)
            {
                // The check compares ElementType, so the cast below relies on any element
                // reporting Pool really being a Pool.
                throw new System.ArgumentException("The parameter must be a valid Pool");
            }

            //we obtain the pool to be mapped
            BusinessEntities.BPMN.Pool pool =
                Commons.UtilCommon.CastTo<BusinessEntities.BPMN.Pool>(bpmn12GraphicalElement);

            //we create the participant to persist the information
            Participant participant = new Participant();

            //now we set the information in the pool into the participant

            //Main Pool
            participant.IsMainParticipant = pool.MainPool;
            //Name
            participant.DisplayName = pool.Name;
            //ID
            participant.Id = pool.Id;
            //Documentation
            participant.Documentation = pool.Documentation;

            //BAAccessType
            participant.BAAccessType = pool.BAAccessType;
            //BACategory
            participant.BACategory = pool.BACategory;
            //BAEnableAlarms
            participant.BAEnableAlarms = pool.BAEnableAlarms;
            //BAEnableNotifications
            participant.BAEnableNotifications = pool.BAEnableNotifications;
            //BAGlobalForm
            participant.BAGlobalForm = pool.BAGlobalForm;
            //BAHelpText
            participant.BAHelpText = pool.BAHelpText;
            //BAName
            participant.Name = pool.BAName;
            //BAOrder
            participant.BAOrder = pool.BAOrder;
            //BASummaryForm
            participant.BASummaryForm = pool.BASummaryForm;
            //BAUrlHelp
            participant.BAUrlHelp = pool.BAUrlHelp;
            //BAUseParentCaseNumber
            participant.BAUseParentCaseNumber = pool.BAUseParentCaseNumber;
            //BAVersion
            if (pool.BAVersion != null)
            {
                // This needs a null guard because Clone is called on the value; without a version,
                // the participant keeps its default.
                participant.BAVersion = pool.BAVersion.Clone();
            }

            //now we map the milestones
            List<Milestone> pMilestones =
                _milestonesMapper.ToBpmn20(pool.Milestones, participant);
            // The result is appended to the new participant's list, and the participant is passed
            // so each milestone can refer to its owner.
            participant.Milestones.AddRange(pMilestones);

            //the process
            Process pProcess =
                this._processMapper.ToBpmn20(pool.ProcessRef);

            //the lanes
            pProcess.LaneSets =
                _lanesMapper.ToBpmn20(pool.Lanes, participant);

            //finally, we assign it to the participant
            participant.Process = pProcess;

            //the participant is complete
            return participant;
        }

        #region IAssociateable<GraphicalElementBase> Members

        /// <summary>
        /// Associates the anything related to the participant's internal process
        /// </summary>
        /// <param name="allElements"></param>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, BusinessEntities.Common.ElementCollection<Resource> resources)
        {
            // Only participants are visited; every other element in the list is ignored here.
            List<GraphicalElementBase> participants = allElements.FindAll(element => element.ElementType == ElementType.Participant);
            // The foreach casts each element, so any element whose ElementType is Participant must
            // be a Participant instance, or this throws InvalidCastException.
            foreach (Participant participant in participants)
            {
                // Associations are resolved per process, after all elements exist, so references
                // to other elements and resources can be found.
                _processMapper.AssociateBpmn20Elements(participant.Process, resources);
            }
        }

        #endregion
    }

    /// <summary>
    /// Maps a milestone in both directions. Only the help text and the type cross over; everything
    /// else takes the new object's defaults.
    /// </summary>
    internal class MilestoneMapper : IConcreteGraphicalElementMapper
    {
        /// <summary>
        /// Empty method.
        /// </summary>
        /// <param name="allElements"></param>
        public void AssociateBpmn12Elements(List<PrireNor.PM.BusinessEntities.BPMN.GraphicalElement> allElements)
        {
            // Do nothing!
        }

        /// <summary>
        /// Returns a BPMN 1.2 milestone, based on a BPMN 2.0 milestone
        /// </summary>
        /// <param name="bpmn20FlowElement"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="System.ArgumentException" />
        public PrireNor.PM.BusinessEntities.BPMN.GraphicalElement ToBpmn12(GraphicalElementBase bpmn20FlowElement)
        {
            //If the parameter is null
            if (bpmn20FlowElement == null)
            {
                throw new System.ArgumentNullException("bpmn20FlowElement");
            }
            //If the parameter is a valid BPMN2.0 milestone
            if (bpmn20FlowElement.ElementType != ElementType.Milestone)
            {
                throw new System.ArgumentException("The parameter must be a valid Milestone");
            }

            //we obtain the milestone to be mapped
            Milestone milestone =
                Commons.UtilCommon.CastTo<Milestone>(bpmn20FlowElement);

            //we create the milestone to persist the information
            PrireNor.PM.BusinessEntities.BPMN.Milestone bMilestone =
                new BusinessEntities.BPMN.Milestone();

            //now we set the information in the milestone into the output item.
            bMilestone.BAHelpText = milestone.BAHelpText;
            // Only these two values are carried; the ID and name are not, so they cannot be used
            // to match milestones after a round trip.
            bMilestone.BAType = milestone.BAType;

            //the milestone is complete
            return bMilestone;
        }

        /// <summary>
        /// Returns a BPMN 2.0 milestone, based on a BPMN 1.2 milestone
        /// </summary>
        /// <param name="bpmn12GraphicalElement"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="System.ArgumentException" />
        public GraphicalElementBase ToBpmn20(BusinessEntities.BPMN.GraphicalElement bpmn12GraphicalElement)
        {
            //If the parameter is null
            if (bpmn12GraphicalElement == null)
            {
                throw new System.ArgumentNullException("bpmn12GraphicalElement");
            }
            //If the parameter is a valid BPMN1.2 milestone
            if (bpmn12GraphicalElement.ElementType != BusinessEntities.BPMN.ElementType.Milestone)
            {
                throw new System.ArgumentException("The parameter must be a valid Milestone");
            }

            //we obtain the milestone to be mapped
            BusinessEntities.BPMN.Milestone milestone =
                Commons.UtilCommon.CastTo<BusinessEntities.BPMN.Milestone>(bpmn12GraphicalElement);

            //we create the milestone to persist the information
            Milestone bMilestone =
                new Milestone();

            //now we set the information in the milestone into the output item.
            bMilestone.BAHelpText = milestone.BAHelpText;
            // Only these two values are carried, matching the other direction.
            bMilestone.BAType = milestone.BAType;

            //the milestone is complete
            return bMilestone;
        }

        #region IAssociateable<GraphicalElementBase> Members

        /// <summary>
        /// Empty method.
        /// </summary>
        /// <param name="allElements"></param>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, BusinessEntities.Common.ElementCollection<Resource> resources)
        {
            // Do Nothing!
        }

        #endregion
    }

    /// <summary>
    /// Maps a lane in both directions. The input is only validated and the result is a new, default
    /// lane; no value is taken from the source.
    /// </summary>
    internal class LaneMapper : IConcreteGraphicalElementMapper
    {
        /// <summary>
        /// Empty method.
        /// </summary>
        /// <param name="allElements"></param>
        public void AssociateBpmn12Elements(List<PrireNor.PM.BusinessEntities.BPMN.GraphicalElement> allElements)
        {
            // Do nothing!
        }

        /// <summary>
        /// Returns a BPMN 1.2 lane, based on a BPMN 2.0 lane
        /// </summary>
        /// <param name="bpmn20FlowElement"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="System.ArgumentException" />
        public PrireNor.PM.BusinessEntities.BPMN.GraphicalElement ToBpmn12(GraphicalElementBase bpmn20FlowElement)
        {
            //If the parameter is null
            if (bpmn20FlowElement == null)
            {
                // The null check comes first because the next check reads ElementType from the
                // argument.
                throw new System.ArgumentNullException("bpmn20FlowElement");
            }
            //If the parameter is a valid BPMN2.0 lane
            if (bpmn20FlowElement.ElementType != ElementType.Lane)
            {
                // The type is checked by ElementType before the cast below.
                throw new System.ArgumentException("The parameter must be a valid Lane");
            }

            //we obtain the lane to be mapped
            Commons.UtilCommon.CastTo<Lane>(bpmn20FlowElement);

            //we create the lane to persist the information
            BusinessEntities.BPMN.Lane bLane =
                new BusinessEntities.BPMN.Lane();

            //the lane is complete
            return bLane;
        }

        /// <summary>
        /// Returns a BPMN 2.0 lane, based on a BPMN 1.2 lane
        /// </summary>
        /// <param name="bpmn12GraphicalElement"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="System.ArgumentException" />
        public GraphicalElementBase ToBpmn20(PrireNor.PM.BusinessEntities.BPMN.GraphicalElement bpmn12GraphicalElement)
        {
            //If the parameter is null
            if (bpmn12GraphicalElement == null)
            {
                // The null check comes first because the next check reads ElementType from the
                // argument.
                throw new System.ArgumentNullException("bpmn12GraphicalElement");
            }
            //If the parameter is a valid BPMN1.2 lane
            if (bpmn12GraphicalElement.ElementType != BusinessEntities.BPMN.ElementType.Lane)
            {
                // The type is checked by ElementType before the cast below.
                throw new System.ArgumentException("The parameter must be a valid Lane");
            }

            //we obtain the lane to be mapped
            Commons.UtilCommon.CastTo<BusinessEntities.BPMN.Lane>(bpmn12GraphicalElement);

            //we create the lane to persist the information
            Lane bLane =
                new Lane();

            //the lane is complete
            return bLane;
        }

        #region IAssociateable<GraphicalElementBase> Members

        /// <summary>
        /// Empty method.
        /// </summary>
        /// <param name="allElements"></param>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, BusinessEntities.Common.ElementCollection<Resource> resources)
        {
            // Do Nothing!
        }

        #endregion
    }
}
