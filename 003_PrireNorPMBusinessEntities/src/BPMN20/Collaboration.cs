using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
namespace PrireNor.PM.BusinessEntities.BPMN20
{
	[XmlRoot("collaboration", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
	[GeneratedCode("xsd", "4.0.30319.1")]
	[Serializable()]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlType(TypeName="tCollaboration", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
	[XmlInclude(typeof(GlobalChoreographyTask))]
	[XmlInclude(typeof(GlobalConversation))]
	[XmlInclude(typeof(Choreography))]
	public class Collaboration : RootElement
	{
		private ElementCollection<Participant> _participants;
        private ElementCollection<MessageFlow> _messageFlows;
        private ElementCollection<Artifact> _artifacts;
        private ElementCollection<ConversationNode> _conversationNodes;
        private ElementCollection<ConversationAssociation> _conversationAssociations;
        private ElementCollection<ParticipantAssociation> _participanAssociations;
        private ElementCollection<MessageFlowAssociation> _messageFlowAssociations;
        private ElementCollection<CorrelationKey> _correlationKeys;
        private ElementCollection<ConversationLink> _conversationLinks;
        private ElementCollection<DataStore> _dataStores;
        private BPSimData _bpSimData;

        #region Propiedades Entidades colección
        [XmlElement("participant")]
        [Cloneable(CloneType.NoCopy)]
        public ElementCollection<Participant> Participants
        {
            get { return _participants; }
            set { _participants = CommonUtil.EnsureNotNull(value); }
        }

        [XmlElement("messageFlow")]
        // For the object of type CONNECTING. Driven a UML diagram of collaboration.
        public ElementCollection<MessageFlow> MessageFlows
        {
            get { return _messageFlows; }
            set { _messageFlows = CommonUtil.EnsureNotNull(value); }
        }

        [XmlElement("group", typeof(Group))]
        [XmlElement("association", typeof(Association))]
        [XmlElement("artifact", typeof(Artifact))]
        [XmlElement("textAnnotation", typeof(TextAnnotation))]
        [Cloneable(CloneType.NoCopy)]
        // For all objects of type Artifact. Driven a UML diagram of collaboration.
        public ElementCollection<Artifact> Artifacts
        {
            get { return _artifacts; }
            set { _artifacts = CommonUtil.EnsureNotNull(value); }
        }

        [XmlElement("subConversation", typeof(SubConversation))]
        [XmlElement("conversationNode", typeof(ConversationNode))]
        [XmlElement("callConversation", typeof(CallConversation))]
        [XmlElement("conversation", typeof(Conversation))]
        // For all objects of type ConversationNode. Driven a UML diagram of collaboration.
        public ElementCollection<ConversationNode> ConversationNodes
        {
            get { return _conversationNodes; }
            set { _conversationNodes = CommonUtil.EnsureNotNull(value); }
        }

        [XmlElement("conversationAssociation")]
        // For the object of type ConversationAssociation. Driven a UML diagram of collaboration.
        public ElementCollection<ConversationAssociation> ConversationAssociations
        {
            get { return _conversationAssociations; }
            set { _conversationAssociations = CommonUtil.EnsureNotNull(value); }
        }

        [XmlElement("participantAssociation")]
        // For the object of type ParticipantAssociation. Driven a UML diagram of collaboration.
        public ElementCollection<ParticipantAssociation> ParticipantAssociations
        {
            get { return _participanAssociations; }
            set { _participanAssociations = CommonUtil.EnsureNotNull(value); }
        }

        [XmlElement("messageFlowAssociation")]
        // For the object of type MessageFlowAssociation. Driven a UML diagram of collaboration.
        public ElementCollection<MessageFlowAssociation> MessageFlowAssociations
        {
            get { return _messageFlowAssociations; }
            set { _messageFlowAssociations = CommonUtil.EnsureNotNull(value); }
        }

        [XmlElement("correlationKey")]
        // For the object of type CorrelationKey. Driven a UML diagram of collaboration.
        public ElementCollection<CorrelationKey> CorrelationKeys
        {
            get { return _correlationKeys; }
            set { _correlationKeys = CommonUtil.EnsureNotNull(value); }
        }
        #endregion Propiedades Entidades colección
        
        #region Propiedades VS
        [XmlElement("choreographyRef")]
        public XmlQualifiedName[] ChoreographyRefs { get; set; }

        [XmlElement("conversationLink")]
        public ElementCollection<ConversationLink> ConversationLinks
        {
            get { return _conversationLinks; }
            set { _conversationLinks = CommonUtil.EnsureNotNull(value); }
        }

        [XmlAttribute(AttributeName="name")]
		public override string DisplayName { get; set; }

		[XmlAttribute(AttributeName="isClosed"), DefaultValue(false)]
		public bool IsClosed { get; set; }
		#endregion Propiedades VS

		#region Propiedades meta-modelo
        [XmlIgnore]
        public QueryLanguage QueryLanguage { get; set; }
		
        [XmlIgnore]
        public string Version { get; set; }
        #endregion Propiedades meta-modelo

        #region Propiedades extendidas

        #region IBusinessEntity Members

        [XmlIgnore]
        public override ElementType ElementType
        {
            get
            {
                return ElementType.Collaboration;
            }
        }

        #endregion IBusinessEntity Members

        #region IBusinessEntityMetadata
        [XmlIgnore]
        public string Author { get; set; }

        /// <summary>
        /// The creation of the process
        /// </summary>
        [XmlIgnore]
        public DateTime CreationDate { get; set; }

        [XmlIgnore]
        public string CreationVersion { get; set; }

        [XmlIgnore]
        public bool HasChanged { get; set; }

        [XmlIgnore]
        public bool HasNewVersion { get; set; }

        /// <summary>
        /// Indicates if any version of the process contains Unicode characters
        /// </summary>
        [XmlIgnore]
        public bool HasUnicodeChars { get; set; }

        [XmlIgnore]
        public bool IsOnlyOneProcess { get; set; }

        [XmlIgnore]
        public Language Language { get; set; }

        /// <summary>
        /// The locking information of the process.  It contains the information
        /// about the entity that locked the process and the date in which it happened.
        /// </summary>
        [Cloneable(CloneType.NoCopy)]
        [XmlIgnore]
        public LockInfo LockInfo { get; private set; }

        /// <summary>
        /// Contains the dates of each modification
        /// </summary>
        [XmlIgnore]
        public List<DateTime> ModificationDate { get; private set; }

        /// <summary>
        /// Contains all entity modifications, related to a version, order by time
        /// </summary>
        [XmlIgnore]
        public ModificationsCollection Modifications { get; private set; }

        /// <summary>
        /// User who last modified this process
        /// </summary>
        public string ModifiedBy
        {
            get
            {
                if (Modifications.Count > 0)
                {
                    return Modifications[Modifications.Count - 1].UserName;
                }
                return string.Empty;
            }
        }

        #endregion IBusinessEntityMetadata

        [XmlIgnore]
        public ElementCollection<DataStore> DataStore
        {
            get { return _dataStores; }
            set { _dataStores = CommonUtil.EnsureNotNull(value); }
        }

        [XmlIgnore]
        [Cloneable(CloneType.CopyReference)]
        public BPSimData BPSimData
        {
            get { return _bpSimData; }
            set { _bpSimData = value; }
        }

        /// <summary>
        /// Holds the image in case the process is going to be uploaded to PrireNor
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Image BAWorkflowImage
        {
            get;
            set;
        }
        #endregion Propiedades extendidas
        #region Constructores

        public Collaboration()
		{
            this.IsClosed = false;

            ModificationDate = new List<DateTime>();
            Modifications = new ModificationsCollection();

            Author = System.Environment.UserName;
            CreationDate = DateTime.Now;
            CreationVersion = "2.5.1.1";
            IsOnlyOneProcess = false;
            Language = Language.English;
            LockInfo = new LockInfo();
            QueryLanguage = QueryLanguage.Default;
            Version = "1.0";

            this._participants = new ElementCollection<Participant>();
            this._messageFlows = new ElementCollection<MessageFlow>();
            this._artifacts = new ElementCollection<Artifact>();
            this._conversationNodes = new ElementCollection<ConversationNode>();
            this._conversationAssociations = new ElementCollection<ConversationAssociation>();
            this._participanAssociations = new ElementCollection<ParticipantAssociation>();
            this._messageFlowAssociations = new ElementCollection<MessageFlowAssociation>();
            this._correlationKeys = new ElementCollection<CorrelationKey>();
            this._conversationLinks = new ElementCollection<ConversationLink>();
            this._dataStores = new ElementCollection<DataStore>();                  
            this._bpSimData = new Prirenor.PM.BusinessEntities.Simulation.BPSim.BPSimData();
		}
        #endregion Constructores

        /// <summary>
        /// Gets the element with the given id among the diagram's elements
        /// </summary>
        public GraphicalElementBase GetElement(Guid elementId)
        {
            return Util.BPMN20ModelUtil.GetElement(this, elementId);
        }

        /// <summary>
        /// Gets the element with the given id, looking into nested elements too
        /// </summary>
        public GraphicalElementBase GetElementRecursive(Guid elementId)
        {
            return Util.BPMN20ModelUtil.GetElementRecursive(this, elementId);
        }

        /// <summary>
        /// Gets all the diagram's elements
        /// </summary>
        public List<GraphicalElementBase> GetElements()
        {
            return Util.BPMN20ModelUtil.GetElements(this);
        }

	}
}
