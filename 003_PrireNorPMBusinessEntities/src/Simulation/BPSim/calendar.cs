/*
 * Maps a calendar element in the BPSim schema namespace. The id and name become XML attributes,
 * and Value holds the element's text content.
 */
using System;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    [Serializable]
    [XmlType(Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class Calendar
    {
        #region Properties

        /// <summary>
        /// Gets or sets the calendar identifier.
        /// </summary>
        [XmlAttribute(AttributeName = "id", DataType = "ID")]
        public string Id { get; set; }
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// XmlText puts the calendar body directly inside the element, with no child element around
        /// it.
        /// </summary>
        [XmlText]
        public string Value { get; set; }

        #endregion
    }
}
