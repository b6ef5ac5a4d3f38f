/*
 * Converts whole diagrams between the BPMN 2.0 Collaboration model and the BPMN 1.2
 * BusinessProcessDiagram model. Each instance builds its own Unity container when constructed,
 * registers the default interface implementations found in CollaborationMapper's assembly and
 * namespace, and resolves one CollaborationMapper that both directions reuse. Each conversion
 * first maps the diagram and then runs an association pass over the finished result.
 */
using Microsoft.Practices.Unity;
using System.Reflection;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.BPMN;

using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Gateways;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    /// <summary>
    /// Class to handle the mapping between BPMN 2.0 and BPMN 1.2 diagrams.
    /// </summary>
    public class Bpmn20Bpmn12Mapper
    {
        #region Attributes

        private IUnityContainer _container;
        private CollaborationMapper _collaborationMapper;

        #endregion

        #region Constructors

        public Bpmn20Bpmn12Mapper()
        {
            InitializeMappers();
        }

        #endregion

        #region Methods

        private void InitializeMappers()
        {
            _container = new UnityContainer();
            
            // Registration covers only CollaborationMapper's namespace within its assembly, so the
            // Resolve below builds CollaborationMapper from the implementations registered there.
            DependencyInjectionUtil.RegisterDefaultInterfaceImplementations(_container, Assembly.GetAssembly(typeof(CollaborationMapper)), new[] { typeof(CollaborationMapper).Namespace });

            _collaborationMapper = _container.Resolve<CollaborationMapper>();
        }

        public BusinessProcessDiagram ToBpmn12(Collaboration bpmn20Diagram)
        {
            // Association runs only after the whole diagram has been mapped, and it works on that
            // finished result.
            var bpmn12Diagram = _collaborationMapper.ToBpmn12(bpmn20Diagram);

            //Associate the elements bpmn 12  and arts  using the ids
            _collaborationMapper.AssociateBpmn12Elements(bpmn12Diagram);

            return bpmn12Diagram;
        }

        public Collaboration ToBpmn20(BusinessProcessDiagram bpmn12Diagram, ElementCollection<Resource> resources)
        {
            // The resources are used only in the association step, not in the mapping itself.
            var bpmn20Diagram = _collaborationMapper.ToBpmn20(bpmn12Diagram);

            //Associate the elements bpmn 20  and arts  using the ids
            _collaborationMapper.AssociateBpmn20Elements(bpmn20Diagram, resources);

            return bpmn20Diagram;
        }

        #endregion
    }
}
