/*
 * Defines three copyable model elements for the BPMN namespace: an input set holding lists of
 * artifact and property inputs, an image artifact wrapping a bitmap, and a header artifact
 * pointing at a diagram. Each follows the same copy pattern. Clone builds a fresh instance with
 * the parameterless constructor and then calls CopyFrom, which first lets the base class copy its
 * fields and then copies its own. InputSet clones every list item, while the two artifacts copy
 * references, so a clone shares its bitmap or diagram with the source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    #region InputSet

    [Serializable]
    public class InputSet : SupportingElement, ICopiable, ICloneable
    {
       

        public InputSet()
            : base()
        {
            // Both lists are created here because CopyFrom clears them without a null check, and
            // the private setters stop callers outside the class from replacing them.
            ArtifactInputs = new List<ArtifactInput>();
            PropertyInputs = new List<Property>();
        }

        #region Properties

        public List<ArtifactInput> ArtifactInputs
        {
            get;
            private set;
        }

        public List<Property> PropertyInputs
        {
            get;
            private set;
        }

       
        #endregion

        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            InputSet set = obj as InputSet;
            if (set != null)
            {
                // Clearing first makes the copy replace the current inputs rather than add to
                // them. Each item is cloned, so later edits to this set's inputs don't reach the
                // source. If obj is not an InputSet, only the base fields are copied.
                this.ArtifactInputs.Clear();
                foreach (ArtifactInput executionResult in set.ArtifactInputs)
                {
                    this.ArtifactInputs.Add((ArtifactInput)executionResult.Clone());
                }
                this.PropertyInputs.Clear();
                foreach (Property property in set.PropertyInputs)
                {
                    this.PropertyInputs.Add((Property)property.Clone());
                }
            }
        }

        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            // The new instance's empty lists from the constructor are what CopyFrom clears and
            // refills.
            InputSet Result = new InputSet();
            Result.CopyFrom(this);
            return Result;
        }

        #endregion
    }

    #endregion

    #region ImageArtifact

    [Serializable]
    public class ImageArtifact : PrireNorArtifact, ICopiable, ICloneable
    {
        static readonly public SizeF MaximumSize = new SizeF(500, 500);
        static readonly public SizeF MinimumSize = new SizeF(32, 32);

        private Bitmap _picture;
        

        #region Properties

        /// <summary>
        /// Gets the artifact type
        /// </summary>
        public override ArtifactType ArtifactType
        {
            get { return ArtifactType.Image; }
        }

        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                // Starts from the base defaults and overrides the border and size. A 120x80 bitmap
                // yields a 120x80 default size, and with no picture the size is 50x50. The bitmap
                // size is used as given, because MinimumSize and MaximumSize are not applied here.
                GraphicalProperties graphicalProperties = base.DefaultGraphicalProperties;
                graphicalProperties.BorderColor = Color.FromArgb(150, 150, 150);
                if (this._picture != null)
                {
                    graphicalProperties.Size = new SizeF((float)this._picture.Width, (float)this._picture.Height);
                }
                else
                {
                    graphicalProperties.Size = new SizeF(50, 50);
                }
                return graphicalProperties;
            }
        }

        public override ElementType ElementType
        {
            get { return ElementType.ImageArtifact; }
        }

        public Bitmap Picture
        {
            get { return _picture; }
            set { _picture = value; }
        }

        #endregion

     
        public ImageArtifact() : base()
        {

        }

        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            ImageArtifact imageArtifact = obj as ImageArtifact;
            if (imageArtifact != null)
            {
                // The bitmap is shared, not copied, so the source and this artifact hold the same
                // Bitmap object afterwards.
                this._picture = imageArtifact._picture;
            }
        }

        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            ImageArtifact Result = new ImageArtifact();
            Result.CopyFrom(this);
            return Result;
        }

        #endregion
    }
    #endregion

    #region HeaderArtifact

    [Serializable]
    public class HeaderArtifact : PrireNorArtifact, ICopiable, ICloneable
    {
        static readonly public SizeF MaximumSize = new SizeF(525, 263);
        static readonly public SizeF MinimumSize = new SizeF(350, 175);

        public const int DiagramTitleText = 60;
        public const int DiagramPropertiesText = 25;

        private BusinessProcessDiagram _diagram;


        #region Properties

        /// <summary>
        /// Gets the artifact type
        /// </summary>
        public override ArtifactType ArtifactType
        {
            get { return ArtifactType.Header; }
        }

        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                GraphicalProperties graphicalProperties = base.DefaultGraphicalProperties;
                // This default of 350x175 matches MinimumSize.
                graphicalProperties.Size = new SizeF(350, 175);
                return graphicalProperties;
            }
        }

        public BusinessProcessDiagram Diagram
        {
            get { return _diagram; }
            set { _diagram = value; }
        }

        public override ElementType ElementType
        {
            get { return ElementType.HeaderArtifact; }
        }

        #endregion

        public HeaderArtifact(): base()
        {
        }

        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            HeaderArtifact headerArtifact = obj as HeaderArtifact;
            if (headerArtifact != null)
            {
                // Only the reference is copied, so both headers point at the same diagram object.
                this._diagram = headerArtifact._diagram;
            }
        }

        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            HeaderArtifact Result = new HeaderArtifact();
            Result.CopyFrom(this);
            return Result;
        }

        #endregion
    }
    #endregion
}
