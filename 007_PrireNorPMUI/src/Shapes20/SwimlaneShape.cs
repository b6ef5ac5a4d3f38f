using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.UI.Shapes20
{
    /// <summary>
    /// Summary description for SwimlaneShape.
    /// </summary>
    [Serializable()]
    public abstract class SwimlaneShape : BaseShape, ISerializable
    {
        public const float Padding = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="SwimlaneShape"/> class.
        /// </summary>
        /// <param name="bpmnElement">The BPMN element.</param>
        public SwimlaneShape(GraphicalElementBase bpmnElement)
            : base(bpmnElement) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SwimlaneShape"/> class.
        /// </summary>
        /// <param name="bpmnElementType">Type of the BPMN element.</param>
        public SwimlaneShape(ElementDescriptor bpmnElementType)
            : base(bpmnElementType) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SwimlaneShape"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        public SwimlaneShape(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SwimlaneShape"/> class.
        /// </summary>
        /// <param name="prototype">The prototype.</param>
        public SwimlaneShape(SwimlaneShape prototype)
            : base(prototype) { }

        /// <summary>
        /// Gets a value indicating whether [supports pie menu].
        /// </summary>
        /// <value><c>true</c> if [supports pie menu]; otherwise, <c>false</c>.</value>
        public override bool SupportsPieMenu
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the background path.
        /// </summary>
        /// <returns></returns>
        protected virtual GraphicsPath GetBackgroundPath()
        {
            return GetPath();
        }

        /// <summary>
        /// When overridden in a derived class, configures the element.
        /// </summary>
        protected override void OnConfigureElement()
        {
            base.OnConfigureElement();

            // Never needed.
            DrawBackground = false;
            DrawShadow = false;

            //Actualiza el nombre
            BaseElement element = this.BpmnElement;
            if (element != null)
            {
                if (Label == null)
                    Label = new Crainiate.ERM4.TextLabel();

                // A null DisplayName leaves the current label text unchanged, rather than clearing
                // it.
                if (element.DisplayName != null)
                    Label.Text = element.DisplayName;
            }
        }

        /// <summary>
        /// Handles the Element OnRender event.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="render">The render.</param>
        protected override void Render(Graphics graphics, Crainiate.ERM4.IRender render)
        {
            // The gradient is drawn only when GradientColor is not pure white; alpha is ignored in
            // this test. White therefore turns the fill off.
            if (GradientColor.R != 255 || GradientColor.G != 255 || GradientColor.B != 255)
            {
                // Both colours use alpha 125 of 255, so the fill is about half transparent. The
                // gradient runs diagonally from the top-left corner to (Width, Height).
                using (LinearGradientBrush backgroundBrush = new LinearGradientBrush(new PointF(0, 0), new PointF(Width, Height), Color.FromArgb(125, BackColor), Color.FromArgb(125, GradientColor)))
                {
                    // The fill runs before base.Render, so anything the base draws lands on top of
                    // the gradient.
                    graphics.FillPath(backgroundBrush, this.GetBackgroundPath());
                }
            }

            // Draw the base.
            base.Render(graphics, render);
        }
    }
}
