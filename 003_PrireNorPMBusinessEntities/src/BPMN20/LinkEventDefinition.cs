using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20 { 
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [XmlType(TypeName="tLinkEventDefinition", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [XmlRootAttribute("linkEventDefinition", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
    [DesignerCategory("code")]
    public class LinkEventDefinition : EventDefinition {
        public LinkEventDefinition(){
            this.DisplayName = string.Empty;
            this.Sources = new List<LinkEventDefinition>();
        }

        /// <remarks/>
        [XmlElement("source")]
        public System.Xml.XmlQualifiedName[] Source { get; set; }

        /// <remarks/>
        [XmlElement("target")]
        public System.Xml.XmlQualifiedName Target { get; set; }
        
        /// <remarks/>
        [XmlAttribute(AttributeName="name")]
        public override string DisplayName { 
            get { return base.DisplayName; }
            set { base.DisplayName = CommonUtil.EnsureNotNull(value); } 
        }

        public override ElementType ElementType{
            get { return ElementType.Other; }
        }

        public override EventDefinitionType EventDefinitionType{
            get { return EventDefinitionType.Link; }
        }

        /// <remarks>
        /// El atributo "Sources" se utiliza cuando se tienen varios eventos Link(Source)
        /// </remarks>
        [XmlIgnore]
        public List<LinkEventDefinition> Sources { get; private set; }

        /// <remarks>
        /// El atributo "TargetRef" se utiliza cuando se tiene un evento Link(Target)
        /// </remarks>
        [XmlIgnore]
        public LinkEventDefinition TargetRef { get; set; }
    }
}
