/*
 * Converts artifacts between the BPMN 1.2 and BPMN 2.0 models by dispatching to concrete artifact
 * mappers. Both conversion directions validate the input and then ask the injected factory for the
 * mapper that matches the element's ElementType. The two association methods run every mapper the
 * factory lists over the whole element list. The BPMN 2.0 association method does not use its
 * resources argument.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.Commons;
using System.Collections.Generic;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
    /// <summary>
    /// Conver a Artifact between Bpmn12 and Bpmn20
    /// </summary>
    internal class ArtifactMapper : IConcreteGraphicalElementMapper
    {
        #region Fields

        /// <summary>
        /// Supplies the per-type mappers for both directions and the full mapper list used for
        /// association.
        /// </summary>
        private readonly IConcreteArtifactMapperFactory _concreteArtifactMapperFactory;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates an instance of an ArtifactMapper
        /// </summary>
        public ArtifactMapper(IConcreteArtifactMapperFactory concreteArtifactMapperFactory)
        {
            this._concreteArtifactMapperFactory = concreteArtifactMapperFactory;
        }

        #endregion Constructors

        #region IConcreteFlowElementMapper Members

        /// <summary>
        /// A null argument and a non-artifact argument both throw ArgumentException, not
        /// ArgumentNullException.
        /// </summary>
        public GraphicalElement ToBpmn12(
            BusinessEntities.BPMN20.GraphicalElementBase bpmn20FlowElement)
        {
            if (bpmn20FlowElement == null)
            {
                throw new ArgumentException("The parameter must be a valid Flow Object");
            }

            if (!(bpmn20FlowElement is BusinessEntities.BPMN20.Artifact))
            {
                throw new ArgumentException("The parameter must be a valid Artifact");
            }

            //Get the Bpmn20 Flow Element Mapper
            var mapperFactory = this._concreteArtifactMapperFactory;

            // The mapper is selected by ElementType, not by runtime type. The cast below relies on
            // the Artifact check above.
            var artifactMapper = mapperFactory.GetMapperFromBpmn20(bpmn20FlowElement.ElementType);

            //Artifact to Bpmn12
            var bpmn12FlowElement =
                artifactMapper.ToBpmn12((BusinessEntities.BPMN20.Artifact)bpmn20FlowElement);

            return bpmn12FlowElement;
        }

        public BusinessEntities.BPMN20.GraphicalElementBase ToBpmn20(
            GraphicalElement bpmn12GraphicalElement)
        {
            if (bpmn12GraphicalElement == null)
            {
                throw new ArgumentException("The parameter must be a valid Flow Object");
            }

            // Accepts either a BPMN 1.2 Artifact instance or any element whose ElementType is
            // TextAnnotation, so a text annotation passes even when it is not an Artifact
            // subclass.
            if (!(bpmn12GraphicalElement is BusinessEntities.BPMN.Artifact || bpmn12GraphicalElement.ElementType == PrireNor.PM.BusinessEntities.BPMN.ElementType.TextAnnotation))
            {
                throw new ArgumentException("The parameter must be a valid Artifact");
            }

            //Get the Bpmn12 Graphical Element Mapper
            var mapperFactory = this._concreteArtifactMapperFactory;

            // Unlike the BPMN 2.0 direction, the element is passed on without a cast.
            var artifactMapper = mapperFactory.GetMapperFromBpmn12(bpmn12GraphicalElement.ElementType);

            //Artifact to Bpmn20
            var bpmn20FlowElement = artifactMapper.ToBpmn20(bpmn12GraphicalElement);

            return bpmn20FlowElement;
        }

        #endregion IConcreteFlowElementMapper Members

        #region IConcreteGraphicalElementMapper Members

        /// <summary>
        /// Associate bpmn20 elements
        /// </summary>
        /// <param name="allElements">Process elements</param>
        /// <param name="resources">Process resources</param>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements,
            ElementCollection<PrireNor.PM.BusinessEntities.BPMN20.Resource> resources)
        {
            //Foreach artifact mapper
            foreach (IConcreteArtifactMapper mapper in this._concreteArtifactMapperFactory.AllMappers)
            {
                //Associate the elements
                mapper.AssociateBpmn20Elements(allElements);
            }
        }

        /// <summary>
        /// Associate Bpmn12 Elements
        /// </summary>
        /// <param name="allElements"></param>
        public void AssociateBpmn12Elements(List<BusinessEntities.BPMN.GraphicalElement> allElements)
        {
            //Foreach artifact mapper
            foreach (IConcreteArtifactMapper mapper in this._concreteArtifactMapperFactory.AllMappers)
            {
                //Associate the elements
                mapper.AssociateBpmn12Elements(allElements);
            }
        }

        #endregion IConcreteGraphicalElementMapper Members
    }
}
