/*
 * Represents a BPSim scenario for XML serialization. Scenario parameters, per-element parameters,
 * calendars and vendor extensions are child elements, and the metadata is written as attributes.
 * The constructor gives each new scenario a unique id, empty child lists, the current OS user as
 * author and version 1.0. When deserialized, any attribute present in the XML overwrites these
 * defaults, and any absent one keeps them. Members are tagged with Cloneable attributes for the
 * inherited CloneableObject base.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim {
    /// <summary>Simulation scenario consists of scenario parameters, elements parameters and distribution objects</summary>
    [XmlType(Namespace = "http://www.bpsim.org/schemas/1.0")]
    [Serializable]
    public class Scenario : CloneableObject<Scenario> {
        public Scenario() {
            // The prefix makes the value start with a letter, which the xs:ID type of the id
            // attribute requires; a bare Guid string can start with a digit.
            Id = "Scenario_" + Guid.NewGuid();
            ElementParameters = new List<ElementParameters>();
            Calendars = new List<Calendar>();
            VendorExtensions = new List<VendorExtension>();

            // Environment.UserName is the account running the process, so a loaded scenario
            // without an author attribute reports the current user.
            Author = Environment.UserName;
            Version = "1.0";
        }

        /// <summary>
        /// Not created by the constructor, so it stays null until assigned or read from XML.
        /// </summary>
        [Cloneable]
        public ScenarioParameters ScenarioParameters { get; set; }

        [XmlElement("ElementParameters")]

        [Cloneable(CloneType.CollectionCloneItems)]
        public List<ElementParameters> ElementParameters { get; set; }

        [Cloneable(CloneType.CollectionCloneItems)]
        [XmlElement("Calendar")]
        public List<Calendar> Calendars { get; set; }

        [Cloneable(CloneType.CollectionCloneItems)]
        [XmlElement("VendorExtension")]
        public List<VendorExtension> VendorExtensions { get; set; }


        [XmlAttribute(DataType = "ID", AttributeName = "id")]
        public string Id { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        [XmlAttribute("author")]
        public string Author { get; set; }

        [XmlAttribute("vendor")]
        public string Vendor { get; set; }

        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// Inherits and Result are typed as IDREF, so each names the id of another element in the
        /// same document.
        /// </summary>
        [XmlAttribute(DataType = "IDREF", AttributeName = "inherits")]
        public string Inherits { get; set; }

        [XmlAttribute(DataType = "IDREF", AttributeName = "result")]
        public string Result { get; set; }

        [XmlAttribute("created")]
        public DateTime Created { get; set; }

        /// <summary>
        /// CreatedSpecified and ModifiedSpecified start false, so created and modified are left out
        /// on write until they are set true; reading the attributes sets them true.
        /// </summary>
        [XmlIgnore]
        public bool CreatedSpecified { get; set; }

        [XmlAttribute("modified")]
        public DateTime Modified { get; set; }

        [XmlIgnore]
        public bool ModifiedSpecified { get; set; }

        /// <summary>
        /// The result of the simulation of the scenario
        /// </summary>
        [XmlIgnore]
        public string SimulationResult { get; set; }

    }
}
