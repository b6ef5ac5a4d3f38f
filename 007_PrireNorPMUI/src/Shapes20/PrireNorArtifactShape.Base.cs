using System;

using PrireNor.PM.BusinessEntities;
using System.Runtime.Serialization;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Represents the bpmn artifact shape
    /// </summary>
    [Serializable]
    public abstract class PrireNorArtifactShape: ArtifactShape
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrireNorArtifactShape"/> class.
        /// </summary>
        /// <param name="bpmnElement">The BPMN element.</param>
        public PrireNorArtifactShape(PrireNorArtifact bpmnElement)
            : base(bpmnElement)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrireNorArtifactShape"/> class.
        /// </summary>
        /// <param name="bpmnElementType">Type of the BPMN element.</param>
        public PrireNorArtifactShape(ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrireNorArtifactShape"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public PrireNorArtifactShape(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrireNorArtifactShape"/> class.
        /// </summary>
        /// <param name="prototype">The prototype.</param>
        public PrireNorArtifactShape(PrireNorArtifactShape prototype)
            : base(prototype)
        {
        }



    }
}
