/*
 * Converts message flows between BPMN 2.0 and the XPDL 2.2 package form. Persist writes the id,
 * name, endpoint ids and one connector graphics entry, and writes extended attributes only when
 * the XPDL-compliant flag is off. PersistList applies Persist to a whole collection. Load rebuilds
 * each flow, adds it to its container in the diagram, resolves Source and Target through the
 * diagram by id, and then reads extended attributes.
 */
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using MessageFlow = PrireNor.PM.BusinessEntities.XPDL22.MessageFlow;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters
{
    internal class MessageFlowAdapter
    {
        /// <summary>
        /// Converts implicitly to bool, which is how it is tested in Persist.
        /// </summary>
        private readonly XpdlCompliantFlag _xpdlCompliant;
        private readonly ExtendedAttributesAdapter _extendedAttributesAdapter;
        private readonly ConnectingObjectGraphicInfoAdapter _connectingObjectGraphicInfoAdapter;
        private readonly ElementIdAdapter _elementIdAdapter;

        public MessageFlowAdapter(XpdlCompliantFlag xpdlCompliant, ExtendedAttributesAdapter extendedAttributesAdapter, ConnectingObjectGraphicInfoAdapter connectingObjectGraphicInfoAdapter, ElementIdAdapter elementIdAdapter)
        {
            _xpdlCompliant = xpdlCompliant;
            _extendedAttributesAdapter = extendedAttributesAdapter;
            _connectingObjectGraphicInfoAdapter = connectingObjectGraphicInfoAdapter;
            _elementIdAdapter = elementIdAdapter;
        }

        public System.Collections.Generic.List<MessageFlow> PersistList(ElementCollection<BusinessEntities.BPMN20.MessageFlow> messageFlows)
        {
            return messageFlows.ConvertAll(bpmnMessage => Persist(bpmnMessage));
        }

        public BusinessEntities.XPDL22.MessageFlow Persist(BusinessEntities.BPMN20.MessageFlow bpmnMessage)
        {
            var xpdlMessage = new MessageFlow();
            xpdlMessage.Id = bpmnMessage.Id.ToString();

            xpdlMessage.Name = bpmnMessage.DisplayName;

            // Endpoints are written as Guid strings only when set. A flow without a source or
            // target leaves that XPDL attribute unset.
            if (bpmnMessage.Source != null)
            {
                xpdlMessage.Source = bpmnMessage.Source.Id.ToString();
            }

            if (bpmnMessage.Target != null)
            {
                xpdlMessage.Target = bpmnMessage.Target.Id.ToString();
            }

            // In compliant mode the extended attributes are left out of the output.
            if (!_xpdlCompliant)
            {
                xpdlMessage.ExtendedAttributes = _extendedAttributesAdapter.Persist(bpmnMessage);
            }

            // Graphic Properties
            xpdlMessage.ConnectorGraphicsInfos = new ConnectorGraphicsInfos();
            xpdlMessage.ConnectorGraphicsInfos.ConnectorGraphicsInfo.Add(_connectingObjectGraphicInfoAdapter.Persist(bpmnMessage));
            return xpdlMessage;
        }

        public void Load(Collaboration diagram, PackageType packageType)
        {
            // A package with no MessageFlows element, or with a null list inside it, loads
            // nothing.
            if (packageType.MessageFlows != null && packageType.MessageFlows.MessageFlow != null)
            {
                foreach (MessageFlow xpdlMessage in packageType.MessageFlows.MessageFlow)
                {
                    var bpmnMessage = new BusinessEntities.BPMN20.MessageFlow();

                    // XPDL ids are turned into Guids by the id adapter. Source and Target below
                    // use the same conversion, so the references line up with element ids.
                    bpmnMessage.Id = _elementIdAdapter.GetId(xpdlMessage.Id);

                    bpmnMessage.DisplayName = xpdlMessage.Name;

                    _connectingObjectGraphicInfoAdapter.Load(bpmnMessage, xpdlMessage.ConnectorGraphicsInfos);

                    // Set the pool.
                    AdaptersUtil.AddElementToContainer(diagram, bpmnMessage);

                    // A null Source or Target in the XPDL leaves the matching BPMN endpoint unset.
                    // The lookup runs after the flow has been added to its container.
                    if (xpdlMessage.Source != null)
                    {
                        bpmnMessage.Source = BPMN20ModelUtil.GetElement(diagram, _elementIdAdapter.GetId(xpdlMessage.Source));
                    }

                    if (xpdlMessage.Target != null)
                    {
                        bpmnMessage.Target = BPMN20ModelUtil.GetElement(diagram, _elementIdAdapter.GetId(xpdlMessage.Target));
                    }

                    // Extended attributes are read whatever the compliant flag, unlike Persist,
                    // which skips them in compliant mode.
                    _extendedAttributesAdapter.Load(diagram.Id, bpmnMessage, xpdlMessage.ExtendedAttributes);
                }
            }
        }
    }
}
