/*
 * XML definition of one conditional action: a Condition, the ActionCommands list, an else branch,
 * and Dependencies as xpath strings. XpathContext is XmlIgnore, so it lives only in memory.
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
	[XmlRoot("item")]
	public class ContainerAction : ICloneable
	{		
		/// <summary>
		/// Every reference field starts non-null, so XML that omits an element still yields an
		/// empty condition, list or else branch instead of null.
		/// </summary>
		private Condition m_condition				= new Condition();		
		private ArrayList m_ActionCommands			= new ArrayList();
		private ArrayList m_dependencies			= new ArrayList();
		private ElseActionCommands m_elseActionCommands = new ElseActionCommands();
		private string m_xpathContext;
		private string _description;
		private string _render;

		/// <summary>
		/// Action description
		/// </summary>
		[XmlAttribute("description")]
		public string Description
		{
			get{ return _description; }
			set{ _description = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[XmlElement(typeof(ElseActionCommands),ElementName="elseActionCommands")]
        public ElseActionCommands ElseActionCommands
		{
			get{ return m_elseActionCommands; }
			set{ m_elseActionCommands = value; }

		}

		/// <summary>
		/// 
		/// </summary>
		[XmlIgnore]
		public string XpathContext
		{
			get{ return m_xpathContext; }
			set{ m_xpathContext = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[XmlArray("actionCommands")]
		[XmlArrayItem("actionCommand",typeof(ActionCommand))]
		public ArrayList ActionCommands
		{
			get { return m_ActionCommands; }
			set { m_ActionCommands = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[XmlArray("dependencies")]
		[XmlArrayItem("xpath", typeof(String))]
		public ArrayList Dependencies
		{
			// Each entry is a string written as an xpath element inside a dependencies wrapper.
			get { return m_dependencies; }
			set { m_dependencies = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[XmlElement(typeof(Condition), ElementName="condition")]
		public Condition Condition
		{
			get { return m_condition; }
			set { m_condition = value; }
		}

		/// <summary>
		/// Gets or sets the render.
		/// </summary>
		/// <value>The render.</value>
		[XmlAttribute("render")]
		public string Render {
			get { return _render; }
			set { _render = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
	    public object Clone()
	    {
			// MemberwiseClone copies references: the clone shares the same Condition, ArrayLists
			// and ElseActionCommands, so adding a command through one is seen by the other, while
			// assigning a new value to a property is not.
			return this.MemberwiseClone() as ContainerAction;
	    }

	}
}
