/*
 * Holds a constant double as the value attribute of a FloatingParameter element, written only when
 * ValueSpecified is true, so an unset value is distinct from 0.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.PAF
{  

	[Serializable]
	[XmlType(AnonymousType=true,Namespace="http://paf/0.3")]
	[XmlRoot("FloatingParameter",Namespace="http://paf/0.3",IsNullable=false)]
	public class FloatingParameter : ConstantParameter
	{
		[XmlAttribute("value")]
		public double Value {get;set;}
		[XmlIgnore]
		public bool ValueSpecified {get;set;}

		public override ParameterValueType ParameterValueType
		{
			get {return ParameterValueType.Floating;}
		}
		
		public FloatingParameter()
		{
		}
	}
}
