using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <remarks/>
    [GeneratedCode("xsd", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "tOutputSet", Namespace = Namespaces.BPMN20)]
    [XmlRoot("outputSet", Namespace = Namespaces.BPMN20, IsNullable = false)]
    [Serializable]
    public class OutputSet : BaseElement
    {
        ElementCollection<DataOutput> _dataOutputs;
        ElementCollection<DataOutput> _optionalOutputs;
        ElementCollection<DataOutput> _whileExecutingOutputs;
        ElementCollection<InputSet> _inputSets;

        public OutputSet()
        {
            this._dataOutputs = new ElementCollection<DataOutput>();
            this._optionalOutputs = new ElementCollection<DataOutput>();
            this._whileExecutingOutputs = new ElementCollection<DataOutput>();
            this._inputSets = new ElementCollection<InputSet>();
        }

        /// <remarks/>
        [XmlElement("dataOutputRefs", DataType = "IDREF")]
        public string[] DataOutputRefs { get; set; }

        /// <remarks/>
        [XmlElement("optionalOutputRefs", DataType = "IDREF")]
        public string[] OptionalOutputRefs { get; set; }

        /// <remarks/>
        [XmlElement("whileExecutingOutputRefs", DataType = "IDREF")]
        public string[] WhileExecutingOutputRefs { get; set; }

        /// <remarks/>
        [XmlElement("inputSetRefs", DataType = "IDREF")]
        public string[] InputSetRefs { get; set; }

        /// <remarks/>
        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; }

        #region Overrides
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
        #endregion

        [XmlIgnore()]
        public ElementCollection<DataOutput> DataOutputs
        {
            get { return this._dataOutputs; }
            set { this._dataOutputs = CommonUtil.EnsureNotNull(value); }
        }

        [XmlIgnore()]
        public ElementCollection<DataOutput> OptionalOutputs
        {
            get { return this._optionalOutputs; }
            set { this._optionalOutputs = CommonUtil.EnsureNotNull(value); }
        }

        [XmlIgnore()]
        public ElementCollection<DataOutput> WhileExecutingOutputs
        {
            get { return this._whileExecutingOutputs; }
            set { this._whileExecutingOutputs = CommonUtil.EnsureNotNull(value); }
        }

        [XmlIgnore()]
        public ElementCollection<InputSet> InputSets
        {
            get { return this._inputSets; }
            set { this._inputSets = CommonUtil.EnsureNotNull(value); }
        }
    }

}
