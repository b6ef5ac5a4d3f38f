using System;
using System.ComponentModel;
using System.Xml.Serialization;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    ///<remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "tInputOutputSpecification", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL")]
    [System.Xml.Serialization.XmlRootAttribute("ioSpecification", Namespace = "http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable = false)]
    public partial class InputOutputSpecification : BaseElement
    {
        private ElementCollection<DataInput> _dataInputs;
        private ElementCollection<DataOutput> _dataOutputs;
        private ElementCollection<InputSet> _inputSets;
        private ElementCollection<OutputSet> _outputSets;

        #region Constructors

        public InputOutputSpecification()
        {
            _dataInputs = new ElementCollection<DataInput>();
            _dataOutputs = new ElementCollection<DataOutput>();
            _inputSets = new ElementCollection<InputSet>();
            _outputSets = new ElementCollection<OutputSet>();
            // Add an empty set.
            _inputSets.Add(new InputSet());
            _outputSets.Add(new OutputSet());
        }
        #endregion
        #region Properties

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("dataInput")]
		public ElementCollection<DataInput> DataInputs 
        {
            get
            {
                return _dataInputs;
            }
            set
            {
                _dataInputs = CommonUtil.EnsureNotNull(value);
            }
        }

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("dataOutput")]
		public ElementCollection<DataOutput> DataOutputs 
        {
            get
            {
                return _dataOutputs;
            }
            set
            {
                _dataOutputs = CommonUtil.EnsureNotNull(value);
            }
        }
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("inputSet")]
		public ElementCollection<InputSet> InputSets 
        {
            get
            {
                return _inputSets;
            }
            set
            {
                _inputSets = CommonUtil.EnsureNotNull(value);
            }
        }

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("outputSet")]
		public ElementCollection<OutputSet> OutputSets 
        {
            get
            {
                return _outputSets;
            }
            set
            {
                _outputSets = CommonUtil.EnsureNotNull(value);
            }
        }

		public override ElementType ElementType
		{
			get
			{
				return BusinessEntities.BPMN20.ElementType.Other;
			}
		}

        #endregion
    }
}
