/*
 * Represents a BPSim parameter value given as an expression string, serialized as the value
 * attribute of an ExpressionParameter element in the BPSim namespace.
 */
using System;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim {
    /// <summary>
    /// it is an attribute descibing a value for a certain parameter.
    /// (see http://www.bpsim.org/schemas/1_0/bpsim.htm#_Toc181531765)
    /// </summary>
    [Serializable]
    [XmlRoot("ExpressionParameter", Namespace = "http://www.bpsim.org/schemas/1.0", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "http://www.bpsim.org/schemas/1.0")]
    public class ExpressionParameter : ParameterValue {
        /// <summary>
        /// The expression is kept as an unparsed string and is not checked when set.
        /// </summary>
        [XmlAttribute("value")]
        public string Value { get; set; }

        /// <summary>
        /// Always Expression, so code holding a ParameterValue can tell this subtype apart.
        /// </summary>
        public override ParameterValueType ParameterValueType {
            get { return ParameterValueType.Expression; }
        }
    }


}
