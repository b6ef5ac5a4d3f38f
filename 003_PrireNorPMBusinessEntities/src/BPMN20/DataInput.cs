using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Drawing;

using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Data input element.
    /// </summary>
	[XmlRoot("dataInput", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL", IsNullable=false)]
	[GeneratedCode("xsd", "4.0.30319.1")]
	[Serializable()]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlType(TypeName="tDataInput", Namespace="http://www.omg.org/spec/BPMN/20100524/MODEL")]
    public class DataInput : GraphicalElementBase, IItemAwareElement, IElement
	{
        #region Constructors

        public DataInput()
        {

        }

        #endregion Constructors

        #region IElement
        /// <summary>
        /// Gets, sets the display name / label for the element.
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public override string DisplayName { get; set; } 
        #endregion IElement

        #region IGraphicalElement
        public override Common.GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                Common.GraphicalProperties temp = base.DefaultGraphicalProperties;
                temp.BorderColor = Color.FromArgb(102, 102, 102);
                temp.BackgroundColor = Color.FromArgb(240, 240, 240);
                temp.Size = new SizeF(40, 50);
                return temp;
            }
        }
        #endregion IGraphicalElement

        #region Public properties
		
        /// <summary>
        /// Gets or sets the data state.
        /// </summary>
		[XmlElement("dataState")]
		public DataState DataState {get;set;}
		
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DataInput"/> is collection.
        /// </summary>
		[XmlAttribute(AttributeName="isCollection"), DefaultValue(false)]
		public bool IsCollection {get;set;}


        /// <summary>
        /// Gets or sets the refence to data item for this data input.
        /// </summary>
        /// <value>The item subject ref id.</value>
        /// <remarks>
        /// This property will allow the co relation betweem the serialization of this structure
        /// represents and the type attibute defiend for the related item, data input for this case.
        /// </remarks>
        [XmlAttribute("itemSubjectRef")]
        public XmlQualifiedName ItemSubjectRefId { get; set; }
        #endregion Public properties

        #region IItemAwareElement
        /// <summary>
        /// <see cref="ItemDefinition"/> found as data item for this element.
        /// </summary>
        [XmlIgnore]
        public ItemDefinition ItemSubjectRef { get; set; }
        #endregion IItemAwareElement

        #region IElement
        /// <summary>
        /// Type of data input.
        /// </summary>
        [XmlIgnore]
        public override ElementType ElementType
        {
            get { return ElementType.DataInput; }
        }
        #endregion IElement

    }
}
