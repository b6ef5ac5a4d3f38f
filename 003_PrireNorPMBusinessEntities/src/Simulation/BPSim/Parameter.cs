/*
 * Holds one BPSim parameter as XML-serializable data: a list of requested result types, a list of
 * values whose concrete subclass is chosen by element name, and two boolean flags written as
 * attributes. The constructor makes both lists empty and both flags false, so a new instance can
 * be filled or serialized without null checks. Both lists carry Cloneable markers with
 * CloneType.CollectionCloneItems. PropertyParameters adds a name attribute and otherwise
 * serializes like its base.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
namespace Prirenor.PM.BusinessEntities.Simulation.BPSim {
    using PrireNor.PM.BusinessEntities.Common;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.bpsim.org/schemas/1.0")]
    public partial class Parameter {
        
        public Parameter() {
            Kpi = false;
            Sla = false;
            // Both lists start empty, so a parameter read from XML that has no ResultRequest or
            // value elements still has non-null lists.
            Items = new List<ParameterValue>();
            ResultRequest = new List<ResultType>();
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ResultRequest")]
        [Cloneable(CloneType.CollectionCloneItems)]
        public List<ResultType> ResultRequest {
            // The XmlElement attribute writes one ResultRequest element per item directly under
            // the parameter, with no wrapping container element.
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TriangularDistribution", typeof(TriangularDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("TruncatedNormalDistribution", typeof(TruncatedNormalDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("BinomialDistribution", typeof(BinomialDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("BooleanParameter", typeof(BooleanParameter))]
        [System.Xml.Serialization.XmlElementAttribute("DateTimeParameter", typeof(DateTimeParameter))]
        [System.Xml.Serialization.XmlElementAttribute("DurationParameter", typeof(DurationParameter))]
        [System.Xml.Serialization.XmlElementAttribute("EnumParameter", typeof(EnumParameter))]
        [System.Xml.Serialization.XmlElementAttribute("ErlangDistribution", typeof(ErlangDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("ExpressionParameter", typeof(ExpressionParameter))]
        [System.Xml.Serialization.XmlElementAttribute("FloatingParameter", typeof(FloatingParameter))]
        [System.Xml.Serialization.XmlElementAttribute("BetaDistribution", typeof(BetaDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("LogNormalDistribution", typeof(LogNormalDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("NegativeExponentialDistribution", typeof(NegativeExponentialDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("NormalDistribution", typeof(NormalDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("NumericParameter", typeof(NumericParameter))]
        [System.Xml.Serialization.XmlElementAttribute("ParameterValue", typeof(ParameterValue))]
        [System.Xml.Serialization.XmlElementAttribute("PoissonDistribution", typeof(PoissonDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("StringParameter", typeof(StringParameter))]
        [System.Xml.Serialization.XmlElementAttribute("UniformDistribution", typeof(UniformDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("UserDistribution", typeof(UserDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("WeibullDistribution", typeof(WeibullDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("GammaDistribution", typeof(GammaDistribution))]
        [Cloneable(CloneType.CollectionCloneItems)]
        public List<ParameterValue> Items {
            // Each XmlElement attribute on this property maps an element name to a subclass. On
            // read, a GammaDistribution element becomes a GammaDistribution instance. On write,
            // the item's runtime type picks the element name. A new ParameterValue subclass
            // therefore needs its own entry here before it can be written or read.
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("kpi")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Kpi {
            // DefaultValue(false) makes XmlSerializer leave out the kpi attribute while it is
            // false. Reading a document without the attribute keeps the false set by the
            // constructor.
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("sla")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sla {
            // Same rule as Kpi: the sla attribute appears only when true.
            get;
            set;
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.bpsim.org/schemas/1.0")]
    public partial class PropertyParameters : Parameter {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string Name {
            // Written as the name attribute; a null name leaves the attribute out.
            get;
            set;
        }
    }
}
