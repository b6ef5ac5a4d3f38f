/*
 * Node of a validation condition tree: Join holds how the children combine, and Conditions keeps
 * Expression leaves and nested Condition nodes in one ordered list.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace PrireNor.Defs.Validations
{
	/// <summary>
	/// 
	/// </summary>
	[Serializable]
	[XmlRoot("condition")]
	public class Condition
	{
		/// <summary>
		/// XmlSerializer picks Expression or Condition for each child from its element name.
		/// </summary>
		private ArrayList m_conditions = new ArrayList();
		private string m_join;

		/// <summary>
		/// 
		/// </summary>
		[XmlAttribute("join")]
		public string Join
		{
			get{ return m_join; }
			set{ m_join = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[XmlElement(typeof(Expression),ElementName="expression")]
		[XmlElement(typeof(Condition),ElementName="condition")]
		public ArrayList Conditions
		{
			get{ return m_conditions; }
			set{ m_conditions = value; }
		}
	}
}
