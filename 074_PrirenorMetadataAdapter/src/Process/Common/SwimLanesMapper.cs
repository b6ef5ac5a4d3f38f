/*
 * Resolves the phase and functional area ids of a task from the lane references in its process
 * JSON. Each method reads one reference guid, milestoneRef for the phase and laneRef for the
 * functional area. It throws when that reference is missing, and otherwise writes the id found for
 * the guid onto the task row. The phase id comes from the general guid-to-id relation for the
 * Phase table; the functional area id comes from a separate functional area relation.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;

namespace Prirenor.Metadata.Adapter.Process.Common
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    class SwimLanesMapper : ISwimLanesMapper
    {
        private readonly IReferenceMapper _referenceMapper;
        private readonly IRelationGuidId _relationGuidId;
        private readonly IRelationFunctionalArea _relationFunctionalArea;

        public SwimLanesMapper(IReferenceMapper referenceMapper,IRelationGuidId relationGuidId,
                               IRelationFunctionalArea relationFunctionalArea)
        {
            _referenceMapper = referenceMapper;
            _relationGuidId = relationGuidId;
            _relationFunctionalArea = relationFunctionalArea;
        }


        /// <summary>
        /// A laneRef without a baref object also counts as missing. The method throws
        /// NullReferenceException with a message instead of calling .Value on null.
        /// </summary>
        public void GetIdFunctionalArea(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            var guidFunctionalAreaPosition = _referenceMapper.GetReferenceGuid(jsonObject, "laneRef");
            if(guidFunctionalAreaPosition==null)
            {
                throw new NullReferenceException($"{nameof(guidFunctionalAreaPosition)} cannot be a nullable value");
            }
            taskRelational.idFunctionalArea = _relationFunctionalArea.GetId(guidFunctionalAreaPosition.Value);
        }

        /// <summary>
        /// Same pattern as the functional area lookup, using milestoneRef and the Phase table.
        /// </summary>
        public void GetIdPhase(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            var phaseGuid = _referenceMapper.GetReferenceGuid(jsonObject, "milestoneRef");
            if(phaseGuid==null)
            {
                throw new NullReferenceException($"{nameof(phaseGuid)} cannot be a nullable value");
            }
            taskRelational.idPhase = _relationGuidId.GetId(phaseGuid.Value, TableType.Phase);
        }
    }
    
}
