/*
 * XML definition of one validation: a Condition, culture-keyed Messages, Tokens, a focus xpath and
 * flags for server execution and property handling. Guid and XpathContext are XmlIgnore, so they
 * are set only in memory and dropped in any XML round trip. Messages goes through
 * MessagesDictionary's own ReadXml and WriteXml, which store each text as an element named after
 * its key. Clone gives a memberwise copy.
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
    [XmlRoot("item")]
    public class ContainerValidation : ICloneable
    {
        private string m_xpathContext;
        private string m_xpathFocus;
        /// <summary>
        /// Condition, Messages and Tokens start empty, so a definition lacking those elements is
        /// still usable without null checks.
        /// </summary>
        private Condition m_condition = new Condition();
        private MessagesDictionary m_messages = new MessagesDictionary();
        private List<String> m_tokens = new List<string>();
        private string _description;
        private string _guid;
        private string _render;
		/// <summary>
		/// Both flags are false unless the matching XML attribute says true.
		/// </summary>
		private bool isServerValidation;
		private bool _isManagedAsProperty;

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public string Guid {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Validation description.
        /// </summary>
        [XmlAttribute("description")]
        public string Description {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Runtime validation render 
        /// </summary>
        [XmlAttribute("render")]
        public string Render
        {
            get { return _render; }
            set { _render = value; }
        }

		/// <summary>
		/// 
		/// </summary>
		[XmlAttribute("managedAsProperty")]
		public bool ManagedAsProperty
		{
			get { return _isManagedAsProperty; }
			set { _isManagedAsProperty = value; }
		}


        /// <summary>
        /// Determines if validation is executed on server.
        /// </summary>
        [XmlAttribute("IsServerValidation")]
        public bool IsServerValidation {
            get { return isServerValidation; }
            set { isServerValidation = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement("xpathFocus")]
        public string XpathFocus {
            get { return m_xpathFocus; }
            set { m_xpathFocus = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlIgnore]
        public string XpathContext
        {
            get { return m_xpathContext; }
            set { m_xpathContext = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement("message")]
        public MessagesDictionary Messages
        {
            // GetMessage looks up keys such as default, a two-letter language or a full culture
            // name, and the most specific match wins.
            get { return m_messages; }
            set { m_messages = value;}
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(typeof(Condition), ElementName="condition")]
        public Condition Condition
        {
            get { return m_condition; }
            set { m_condition = value;}
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlArray("tokens")]
        [XmlArrayItem("token", typeof(string))]
        public List<String> Tokens
        {
            // Each token is written as a token element inside a tokens wrapper.
            get { return m_tokens; }
            set { m_tokens = value;}
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Shallow copy: clone and original share the same Condition, MessagesDictionary and
            // token list, so editing one's collection changes the other's.
            return this.MemberwiseClone() as ContainerValidation;
        }
    }
}
