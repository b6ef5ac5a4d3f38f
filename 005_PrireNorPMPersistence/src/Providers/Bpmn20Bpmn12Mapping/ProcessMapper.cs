/*
 * Converts a whole process between the BPMN 2.0 and BPMN 1.2 entity models by combining the
 * injected mappers for resource roles, flow elements, artifacts and graphical elements. Toward
 * BPMN 1.2, resource roles become performers, and flow elements and artifacts are mapped
 * separately and appended to the single GraphicalElements list, flow elements first. Toward BPMN
 * 2.0, all graphical elements are mapped in one call and then split by runtime type into
 * FlowElements and Artifacts. Process types are translated by two private switch methods that are
 * not exact inverses. Linking resource roles to resources is a separate step,
 * AssociateBpmn20Elements, run after conversion.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using BpmArtifact = PrireNor.PM.BusinessEntities.BPMN20.Artifact;
using BpmFlowElement = PrireNor.PM.BusinessEntities.BPMN20.FlowElement;
using BaseGraphicalElement = PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase;
using IFlowElementsMapper = PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.IFlowElementsMapper;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    [DefaultInterfaceImplementation]
    internal class ProcessMapper : IProcessMapper
    {
        /// <summary>
        /// Only ToBpmn20 uses the graphical elements mapper, while only ToBpmn12 uses the flow
        /// element and artifact mappers. The resource roles mapper serves both directions and the
        /// association step.
        /// </summary>
        private readonly IGraphicalElementsMapper _graphicalElementsMapper;
        private readonly IFlowElementsMapper _flowElementsMapper;
        private readonly IArtifactsMapper _artifactsMapper;
        private readonly IResourceRolesMapper _resourceRolesMapper;

        public ProcessMapper(IGraphicalElementsMapper graphicalElementsMapper, IFlowElementsMapper flowElementsMapper, IArtifactsMapper artifactsMapper, IResourceRolesMapper resourceRolesMapper)
        {
            _graphicalElementsMapper = graphicalElementsMapper;
            _flowElementsMapper = flowElementsMapper;
            _artifactsMapper = artifactsMapper;
            _resourceRolesMapper = resourceRolesMapper;
        }

        public PrireNor.PM.BusinessEntities.BPMN.Process ToBpmn12(PrireNor.PM.BusinessEntities.BPMN20.Process bpmn20Process)
        {
            if (bpmn20Process == null)
            {
                throw new ArgumentNullException("bpmn20Process");
            }

            var process = new PrireNor.PM.BusinessEntities.BPMN.Process();
            process.Id = bpmn20Process.Id;
            process.ProcessType = MapProcessTypeToBpmn12(bpmn20Process.ProcessType);

            // BPMN 2.0 resource roles are carried as BPMN 1.2 performers; ToBpmn20 maps them back.
            process.Performers.AddRange(_resourceRolesMapper.ToBpmn12(bpmn20Process.ResourceRoles));
            var flowElements = _flowElementsMapper.ToBpmn12(bpmn20Process.FlowElements);
            
            // Flow elements are added before artifacts, so the BPMN 1.2 list holds all flow
            // elements first, followed by all artifacts.
            process.GraphicalElements.AddRange(flowElements);

            var artifacts = _artifactsMapper.ToBpmn12(bpmn20Process.Artifacts);
            process.GraphicalElements.AddRange(artifacts);
            
            return process;
        }

        public PrireNor.PM.BusinessEntities.BPMN20.Process ToBpmn20(PrireNor.PM.BusinessEntities.BPMN.Process bpmn12Process)
        {
            if (bpmn12Process == null)
            {
                throw new ArgumentNullException("bpmn12Process");
            }

            var process = new PrireNor.PM.BusinessEntities.BPMN20.Process();
            process.Id = bpmn12Process.Id;
            process.ProcessType = MapProcessTypeToBpmn20(bpmn12Process.ProcessType);
            
            // If the new process starts with no lane sets, one empty LaneSet is added, so the
            // result always has at least one.
            if (process.LaneSets.Count == 0)
            {
                process.LaneSets.Add(new PrireNor.PM.BusinessEntities.BPMN20.LaneSet());
            }

            process.ResourceRoles = _resourceRolesMapper.ToBpmn20(bpmn12Process.Performers);
            var graphicalElements = this._graphicalElementsMapper.ToBpmn20(bpmn12Process.GraphicalElements);

            // Each mapped element is sorted by its runtime type. An element that is neither a
            // FlowElement nor an Artifact appears in neither collection.
            var flowElements = graphicalElements.FindAll(g => g is BpmFlowElement);
            process.FlowElements.AddRange(flowElements.ConvertAll(f => UtilCommon.CastTo<BpmFlowElement>(f)));

            var artifacts = graphicalElements.FindAll(g => g is BpmArtifact);
            process.Artifacts.AddRange(artifacts.ConvertAll(f => UtilCommon.CastTo<BpmArtifact>(f)));

            return process;
        }

        /// <summary>
        /// Run this after ToBpmn20, passing the resources the roles should link to. Only resource
        /// roles are associated here, and a null process is not checked.
        /// </summary>
        public void AssociateBpmn20Elements(PrireNor.PM.BusinessEntities.BPMN20.Process bpmn20Process, PrireNor.PM.BusinessEntities.Common.ElementCollection<PrireNor.PM.BusinessEntities.BPMN20.Resource> resources)
        {
            this._resourceRolesMapper.AssociateBpmn20Elements(bpmn20Process.ResourceRoles, resources);
        }

        /// <summary>
        /// The table is Public to Abstract, None and Private to None, Nonexecutable to Public, and
        /// anything else to None. So a Private process comes back as None after a round trip
        /// through BPMN 2.0.
        /// </summary>
        private PrireNor.PM.BusinessEntities.BPMN20.ProcessType MapProcessTypeToBpmn20(PrireNor.PM.BusinessEntities.BPMN.ProcessType bpmn12ProcessType)
        {
            switch (bpmn12ProcessType)
            {
                case PrireNor.PM.BusinessEntities.BPMN.ProcessType.Public:
                    return BusinessEntities.BPMN20.ProcessType.Abstract;

                case PrireNor.PM.BusinessEntities.BPMN.ProcessType.None:
                case PrireNor.PM.BusinessEntities.BPMN.ProcessType.Private:
                    return BusinessEntities.BPMN20.ProcessType.None;

                case PrireNor.PM.BusinessEntities.BPMN.ProcessType.Nonexecutable:
                    return BusinessEntities.BPMN20.ProcessType.Public;

                // Values not listed above fall back to None rather than raising an error.
                default:
                    return BusinessEntities.BPMN20.ProcessType.None;
            }
        }

        /// <summary>
        /// This reverses the other table: Public to Nonexecutable, None to None, Abstract to
        /// Public, and anything else to None. So Public and Nonexecutable survive a round trip
        /// unchanged.
        /// </summary>
        private PrireNor.PM.BusinessEntities.BPMN.ProcessType MapProcessTypeToBpmn12(PrireNor.PM.BusinessEntities.BPMN20.ProcessType bpmn20ProcessType)
        {
            switch (bpmn20ProcessType)
            {
                case PrireNor.PM.BusinessEntities.BPMN20.ProcessType.Public:
                    return BusinessEntities.BPMN.ProcessType.Nonexecutable;

                case PrireNor.PM.BusinessEntities.BPMN20.ProcessType.None:
                    return BusinessEntities.BPMN.ProcessType.None;

                case PrireNor.PM.BusinessEntities.BPMN20.ProcessType.Abstract:
                    return BusinessEntities.BPMN.ProcessType.Public;

                default:
                    return BusinessEntities.BPMN.ProcessType.None;
            }
        }
    }
}
