/*
 * Maps image artifacts between the BPMN 2.0 model and the BPMN 1.2 model in both directions. Each
 * direction checks for null and for the image artifact type, then copies name, documentation,
 * graphical properties and picture into a new object. The two models swap name fields: the BPMN
 * 2.0 Name pairs with the BPMN 1.2 BAName, and the BPMN 2.0 DisplayName pairs with the BPMN 1.2
 * Name. The association steps do nothing because an image artifact links to no other element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PrireNor.PM.BusinessEntities.BPMN20;
using GraphicalElement = PrireNor.PM.BusinessEntities.BPMN.GraphicalElement;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
    class ImageArtifactMapper : IConcreteArtifactMapper
    {
        #region IConcreteArtifactMapper Members

        public PrireNor.PM.BusinessEntities.BPMN.GraphicalElement ToBpmn12(Artifact bpmn20Artifact)
        {
            if(bpmn20Artifact == null)
            {
                throw new ArgumentNullException("bpmn20Artifact");
            }

            // A null argument fails with ArgumentNullException before this type check, so callers
            // can tell a missing artifact from one of the wrong kind.
            if(!(bpmn20Artifact is ImageArtifact))
            {
                throw new ArgumentException("The parameter must be a valid ImageArtifact");
            }

            ImageArtifact bpmn20ImageArtifact;
            PrireNor.PM.BusinessEntities.BPMN.ImageArtifact bpmn12ImageArtifact;

            bpmn20ImageArtifact = (ImageArtifact)bpmn20Artifact;
            bpmn12ImageArtifact = new PrireNor.PM.BusinessEntities.BPMN.ImageArtifact();

            bpmn12ImageArtifact.BAName = bpmn20ImageArtifact.Name;
            bpmn12ImageArtifact.Documentation = bpmn20ImageArtifact.Documentation;
            // Graphical properties are copied value by value into the new artifact's existing
            // properties object rather than by sharing the source object.
            bpmn12ImageArtifact.GraphicalProperties.CopyValues(bpmn20ImageArtifact.GraphicalProperties);
            bpmn12ImageArtifact.Name = bpmn20ImageArtifact.DisplayName;
            if (bpmn20ImageArtifact.Picture != null)
            {
                // The picture is cloned so the two artifacts do not share one Bitmap instance; a
                // null picture leaves the target's picture unset.
                bpmn12ImageArtifact.Picture = (Bitmap)bpmn20ImageArtifact.Picture.Clone();
            }

            return bpmn12ImageArtifact;
        }

        public Artifact ToBpmn20(GraphicalElement bpmn12Artifact)
        {
            if (bpmn12Artifact == null)
            {
                throw new ArgumentNullException("bpmn12Artifact");
            }

            // Same argument checks as ToBpmn12, applied to the BPMN 1.2 type.
            if (!(bpmn12Artifact is PrireNor.PM.BusinessEntities.BPMN.ImageArtifact))
            {
                throw new ArgumentException("The parameter must be a valid ImageArtifact");
            }

            PrireNor.PM.BusinessEntities.BPMN.ImageArtifact bpmn12ImageArtifact;
            ImageArtifact bpmn20ImageArtifact;

            bpmn12ImageArtifact = (PrireNor.PM.BusinessEntities.BPMN.ImageArtifact)bpmn12Artifact;
            bpmn20ImageArtifact = new ImageArtifact();

            // The name mapping is the reverse of ToBpmn12, so converting one way and then back
            // restores the same Name and DisplayName values.
            bpmn20ImageArtifact.Name = bpmn12ImageArtifact.BAName;
            bpmn20ImageArtifact.Documentation = bpmn12ImageArtifact.Documentation;
            bpmn20ImageArtifact.GraphicalProperties.CopyValues(bpmn12ImageArtifact.GraphicalProperties);
            bpmn20ImageArtifact.DisplayName = bpmn12ImageArtifact.Name;
            if (bpmn12ImageArtifact.Picture != null)
            {
                // As in the other direction, the picture is cloned; the cast to Bitmap means the
                // clone must be a Bitmap.
                bpmn20ImageArtifact.Picture = (Bitmap)bpmn12ImageArtifact.Picture.Clone();
            }

            return bpmn20ImageArtifact;
        }

        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
            //It is not necessary to associate elements in this type of artifacts.
        }

        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements)
        {
            //It is not necessary to associate elements in this type of artifacts.
        }

        #endregion
    }
}
