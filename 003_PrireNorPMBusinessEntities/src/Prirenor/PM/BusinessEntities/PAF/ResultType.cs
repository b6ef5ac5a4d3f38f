/*
 * Kinds of aggregate result; @enum escapes the C# keyword and is serialized as enum.
 */
using System;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.PAF
{  
	[Serializable]
	[XmlType(Namespace="http://paf/0.3")]
	public enum ResultType
	{
		@enum,
		min,
		max,
		mean,
		count,
		sum
	}
}
