using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml;
using PrireNor.PM.BusinessEntities.Common;


namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "tInterface", Namespace = Namespaces.BPMN20)]
    [XmlRoot("interface", Namespace = Namespaces.BPMN20, IsNullable = false)]
    [Serializable]
    public class Interface : RootElement
    {
        #region Otros
       [XmlElement("operation")]
        public Operation[] Operation { get; set; }

        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        [XmlAttribute(AttributeName = "implementationRef")]
        public XmlQualifiedName ImplementationRef { get; set; }

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
        #endregion 

    }
}
