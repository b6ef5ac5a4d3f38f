/*
 * Maps XPDL 2.1 input and output sets, each set being a flat list of the XPDL 2.2 Input or Output
 * items brought in by the aliases.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Input = PrireNor.PM.BusinessEntities.XPDL22.Input;
using Output = PrireNor.PM.BusinessEntities.XPDL22.Output;

namespace PrireNor.PM.BusinessEntities.XPDL
{
    // XPDL 2.1 input and output sets of an activity (array-shaped; no XML namespace, like the rest of this namespace).

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class InputSets
    {
        /// <summary>
        /// InputSet elements repeat with no wrapper, and each one holds its Input elements the same
        /// way; the output side mirrors this.
        /// </summary>
        [XmlElement("InputSet")]
        public InputSet[] InputSet;

        /// <summary>
        /// Any and AnyAttr, here and in the other three classes, keep children and attributes that
        /// are not modelled across a read and write.
        /// </summary>
        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class InputSet
    {
        [XmlElement("Input")]
        public Input[] Input;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class OutputSets
    {
        [XmlElement("OutputSet")]
        public OutputSet[] OutputSet;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }

    [Serializable()]
    [XmlRoot(IsNullable = false)]
    public class OutputSet
    {
        [XmlElement("Output")]
        public Output[] Output;

        [XmlAnyElement()]
        public XmlElement[] Any;

        [XmlAnyAttribute()]
        public XmlAttribute[] AnyAttr;
    }
}
