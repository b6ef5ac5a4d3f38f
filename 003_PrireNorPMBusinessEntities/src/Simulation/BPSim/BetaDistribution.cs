// BPSim copy of the PAF type of the same name (the BPSim classes are the PAF classes under a new namespace).
using System;
using System.Xml;
using System.Xml.Serialization;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{  
	[Serializable]
	[XmlType(AnonymousType=true,Namespace="http://www.bpsim.org/schemas/1.0")]
	[XmlRoot("BetaDistribution",Namespace="http://www.bpsim.org/schemas/1.0",IsNullable=false)]
	public class BetaDistribution : DistributionParameter
	{
		/// <summary>
		/// Each attribute has its own Specified flag, so shape and scale are written or left out
		/// independently.
		/// </summary>
		[XmlAttribute("shape")]
		public double Shape {get;set;}
		[XmlIgnore]
		public bool ShapeSpecified {get;set;}

		[XmlAttribute("scale")]
		public double Scale {get;set;}
		[XmlIgnore]
		public bool ScaleSpecified {get;set;}

        public override DistributionType Type { get { return DistributionType.Beta; } }

		public override ParameterValueType ParameterValueType
		{
			get {return ParameterValueType.BetaDistribution;}
		}

		public BetaDistribution()
		{
		}
	}
}
