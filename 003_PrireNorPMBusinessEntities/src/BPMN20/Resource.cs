using System;
using System.ComponentModel;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    ///<remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tResource", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("resource", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public partial class Resource : RootElement
    {
        #region Properties

            /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("resourceParameter")]
        public ResourceParameter[] ResourceParameter
        {
            get;
            set;
        }

            /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="name")]
        public override string DisplayName
        {
            get;
            set;
        }


        public override ElementType ElementType
        {
            get
            {
                return BusinessEntities.BPMN20.ElementType.Other;
            }
        }

        #endregion

        [XmlIgnore]
        public ResourceRoleType Type { get; set; }
    }
}
