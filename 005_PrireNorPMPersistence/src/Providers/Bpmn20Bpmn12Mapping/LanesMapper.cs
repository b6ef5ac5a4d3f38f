/*
 * Converts the lanes of one pool or participant between the models: BPMN 2.0 groups lanes into
 * lane sets, while BPMN 1.2 keeps a flat lane list on the pool. Each lane is converted by the
 * injected graphical-element mapper and cast to the target lane type. Every result then has its
 * parent pool or participant set to the object passed in. The caller supplies that parent, so this
 * class never creates pools or participants.
 */
#region Using

using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using Lane = PrireNor.PM.BusinessEntities.BPMN.Lane;
using Participant = PrireNor.PM.BusinessEntities.BPMN20.Participant;

#endregion

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    [DefaultInterfaceImplementation]
    internal class LanesMapper : ILanesMapper
    {
        #region Attributes

        private readonly IGraphicalElementMapper _graphicalElementMapper;

        #endregion

        #region Constructor

        public LanesMapper(IGraphicalElementMapper graphicalElementMapper)
        {
            _graphicalElementMapper = graphicalElementMapper;
        }

        #endregion

        public List<Lane> ToBpmn12(ElementCollection<LaneSet> bpmn20LaneSets, Pool bpmn12Pool)
        {
            if (bpmn20LaneSets == null)
            {
                throw new ArgumentNullException("bpmn20LaneSets");
            }

            if (bpmn12Pool == null)
            {
                throw new ArgumentNullException("bpmn12Pool");
            }

            //Make sure there is max 1 LaneSet per Pool
            if (bpmn20LaneSets.Count > 1)
            {
                // A pool with two or more lane sets is not converted at all. One lane set is
                // flattened, and zero lane sets yield an empty list.
                throw new NotSupportedException();
            }

            List<Lane> retValue;

            // ConvertAll keeps list positions, so the first lane of the single lane set becomes
            // the first BPMN 1.2 lane, and so on.
            if (bpmn20LaneSets.Count > 0)
            {
                //Call _graphicalElementMapper to transform each of the lanes.
                List<Lane> localLanes = bpmn20LaneSets[0].Lanes.ConvertAll(bpmn20Lane =>
                                                                           UtilCommon.CastTo<Lane>(
                                                                               _graphicalElementMapper.ToBpmn12(
                                                                                   bpmn20Lane)));
                // The back-reference is set after conversion, so each returned lane points at the
                // given pool whatever the element mapper put there.
                localLanes.ForEach(bpmn12Lane => bpmn12Lane.ParentPool = bpmn12Pool);
                retValue = localLanes;
            }
            else
            {
                //Empty lane list by default
                retValue = new List<Lane>();
            }

            return retValue;
        }

        public ElementCollection<LaneSet> ToBpmn20(List<Lane> bpmn12Lanes, Participant bpmn20Participant)
        {
            if (bpmn12Lanes == null)
            {
                throw new ArgumentNullException("bpmn12Lanes");
            }

            if (bpmn20Participant == null)
            {
                throw new ArgumentNullException("bpmn20Participant");
            }

            //Call _graphicalElementMapper to transform each of the BPMN1.2 Lanes, add to BPMN 2.0 Lane set.
            List<BusinessEntities.BPMN20.Lane> localLanes = bpmn12Lanes.ConvertAll(bpmn12Lane =>
                                                           UtilCommon.CastTo<BusinessEntities.BPMN20.Lane>(
                                                               _graphicalElementMapper.ToBpmn20(bpmn12Lane)));
            // Each converted lane is pointed at the given participant after conversion, in the
            // same way that ToBpmn12 sets the pool.
            localLanes.ForEach(bpmn20Lane => bpmn20Lane.ParentParticipant = bpmn20Participant);
            var localLaneSet = new LaneSet
                                   {
                                       Lanes = localLanes
                                   };

            // The result always holds exactly one lane set, even for an empty lane list. A pool
            // with zero lane sets mapped to BPMN 1.2 and back therefore returns as one empty lane
            // set.
            var retValue = new ElementCollection<LaneSet> { localLaneSet };

            return retValue;
        }
    }
}
