/*
 * Groups a fixed cost and a unit cost parameter for XML serialization in the BPSim schema
 * namespace; both properties carry the Cloneable attribute.
 */
using System;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim {
    [Serializable, XmlType(Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class CostParameters {

        [Cloneable, XmlElement("FixedCost")]
        public Parameter FixedCost { get; set; }

        [Cloneable]
        [XmlElement("UnitCost")]
        public Parameter UnitCost { get; set; }
    }
}
