/*
 * Maps a collection of graphical elements between the BPMN 2.0 and BPMN 1.2 models in either
 * direction. Each element goes through the injected single-element mapper, and its result is cast
 * to the collection's element type. Both directions throw ArgumentNullException, naming the
 * parameter, when the collection is null.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping
{
    /// <summary>
    /// Class to handle the mapping between BPMN 2.0 graphical elements and BPMN 1.2 graphical elements.
    /// </summary>
    [DefaultInterfaceImplementation]
    class GraphicalElementsMapper : IGraphicalElementsMapper
    {
        #region Attributes

        /// <summary>
        /// Does the per-element work for both directions; this class only handles the collections.
        /// </summary>
        private readonly IGraphicalElementMapper _graphicalElementMapper;

        #endregion

        #region Constructors

        public GraphicalElementsMapper(
            IGraphicalElementMapper graphicalElementMapper)
        {
            _graphicalElementMapper = graphicalElementMapper;
        }

        #endregion

        #region Methods

        public List<GraphicalElement> ToBpmn12(ElementCollection<GraphicalElementBase> bpmn20GraphicalElements)
        {
            if (bpmn20GraphicalElements == null)
            {
                throw new ArgumentNullException("bpmn20GraphicalElements");
            }

            // Each single-element result is cast to the BPMN 1.2 GraphicalElement type before it
            // goes into the returned list.
            var bpmn12GraphicalElements = bpmn20GraphicalElements.ConvertAll(
                bpmn20GraphicalElement =>
                    _graphicalElementMapper.ToBpmn12(bpmn20GraphicalElement).CastTo<GraphicalElement>());
            return bpmn12GraphicalElements;
        }

        public ElementCollection<GraphicalElementBase> ToBpmn20(List<GraphicalElement> bpmn12GraphicalElements)
        {
            if (bpmn12GraphicalElements == null)
            {
                throw new ArgumentNullException("bpmn12GraphicalElements");
            }

            // List.ConvertAll keeps the input order, and the converted list is then wrapped in a
            // new ElementCollection.
            var bpmn20GraphicalElements =
                new ElementCollection<GraphicalElementBase>(bpmn12GraphicalElements.ConvertAll(
                    bpmn12GraphicalElement =>
                        _graphicalElementMapper.ToBpmn20(bpmn12GraphicalElement).CastTo<GraphicalElementBase>()));
            return bpmn20GraphicalElements;
        }

        #endregion
    }
}
