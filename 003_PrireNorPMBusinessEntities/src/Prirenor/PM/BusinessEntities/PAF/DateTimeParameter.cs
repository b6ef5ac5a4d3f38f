/*
 * Holds a constant date and time as the value attribute of a DateTimeParameter element; because
 * DateTime cannot be null, ValueSpecified must be true for the attribute to be written.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.PAF
{  
	[Serializable]
	[XmlRoot("DateTimeParameter",Namespace="http://paf/0.3",IsNullable=false)]
	[XmlType(AnonymousType=true,Namespace="http://paf/0.3")]
	public class DateTimeParameter : ConstantParameter
	{
		[XmlAttribute("value")]
		public DateTime Value {get;set;}
		[XmlIgnore]
		public bool ValueSpecified {get;set;}

		public override ParameterValueType ParameterValueType
		{
			get {return ParameterValueType.DateTime;}
		}
		
		public DateTimeParameter()
		{
		}
	}
}
