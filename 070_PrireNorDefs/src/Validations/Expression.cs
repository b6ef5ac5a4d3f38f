/*
 * Leaf of a Condition tree: an xpath element plus ordered Parameter entries, read as parameter
 * elements inside a parameters wrapper.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.Defs.Validations
{
	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	[XmlRoot("expression")]
	public class Expression
	{
		private string xpathExpression;
		/// <summary>
		/// Starts empty, so an expression without parameters still has a list to iterate.
		/// </summary>
		private List<Parameter> parameters = new List<Parameter>();

		/// <summary>
		/// 
		/// </summary>
		[XmlElement("xpath")]
		public string XpathExpression
		{
			get{ return xpathExpression; }
			set{ xpathExpression = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[XmlArray("parameters")]
		[XmlArrayItem("parameter", typeof(Parameter))]
		public List<Parameter> Parameters
		{
			get{ return parameters; }
			set{parameters = value;}
		}
	}
}
