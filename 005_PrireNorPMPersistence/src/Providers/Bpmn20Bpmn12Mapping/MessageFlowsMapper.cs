/*
 * Converts whole sets of message flows between a BPMN 2.0 ElementCollection<MessageFlow> and a
 * BPMN 1.2 list of GraphicalElement. Each flow is handed, one at a time and in order, to the
 * injected graphical element mapper. The result holds one entry per input flow.
 */
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using MessageFlow = PrireNor.PM.BusinessEntities.BPMN20.MessageFlow;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    /// <summary>
    /// Default message flows mapping implementation that facilitates double translation between Bpmn12 and Bpmn20 corresponding artifacts.
    /// </summary>
    [DefaultInterfaceImplementation]
    internal class MessageFlowsMapper : IMessageFlowsMapper
    {
        private readonly IGraphicalElementMapper _graphicalElementMapper;

        public MessageFlowsMapper(IGraphicalElementMapper graphicalElementMapper)
        {
            _graphicalElementMapper = graphicalElementMapper;
        }

        public List<GraphicalElement> ToBpmn12(ElementCollection<MessageFlow> bpmn20MessageFlows)
        {
            var bpmn12MessageFlows = new List<GraphicalElement>();
            var flows = bpmn20MessageFlows;
            // Each BPMN 2.0 flow becomes exactly one 1.2 element, so three flows in give a list of
            // three.
            foreach (MessageFlow flow in flows)
            {
                bpmn12MessageFlows.Add(_graphicalElementMapper.ToBpmn12(flow));
            }
            return bpmn12MessageFlows;
        }

        public ElementCollection<MessageFlow> ToBpmn20(List<GraphicalElement> bpmn12Messageflows)
        {
            var bpmn20MessageFlows = new ElementCollection<MessageFlow>();
            foreach (GraphicalElement graphicalElement in bpmn12Messageflows)
            {
                // Because of the "as" cast, an element that the mapper returns as some type other
                // than MessageFlow is added as null rather than skipped.
                bpmn20MessageFlows.Add(_graphicalElementMapper.ToBpmn20(graphicalElement) as MessageFlow);
            }
            return bpmn20MessageFlows;
        }
    }
}
