/*
 * A header artifact for the BPMN 2.0 model that reports the Header artifact type and the
 * HeaderArtifact element type. It gives a default size of 350x175 and holds a Collaboration as its
 * diagram. The diagram is marked XmlIgnore, so XML serialization leaves it out and it is not
 * restored when an artifact is loaded from XML.
 */
using System;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Documentation;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.SerializableAttribute()]
    public class HeaderArtifact : PrireNor.PM.BusinessEntities.BPMN20.PrireNorArtifact
    {
        public const int DiagramTitleText = 60;
        public const int DiagramPropertiesText = 25;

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
                // This default matches the MinimumSize declared below.
                graphicalProperties.Size = new SizeF(350, 175);
                return graphicalProperties;
            }
        }

        public override ElementType ElementType
        {
            get { return ElementType.HeaderArtifact; }
        }

        [XmlIgnore()]
        public Collaboration Diagram 
        { 
            get; 
            set; 
        }
   
        #endregion

        #region Members
        static public readonly SizeF MaximumSize = new SizeF(525, 263);
        static public readonly SizeF MinimumSize = new SizeF(350, 175);
        #endregion
    }
}
