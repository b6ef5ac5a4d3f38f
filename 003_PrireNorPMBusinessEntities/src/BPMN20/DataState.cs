using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    
    
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[XmlType(TypeName = "tDataState", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
	[XmlRoot("dataState", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public class DataState : BaseElement
	{
		[XmlAttribute(AttributeName = "name")]
		public override string DisplayName 
		{
			get;
			set;
		}

        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }

		public DataState():base()
		{
		}
	}
}
