/*
 * Maps an XPDL 2.2 Lane element. Nested lanes, node graphics, performers, documentation and
 * extended attributes are child elements, while id, name, parent lane, parent pool and orientation
 * are attributes. Both list properties create their list on first get, so callers can add to them
 * without a null check. Unknown elements and attributes are kept in Any and AnyAttr.
 */
using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    using Documentation = PrireNor.PM.BusinessEntities.XPDL.Documentation;
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public partial class Lane
    {
        private System.Collections.Generic.List<LaneNestedLane> _nestedLane;

        private System.Collections.Generic.List<ExtendedAttribute> _extendedAttributes;

        public Object Object;

        [System.Xml.Serialization.XmlElementAttribute("NestedLane")]
        public System.Collections.Generic.List<LaneNestedLane> NestedLane
        {
            get
            {
                // A setter may store null; the next get replaces it with an empty list, so this
                // getter never returns null.
                if ((this._nestedLane == null))
                {
                    this._nestedLane = new System.Collections.Generic.List<LaneNestedLane>();
                }
                return this._nestedLane;
            }
            set
            {
                this._nestedLane = value;
            }
        }

        public NodeGraphicsInfos NodeGraphicsInfos;

        public Performers Performers;

        public Documentation Documentation;

        /// <summary>
        /// The items are written inside a single ExtendedAttributes wrapper element, and IsNullable
        /// false keeps a nil marker off that wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable = false)]
        public System.Collections.Generic.List<ExtendedAttribute> ExtendedAttributes
        {
            get
            {
                if ((this._extendedAttributes == null))
                {
                    this._extendedAttributes = new System.Collections.Generic.List<ExtendedAttribute>();
                }
                return this._extendedAttributes;
            }
            set
            {
                this._extendedAttributes = value;
            }
        }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string Id;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name;

        /// <summary>
        /// ParentLane and ParentPool hold NMTOKEN text, so any link to another lane or pool is made
        /// by id string rather than by object reference.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string ParentLane;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "NMTOKEN")]
        public string ParentPool;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public LaneOrientation Orientation;

        /// <summary>
        /// Orientation is written only while this flag is true, and a read sets the flag when the
        /// attribute appears.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrientationSpecified;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
