using System.Xml.Serialization;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;
using System;
using System.ComponentModel;
using PrireNor.PM.BusinessEntities.Util;
using System.Xml;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
		
		
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[XmlType(TypeName="tLaneSet", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
	[XmlRoot("laneSet", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
	public class LaneSet: GraphicalElementBase
    {
        public LaneSet():base()
        {
            this._lanes = new List<Lane>();
        }
		
        private List<Lane> _lanes;
		[System.Xml.Serialization.XmlElementAttribute("lane")]
        [Cloneable(CloneType.CollectionCloneItems)]
		public List<Lane> Lanes 
        {
			get { return _lanes; }
            set { _lanes = CommonUtil.EnsureNotNull<List<Lane>>(value); }
		}


        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName
        {
            get;
            set;
        }

        public override ElementType ElementType
        {
            get { return ElementType.LaneSet; }
        }
    }
}
