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
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tMessage", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("message", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public partial class Message : RootElement
    {
        #region Properties

            [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="name")]
            public override string DisplayName
            {
                get;
                set;
            }

		    /// <remarks/>
    			[System.Xml.Serialization.XmlAttributeAttribute(AttributeName="itemRef")]
    			public System.Xml.XmlQualifiedName ItemRef
                {
                    get;
                    set;
                }

		    public override ElementType ElementType
			{
				get { return PrireNor.PM.BusinessEntities.BPMN20.ElementType.Other; }
			}

            [XmlIgnore]
            public ItemDefinition ItemDefinition {get;set;}
        #endregion
    }
}
