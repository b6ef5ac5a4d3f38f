/*
 * Models a user-defined artifact whose kind comes from an attached CustomArtifactType, and reports
 * ArtifactType.Custom and ElementType.CustomArtifact to the shared element hierarchy. The attached
 * type drives both the default drawing size, taken from its image, and the reported type id.
 * Without an attached type, the class falls back to a fixed 128 by 128 size and to an id stored
 * separately.
 */
using System;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Common;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [Serializable]
    public class CustomArtifact : PrireNorArtifact
    {

        #region Static Members
        /// <summary>
        /// Size bounds shared by all instances; the fallback default size used below equals
        /// MaximumSize.
        /// </summary>
        public static SizeF MinimumSize = new SizeF(32, 32);
        public static SizeF MaximumSize = new SizeF(128, 128);
        #endregion

        #region Member Variables
        private CustomArtifactType _customArtifactType;
        private Guid _customArtifactTypeId;
        #endregion

        #region Constructors and Initializations
        public CustomArtifact()
            : base()
        {
        }
        #endregion

        #region Public Properties
        public override ArtifactType ArtifactType
        {
            get
            {
                return ArtifactType.Custom;
            }
        }

        /// <summary>
        /// Gets the default graphical properties.
        /// </summary>
        /// <value>The default graphical properties.</value>
        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                GraphicalProperties properties = base.DefaultGraphicalProperties;

                properties.BorderColor = Color.FromArgb(150, 150, 150);

                // With a type attached, the default size is the image's pixel size, so a 48 by 32
                // image gives SizeF(48, 32); otherwise 128 by 128 is used.
                if(_customArtifactType != null)
                    properties.Size = new SizeF(_customArtifactType.Image.Width, _customArtifactType.Image.Height);
                else
                    properties.Size = new SizeF(128, 128);

                return properties;
            }
        }

        [XmlIgnore]
        public CustomArtifactType CustomArtifactType
        {
            get
            {
                return this._customArtifactType;
            }
            set
            {
                this._customArtifactType = value;
            }
        }

        [XmlIgnore]
        public Guid CustomArtifactTypeId
        {
            // Prefers the attached type's Id, so a value set through this setter is returned only
            // while CustomArtifactType is null.
            get
            {
                if (_customArtifactType != null)
                    return _customArtifactType.Id;

                return this._customArtifactTypeId;
            }
            set
            {
                this._customArtifactTypeId = value;
            }
        }

        public override ElementType ElementType
        {
            get
            {
                return ElementType.CustomArtifact;
            }
        }
        #endregion
    }
}
