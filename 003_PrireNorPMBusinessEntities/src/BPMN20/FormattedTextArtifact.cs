/*
 * An artifact holding a Text string, with fixed size limits and default graphics that adjust the
 * base defaults.
 */
using System;
using PrireNor.PM.BusinessEntities.Common;
using System.Xml.Serialization;

using System.Drawing.Drawing2D;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable]
 
    public class FormattedTextArtifact : PrireNorArtifact
    {
        /// <summary>
        /// Declared with new, so it hides an inherited MinimumSize member rather than overriding
        /// it; code reaching this type through a base reference sees the base member, not 90 by 60.
        /// </summary>
        public static readonly new System.Drawing.SizeF MinimumSize = new System.Drawing.SizeF(90, 60);

        public FormattedTextArtifact()
        {
        }

        #region Properties

        public override ArtifactType ArtifactType
        {
            get { return ArtifactType.FormattedText; }
        }

        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                // Starts from the base defaults, then sets a grey border and uses MinimumSize as
                // the initial size, so a new artifact is 90 by 60.
                GraphicalProperties graphicalProp = base.DefaultGraphicalProperties;
                graphicalProp.BorderColor = System.Drawing.Color.FromArgb(150, 150, 150);
                graphicalProp.Size = MinimumSize;
                return graphicalProp;
            }
        }

        public override System.Drawing.SizeF MaximumSize
        {
            get { return new System.Drawing.SizeF(800, 800); }
        }

        public override ElementType ElementType
        {
            get { return ElementType.FormattedTextArtifact;         }   
        }

        /// <summary>
        /// Excluded from XML serialization.
        /// </summary>
        [XmlIgnore]
        public string Text { get; set; } 

        #endregion
    }
}
