/*
 * Draws a BPMN task on a diagram as a resizable activity shape with a task-type marker in its
 * top-left corner. Assigning a task through BpmnElement stores it and calls SetUpMarkers, which
 * picks the marker's task type from the element and the hosting application. OnConfigureElement
 * adds that same lazily created marker to the shape's Markers, and every read of the
 * TaskTypeMarker property refreshes its colour and position. Rendering adds a corner line for
 * singleton user tasks. The task is saved under the "BpmnElement" key, read back by the
 * serialization constructor, and Clone goes through the copy constructor.
 */
namespace PrireNor.PM.UI.Shapes20
{
    using System;
    using System.Drawing;
    using Crainiate.ERM4;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using PrireNor.PM.UI.Controls;
    using PrireNor.PM.UI.Shapes20.Markers;
    using PrireNor.PM.BusinessEntities.BPMN20;

    [Serializable]
    public class TaskShape : ActivityShape
    {
        /// <summary>
        /// Backing field for BpmnElement, typed as a Task so task-specific members like TaskType
        /// can be read without casting.
        /// </summary>
        private PrireNor.PM.BusinessEntities.BPMN20.Task _bpmnElement;

        #region "Markers"
        private TaskTypeMarker _taskTypeMarker;
        #endregion

        #region "Constructors"
        public TaskShape(PrireNor.PM.BusinessEntities.BPMN20.Task bpmnElement)
            : base(bpmnElement)
        {
        }

        public TaskShape(PrireNor.PM.BusinessEntities.BPMN20.ElementDescriptor bpmnElementType)
            : base(bpmnElementType)
        {
        }
        #endregion

        #region "Serialization constructors"
        protected TaskShape(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            // The key must match the one written in GetObjectData, or deserialization cannot find
            // the stored task.
            this._bpmnElement = (PrireNor.PM.BusinessEntities.BPMN20.Task)info.GetValue("BpmnElement", typeof(PrireNor.PM.BusinessEntities.BPMN20.Task));
        }
        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="prototype">TaskShape object that is going to be cloned</param>
        public TaskShape(TaskShape prototype)
            : base(prototype)
        {
        }
        #endregion

