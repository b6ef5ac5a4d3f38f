using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.Commons;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.CommonElements;
using Artifact = PrireNor.PM.BusinessEntities.BPMN20.Artifact;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
    /// <summary>
    /// Concrete mapper for the BPMN 1.2 Annotation element to its
    /// BPMN 2.0 counterpart.
    /// 
    /// BPMN 1.2 element name is: Annotation
    /// BPMN 2.0 element name is: TextAnnotation
    /// </summary>
    internal class AnnotationArtifactMapper : IConcreteArtifactMapper
    {
        /// <summary>
        /// Not needed to support in this mapper.
        /// </summary>
        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
        }

        /// <summary>
        /// Transforms a BPMN 2.0 element into its BPMN 1.2 counterpart. 
        /// </summary>
        /// <param name="bpmn20Artifact">
        /// The element to be mapped.
        /// </param>
        /// <returns>
        /// BPMN 1.2 Annotation object.
        /// </returns>
        public GraphicalElement ToBpmn12(Artifact bpmn20Artifact)
        {
            if (bpmn20Artifact == null)
            {
                throw new ArgumentNullException("bpmn20Artifact");
            }

            // Null and wrong types are rejected separately, giving ArgumentNullException and
            // ArgumentException respectively.
            if (!(bpmn20Artifact is TextAnnotation))
            {
                throw new ArgumentException("The parameter must be a valid Annotation");
            }

            var bpmn20Annotation = (TextAnnotation)bpmn20Artifact;

            var bpmn12Artifact =
                new Annotation
                {
                    BAName = bpmn20Artifact.Name,
                    Documentation = bpmn20Artifact.Documentation,
                };

            // Graphical properties are copied value by value into the instance the new object
            // already holds, rather than by sharing the source object.
            bpmn12Artifact.GraphicalProperties.CopyValues(bpmn20Artifact.GraphicalProperties);
            bpmn12Artifact.Name = bpmn20Artifact.DisplayName;

            // A 2.0 annotation without a Text element leaves the 1.2 Text at its default value.
            if (bpmn20Annotation.Text != null)
            {
                bpmn12Artifact.Text = bpmn20Annotation.Text.Content;
            }

            return bpmn12Artifact;
        }
        
        /// <summary>
        /// Transforms a BPMN 1.2 element into its BPMN 2.0 counterpart. 
        /// </summary>
        /// <param name="bpmn12Artifact">
        /// The element to be mapped.
        /// </param>
        /// <returns>
        /// BPMN 2.0 Annotation object.
        /// </returns>
        public Artifact ToBpmn20(GraphicalElement bpmn12Artifact)
        {
            if (bpmn12Artifact == null)
            {
                throw new ArgumentNullException("bpmn12Artifact");
            }

            if (!(bpmn12Artifact is Annotation))
            {
                throw new ArgumentException("The parameter must be a valid Annotation");
            }

            var bpmn12Annotation = (Annotation)bpmn12Artifact;

            var bpmn20Artifact =
                new TextAnnotation
                {
                    Name = bpmn12Artifact.BAName,
                    Documentation = bpmn12Artifact.Documentation,
                };

            bpmn20Artifact.GraphicalProperties.CopyValues(bpmn12Artifact.GraphicalProperties);
            bpmn20Artifact.DisplayName = bpmn12Artifact.Name;

            // Guards against a Text that the TextAnnotation constructor may leave null, so Content
            // can be set below.
            if (bpmn20Artifact.Text == null)
            {
                bpmn20Artifact.Text = new Text();
            }

            // A null 1.2 text gives a Text element with null content, not a missing Text element.
            bpmn20Artifact.Text.Content = bpmn12Annotation.Text;

            return bpmn20Artifact;
        }

        /// <summary>
        /// Not needed to support in this mapper.
        /// </summary>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements)
        {
        }
    }
}
