/*
 * Converts message flows between the BPMN 2.0 and BPMN 1.2 entity models in two passes. ToBpmn12
 * and ToBpmn20 copy one flow at a time, storing its endpoints only as id strings: in the 1.2
 * References dictionary or as 2.0 qualified names. After all elements are converted,
 * AssociateBpmn12Elements or AssociateBpmn20Elements finds the element whose Id string matches
 * each stored id and sets the real source and target links. The message carried by a flow is
 * converted by the injected message mapper.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN;
using bp2 = PrireNor.PM.BusinessEntities.BPMN20;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using MessageFlow = PrireNor.PM.BusinessEntities.BPMN.MessageFlow;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    internal class MessageFlowMapper : IConcreteGraphicalElementMapper
    {
        /// <summary>
        /// Keys into a 1.2 flow's References. ToBpmn12 writes the endpoint ids under them and
        /// AssociateBpmn12Elements reads them back, so both must keep using these same constants.
        /// </summary>
        private const string SourceMessageFlowKey = "SourceMessageFlowKey";
        private const string TargetMessageFlowKey = "TargetMessageFlowHey";
        private readonly IMessageMapper _messageMapper;
        
        #region Constructor
        
        public MessageFlowMapper(IMessageMapper messageMapper)
        {
            _messageMapper = messageMapper;
        }

        #endregion


        /// <summary>
        /// Second pass after ToBpmn12. Every element in the list is cast to BPMNElement, so any
        /// element of another type makes the search throw InvalidCastException.
        /// </summary>
        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
            var allMessageFlows = allElements.FindAll(graphicalElement => ((BPMNElement)graphicalElement).ElementType == ElementType.MessageFlow);

            // The filter above keeps only MessageFlow element types, and the loop casts each of
            // them to MessageFlow.
            foreach (MessageFlow bpmn12MessageFlow in allMessageFlows) 
            {
                // A key that is missing or holds an empty string is skipped, and the existing
                // SourceRef is left as it is.
                if (bpmn12MessageFlow.References.ContainsKey(SourceMessageFlowKey) &&
                    !string.IsNullOrEmpty(bpmn12MessageFlow.References[SourceMessageFlowKey])) 
                {
                    /* Pool or activity */
                    var sourceGraphicalElement = allElements.Find(graphicalElement => (((BPMNElement)graphicalElement).Id.ToString().CompareTo(bpmn12MessageFlow.References[SourceMessageFlowKey]) == 0));
                    // When no element has a matching Id, the link stays unset and no error is
                    // raised.
                    if(sourceGraphicalElement != null)
                    {
                        bpmn12MessageFlow.SourceRef = sourceGraphicalElement;
                    }
                }
                // Works the same way as the source lookup, using the target key.
                if (bpmn12MessageFlow.References.ContainsKey(TargetMessageFlowKey) && 
                    !string.IsNullOrEmpty(bpmn12MessageFlow.References[TargetMessageFlowKey])) 
                {
                    /* Pool or activity */
                    var targetGraphicalElement = allElements.Find(graphicalElement => (((BPMNElement)graphicalElement).Id.ToString().CompareTo(bpmn12MessageFlow.References[TargetMessageFlowKey]) == 0));
                    if (targetGraphicalElement != null) 
                    {
                        bpmn12MessageFlow.TargetRef = targetGraphicalElement;
                    }
                }
            }
        }
        
        #region Mapping methods

        /// <summary>
        /// The as-cast turns null or any non-message-flow into ArgumentException.
        /// </summary>
        public GraphicalElement ToBpmn12(bp2.GraphicalElementBase bpmn20FlowElement)
        {
            var bpmn20MessageFlow = bpmn20FlowElement as bp2.MessageFlow;
            if (bpmn20MessageFlow == null)
            {
                throw new ArgumentException("Parameter must be a valid message flow");
            }

            var bpmn12MessageFlow = new MessageFlow();

            if (bpmn20MessageFlow.Message != null)
            {
                // The message is converted by the injected mapper.
                bpmn12MessageFlow.MessageRef = (BusinessEntities.BPMN.Message)_messageMapper.ToBpmn12(bpmn20MessageFlow.Message);
            }
            // Only the endpoint id is recorded, because this method sees a single element.
            // AssociateBpmn12Elements later turns the id into an object reference.
            if (bpmn20MessageFlow.Source != null)
            {
                bpmn12MessageFlow.References[SourceMessageFlowKey] = bpmn20MessageFlow.Source.Id.ToString();
            }
            if (bpmn20MessageFlow.Target != null) {
                bpmn12MessageFlow.References[TargetMessageFlowKey] = bpmn20MessageFlow.Target.Id.ToString();
            }

            bpmn12MessageFlow.SourcePort = bpmn20MessageFlow.SourcePort;
            bpmn12MessageFlow.TargetPort = bpmn20MessageFlow.TargetPort;
            // Appends the 2.0 points to the new flow's own Points list.
            bpmn12MessageFlow.Points.AddRange(bpmn20MessageFlow.Points);

            return bpmn12MessageFlow;
        }

        /// <summary>
        /// The direct cast throws InvalidCastException for other element types. Only a null
        /// argument gets through the cast to the ArgumentException below.
        /// </summary>
        public bp2.GraphicalElementBase ToBpmn20(GraphicalElement bpmn12GraphicalElement)
        {
            var bpmn12MessageFlow = (MessageFlow)bpmn12GraphicalElement;
            if (bpmn12MessageFlow == null)
            {
                throw new ArgumentException("Parameter must be a valid message flow");
            }

            var bpmn20MessageFlow = new bp2.MessageFlow();

            if (bpmn12MessageFlow.MessageRef != null)
            {
                bpmn20MessageFlow.Message = (bp2.Message)_messageMapper.ToBpmn20(bpmn12MessageFlow.MessageRef);
            }
            if (bpmn12MessageFlow.SourceRef != null)
            {
                // The endpoint is stored as an XmlQualifiedName whose name is the 1.2 element's Id
                // string; AssociateBpmn20Elements matches that name later.
                bpmn20MessageFlow.SourceRef = new System.Xml.XmlQualifiedName(((BPMNElement)bpmn12MessageFlow.SourceRef).Id.ToString());
            }
            if (bpmn12MessageFlow.TargetRef != null)
            {
                bpmn20MessageFlow.TargetRef = new System.Xml.XmlQualifiedName(((BPMNElement)bpmn12MessageFlow.TargetRef).Id.ToString());
            }

            bpmn20MessageFlow.SourcePort = bpmn12MessageFlow.SourcePort;
            bpmn20MessageFlow.TargetPort = bpmn12MessageFlow.TargetPort;
            bpmn20MessageFlow.Points.AddRange(bpmn12MessageFlow.Points);

            return bpmn20MessageFlow;
        }
        #endregion

        #region IGraphicalElementMapper implementation



        /// <summary>
        /// Second pass after ToBpmn20. It matches each flow's SourceRef and TargetRef names against
        /// the Id strings of all elements and sets Source and Target. A reference with no match
        /// leaves that endpoint unset.
        /// </summary>
        public void AssociateBpmn20Elements(List<bp2.GraphicalElementBase> allElements, ElementCollection<bp2.Resource> resources)
        {
            var allMessageFlows = allElements.FindAll(messageFlow => messageFlow.ElementType == bp2.ElementType.MessageFlow);

            foreach (bp2.MessageFlow messageFlow in allMessageFlows)
            {
                // A null reference, or one with an empty name, is skipped.
                if (messageFlow.SourceRef != null && !string.IsNullOrEmpty(messageFlow.SourceRef.Name))
                {
                    /* Pool or activity */
                    var sourceGraphicalElement = allElements.Find(graphicalElement =>(graphicalElement.Id.ToString().CompareTo(messageFlow.SourceRef.Name) == 0));
                    if (sourceGraphicalElement != null)
                    {
                        messageFlow.Source = sourceGraphicalElement;
                    }
                }
                // Same matching as above, applied to the target reference.
                if (messageFlow.TargetRef != null && !string.IsNullOrEmpty(messageFlow.TargetRef.Name))
                {
                    /* Pool or activity */
                    var targetGraphicalElement = allElements.Find(graphicalElement => (graphicalElement.Id.ToString().CompareTo(messageFlow.TargetRef.Name) == 0));
                    if (targetGraphicalElement != null)
                    {
                        messageFlow.Target = targetGraphicalElement;
                    }
                }



            }
        }
        #endregion
    }
}
