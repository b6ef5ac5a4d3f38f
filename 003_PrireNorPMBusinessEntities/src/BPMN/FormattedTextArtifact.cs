/*
 * Describes an artifact that shows a block of text. Its default graphical properties give it a
 * fixed minimum size and a grey border. The artifact type and element type getters return constant
 * enum values for this kind. Copying follows the shared pattern: CopyFrom copies the base state
 * first and then the text, and Clone builds a blank instance and fills it through CopyFrom.
 */
using System;
using PrireNor.PM.BusinessEntities.Common;
using System.Drawing;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class FormattedTextArtifact : PrireNorArtifact, ICopiable
    {
        #region Properties
        /// <summary>
        /// Minimum size of the Formatted Text Artifact
        /// </summary>
        public static readonly SizeF MinimumSize = new SizeF(90, 60);

        /// <summary>
        /// Backing field for Text. It stays null until a value is set, and CopyFrom copies the
        /// string reference.
        /// </summary>
        private string _text;


        public override ArtifactType ArtifactType
        {
            get { return ArtifactType.FormattedText; }
        }


        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                // Adjusts the object returned by the base getter and overrides only two things:
                // the border colour becomes RGB 150,150,150 and the size becomes the 90 by 60
                // minimum. All other defaults pass through unchanged.
                GraphicalProperties graphics = base.DefaultGraphicalProperties;
                graphics.BorderColor = Color.FromArgb(150, 150, 150);
                graphics.Size = FormattedTextArtifact.MinimumSize;

                return graphics;
            }
        }


        public override PrireNor.PM.BusinessEntities.BPMN.ElementType ElementType
        {
            get { return ElementType.FormattedTextArtifact; }
        }

        /// <summary>
        /// Text that is displayed in this artifact
        /// </summary>
        public String Text
        {
            get { return _text; }
            set
            {
                _text = value;
            }
        }


        #endregion


        #region Constructors
        public FormattedTextArtifact()
        {
        }
        #endregion


        #region Cross cutting implementation
        #region ICopiable members
        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            // A source of another type still has its base state copied, but the text is left as it
            // was.
            FormattedTextArtifact formattedTextArtifact = obj as FormattedTextArtifact;
            if (formattedTextArtifact != null)
            {
                this._text = formattedTextArtifact._text;
            }
        }
        #endregion

        #region ICloneable members
        public override object Clone()
        {
            FormattedTextArtifact clone = new FormattedTextArtifact();
            clone.CopyFrom(this);
            return clone;
        }
        #endregion
        #endregion

    }
}
