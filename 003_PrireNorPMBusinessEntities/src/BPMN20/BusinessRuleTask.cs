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
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="tBusinessRuleTask", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("businessRuleTask", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public partial class BusinessRuleTask : Task
    {
        #region Constructors
        public BusinessRuleTask()
        {
            this.Implementation = "##unspecified"; //Set the property default value
        }
        #endregion

        #region Properties
            [System.Xml.Serialization.XmlAttributeAttribute(AttributeName="implementation")]
            [DefaultValue("##unspecified")]
            public string Implementation
            {
                get;
                set;
            }

		public override ElementType ElementType
		{
			get { return PrireNor.PM.BusinessEntities.BPMN20.ElementType.BusinessRuleTask; }
		}

        public override TaskType TaskType
        {
            get
            {
                return PrireNor.PM.BusinessEntities.BPMN20.TaskType.BusinessRule;
            }
        }
        #endregion
    }
}
