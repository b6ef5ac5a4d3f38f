/*
 * Describes an input that points to an Artifact and says whether it is needed to start. CopyFrom
 * copies fields onto an existing object, and Clone builds a new one through it.
 */
using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class ArtifactInput : SupportingElement
    {
        private Artifact artifactRef;
        /// <summary>
        /// Defaults to true, so a new input counts as required unless set otherwise; CopyFrom
        /// overwrites it.
        /// </summary>
        private bool requiredForStart = true;

        public Artifact ArtifactRef
        {
            get { return this.artifactRef; }
            set { this.artifactRef = value; }
        }

        public bool RequiredForStart
        {
            get { return this.requiredForStart; }
            set { this.requiredForStart = value; }
        }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            ArtifactInput source = obj as ArtifactInput;
            if (source != null)
            {
                // Only the reference is assigned, so the copy and the source share one Artifact
                // object.
                this.artifactRef = source.artifactRef;
                this.requiredForStart = source.requiredForStart;
            }
        }

        public override object Clone()
        {
            ArtifactInput artifactInput = new ArtifactInput();
            artifactInput.CopyFrom(this);
            return artifactInput;
        }
    }
}
