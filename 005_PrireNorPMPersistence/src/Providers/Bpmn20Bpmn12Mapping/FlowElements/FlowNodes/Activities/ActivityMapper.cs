/*
 * Maps BPMN 2.0 activities to BPMN 1.2 activities and back. Each direction checks the input type
 * and lets a concrete mapper, chosen by activity type, build the object. It then copies the start
 * and completion quantities, the compensation flag, the loop type and loop details, and the
 * resource roles or performers through helper mappers. AssociateBpmn20Elements first rewrites each
 * activity's resource roles against the resource list, then lets every concrete mapper do its own
 * linking. AssociateBpmn12Elements only forwards to the concrete mappers.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.LoopCharacteristics;
using Activity = PrireNor.PM.BusinessEntities.BPMN20.Activity;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities
{
    internal class ActivityMapper : IConcreteFlowNodeMapper
    {
        /// <summary>
        /// Supplies the concrete mapper keyed by activity type in each direction, plus the full
        /// mapper list used by the association passes.
        /// </summary>
        private readonly IConcreteActivityMapperFactory _concreteActivityMapperFactory;
        private readonly IStandardLoopMapper _standardLoopMapper;
        private readonly IMultiInstanceLoopMapper _multiInstanceLoopMapper;
        private readonly IResourceRolesMapper _resourceRolesMapper;

        public ActivityMapper(IConcreteActivityMapperFactory concreteActivityMapperFactory, IStandardLoopMapper standardLoopMapper, IMultiInstanceLoopMapper multiInstanceLoopMapper, IResourceRolesMapper resourceRolesMapper)
        {
            _concreteActivityMapperFactory = concreteActivityMapperFactory;
            _standardLoopMapper = standardLoopMapper;
            _multiInstanceLoopMapper = multiInstanceLoopMapper;
            _resourceRolesMapper = resourceRolesMapper;
        }

        /// <summary>
        /// Associates all the BPMN 1.2 graphic elements. <see cref="IConcreteFlowNodeMapper.AssociateBpmn12Elements"/> for more info.
        /// </summary>
        /// <param name="allElements">
        /// <see cref="IConcreteFlowNodeMapper.AssociateBpmn12Elements"/>
        /// </param>
        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
            // Every concrete mapper receives the full element list, whichever types it handles.
            foreach (IConcreteActivityMapper concreteActivityMapper in _concreteActivityMapperFactory.AllMappers)
            {
                concreteActivityMapper.AssociateBpmn12Elements(allElements);
            }
        }

        /// <summary>
        /// Converts FlowNodes into BPMN1.2 FlowObjects <see cref="IConcreteFlowNodeMapper.ToBpmn12"/> for more info.
        /// </summary>
        /// <param name="bpmn20FlowNode">
        /// <see cref="IConcreteFlowNodeMapper.ToBpmn12"/>
        /// </param>
        /// <returns>
        /// <see cref="IConcreteFlowNodeMapper.ToBpmn12"/>
        /// </returns>
        public FlowObject ToBpmn12(FlowNode bpmn20FlowNode)
        {
            if (bpmn20FlowNode == null)
            {
                throw new ArgumentNullException("bpmn20FlowNode");
            }

            // Flow nodes that are not activities are refused with ArgumentException rather than
            // mapped.
            if (!(bpmn20FlowNode is Activity))
            {
                throw new ArgumentException("The parameter must be a valid Activity");
            }

            var activity = (Activity)bpmn20FlowNode;

            IConcreteActivityMapper mapper =
                _concreteActivityMapperFactory.GetMapperFromBpmn20(activity.ActivityType);
            // The concrete mapper builds the type-specific object, and the shared fields are then
            // set on whatever it returns.
            PrireNor.PM.BusinessEntities.BPMN.Activity bpmn12FlowObject = mapper.ToBpmn12(activity);

            bpmn12FlowObject.StartQuantity = activity.StartQuantity;
            bpmn12FlowObject.CompletionQuantity = activity.CompletionQuantity;

            bpmn12FlowObject.IsForCompensation = activity.IsForCompensation;
            // Loop type is converted by enum member name, so the BPMN 2.0 and BPMN 1.2 LoopType
            // enums are matched by name, not by numeric value.
            bpmn12FlowObject.LoopType = UtilCommon.ParseEnum<BusinessEntities.BPMN.LoopType>(activity.LoopType.ToString());
            // Loop details are mapped only when present. Otherwise the result keeps whatever the
            // concrete mapper left there.
            if (activity.StandardLoop != null)
            {
                bpmn12FlowObject.StandardLoop = _standardLoopMapper.ToBpmn12(activity.StandardLoop);
            }
            if (activity.MultiInstanceLoop != null)
            {
                bpmn12FlowObject.MultiInstanceLoop = _multiInstanceLoopMapper.ToBpmn12(activity.MultiInstanceLoop);
            }

            // Performers are appended as each resource role's Guid in text form. A null
            // ResourceRoles makes the roles mapper throw ArgumentNullException.
            bpmn12FlowObject.Performers.AddRange(_resourceRolesMapper.ToBpmn12(activity.ResourceRoles));

            return bpmn12FlowObject;
        }

        /// <summary>
        /// Converts BPMN1.2 FlowObjects to BPMN1.2 FlowNodes <see cref="IConcreteFlowNodeMapper.ToBpmn20"/> for more details.
        /// </summary>
        /// <param name="bpmn12FlowObject">
        /// <see cref="IConcreteFlowNodeMapper.ToBpmn20"/>
        /// </param>
        /// <returns>
        /// <see cref="IConcreteFlowNodeMapper.ToBpmn20"/>
        /// </returns>
        public FlowNode ToBpmn20(FlowObject bpmn12FlowObject)
        {
            if (bpmn12FlowObject == null)
            {
                throw new ArgumentNullException("bpmn12FlowObject");
            }
            if (!(bpmn12FlowObject is BusinessEntities.BPMN.Activity))
            {
                throw new ArgumentException("The parameter must be a valid Activity");
            }

            // The cast cannot fail here, because the type was checked just above.
            BusinessEntities.BPMN.Activity activity = bpmn12FlowObject.CastTo<BusinessEntities.BPMN.Activity>();

            IConcreteActivityMapper mapper =
                _concreteActivityMapperFactory.GetMapperFromBpmn12(activity.ActivityType);
            Activity bpmn20FlowNode = mapper.ToBpmn20(activity);

            bpmn20FlowNode.StartQuantity = activity.StartQuantity;
            bpmn20FlowNode.CompletionQuantity = activity.CompletionQuantity;

            // Uses the same name-based enum conversion as ToBpmn12, in the reverse direction.
            bpmn20FlowNode.LoopType = UtilCommon.ParseEnum<BusinessEntities.BPMN20.LoopType>(activity.LoopType.ToString());
            bpmn20FlowNode.IsForCompensation = activity.IsForCompensation;
            if (activity.StandardLoop != null)
            {
                bpmn20FlowNode.StandardLoop = _standardLoopMapper.ToBpmn20(activity.StandardLoop);
            }
            if (activity.MultiInstanceLoop != null)
            {
                bpmn20FlowNode.MultiInstanceLoop = _multiInstanceLoopMapper.ToBpmn20(activity.MultiInstanceLoop);
            }

            // Each performer string is parsed with new Guid, which throws FormatException on text
            // that is not a Guid. A null Performers list throws ArgumentNullException. The roles
            // hold only ids at this point and are linked to resources in AssociateBpmn20Elements.
            bpmn20FlowNode.ResourceRoles = _resourceRolesMapper.ToBpmn20(activity.Performers);

            return bpmn20FlowNode;
        }

        /// <summary>
        /// Fixes references between the custom ResourceRoles and the resources; 
        /// based on the original Id <see cref="IConcreteFlowNodeMapper.AssociateBpmn20Elements"/> for more info.
        /// </summary>
        /// <param name="allElements">
        /// <see cref="IConcreteFlowNodeMapper.AssociateBpmn20Elements"/>
        /// </param>
        /// <param name="resources">
        /// <see cref="IConcreteFlowNodeMapper.AssociateBpmn20Elements"/>
        /// </param>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, ElementCollection<Resource> resources)
        {
            // Only activities carry resource roles, so the list is filtered before the roles pass.
            List<GraphicalElementBase> allActivities = allElements.FindAll(e => e is Activity);

            foreach (Activity activity in allActivities)
            {
                // Each role whose id matches a resource gets its Id cleared and an item holding
                // the resource's BpmnId. Roles with no matching resource are removed from the
                // activity.
                _resourceRolesMapper.AssociateBpmn20Elements(activity.ResourceRoles, resources);
            }

            // Runs after the roles pass, giving every concrete mapper the full element list and
            // the resources.
            foreach (IConcreteActivityMapper concreteActivityMapper in _concreteActivityMapperFactory.AllMappers)
            {
                concreteActivityMapper.AssociateBpmn20Elements(allElements, resources);
            }
        }
    }
}