        #region "Properties"
        public override PrireNor.PM.BusinessEntities.BPMN20.GraphicalElementBase BpmnElement
        {
            get
            {
                return this._bpmnElement;
            }
            // Only Task instances are accepted; null also fails the type test and throws. A valid
            // task refreshes the markers at once so the icon matches the new task type.
            set
            {
                if (value is PrireNor.PM.BusinessEntities.BPMN20.Task)
                {
                    this._bpmnElement = value as PrireNor.PM.BusinessEntities.BPMN20.Task;
                    this.SetUpMarkers();
                }
                else
                    throw new ArgumentException("The value for BpmnElement must be a valid BPMN.Task element.", "BpmnElement");
            }
        }
        public override bool IsSubProcess
        {
            get
            {
                return false;
            }
        }
        public override SizeF MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }
            // The assigned value is ignored: any set, even 100x100, stores 30x30, so the minimum
            // size is fixed.
            set
            {
                base.MinimumSize = new SizeF(30, 30);
            }
        }
        public override SizeF MaximumSize
        {
            get
            {
                return base.MaximumSize;
            }
            // Like MinimumSize, any assigned value is replaced by a fixed 300x180 limit.
            set
            {
                base.MaximumSize = new SizeF(300, 180);
            }
        }
        public override bool ShowLabel
        {
            get { return true; }
        }
        #endregion

        #region "Markers getters"
        protected virtual TaskTypeMarker TaskTypeMarker
        {
            // The marker is created once and reused. Each read copies the current border colour
            // and pins it at (5,5), so callers always get a marker that matches the shape.
            get
            {
                if (this._taskTypeMarker == null)
                {
                    this._taskTypeMarker = new TaskTypeMarker();
                }

                // Update marker properties
                this._taskTypeMarker.BorderColor = this.BorderColor;
                this._taskTypeMarker.Location = new PointF(5, 5);

                return this._taskTypeMarker;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Setup markers
        /// </summary>
        public override void SetUpMarkers()
        {
            // Without a task element the marker falls back to TaskType.None and shows no type
            // icon.
            if (this._bpmnElement != null)
            {
                var bpmnTaskType = this._bpmnElement.TaskType;
                if (bpmnTaskType == TaskType.User)
                {
                    // When the diagram runs inside the TorleLinager application, a user task
                    // shows no type marker. Outside a DiagramFlowChart, or without a runtime, it
                    // keeps the user task marker.
                    var mydiagram = this.Container as DiagramFlowChart;
                    if (mydiagram != null && mydiagram.ModelerRuntime != null && mydiagram.ModelerRuntime.ApplicationType == PrireNor.PM.BusinessEntities.ApplicationType.TorleLinager)
                        bpmnTaskType = TaskType.None;
                }
                this.TaskTypeMarker.TaskType = bpmnTaskType;
            }
            else
                this.TaskTypeMarker.TaskType = TaskType.None;
            // The base call runs after the task marker is set, so the base class works with the
            // updated marker.
            base.SetUpMarkers();
        }
        #endregion

        #region "BPMNElementShape"

        #region "UPDATED methods"
        /// <summary>
        /// Adds the marker collection to the erm element.
        /// </summary>
        protected override void OnConfigureElement()
        {
            base.OnConfigureElement();

            // Scaling is allowed without keeping the aspect ratio, so width and height can change
            // independently within the fixed size limits.
            this.AllowScale = true;
            this.KeepAspect = false;

            // Reading the property here creates the marker on first use, and this same instance is
            // the one SetUpMarkers later updates.
            this.Markers.Add(this.TaskTypeMarker);
        }

        /// <summary>
        /// Render the main shape
        /// </summary>
        protected override void Render(Graphics graphics, IRender render)
        {
            base.Render(graphics, render);
            // The singleton icon is drawn after the base shape so the corner line sits on top of
            // it.
            this.RenderSingletonTaskIcon(graphics);
        }

        /// <summary>
        /// On shape size changed
        /// </summary>
        protected override void OnSizeChanged(RectangleF rect)
        {
            base.OnSizeChanged(rect);
            // Reading the getter re-applies border colour and the (5,5) location after a resize;
            // the assignment stores the same instance back.
            this._taskTypeMarker = this.TaskTypeMarker;
        }

        /// <summary>
        /// Validate bpmn element type
        /// </summary>
        protected override bool ValidateBpmnElementType(ElementDescriptor bpnmElementType)
        {
            // Eight element types are accepted: the abstract task plus seven specialised task
            // types. Any other type, such as a sub-process, is rejected.
            if (bpnmElementType.Type == ElementType.AbstractTask ||
                bpnmElementType.Type == ElementType.ScriptTask ||
                bpnmElementType.Type == ElementType.ManualTask ||
                bpnmElementType.Type == ElementType.UserTask ||
                bpnmElementType.Type == ElementType.BusinessRuleTask ||
                bpnmElementType.Type == ElementType.ServiceTask ||
                bpnmElementType.Type == ElementType.SendTask ||
                bpnmElementType.Type == ElementType.ReceiveTask)
                return true;

            return false;
        }

        /// <summary>
        /// Render singleton task icon
        /// </summary>
        protected void RenderSingletonTaskIcon(Graphics graphics)
        {
            // The cast to UserTask depends on a task whose TaskType is User being a UserTask, so
            // BAIsSingleton can be read.
            if (this._bpmnElement.TaskType == TaskType.User && ((UserTask)this._bpmnElement).BAIsSingleton)
            {
                // The line's reach is 20% of the width, truncated. With a width of 100 it is 20,
                // so the line runs from (0,20) to (20,0) and cuts off the top-left corner.
                int test = (int)(this.Width * 0.20f);
                using (var pen = new Pen(this.BorderColor, this.BorderWidth))
                {
                    graphics.DrawLine(pen, new Point(0, test), new Point(test, 0));
                }
            }
        }
        #endregion

        #region "Serialization"
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The task is written before the base data, under the key the serialization
            // constructor reads.
            info.AddValue("BpmnElement", this._bpmnElement);
            base.GetObjectData(info, context);
        }
        #endregion

        #region "Clone"
        /// <summary>
        /// Create a copy of TaskShape class
        /// </summary>
        /// <returns>The copy</returns>
        public override object Clone()
        {
            // The copy constructor only passes the prototype to the base constructor, so what the
            // copy holds depends on ActivityShape.
            return new TaskShape(this);
        }
        #endregion

        #endregion
    }
}
