using System;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.Common;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    [XmlType(TypeName = "tGlobalUserTask", Namespace = Namespaces.BPMN20)]
    [XmlRoot("globalUserTask", Namespace = Namespaces.BPMN20, IsNullable = false)]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [Serializable]
    public class GlobalUserTask : GlobalTask
    {
        string _implementation;

        public GlobalUserTask()
        {
            _implementation = "##unspecified";
        }

        [XmlElement("rendering")]
        public Rendering[] Rendering { get; set; }

        [DefaultValue("##unspecified")]
        [XmlAttribute(AttributeName = "implementation")]
        public string Implementation
        {
            get { return _implementation; }
            set { _implementation = value; }
        }

        #region GlobalElement Members

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }

        #endregion
    }
}
