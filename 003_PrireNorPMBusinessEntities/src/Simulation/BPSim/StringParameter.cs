// BPSim copy of the PAF type of the same name (the BPSim classes are the PAF classes under a new namespace).
using System;
using System.Xml;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{  
	[Serializable]
	[XmlRoot("StringParameter",Namespace="http://www.bpsim.org/schemas/1.0",IsNullable=false)]
	[XmlType(AnonymousType=true,Namespace="http://www.bpsim.org/schemas/1.0")]
	public class StringParameter : ConstantParameter
	{
		/// <summary>
		/// The value is written as an attribute; a null value leaves the attribute out.
		/// </summary>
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
