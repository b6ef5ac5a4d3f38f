/*
 * Describes a gamma distribution parameter for XML serialization in the BPSim schema namespace,
 * with shape and scale written as attributes.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
namespace Prirenor.PM.BusinessEntities.Simulation.BPSim {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.bpsim.org/schemas/1.0")]
    [System.Xml.Serialization.XmlRootAttribute("GammaDistribution", Namespace="http://www.bpsim.org/schemas/1.0", IsNullable=false)]
    public partial class GammaDistribution : DistributionParameter {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("shape")]
        public double Shape {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShapeSpecified {
            // XmlSerializer writes the shape attribute only while this is true, and sets it to
            // true when reading finds the attribute; while it is false, Shape is left out even if
            // it is nonzero.
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("scale")]
        public double Scale {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ScaleSpecified {
            get;
            set;
        }
        
        /// <summary>
        /// Fixed per subclass, so callers holding a DistributionParameter can branch on the kind
        /// without a type test.
        /// </summary>
        public override DistributionType Type {
            get {
                return DistributionType.Gamma;
            }
        }

        public override ParameterValueType ParameterValueType {
            get {
                return ParameterValueType.GammaDistribution;
            }
        }
    }
}
