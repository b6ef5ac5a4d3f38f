using System;
using System.Xml.Serialization;

namespace PrireNor.Defs.Validations
{
	/// <summary>
	/// Action command
	/// </summary>
	[Serializable]
	[XmlRoot("actionCommand")]
	public class ActionCommand
	{
		private string m_xpath;
		private string m_command;
		private string m_argument;
		private string m_argumentType;
		/// <summary>
		/// Typed object but serialized only as a string element, so a non-string value cannot be
		/// written to XML.
		/// </summary>
		private object m_container;

		/// <summary>
		/// 
		/// </summary>
		[XmlElement("xpath")]
		public string Xpath
		{
			get { return m_xpath; }
			set { m_xpath = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[XmlElement("command")]
		public string Command
		{
			get{ return m_command; }
			set{ m_command = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[XmlElement("argument")]
		public string Argument
		{
			get{ return m_argument; }
			set{ m_argument = value; }
		}

		/// <summary>
		/// general-value, 
		/// metadata-operation (expression with xpath-statement or formula),
		/// xpath (runtime-value)
		/// </summary>
		[XmlElement("argumentType")]
		public string ArgumentType
		{
			get { return m_argumentType; }
			set { m_argumentType = value; }
		}

		/// <summary>
		/// Optional container specification. This property expresses that either the command is not applied to the control 
		/// specified in the xpath element, but to another render. Specially useful for commands to show, hide, enable or
		/// disable - controls given a xpath reference- whose render is excluded from the page rendering; this allows to
		/// specify the name of the container in charge of showing the control's editor.
		/// When applying the validation command, containers are those properties found within the document's runtime metadata. 
		/// </summary>		
		[XmlElement(typeof(String), ElementName="container")]
		public object Container{
			get{ return m_container; }
			set{ m_container = value; }
		}

        // This property is to set container id for example if its a control in a grid, it's going to be rowId^^^^controlId
        /// <summary>
        /// 
        /// </summary>
        public string RenderId { set; get; }
	}
}
