using System;
using System.Xml.Serialization ;
using System.Collections.Generic ;

namespace Prirenor.PM.BusinessEntities.PAF
{
	using Common = PrireNor.PM.BusinessEntities.Common;

	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://paf/0.3")]
	public partial class ControlParameters {
		
		/// <summary>
		/// ControlParameters groups three Parameter values that stay null until assigned or read
		/// from the matching child element. None of its three properties carries the
		/// Common.Cloneable marker that the other group classes in this file put on their Parameter
		/// properties.
		/// </summary>
		private Parameter probabilityField;
		
		private Parameter interTriggerTimerField;
		
		private Parameter maxTriggerCountField;
		
		/// <summary>
		/// With the default IsNullable=false, a null Parameter is simply left out on write. A
		/// reader that meets no Probability element leaves this property null, so consumers must
		/// handle null here and on the other two properties.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("Probability")]
		public Parameter Probability {
			get {
				return this.probabilityField;
			}
			set {
				this.probabilityField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("InterTriggerTimer")]
		public Parameter InterTriggerTimer {
			get {
				return this.interTriggerTimerField;
			}
			set {
				this.interTriggerTimerField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("MaxTriggerCount")]
		public Parameter MaxTriggerCount {
			get {
				return this.maxTriggerCountField;
			}
			set {
				this.maxTriggerCountField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributionParameter))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(ConstantParameter))]
	[System.Xml.Serialization.XmlRootAttribute("ParameterValue", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class ParameterValue {
		
		/// <summary>
		/// ValidFor is written as the validFor attribute with the XML Schema IDREF type, so its
		/// text is meant to match an ID-typed attribute elsewhere in the same document. Calendar.Id
		/// below is one attribute declared with DataType ID.
		/// </summary>
		private string validForField;
		
		private string instanceField;
		
		/// <summary>
		/// Result is an enum, which is a value type and can't be null, so "absent" is tracked
		/// separately in resultFieldSpecified.
		/// </summary>
		private ResultType resultField;
		
		private bool resultFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="validFor", DataType="IDREF")]
		public string ValidFor {
			get {
				return this.validForField;
			}
			set {
				this.validForField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("instance")]
		public string Instance {
			get {
				return this.instanceField;
			}
			set {
				this.instanceField = value;
			}
		}
		
		/// <summary>
		/// XmlSerializer writes the result attribute only while ResultSpecified is true, and sets
		/// ResultSpecified to true when it reads the attribute. For example, assigning Result alone
		/// leaves ResultSpecified false, so the attribute is dropped on write and a reader gets the
		/// enum's zero value back.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("result")]
		public ResultType Result {
			get {
				return this.resultField;
			}
			set {
				this.resultField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ResultSpecified {
			get {
				return this.resultFieldSpecified;
			}
			set {
				this.resultFieldSpecified = value;
			}
		}


        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public virtual ParameterValueType ParameterValueType
        {
            // This property is get-only, so XmlSerializer neither writes nor reads it; the kind
            // comes from the object's runtime class. The base returns None. DistributionParameter
            // and ConstantParameter do not override it, so they report None too. The concrete
            // subclasses in this file override it, e.g. ExpressionParameter returns Expression.
            get
            {
                return ParameterValueType.None;
            }
        }

	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("ExpressionParameter", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class ExpressionParameter : ParameterValue {
		
		/// <summary>
		/// The expression is kept as the raw text of the value attribute; nothing in this class
		/// parses or evaluates it, and null means the attribute is omitted.
		/// </summary>
		private string valueField;
		
		[System.Xml.Serialization.XmlAttributeAttribute("value")]
		public string Value {
			get {
				return this.valueField;
			}
			set {
				this.valueField = value;
			}
		}


        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                // Returns Expression regardless of the Value text, so even an ExpressionParameter
                // with a null or empty Value reports this kind.
                return ParameterValueType.Expression;
            }
        }


    }
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://paf/0.3")]
	public partial class TimeParameters {
		
		/// <summary>
		/// TimeParameters holds seven independent time settings, each a Parameter that is null
		/// until assigned or read. All seven properties carry Common.Cloneable with no CloneType
		/// argument, whereas the List properties elsewhere pass CollectionCloneItems.
		/// </summary>
		private Parameter transferTimeField;
		
		private Parameter queueTimeField;
		
		private Parameter waitTimeField;
		
		private Parameter setUpTimeField;
		
		private Parameter processingTimeField;
		
		private Parameter validationTimeField;
		
		private Parameter reworkTimeField;
		
		/// <summary>
		/// The order of the XmlElement and Cloneable attributes differs between these properties
		/// but has no effect; the element name comes only from the XmlElementAttribute string.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("TransferTime")]
		[Common.Cloneable]
		public Parameter TransferTime {
			get {
				return this.transferTimeField;
			}
			set {
				this.transferTimeField = value;
			}
		}
		
		[Common.Cloneable]
		[System.Xml.Serialization.XmlElementAttribute("QueueTime")]
		public Parameter QueueTime {
			get {
				return this.queueTimeField;
			}
			set {
				this.queueTimeField = value;
			}
		}
		
		[Common.Cloneable]
		[System.Xml.Serialization.XmlElementAttribute("WaitTime")]
		public Parameter WaitTime {
			get {
				return this.waitTimeField;
			}
			set {
				this.waitTimeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("SetUpTime")]
		[Common.Cloneable]
		public Parameter SetUpTime {
			get {
				return this.setUpTimeField;
			}
			set {
				this.setUpTimeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("ProcessingTime")]
		[Common.Cloneable]
		public Parameter ProcessingTime {
			get {
				return this.processingTimeField;
			}
			set {
				this.processingTimeField = value;
			}
		}
		
		[Common.Cloneable]
		[System.Xml.Serialization.XmlElementAttribute("ValidationTime")]
		public Parameter ValidationTime {
			get {
				return this.validationTimeField;
			}
			set {
				this.validationTimeField = value;
			}
		}
		
		[Common.Cloneable]
		[System.Xml.Serialization.XmlElementAttribute("ReworkTime")]
		public Parameter ReworkTime {
			get {
				return this.reworkTimeField;
			}
			set {
				this.reworkTimeField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://paf/0.3")]
	public partial class DistributionParameter : ParameterValue {
		
		/// <summary>
		/// Get the distribution parameter type
		/// </summary>
		public virtual DistributionType Type
		{
			// The base class reports Normal, the same value NormalDistribution returns. So Type
			// alone cannot tell a bare DistributionParameter from a NormalDistribution, while
			// ParameterValueType (None versus NormalDistribution) can. Like ParameterValueType,
			// this get-only property is not serialized.
			get
			{
				return DistributionType.Normal;
			}
		}
		
		
		private bool discreteField;
		
		/// <summary>
		/// Sets Discrete to false explicitly so the in-memory default agrees with the
		/// DefaultValue(false) declared on the property.
		/// </summary>
		public DistributionParameter() {
			this.discreteField = false;
		}
		
		/// <summary>
		/// Because of DefaultValue(false), XmlSerializer writes discrete only when it is true. A
		/// missing attribute on read leaves the false set by the constructor. This flag is
		/// inherited by every distribution subclass in this file.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("discrete")]
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool Discrete {
			get {
				return this.discreteField;
			}
			set {
				this.discreteField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("LogNormalDistribution", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class LogNormalDistribution : DistributionParameter {
		
		/// <summary>
		/// Each double here has its own Specified flag. A mean of 0 with MeanSpecified false
		/// produces no mean attribute at all, while MeanSpecified true writes mean="0". The flags,
		/// not the numbers, therefore tell an absent value from a zero.
		/// </summary>
		private double meanField;
		
		private bool meanFieldSpecified;
		
		private double standardDeviationField;
		
		private bool standardDeviationFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute("mean")]
		public double Mean {
			get {
				return this.meanField;
			}
			set {
				this.meanField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MeanSpecified {
			get {
				return this.meanFieldSpecified;
			}
			set {
				this.meanFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("standardDeviation")]
		public double StandardDeviation {
			get {
				return this.standardDeviationField;
			}
			set {
				this.standardDeviationField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool StandardDeviationSpecified {
			get {
				return this.standardDeviationFieldSpecified;
			}
			set {
				this.standardDeviationFieldSpecified = value;
			}
		}

        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                // Type gives LogNormal and ParameterValueType gives LogNormalDistribution, so
                // callers can switch on either to pick this class.
                return DistributionType.LogNormal;
            }
        }

        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.LogNormalDistribution;
            }
        }
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("TruncatedNormalDistribution", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class TruncatedNormalDistribution : DistributionParameter
    {
		
		/// <summary>
		/// TruncatedNormalDistribution has four optional doubles, each with its own Specified flag,
		/// so any subset of mean, standardDeviation, min and max can appear. For example, Minimum =
		/// 0 with MinimumSpecified = true and Maximum left unflagged writes min="0" and no max
		/// attribute. Values are stored exactly as assigned; this class does not compare min with
		/// max.
		/// </summary>
		private double meanField;
		
		private bool meanFieldSpecified;
		
		private double standardDeviationField;
		
		private bool standardDeviationFieldSpecified;
		
		private double minField;
		
		private bool minFieldSpecified;
		
		private double maxField;
		
		private bool maxFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute("mean")]
		public double Mean {
			get {
				return this.meanField;
			}
			set {
				this.meanField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MeanSpecified {
			get {
				return this.meanFieldSpecified;
			}
			set {
				this.meanFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("standardDeviation")]
		public double StandardDeviation {
			get {
				return this.standardDeviationField;
			}
			set {
				this.standardDeviationField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool StandardDeviationSpecified {
			get {
				return this.standardDeviationFieldSpecified;
			}
			set {
				this.standardDeviationFieldSpecified = value;
			}
		}
		
		/// <summary>
		/// The C# name Minimum maps to the shorter XML attribute name min, and Maximum maps to max.
		/// Renaming the properties leaves the XML unchanged; changing the attribute strings changes
		/// the wire format.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute("min")]
		public double Minimum {
			get {
				return this.minField;
			}
			set {
				this.minField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MinimumSpecified {
			get {
				return this.minFieldSpecified;
			}
			set {
				this.minFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("max")]
		public double Maximum {
			get {
				return this.maxField;
			}
			set {
				this.maxField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MaximumSpecified {
			get {
				return this.maxFieldSpecified;
			}
			set {
				this.maxFieldSpecified = value;
			}
		}


        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                // DistributionType.TruncatedNormal is distinct from the Normal value reported by
                // NormalDistribution and by the DistributionParameter base.
                return DistributionType.TruncatedNormal;
            }
        }


        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.TruncatedNormalDistribution;
            }
        }
	

	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://paf/0.3")]
	public partial class ConstantParameter : ParameterValue
    {
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("DurationParameter", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class DurationParameter : ConstantParameter {
		
		/// <summary>
		/// The value is held as a string but declared with the XML Schema duration type. The
		/// attribute text therefore takes the xs:duration lexical form, e.g. PT1H30M for ninety
		/// minutes. No conversion to TimeSpan or to any time unit happens in this class.
		/// </summary>
		private string valueField;
		
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="value", DataType="duration")]
		public string Value {
			get {
				return this.valueField;
			}
			set {
				this.valueField = value;
			}
		}


        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                // Duration is reported here even though the ConstantParameter base itself reports
                // None; the override is what marks this subclass.
                return ParameterValueType.Duration;
            }
        }

	}

	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("WeibullDistribution", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class WeibullDistribution : DistributionParameter {
		
		/// <summary>
		/// Shape and scale follow the same value-plus-Specified pairing as the other distributions.
		/// A Weibull written with only ShapeSpecified true carries a shape attribute and no scale
		/// attribute.
		/// </summary>
		private double shapeField;
		
		private bool shapeFieldSpecified;
		
		private double scaleField;
		
		private bool scaleFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute("shape")]
		public double Shape {
			get {
				return this.shapeField;
			}
			set {
				this.shapeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ShapeSpecified {
			get {
				return this.shapeFieldSpecified;
			}
			set {
				this.shapeFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("scale")]
		public double Scale {
			get {
				return this.scaleField;
			}
			set {
				this.scaleField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ScaleSpecified {
			get {
				return this.scaleFieldSpecified;
			}
			set {
				this.scaleFieldSpecified = value;
			}
		}


        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                return DistributionType.Weibull;
            }
        }

        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.WeibullDistribution;
            }
        }

	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://paf/0.3")]
	public partial class VendorExtension {
		
		/// <summary>
		/// NonSerialized keeps the DOM node out of runtime serialization driven by
		/// SerializableAttribute, so after such a round trip Any and AnyAttr come back null while
		/// Name survives. XmlSerializer ignores NonSerialized and still reads and writes these
		/// through the public properties.
		/// </summary>
		[NonSerialized]
		private System.Xml.XmlElement anyField;
		
		private string nameField;
		
		[NonSerialized]
		private System.Xml.XmlAttribute[] anyAttrField;
		
		/// <summary>
		/// XmlAnyElement makes XmlSerializer store an unmapped child element here on read and write
		/// it back out on write. Because the property is a single XmlElement rather than an array,
		/// it holds one element.
		/// </summary>
		[System.Xml.Serialization.XmlAnyElementAttribute()]
		public System.Xml.XmlElement Any {
			get {
				return this.anyField;
			}
			set {
				this.anyField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("name")]
		public string Name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}
		
		/// <summary>
		/// Collects the attributes on this element that no other member maps (every attribute
		/// except name), and writes them back on serialization. The array is null when there are
		/// none.
		/// </summary>
		[System.Xml.Serialization.XmlAnyAttributeAttribute()]
		public System.Xml.XmlAttribute[] AnyAttr {
			get {
				return this.anyAttrField;
			}
			set {
				this.anyAttrField = value;
			}
		}
	}

    /// <summary>
    /// Class for parameters
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://paf/0.3")]
    public partial class Parameter
    {

        /// <summary>
        /// The list is created empty in the constructor and replaced only through the setter.
        /// Assigning null makes Items null, which code iterating it must then handle.
        /// </summary>
        private List<ParameterValue> itemsField;

        private bool kpiField;

        private bool slaField;

        private List<ResultType> resultRequestField;

        /// <summary>
        /// Each element name maps to one concrete class. On read, a NormalDistribution element
        /// becomes a NormalDistribution object; on write, each item's runtime class picks its
        /// element name. Items keep document order and may mix kinds, e.g. a NumericParameter
        /// followed by a TriangularDistribution. An element whose name is not listed here is
        /// skipped on read rather than mapped, so a new value class needs an entry here and in
        /// UserDistributionDataPoint.Item.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("NormalDistribution", typeof(NormalDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("UserDistribution", typeof(UserDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("NumericParameter", typeof(NumericParameter))]
        [System.Xml.Serialization.XmlElementAttribute("BooleanParameter", typeof(BooleanParameter))]
        [System.Xml.Serialization.XmlElementAttribute("EnumParameter", typeof(EnumParameter))]
        [System.Xml.Serialization.XmlElementAttribute("ErlangDistribution", typeof(ErlangDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("StringParameter", typeof(StringParameter))]
        [System.Xml.Serialization.XmlElementAttribute("TriangularDistribution", typeof(TriangularDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("WeibullDistribution", typeof(WeibullDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("PoissonDistribution", typeof(PoissonDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("LogNormalDistribution", typeof(LogNormalDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("TruncatedNormalDistribution", typeof(TruncatedNormalDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("ExpressionParameter", typeof(ExpressionParameter))]
        [System.Xml.Serialization.XmlElementAttribute("UniformDistribution", typeof(UniformDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("NegativeExponentialDistribution", typeof(NegativeExponentialDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("GammaDistribution", typeof(GammaDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("ParameterValue", typeof(ParameterValue))]
        [System.Xml.Serialization.XmlElementAttribute("FloatingParameter", typeof(FloatingParameter))]
        [System.Xml.Serialization.XmlElementAttribute("BetaDistribution", typeof(BetaDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("DateTimeParameter", typeof(DateTimeParameter))]
        [System.Xml.Serialization.XmlElementAttribute("BinomialDistribution", typeof(BinomialDistribution))]
        [System.Xml.Serialization.XmlElementAttribute("DurationParameter", typeof(DurationParameter))]
        [Common.Cloneable(Common.CloneType.CollectionCloneItems)]
        public List<ParameterValue> Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        /// <summary>
        /// Both kpi and sla default to false and, because of DefaultValue(false), are written only
        /// when true. Neither carries Common.Cloneable, unlike Items and ResultRequest.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("kpi")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Kpi
        {
            get
            {
                return this.kpiField;
            }
            set
            {
                this.kpiField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("sla")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Sla
        {
            get
            {
                return this.slaField;
            }
            set
            {
                this.slaField = value;
            }
        }

        /// <summary>
        /// Each ResultType in the list becomes its own ResultRequest element, in list order. For
        /// example, two entries produce two sibling ResultRequest elements, and an empty list
        /// writes none.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ResultRequest")]
        [Common.Cloneable(Common.CloneType.CollectionCloneItems)]
        public List<ResultType> ResultRequest
        {
            get
            {
                return this.resultRequestField;
            }
            set
            {
                this.resultRequestField = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Parameter()
        {
            // The lists start empty so code can Add without a null check. A Parameter read from
            // XML with no value or ResultRequest elements then ends up with empty lists rather
            // than null. The explicit false assignments match the DefaultValue(false)
            // declarations, so an unwritten kpi or sla reads back as false.
            this.kpiField = false;
            this.slaField = false;
            itemsField = new List<ParameterValue>();
            resultRequestField = new List<ResultType>();
        }
    }

    [System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	public partial class GlobalParameter : Parameter {
		
		/// <summary>
		/// GlobalParameter adds a property attribute to everything inherited from Parameter. Items,
		/// kpi, sla and ResultRequest serialize exactly as they do for a plain Parameter, and a
		/// null Property simply omits the attribute.
		/// </summary>
		private string propertyField;
		
		[System.Xml.Serialization.XmlAttributeAttribute("property")]
		public string Property {
			get {
				return this.propertyField;
			}
			set {
				this.propertyField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("GammaDistribution", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class GammaDistribution : DistributionParameter {
		
		/// <summary>
		/// Shape and scale use the value-plus-Specified pairing. Type reports Gamma and
		/// ParameterValueType reports GammaDistribution.
		/// </summary>
		private double shapeField;
		
		private bool shapeFieldSpecified;
		
		private double scaleField;
		
		private bool scaleFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute("shape")]
		public double Shape {
			get {
				return this.shapeField;
			}
			set {
				this.shapeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ShapeSpecified {
			get {
				return this.shapeFieldSpecified;
			}
			set {
				this.shapeFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("scale")]
		public double Scale {
			get {
				return this.scaleField;
			}
			set {
				this.scaleField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ScaleSpecified {
			get {
				return this.scaleFieldSpecified;
			}
			set {
				this.scaleFieldSpecified = value;
			}
		}


        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                return DistributionType.Gamma;
            }
        }
        
        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.GammaDistribution;
            }
        }

	}

	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("ErlangDistribution", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class ErlangDistribution : DistributionParameter {
		
		private double meanField;
		
		private bool meanFieldSpecified;
		
		/// <summary>
		/// k is stored as a double, not an integer, so a value such as 2.5 is kept as given. It is
		/// written as the k attribute only while KSpecified is true.
		/// </summary>
		private double kField;
		
		private bool kFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute("mean")]
		public double Mean {
			get {
				return this.meanField;
			}
			set {
				this.meanField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MeanSpecified {
			get {
				return this.meanFieldSpecified;
			}
			set {
				this.meanFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("k")]
		public double K {
			get {
				return this.kField;
			}
			set {
				this.kField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool KSpecified {
			get {
				return this.kFieldSpecified;
			}
			set {
				this.kFieldSpecified = value;
			}
		}

        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                return DistributionType.Erlang;
            }
        }

        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.ErlangDistribution;
            }
        }

	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://paf/0.3")]
	public partial class PriorityParameters {
		
		/// <summary>
		/// PriorityParameters holds two Parameters, both tagged with Common.Cloneable and both null
		/// until assigned or read from an Interruptible or Priority element.
		/// </summary>
		private Parameter interruptibleField;
		
		private Parameter priorityField;
		
		[Common.Cloneable]
		[System.Xml.Serialization.XmlElementAttribute("Interruptible")]
		public Parameter Interruptible {
			get {
				return this.interruptibleField;
			}
			set {
				this.interruptibleField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("Priority")]
		[Common.Cloneable]
		public Parameter Priority {
			get {
				return this.priorityField;
			}
			set {
				this.priorityField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("NumericParameter", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class NumericParameter : ConstantParameter {
		
		/// <summary>
		/// Value is a 64-bit integer, so fractional text such as 2.5 in the value attribute cannot
		/// be read into it. When the attribute is absent, Value stays 0 and ValueSpecified stays
		/// false.
		/// </summary>
		private long valueField;
		
		private bool valueFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute("value")]
		public long Value {
			get {
				return this.valueField;
			}
			set {
				this.valueField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ValueSpecified {
			get {
				return this.valueFieldSpecified;
			}
			set {
				this.valueFieldSpecified = value;
			}
		}


        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.Numeric;
            }
        }


	}

	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("NormalDistribution", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class NormalDistribution : DistributionParameter {
		
		private double meanField;
		
		private bool meanFieldSpecified;
		
		private double standardDeviationField;
		
		private bool standardDeviationFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute("mean")]
		public double Mean {
			get {
				return this.meanField;
			}
			set {
				this.meanField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MeanSpecified {
			get {
				return this.meanFieldSpecified;
			}
			set {
				this.meanFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("standardDeviation")]
		public double StandardDeviation {
			get {
				return this.standardDeviationField;
			}
			set {
				this.standardDeviationField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool StandardDeviationSpecified {
			get {
				return this.standardDeviationFieldSpecified;
			}
			set {
				this.standardDeviationFieldSpecified = value;
			}
		}


        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                // Returns Normal, the same value the DistributionParameter base gives, so use
                // ParameterValueType to single out this class.
                return DistributionType.Normal;
            }
        }

        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.NormalDistribution;
            }
        }
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://paf/0.3")]
	public partial class ScenarioParameters {
		
		/// <summary>
		/// Start and Duration are ordinary Parameters, so each may hold any value kind listed on
		/// Parameter.Items, for example a DurationParameter or an ExpressionParameter.
		/// </summary>
		private Parameter startField;
		
		private Parameter durationField;
		
		private List<GlobalParameter> globalParametersField;
		
		/// <summary>
		/// replication, seed and baseTimeUnit are value types, each paired with a Specified flag.
		/// For example, Seed = 42 without SeedSpecified = true writes no seed attribute, and
		/// reading it back gives 0.
		/// </summary>
		private int replicationField;
		
		private bool replicationFieldSpecified;
		
		private long seedField;
		
		private bool seedFieldSpecified;
		
		private TimeUnit baseTimeUnitField;
		
		private bool baseTimeUnitFieldSpecified;
		
		/// <summary>
		/// As a string, baseCurrencyUnit needs no Specified flag; a null value omits the attribute.
		/// </summary>
		private string baseCurrencyUnitField;
		
		[System.Xml.Serialization.XmlElementAttribute("Start")]
		[Common.Cloneable]
		public Parameter Start {
			get {
				return this.startField;
			}
			set {
				this.startField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("Duration")]
		[Common.Cloneable]
		public Parameter Duration {
			get {
				return this.durationField;
			}
			set {
				this.durationField = value;
			}
		}
		
		/// <summary>
		/// Each GlobalParameter in the list is written as its own GlobalParameter element, in list
		/// order; the CollectionCloneItems marker matches the other list properties.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("GlobalParameter")]
		[Common.Cloneable(Common.CloneType.CollectionCloneItems)]
		public List<GlobalParameter> GlobalParameters {
			get {
				return this.globalParametersField;
			}
			set {
				this.globalParametersField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("replication")]
		public int Replication {
			get {
				return this.replicationField;
			}
			set {
				this.replicationField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ReplicationSpecified {
			get {
				return this.replicationFieldSpecified;
			}
			set {
				this.replicationFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("seed")]
		public long Seed {
			get {
				return this.seedField;
			}
			set {
				this.seedField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool SeedSpecified {
			get {
				return this.seedFieldSpecified;
			}
			set {
				this.seedFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("baseTimeUnit")]
		public TimeUnit BaseTimeUnit {
			get {
				return this.baseTimeUnitField;
			}
			set {
				this.baseTimeUnitField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool BaseTimeUnitSpecified {
			get {
				return this.baseTimeUnitFieldSpecified;
			}
			set {
				this.baseTimeUnitFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("baseCurrencyUnit")]
		public string BaseCurrencyUnit {
			get {
				return this.baseCurrencyUnitField;
			}
			set {
				this.baseCurrencyUnitField = value;
			}
		}

        /// <summary>
        /// Constructor
        /// </summary>
        public ScenarioParameters()
        {
            // Only the list is initialized. Start and Duration stay null, and the numeric
            // attributes stay at zero with their Specified flags false until set.
            globalParametersField = new List<GlobalParameter>();
        }
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	public partial class InstanceParameters : Parameter
    {
		/// <summary>
		/// InstanceParameters adds a name attribute to the inherited Parameter members; a null Name
		/// is omitted on write.
		/// </summary>
		private string nameField;
		
		[System.Xml.Serialization.XmlAttributeAttribute("name")]
		public string Name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://paf/0.3")]
	public partial class Calendar {
		
		private string idField;
		
		private string nameField;
		
		private string valueField;
		
		/// <summary>
		/// Id uses the XML Schema ID type, so by those rules it is unique within a document and can
		/// be the target of IDREF-typed attributes such as ParameterValue.ValidFor.
		/// </summary>
		[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="id", DataType="ID")]
		public string Id {
			get {
				return this.idField;
			}
			set {
				this.idField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("name")]
		public string Name {
			get {
				return this.nameField;
			}
			set {
				this.nameField = value;
			}
		}
		
		/// <summary>
		/// XmlText maps this to the element's character content rather than to an attribute. The
		/// text inside a Calendar element round-trips here unparsed.
		/// </summary>
		[System.Xml.Serialization.XmlTextAttribute()]
		public string Value {
			get {
				return this.valueField;
			}
			set {
				this.valueField = value;
			}
		}
	}

	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://paf/0.3", IsNullable=false)]
	public partial class UserDistributionDataPoint {
		
		private ParameterValue itemField;
		
		/// <summary>
		/// Probability is a float with a Specified flag. An unflagged probability is not written,
		/// and reading a data point without one leaves it 0 and ProbabilitySpecified false.
		/// </summary>
		private float probabilityField;
		
		private bool probabilityFieldSpecified;
		
		/// <summary>
		/// These are the same 22 element names and classes as on Parameter.Items, so a data point
		/// can hold any value kind, including a nested UserDistribution. Unlike Items this is a
		/// single value, not a list, so each data point maps only one of these elements.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("BetaDistribution", typeof(BetaDistribution))]
		[System.Xml.Serialization.XmlElementAttribute("PoissonDistribution", typeof(PoissonDistribution))]
		[System.Xml.Serialization.XmlElementAttribute("StringParameter", typeof(StringParameter))]
		[System.Xml.Serialization.XmlElementAttribute("TriangularDistribution", typeof(TriangularDistribution))]
		[System.Xml.Serialization.XmlElementAttribute("WeibullDistribution", typeof(WeibullDistribution))]
		[System.Xml.Serialization.XmlElementAttribute("BinomialDistribution", typeof(BinomialDistribution))]
		[System.Xml.Serialization.XmlElementAttribute("BooleanParameter", typeof(BooleanParameter))]
		[System.Xml.Serialization.XmlElementAttribute("DateTimeParameter", typeof(DateTimeParameter))]
		[System.Xml.Serialization.XmlElementAttribute("DurationParameter", typeof(DurationParameter))]
		[System.Xml.Serialization.XmlElementAttribute("EnumParameter", typeof(EnumParameter))]
		[System.Xml.Serialization.XmlElementAttribute("ErlangDistribution", typeof(ErlangDistribution))]
		[System.Xml.Serialization.XmlElementAttribute("ExpressionParameter", typeof(ExpressionParameter))]
		[System.Xml.Serialization.XmlElementAttribute("FloatingParameter", typeof(FloatingParameter))]
		[System.Xml.Serialization.XmlElementAttribute("GammaDistribution", typeof(GammaDistribution))]
		[System.Xml.Serialization.XmlElementAttribute("LogNormalDistribution", typeof(LogNormalDistribution))]
		[System.Xml.Serialization.XmlElementAttribute("NegativeExponentialDistribution", typeof(NegativeExponentialDistribution))]
		[System.Xml.Serialization.XmlElementAttribute("NormalDistribution", typeof(NormalDistribution))]
		[System.Xml.Serialization.XmlElementAttribute("NumericParameter", typeof(NumericParameter))]
		[System.Xml.Serialization.XmlElementAttribute("ParameterValue", typeof(ParameterValue))]
		[System.Xml.Serialization.XmlElementAttribute("TruncatedNormalDistribution", typeof(TruncatedNormalDistribution))]
		[System.Xml.Serialization.XmlElementAttribute("UniformDistribution", typeof(UniformDistribution))]
		[System.Xml.Serialization.XmlElementAttribute("UserDistribution", typeof(UserDistribution))]
		public ParameterValue Item {
			get {
				return this.itemField;
			}
			set {
				this.itemField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("probability")]
		public float Probability {
			get {
				return this.probabilityField;
			}
			set {
				this.probabilityField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ProbabilitySpecified {
			get {
				return this.probabilityFieldSpecified;
			}
			set {
				this.probabilityFieldSpecified = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("UserDistribution", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class UserDistribution : DistributionParameter {
		
		private List<UserDistributionDataPoint> userDistributionDataPointField;
		
		public UserDistribution()
        {
			// The list starts empty, so a UserDistribution read without any data point elements
			// has an empty list, not null.
			this.userDistributionDataPointField = new List<UserDistributionDataPoint>();
		}
		
		/// <summary>
		/// Each point becomes its own UserDistributionDataPoint element in list order. This class
		/// does not check that the point probabilities add up to any total.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("UserDistributionDataPoint")]
		public List<UserDistributionDataPoint> UserDistributionDataPoint {
			get {
				return this.userDistributionDataPointField;
			}
			set {
				this.userDistributionDataPointField = value;
			}
		}

        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                return DistributionType.User;
            }
        }

        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.UserDistribution;
            }
        }

    }
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("TriangularDistribution", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class TriangularDistribution : DistributionParameter {
		
		/// <summary>
		/// mostLikely, min and max are each optional through their Specified flags. Values are
		/// stored as assigned; this class does not check their ordering.
		/// </summary>
		private double mostLikelyField;
		
		private bool mostLikelyFieldSpecified;
		
		private double minField;
		
		private bool minFieldSpecified;
		
		private double maxField;
		
		private bool maxFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute("mostLikely")]
		public double MostLikely {
			get {
				return this.mostLikelyField;
			}
			set {
				this.mostLikelyField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MostLikelySpecified {
			get {
				return this.mostLikelyFieldSpecified;
			}
			set {
				this.mostLikelyFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("min")]
		public double Minimum {
			get {
				return this.minField;
			}
			set {
				this.minField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MinimumSpecified {
			get {
				return this.minFieldSpecified;
			}
			set {
				this.minFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("max")]
		public double Maximum {
			get {
				return this.maxField;
			}
			set {
				this.maxField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MaximumSpecified {
			get {
				return this.maxFieldSpecified;
			}
			set {
				this.maxFieldSpecified = value;
			}
		}
		

        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                return DistributionType.Triangular;
            }
        }

        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.TriangularDistribution;
            }
        }


	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("NegativeExponentialDistribution", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class NegativeExponentialDistribution : DistributionParameter {
		
		/// <summary>
		/// This distribution has a single optional mean attribute. With MeanSpecified false it
		/// serializes as an element with no mean attribute.
		/// </summary>
		private double meanField;
		
		private bool meanFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute("mean")]
		public double Mean {
			get {
				return this.meanField;
			}
			set {
				this.meanField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MeanSpecified {
			get {
				return this.meanFieldSpecified;
			}
			set {
				this.meanFieldSpecified = value;
			}
		}

        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                return DistributionType.NegativeExponential;
            }
        }

        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.NegativeExponentialDistribution;
            }
        }

	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("BooleanParameter", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class BooleanParameter : ConstantParameter {
		
		/// <summary>
		/// false and absent look the same in Value alone. Value false with ValueSpecified true
		/// writes value="false"; with ValueSpecified false no attribute is written, and a reader
		/// then sees false with ValueSpecified false.
		/// </summary>
		private bool valueField;
		
		private bool valueFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute("value")]
		public bool Value {
			get {
				return this.valueField;
			}
			set {
				this.valueField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ValueSpecified {
			get {
				return this.valueFieldSpecified;
			}
			set {
				this.valueFieldSpecified = value;
			}
		}


        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                return ParameterValueType.Boolean;
            }
        }

	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://paf/0.3")]
	public partial class ResourceParameters {
		
		private Parameter selectionField;
		
		private Parameter availabilityField;
		
		private Parameter quantityField;
		
		private List<Parameter> roleField;
		
		/// <summary>
		/// Only Role is pre-created. Selection, Availability and Quantity stay null until assigned
		/// or read.
		/// </summary>
		public ResourceParameters()
        {
			this.roleField = new List<Parameter>();
		}
		
		[System.Xml.Serialization.XmlElementAttribute("Selection")]
		[Common.Cloneable]
		public Parameter Selection {
			get {
				return this.selectionField;
			}
			set {
				this.selectionField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("Availability")]
		[Common.Cloneable]
		public Parameter Availability {
			get {
				return this.availabilityField;
			}
			set {
				this.availabilityField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("Quantity")]
		[Common.Cloneable]
		public Parameter Quantity {
			get {
				return this.quantityField;
			}
			set {
				this.quantityField = value;
			}
		}
		
		/// <summary>
		/// Each Parameter in Role becomes its own Role element in list order, and an empty list
		/// writes none.
		/// </summary>
		[System.Xml.Serialization.XmlElementAttribute("Role")]
		[Common.Cloneable(Common.CloneType.CollectionCloneItems)]
		public List<Parameter> Role {
			get {
				return this.roleField;
			}
			set {
				this.roleField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://paf/0.3")]
	public partial class CostParameters {
		
		/// <summary>
		/// CostParameters holds two Parameters that are null until assigned or read, and both are
		/// tagged with Common.Cloneable.
		/// </summary>
		private Parameter fixedCostField;
		
		private Parameter unitCostField;
		
		[System.Xml.Serialization.XmlElementAttribute("FixedCost")]
		[Common.Cloneable]
		public Parameter FixedCost {
			get {
				return this.fixedCostField;
			}
			set {
				this.fixedCostField = value;
			}
		}
		
		[Common.Cloneable]
		[System.Xml.Serialization.XmlElementAttribute("UnitCost")]
		public Parameter UnitCost {
			get {
				return this.unitCostField;
			}
			set {
				this.unitCostField = value;
			}
		}
	}
	
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://paf/0.3")]
	[System.Xml.Serialization.XmlRootAttribute("UniformDistribution", Namespace="http://paf/0.3", IsNullable=false)]
	public partial class UniformDistribution : DistributionParameter {
		
		/// <summary>
		/// min and max are each optional through their Specified flags, so a UniformDistribution
		/// may carry either, both or neither; this class does not compare them.
		/// </summary>
		private double minField;
		
		private bool minFieldSpecified;
		
		private double maxField;
		
		private bool maxFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute("min")]
		public double Minimum {
			get {
				return this.minField;
			}
			set {
				this.minField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MinimumSpecified {
			get {
				return this.minFieldSpecified;
			}
			set {
				this.minFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute("max")]
		public double Maximum {
			get {
				return this.maxField;
			}
			set {
				this.maxField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MaximumSpecified {
			get {
				return this.maxFieldSpecified;
			}
			set {
				this.maxFieldSpecified = value;
			}
		}

        /// <summary>
        /// Get the distribution parameter type
        /// </summary>
        public override DistributionType Type
        {
            get
            {
                return DistributionType.Uniform;
            }
        }

        /// <summary>
        /// Get the parameter value type
        /// </summary>
        public override ParameterValueType ParameterValueType
        {
            get
            {
                // UniformDistribution pairs with DistributionType.Uniform in Type, so both
                // properties identify this class.
                return ParameterValueType.UniformDistribution;
            }
        }

	}
}
