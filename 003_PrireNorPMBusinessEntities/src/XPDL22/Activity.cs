using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using ActualParameters = PrireNor.PM.BusinessEntities.XPDL.ActualParameters;
using Assignments = PrireNor.PM.BusinessEntities.XPDL.Assignments;
using BlockActivity = PrireNor.PM.BusinessEntities.XPDL.BlockActivity;
using DataFields = PrireNor.PM.BusinessEntities.XPDL.DataFields;
using IORules = PrireNor.PM.BusinessEntities.XPDL.IORules;
using Implementation = PrireNor.PM.BusinessEntities.XPDL.Implementation;
using Route = PrireNor.PM.BusinessEntities.XPDL.Route;

namespace PrireNor.PM.BusinessEntities.XPDL22
{
    using Documentation = PrireNor.PM.BusinessEntities.XPDL.Documentation;
    [Serializable]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.wfmc.org/2009/XPDL2.2")]
    [XmlRootAttribute(Namespace = "http://www.wfmc.org/2009/XPDL2.2", IsNullable = false)]
    public class Activity
    {
        private List<Deadline> _deadLine;
        private List<ExtendedAttribute> _extendedAttributes;
        public Description Description;

        public Limit Limit;

        [XmlElement("Route", typeof(Route))]
        [XmlElement("Implementation", typeof(Implementation))]
        [XmlElement("Event", typeof(Event))]
        [XmlElement("BlockActivity", typeof(BlockActivity))]
        public object ActivityItem;

        [XmlElement("Deadline")]
        public List<Deadline> Deadline {
            get {
                if (this._deadLine == null) {
                    this._deadLine = new List<Deadline>();
                }

                return this._deadLine;
            }
            set {
                this._deadLine = value;
            }
        }

        public Transaction Transaction;

        public Performers Performers;

        public Performer Performer;

        public Priority Priority;
               
        public SimulationInformation SimulationInformation;

        public Icon Icon;

        public Documentation Documentation;

        public TransitionRestrictions TransitionRestrictions;

        public DataFields DataFields;

        public FormalParameters FormalParameters;

        public ActualParameters ActualParameters;

        public InputSets InputSets;

        public OutputSets OutputSets;

        public IORules IORules;

        public Loop Loop;

        public Assignments Assignments;

        public Object Object;

        public NodeGraphicsInfos NodeGraphicsInfos;

        [XmlArrayItem("ExtendedAttribute", IsNullable = false)]
        public List<ExtendedAttribute> ExtendedAttributes
        {
            get { return _extendedAttributes ?? (_extendedAttributes = new List<ExtendedAttribute>()); }
            set { _extendedAttributes = value; }
        }

        [XmlAnyElement()]
        [XmlElement("Extensions", typeof(object))]
        public object[] ExtensionsItem;

        [XmlAttribute(DataType = "NMTOKEN")]
        public string Id;

        [XmlAttribute(DataType = "integer")]
        [DefaultValue("1")]
        public string StartQuantity = "1";

        [XmlAttribute(DataType = "integer")]
        [DefaultValue("1")]
        public string CompletionQuantity = "1";

        [XmlAttribute()]
        [DefaultValue(false)]
        public bool IsForCompensation;

        [XmlAttribute()]
        public string Name;

        [XmlAttribute()]
        public bool StartActivity;

        [XmlIgnore()]
        public bool StartActivitySpecified;

        [XmlAttribute()]
        [DefaultValue(ActivityStatus.None)]
        public ActivityStatus Status;

        [XmlAttribute()]
        public ActivityStartMode StartMode;

        [XmlIgnore()]
        public bool StartModeSpecified;

        [XmlAttribute()]
        public ActivityFinishMode FinishMode;

        [XmlIgnore()]
        public bool FinishModeSpecified;

        [XmlAttribute()]
        [DefaultValue(false)]
        public bool IsATransaction;

        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr;
    }
}
