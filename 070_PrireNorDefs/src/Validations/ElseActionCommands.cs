/*
 * Else branch of a ContainerAction: actionCommand elements sit directly under elseActionCommands
 * with no extra wrapper, plus an Automatic flag.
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
	[XmlRoot("elseActionCommands")]
	public class ElseActionCommands
	{
		private ArrayList m_ActionCommands = new ArrayList();
		/// <summary>
		/// True by default, so it stays true unless the XML attribute sets false.
		/// </summary>
		private bool m_automatic = true;

		/// <summary>
		/// 
		/// </summary>
		[XmlElement("actionCommand",typeof(ActionCommand))]
		public ArrayList ActionCommands
		{
			get { return m_ActionCommands; }
			set { m_ActionCommands = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[XmlAttribute("automatic")] 
		public bool Automatic
		{
			get { return m_automatic; }
			set { m_automatic = value; }
		}
	}
}
