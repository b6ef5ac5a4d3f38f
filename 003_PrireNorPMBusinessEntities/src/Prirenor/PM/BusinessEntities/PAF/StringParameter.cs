/*
 * Holds a constant string as the value attribute; unlike the other constants it has no Specified
 * flag, since a null string is simply not written.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.PAF
{  
	[Serializable]
	[XmlRoot("StringParameter",Namespace="http://paf/0.3",IsNullable=false)]
	[XmlType(AnonymousType=true,Namespace="http://paf/0.3")]
	public class StringParameter : ConstantParameter
	{
		[XmlAttribute("value")]
		public string Value {get;set;}

		public override ParameterValueType ParameterValueType
		{
			get {return ParameterValueType.String;}
		}
		
		public StringParameter()
		{
		}
	}
}
