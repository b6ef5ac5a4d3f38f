using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Pie
{
    /// <summary>
    /// BPMN element Pie Menu Icon.
    /// </summary>
    internal class BpmnElementPieMenuIcon: PieMenuIcon
    {
        #region Properties

        /// <summary>
        /// Gets or Sets the type of the BPMN element.
        /// </summary>
        /// <value>The type of the BPMN element.</value>
        public virtual ElementDescriptor BpmnElementType { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BpmnElementPieMenuIcon"/> class.
        /// </summary>
        /// <param name="bpmnElementType">Type of the BPMN element.</param>
        public BpmnElementPieMenuIcon(ElementDescriptor bpmnElementType) : this(bpmnElementType, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BpmnElementPieMenuIcon"/> class.
        /// </summary>
        /// <param name="bpmnElementType">Type of the BPMN element.</param>
        /// <param name="image">Type of the image.</param>
        public BpmnElementPieMenuIcon(ElementDescriptor bpmnElementType, System.Drawing.Image image) : base(image)
        {
            // The descriptor tells which BPMN element this icon stands for; the image handling is
            // the same as in PieMenuIcon.
            this.BpmnElementType = bpmnElementType;
        }
        #endregion
    }
}
