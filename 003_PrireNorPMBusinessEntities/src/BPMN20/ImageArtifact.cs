using System;
using System.Drawing;
using System.Xml.Serialization;

using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Prirenor Image Artifact
    /// </summary>
    [Serializable]
    public class ImageArtifact : PrireNorArtifact
    {
        /// <summary>
        /// Element type for Image Artifact
        /// </summary>
        public override ArtifactType ArtifactType
        {
            get { return ArtifactType.Image; }
        }

		/// <summary>
		/// Gets the default graphical properties.
		/// </summary>
		/// <value>The default graphical properties.</value>
		public override GraphicalProperties DefaultGraphicalProperties
		{
			get
			{
				// When a picture is set, the default size is the picture's pixel size, with no
				// clamping to MinimumSize or MaximumSize. Without a picture it is 50x50.
				GraphicalProperties graphics = base.DefaultGraphicalProperties;
				graphics.BorderColor = Color.FromArgb (150, 150, 150);

                if (this.Picture != null)
                {
                    graphics.Size = new SizeF(this.Picture.Width, this.Picture.Height);
                }
                else
                {
                    graphics.Size = new SizeF(50, 50);
                }                

				return graphics;
			}
		}
        
        /// <summary>
        /// Element type
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.ImageArtifact; }
        }

        /// <summary>
        /// Prirenor Picture
        /// </summary>
        [XmlIgnore]
        public Bitmap Picture { get; set; }

        /// <summary>
        /// Maximum Size
        /// </summary>
        public static readonly SizeF MaximumSize = new SizeF(500, 500);

        /// <summary>
        /// Minimum Size
        /// </summary>
        public static readonly SizeF MinimumSize = new SizeF(32, 32);
    }
}
