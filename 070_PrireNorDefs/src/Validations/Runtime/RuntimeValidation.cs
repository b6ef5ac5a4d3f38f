using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.Defs.Validations.Runtime
{
    /// <summary>
    /// Contains the information about validation that works for testing.
    /// </summary>
    [Serializable]
    public class RuntimeValidation : IRuntimeValidation
    {
        #region Variables

        /// <summary>
        /// When set, the message text comes from the resource catalog and the inline Messages are
        /// ignored.
        /// </summary>
        private string _messageUri;
        private string m_xpathFocus;
        private string m_xpathContext;
        private bool isServerValidation;
        private bool _isManagedAsProperty;
        private bool _enabled;
        /// <summary>
        /// Condition, messages and tokens start non-null so a fresh or partly deserialized instance
        /// can be read without null checks.
        /// </summary>
        private RuntimeCondition _condition = new RuntimeCondition();
        private MessagesDictionary m_messages = new MessagesDictionary();
        private List<string> m_tokens = new List<string>();

        #endregion Variables

        #region Constructors

        public RuntimeValidation()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Serialized as the "managedAsProperty" attribute.
        /// </summary>
        [XmlAttribute("managedAsProperty")]
        public bool ManagedAsProperty
        {
            get
            {
                return _isManagedAsProperty;
            }
            set
            {
                _isManagedAsProperty = value;
            }
        }

        /// <summary>
        /// Information about validazion ocurred IsServerValidation
        /// the Server o Client.
        /// </summary>
        [XmlAttribute("IsServerValidation")]
        public bool IsServerValidation
        {
            get
            {
                return isServerValidation;
            }
            set
            {
                isServerValidation = value;
            }
        }

        /// <summary>
        /// XPath of focused object if exist.
        /// It´s setting only by load definition.
        /// </summary>
        [XmlElement("xpathFocus")]
        public string XpathFocus
        {
            get
            {
                return m_xpathFocus;
            }
            set
            {
                m_xpathFocus = value;
            }
        }

        /// <summary>
        /// XPath of parent object if exist.
        /// It´s setting only on run time.
        /// </summary>
        [XmlIgnore]
        public string XpathContext
        {
            // Marked XmlIgnore, so the context is never persisted and must be assigned again after
            // loading.
            get
            {
                return m_xpathContext;
            }
            set
            {
                m_xpathContext = value;
            }
        }
        /// <summary>
        /// Gets or sets the URI of the resource to show as message.
        /// </summary>
        /// <value>The message URI.</value>
        [XmlElement("messageUri")]
        public string MessageUri
        {
            get { return _messageUri; }
            set { _messageUri = value; }
        }

        /// <summary>
        /// Gets or sets a <see cref="MessagesDictionary"/>
        /// </summary>
        /// <value>The message.</value>
        [XmlElement("message")]
        public MessagesDictionary Messages
        {
            get
            {
                return m_messages;
            }
            set
            {
                m_messages = value;
            }
        }

        /// <summary>
        /// Condition for test on the manager errors.
        /// </summary>
        [XmlElement(typeof(RuntimeCondition), ElementName = "condition")]
        public RuntimeCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                _condition = value;
            }
        }

        /// <summary>
        /// Tokens per validation
        /// </summary>
        [XmlArray("tokens"),
        XmlArrayItem("token", typeof(String))]
        public List<string> Tokens
        {
            get
            {
                return m_tokens;
            }
            set
            {
                m_tokens = value;
            }
        }

        /// <summary>
        /// Validation enable or disable
        /// </summary>
        [XmlIgnore]
        public bool Enabled
        {
            // Marked XmlIgnore; a deserialized validation always starts with Enabled false.
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clone this instance.
        /// </summary>
        public object Clone()
        {
            // Shallow copy: the clone shares the same Condition, Messages and Tokens instances, so
            // changing their contents affects the original.
            return this.MemberwiseClone() as RuntimeValidation;
        }

        #endregion
    }
}
