/*
 * Time units, serialized by member name, such as ms or hour.
 */
using System;
using System.Xml.Serialization;

namespace Prirenor.PM.BusinessEntities.PAF
{  
	[Serializable]
	[XmlType(Namespace="http://paf/0.3")]
	public enum TimeUnit
	{
		ms,
		s,
		min,
		hour,
		day,
		year
	}
}
