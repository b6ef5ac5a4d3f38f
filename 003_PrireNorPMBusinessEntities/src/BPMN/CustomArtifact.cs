/*
 * Models a BPMN 1.x artifact whose look comes from a user-defined CustomArtifactType. The type can
 * be attached as an object or known only by its Guid. The object is not written by the XML
 * serializer, so the id carries the link in XML, and the id getter reads through to an attached
 * type. The default graphics take their size from the attached type's image.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// BPMN 1.x artifact drawn with the image of a user-defined CustomArtifactType.
    /// </summary>
    [Serializable]
    public class CustomArtifact : PrireNorArtifact
    {
        /// <summary>
        /// Attached type object; the XmlIgnore on its property keeps it out of XML serialization.
        /// </summary>
        private CustomArtifactType _customArtifactType;
        /// <summary>
        /// Id kept for when no type object is attached; once one is attached, the getter ignores
        /// this value.
        /// </summary>
        private Guid _customArtifactTypeId;

        public override ArtifactType ArtifactType
        {
            get { return ArtifactType.Custom; }
        }

        public override ElementType ElementType
        {
            get { return ElementType.CustomArtifact; }
        }

        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                GraphicalProperties properties = base.DefaultGraphicalProperties;
                properties.BorderColor = Color.FromArgb(150, 150, 150);
                // As in BPMN 2.0: the type's image size, else 128 by 128.
                if (_customArtifactType != null)
                    properties.Size = new SizeF(_customArtifactType.Image.Width, _customArtifactType.Image.Height);
                else
                    properties.Size = new SizeF(128, 128);
                return properties;
            }
        }

        [XmlIgnore]
        public CustomArtifactType CustomArtifactType
        {
            get { return this._customArtifactType; }
            set { this._customArtifactType = value; }
        }

        public Guid CustomArtifactTypeId
        {
            get
            {
                // An attached type wins over the stored id.
                if (_customArtifactType != null)
                    return _customArtifactType.Id;
                return this._customArtifactTypeId;
            }
            set { this._customArtifactTypeId = value; }
        }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            CustomArtifact prototype = obj as CustomArtifact;
            if (prototype != null)
            {
                // The type object is shared with the prototype, not cloned. The stored id is
                // copied as is, even when the prototype's id getter would return its attached
                // type's id instead.
                this._customArtifactType = prototype._customArtifactType;
                this._customArtifactTypeId = prototype._customArtifactTypeId;
            }
        }

        public override object Clone()
        {
            CustomArtifact clone = new CustomArtifact();
            clone.CopyFrom(this);
            return clone;
        }
    }
}
