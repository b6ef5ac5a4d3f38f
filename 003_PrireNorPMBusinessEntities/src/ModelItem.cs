/*
 * Describes a model item by type, owning diagram, optional subprocess and selection state; the
 * Guid ids are ignored by the XML serializer and written through string properties.
 */
using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities
{
    public class ModelItem
    {
        [XmlAttribute(AttributeName = "ItemType")]
        public ModelItemType ItemType { get; set; }

        [XmlIgnore]
        public Guid DiagramId { get; set; }

        [XmlAttribute(AttributeName = "DiagramId")]
        public string SerializableDiagramId
        {
            get
            {
                return this.DiagramId.ToString();
            }
            set
            {
                // new Guid throws on a malformed string; if the attribute is absent, this setter
                // is not called and DiagramId stays Guid.Empty.
                this.DiagramId = new Guid(value);
            }
        }

        [XmlIgnore]
        public Guid? SubProcessId { get; set; }

        [XmlAttribute(AttributeName = "SubProcessId")]
        public string SerializableSubProcessId
        {
            get
            {
                // Returning null makes the serializer leave the SubProcessId attribute out when no
                // subprocess is set.
                if (this.SubProcessId == null)
                    return null;
                return this.SubProcessId.ToString();
            }
            set
            {
                // A null value leaves SubProcessId as it was, because the else branch changes only
                // the local value.
                if (value != null)
                    this.SubProcessId = new Guid(value);
                else
                    value = null;
            }
        }
 
        [XmlAttribute(AttributeName = "IsSelected")]
        public bool IsSelected { get; set; }
    }
}
