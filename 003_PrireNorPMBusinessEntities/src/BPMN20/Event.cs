using System;
using System.Xml;
using System.Drawing;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20 { 
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(TypeName="tEvent", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlInclude(typeof(StartEvent))]
    [XmlInclude(typeof(ImplicitThrowEvent))]
    [XmlInclude(typeof(CatchEvent))]
    [XmlInclude(typeof(ThrowEvent))]
    [XmlInclude(typeof(BoundaryEvent))]
    [XmlInclude(typeof(EndEvent))]
    [XmlInclude(typeof(IntermediateCatchEvent))]
    [XmlInclude(typeof(IntermediateThrowEvent))]
    [XmlRootAttribute("event", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
    public abstract class Event : FlowNode {
        private ElementCollection<Property> _properties;
        private EventDefinitionCollection _eventDefinitions;

        public Event(){
            this.EventDefinitions = new EventDefinitionCollection();
            _properties = new ElementCollection<Property>();
            _eventDefinitions = new EventDefinitionCollection();
        }

        /// <remarks/>
        [XmlElement("property")]
        public ElementCollection<Property> Properties {
            get { return _properties; }
            set { _properties = CommonUtil.EnsureNotNull(value); }
        }

        /// <summary>
        /// Gets the size of the item by its balance as a flow element
        /// The default size is 30x30
        /// </summary>
        public override GraphicalProperties DefaultGraphicalProperties {
            get { 
                GraphicalProperties graphicalProperties = base.DefaultGraphicalProperties;
                graphicalProperties.Size = new SizeF(30, 30);
                return graphicalProperties;
            }
        }

        /// <summary>
        /// Gets the maximum size of the item
        /// The maximum size is 60x60
        /// </summary>
        public override SizeF MaximumSize {
            get {return new SizeF(60, 60);}
        }

        [XmlIgnore]
        public virtual EventDefinitionCollection EventDefinitions { 
            get{ return _eventDefinitions; }
            set{ _eventDefinitions = CommonUtil.EnsureNotNull(value);} 
        }
        
        [XmlIgnore]
        public override FlowNodeType FlowNodeType
        {
            get { return FlowNodeType.Event; }
        }

        [XmlIgnore]
        public abstract EventType EventType { get; }

        [XmlIgnore]
        public abstract bool IsThrow { get; }
    }
}
