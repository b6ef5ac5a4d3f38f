using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tParticipant", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("participant", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class Participant : GraphicalElementBase
    {
        #region Private Fields

        private bool _isMainParticipant;
        private Process _process;

        #endregion

        #region constructor
        public Participant()
        {
            _process = new Process();
            Milestones = new List<Milestone>();
        }

        #endregion

        #region private fields

        public const int TextWidth = 50;
        #endregion

        #region Properties

        [System.Xml.Serialization.XmlElementAttribute("interfaceRef")]
        public System.Xml.XmlQualifiedName[] InterfaceRef { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("endPointRef")]
        public System.Xml.XmlQualifiedName[] EndPointRef { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("participantMultiplicity")]
        public PrireNor.PM.BusinessEntities.BPMN20.ParticipantMultiplicity ParticipantMultiplicity { get; set; }

        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        [XmlAttribute(AttributeName = "processRef")]
        public XmlQualifiedName ProcessRef { get; set; }

        [XmlIgnore, Property(false, false, "General", 250, ApplicationType.PrireNorStudioModeler)]
        public string BAHelpText { get; set; }

        [XmlIgnore, Property(false, true, "General", 1000, ApplicationType.PrireNorStudioModeler)]
        public string BAUrlHelp { get; set; }

        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler), XmlIgnore]
        public Guid BACategory { get; set; }

        [XmlIgnore, Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAAccessType { get; set; }

        [XmlIgnore, Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BAOrder { get; set; }

        [Property(false, false, "General", 0, ApplicationType.PrireNorStudioModeler), XmlIgnore]
        public Guid BAGlobalForm { get; set; }


        [Property(false, false, "General", 0, ApplicationType.PrireNorStudioModeler), XmlIgnore]
        public Guid BASummaryForm { get; set; }

        /// <summary>
        /// Used in participant case number genaration. 
        /// It tells if the participant should translate Case number generation from root
        /// or if the participant should generate a new case number for its own proccess.
        /// </summary>
        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler), XmlIgnore]
        public bool? BAUseParentCaseNumber { get; set; }


        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler), XmlIgnore]
        public bool BAEnableAlarms { get; set; }


        [Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler), XmlIgnore]
        public bool BAEnableNotifications { get; set; }


        [Property(true, true, "General", 0, ApplicationType.PrireNorStudioModeler), XmlIgnore]
        public BAVersion BAVersion { get; set; }

        #endregion

        #region properties overriden
        /// <summary>
        /// Gets or sets the default graphical properties.
        /// </summary>
        /// <value>The default graphical properties.</value>
        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                GraphicalProperties props = base.DefaultGraphicalProperties;
                props.Size = new SizeF(700, 350);
                props.Formatting.Bold = true;
                props.Formatting.SizeFont = 10f;
                return props;
            }
        }

        /// <summary>
        /// Minimum size the element can have
        /// </summary>
        public override SizeF MinimumSize
        {
            get
            {
                return new SizeF(250, 50);
            }
        }

        /// <summary>
        /// Maximum size the element can have
        /// </summary>
        public override SizeF MaximumSize
        {
            get
            {
                return new SizeF(10000, 10000);
            }
        }

        #endregion

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <value>The type of the element.</value>
        public override ElementType ElementType
        {
            get { return ElementType.Participant; }
        }

        /// <summary>
        /// Determines whether the Pool is the Main Pool
        /// </summary>

        [XmlIgnore]
        public bool IsMainParticipant
        {
            get { return _isMainParticipant; }
            set
            {
                if (value)
                    GraphicalProperties.Size = new SizeF(0, 0);

                _isMainParticipant = value;
            }
        }

        /// <summary>
        /// Collection of milestones
        /// </summary>
        [PrireNor.PM.BusinessEntities.Common.Cloneable(CloneType.CollectionCloneItems)]
        [XmlIgnore]
        public List<Milestone> Milestones { get; private set; }

        /// <summary>
        /// Pool Process
        /// </summary>
        [PrireNor.PM.BusinessEntities.Common.Cloneable(CloneType.NoCopy)]
        [XmlIgnore]
        public Process Process
        {
            get
            {
                return _process;
            }
            set
            {
                _process = CommonUtil.EnsureNotNull(value);
            }
        }

    }
}
