/*
 * Default mapper between BPMN 2.0 and BPMN 1.2 graphical elements. It asks the factory for a
 * concrete mapper matching the element's runtime type, lets that mapper build the kind-specific
 * object, and then copies the fields all elements share. Both association methods simply run every
 * registered mapper over the full element list.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    [DefaultInterfaceImplementation]
    class GraphicalElementMapper : IGraphicalElementMapper
    {
        private readonly IConcreteGraphicalElementMapperFactory _mapperFactory;

        public GraphicalElementMapper(IConcreteGraphicalElementMapperFactory mapperFactory)
        {
            _mapperFactory = mapperFactory;
        }
        
        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
            foreach (var mapper in _mapperFactory.AllMappers)
            {
                mapper.AssociateBpmn12Elements(allElements);
            }
        }

        public GraphicalElement ToBpmn12(GraphicalElementBase bpmn20GraphicalElement)
        {
            if (bpmn20GraphicalElement == null) throw new ArgumentNullException("bpmn20GraphicalElement");

            var concreteMapper = _mapperFactory.GetMapperFromBpmn20(bpmn20GraphicalElement.GetType());

            var bpmn12Element =  concreteMapper.ToBpmn12(bpmn20GraphicalElement);

            // These shared fields overwrite whatever the concrete mapper set. 2.0 DisplayName
            // becomes 1.2 Name, and 2.0 Name becomes BAName.
            bpmn12Element.Id = bpmn20GraphicalElement.Id;
            bpmn12Element.Name = bpmn20GraphicalElement.DisplayName;
            bpmn12Element.BAName = bpmn20GraphicalElement.Name;

            // XHTML documentation is flattened to decoded plain text. ToBpmn20 copies
            // documentation unchanged, so the XHTML markup does not come back on the way back.
            if (XHTMLUtil.IsXHTML(bpmn20GraphicalElement.Documentation))
            {
                bpmn12Element.Documentation = XHTMLUtil.GetDecodedPlainText(bpmn20GraphicalElement.Documentation);
            }
            else
            {
                bpmn12Element.Documentation = bpmn20GraphicalElement.Documentation;    
            }            

            // Assigned directly, whereas ToBpmn20 stores a Clone() of the 1.2 properties.
            bpmn12Element.GraphicalProperties = bpmn20GraphicalElement.GraphicalProperties;

            return bpmn12Element;
        }

        public GraphicalElementBase ToBpmn20(GraphicalElement bpmn12GraphicalElement)
        {
            if (bpmn12GraphicalElement == null) throw new ArgumentNullException("bpmn12GraphicalElement");

            var concreteMapper = _mapperFactory.GetMapperFromBpmn12(bpmn12GraphicalElement.GetType());

            var bpmn20GraphicalElement = concreteMapper.ToBpmn20(bpmn12GraphicalElement);

            bpmn20GraphicalElement.Id = bpmn12GraphicalElement.Id;
            // BpmnId is derived from the 1.2 Id in its default string form, while Id itself keeps
            // the same value.
            bpmn20GraphicalElement.BpmnId = bpmn12GraphicalElement.Id.ToString();
            bpmn20GraphicalElement.DisplayName = bpmn12GraphicalElement.Name;
            bpmn20GraphicalElement.Name = bpmn12GraphicalElement.BAName;
            bpmn20GraphicalElement.Documentation = bpmn12GraphicalElement.Documentation;
            bpmn20GraphicalElement.GraphicalProperties = bpmn12GraphicalElement.GraphicalProperties.Clone();

            return bpmn20GraphicalElement;
        }


        /// <summary>
        /// Every mapper receives the same element list and resources, in the order AllMappers
        /// returns them.
        /// </summary>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements, ElementCollection<Resource> resources)
        {
            foreach (var mapper in _mapperFactory.AllMappers)
            {
                mapper.AssociateBpmn20Elements(allElements, resources);
            }
        }
    }
}
