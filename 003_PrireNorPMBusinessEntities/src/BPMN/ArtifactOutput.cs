/*
 * Holds a link from a supporting element to an Artifact, plus a flag that starts out true.
 * CopyFrom copies both, and Clone runs CopyFrom on a fresh instance. The Artifact is shared by
 * reference between the copies, not cloned.
 */
using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class ArtifactOutput : SupportingElement
    {
        private Artifact artifactRef;
        private bool producedAtCompletion = true;

        #region Properties

        public Artifact ArtifactRef
        {
            get { return this.artifactRef; }
            set { this.artifactRef = value; }
        }

        public bool ProducedAtCompletion
        {
            get { return this.producedAtCompletion; }
            set { this.producedAtCompletion = value; }
        }
        #endregion

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            ArtifactOutput source = obj as ArtifactOutput;
            if (source != null)
            {
                // The same Artifact instance ends up referenced by both objects, so changes to it
                // show through either one.
                this.artifactRef = source.artifactRef;
                this.producedAtCompletion = source.producedAtCompletion;
            }
        }

        public override object Clone()
        {
            ArtifactOutput artifactOutput = new ArtifactOutput();
            artifactOutput.CopyFrom(this);
            return artifactOutput;
        }
    }
}
