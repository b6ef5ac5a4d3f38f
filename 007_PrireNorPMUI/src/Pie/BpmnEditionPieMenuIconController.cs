/*
 * Builds six pie-menu icons once and hands out subsets of them for a clicked shape. Each icon
 * pairs an element descriptor with a normal-state image. The constructor runs InitIcons, so every
 * icon field is set before GetIcons or Dispose can run. GetIcons returns a fresh list on each
 * call, but the icons in it are the same instances every time, and Dispose is what releases them.
 * GetBorderColor supplies a fallback colour when there is no shape.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Resources.General;
using PrireNor.PM.UI.Shapes20;
using Crainiate.ERM4;

namespace PrireNor.PM.UI.Pie
{
    /// <summary>
    /// Class BpmnEditionPieMenuIconController
    /// </summary>
    internal class BpmnEditionPieMenuIconController : IPieMenuIconController, IDisposable
    {
        /// <summary>
        /// Each field holds one icon created in InitIcons. Every list returned by GetIcons points
        /// at these same instances, so disposing one affects all menus built from this controller.
        /// </summary>
        private PieMenuIcon _taskIcon;
        private PieMenuIcon _gatewayIcon;
        private PieMenuIcon _eventIcon;
        private PieMenuIcon _endIcon;
        private PieMenuIcon _annotationIcon;
        private PieMenuIcon _dataObjectIcon;

        /// <summary>
        /// Initializes a new instance of the <see cref="BpmnEditionPieMenuIconController"/> class.
        /// </summary>
        public BpmnEditionPieMenuIconController()
        {
            // Runs in the constructor so that no icon field is still null when GetIcons adds it to
            // a list.
            this.InitIcons();
        }

        /// <summary>
        /// Inits the icon.
        /// </summary>
        private void InitIcons()
        {
            //Create the task element icon
            ElementDescriptor descriptor = new ElementDescriptor { Type = ElementType.AbstractTask };
            // The descriptor records which element type the icon stands for. The indexer assigns
            // only the Normal state image; other states are left as the icon class provides them.
            this._taskIcon = new BpmnElementPieMenuIcon(descriptor);
            this._taskIcon[PieMenuIconState.Normal] = ShapeTypeImages.PieMenu_Task;

            //Create the gateway element icon
            descriptor = new ElementDescriptor { Type = ElementType.Gateway };
            this._gatewayIcon = new BpmnElementPieMenuIcon(descriptor);
            this._gatewayIcon[PieMenuIconState.Normal] = ShapeTypeImages.PieMenu_Gateway;

            //Create the Event (Intermediate) element icon
            descriptor = new ElementDescriptor { Options = ElementTypeOptions.IntermediateEventCatch, Type = ElementType.GenericEvent };
            // The intermediate icon is described as a GenericEvent with the catch option, not by a
            // separate intermediate element type.
            this._eventIcon = new BpmnElementPieMenuIcon(descriptor);
            this._eventIcon[PieMenuIconState.Normal] = ShapeTypeImages.PieMenu_IntermediateEvent;

            //Create the Event (End) element icon
            descriptor = new ElementDescriptor { Type = ElementType.EndEvent };
            this._endIcon = new BpmnElementPieMenuIcon(descriptor);
            this._endIcon[PieMenuIconState.Normal] = ShapeTypeImages.PieMenu_EndEvent;

            ////Create the Annotation element icon
            descriptor = new ElementDescriptor { Type = ElementType.TextAnnotation };
            this._annotationIcon = new BpmnElementPieMenuIcon(descriptor);
            this._annotationIcon[PieMenuIconState.Normal] = ShapeTypeImages.PieMenu_Annotation;

            ////Create the DataObject element icon
            descriptor = new ElementDescriptor { Type = ElementType.DataObject };
            this._dataObjectIcon = new BpmnElementPieMenuIcon(descriptor);
            this._dataObjectIcon[PieMenuIconState.Normal] = ShapeTypeImages.PieMenu_DataObject;
        }

        /// <summary>
        /// Gets the color of the border.
        /// </summary>
        /// <param name="shape">The shape.</param>
        /// <returns>Color of the border.</returns>
        public System.Drawing.Color GetBorderColor(Shape shape)
        {
            // A null shape gets blue; any other shape keeps its own border colour.
            return shape != null ? shape.BorderColor : System.Drawing.Color.Blue;
        }

        /// <summary>
        /// Gets the icons.
        /// </summary>
        /// <param name="shape">The shape.</param>
        /// <returns>List of <see cref="PieMenuIcon"/>.</returns>
        public List<PieMenuIcon> GetIcons(Shape shape)
        {
            // A new list per call, so a caller can reorder or trim it without affecting later
            // calls.
            List<PieMenuIcon> icons = new List<PieMenuIcon>();
            BaseShape iBaseShape = shape as BaseShape;

            // The as-cast yields null both for a null shape and for a shape that is not a
            // BaseShape, so both get an empty list.
            if (iBaseShape == null)
            {
                return icons;
            }

            // Activity shapes can suppress the menu entirely. A compensation activity is checked
            // first. Only when it is not one does the code look for a subprocess and use its
            // TriggeredByEvent flag.
            ActivityShape activityShape = shape as ActivityShape;
            if (activityShape != null)
            {
                bool hideIcons = false;
                if (activityShape.IsForCompensation)
                {
                    hideIcons = true;
                }
                else
                {
                    var subprocess = activityShape.BpmnElement as SubProcess;
                    if (subprocess != null)
                    {
                        hideIcons = subprocess.TriggeredByEvent;
                    }
                }

                // An empty list is returned here, before the type switch, so these activities get
                // no icons whatever their element type.
                if (hideIcons)
                {
                    return icons;
                }
            }

            // Chooses icons by the element type of the BaseShape. Any type with no case below
            // falls through and gets an empty list. Example: a UserTask matches the task group and
            // gets six icons in the order task, gateway, event, end, data object, annotation.
            switch (iBaseShape.BpmnElementType.Type)
            {
                // Start events get every icon except the end-event icon, five in all.
                case ElementType.StartEvent:
                case ElementType.NoneStart:
                case ElementType.MessageStart:
                case ElementType.TimerStart:
                case ElementType.ConditionalStart:
                case ElementType.SignalStart:
                case ElementType.MultipleStart:
                case ElementType.CancelStartEvent:
                case ElementType.ErrorStart:
                case ElementType.EscalationStart:
                    icons.Add(this._taskIcon);
                    icons.Add(this._gatewayIcon);
                    icons.Add(this._eventIcon);
                    icons.Add(this._dataObjectIcon);
                    icons.Add(this._annotationIcon);
                    break;

                // End events get only the annotation icon.
                case ElementType.EndEvent:
                case ElementType.NoneEnd:
                case ElementType.TerminateEnd:
                case ElementType.CompensationEnd:
                case ElementType.MessageEnd:
                case ElementType.CancelEnd:
                case ElementType.ErrorEnd:
                case ElementType.EscalationEnd:
                case ElementType.SignalEnd:
                    icons.Add(this._annotationIcon);
                    break;

                // Intermediate events get task, gateway, event and end icons, then possibly the
                // data object icon, and the annotation icon last.
                case ElementType.GenericEvent:
                case ElementType.ConditionalIntermediate:
                case ElementType.LinkIntermediate:
                case ElementType.MessageIntermediate:
                case ElementType.MultipleIntermediate:
                case ElementType.SignalIntermediate:
                case ElementType.TimerIntermediate:
                case ElementType.CompensationIntermediate:
                    icons.Add(this._taskIcon);
                    icons.Add(this._gatewayIcon);
                    icons.Add(this._eventIcon);
                    icons.Add(this._endIcon);
                    // The data object icon is added only for an EventShape whose EventType is
                    // IntermediateThrow or End. Example: a catching intermediate event gets five
                    // icons, while a throwing one gets six.
                    var evShape = shape as EventShape;
                    if (evShape != null)
                    {
                        if (evShape.EventType == EventType.IntermediateThrow || evShape.EventType == EventType.End)
                        {
                            icons.Add(this._dataObjectIcon);
                        }
                    }

                    icons.Add(this._annotationIcon);
                    break;

                // Tasks and subprocesses that passed the compensation and event-triggered checks
                // above get all six icons.
                case ElementType.AbstractTask:
                case ElementType.ScriptTask:
                case ElementType.MessageTask:
                case ElementType.ManualTask:
                case ElementType.ReceiveTask:
                case ElementType.ServiceTask:
                case ElementType.SendTask:
                case ElementType.BusinessRuleTask:
                case ElementType.UserTask:
                case ElementType.SubProcess:
                    icons.Add(this._taskIcon);
                    icons.Add(this._gatewayIcon);
                    icons.Add(this._eventIcon);
                    icons.Add(this._endIcon);
                    icons.Add(this._dataObjectIcon);
                    icons.Add(this._annotationIcon);
                    break;

                // Gateways get every icon except the data object icon.
                case ElementType.Gateway:
                case ElementType.ComplexGateway:
                case ElementType.EventBasedGateway:
                case ElementType.ExclusiveGateway:
                case ElementType.InclusiveGateway:
                case ElementType.ParallelGateway:
                case ElementType.EventBasedGatewayParallel:
                    icons.Add(this._taskIcon);
                    icons.Add(this._gatewayIcon);
                    icons.Add(this._eventIcon);
                    icons.Add(this._endIcon);
                    icons.Add(this._annotationIcon);
                    break;

                // Data objects and data outputs get no gateway icon and no data object icon,
                // leaving four.
                case ElementType.DataObject:
                case ElementType.DataOutput:
                    icons.Add(this._taskIcon);
                    icons.Add(this._eventIcon);
                    icons.Add(this._endIcon);
                    icons.Add(this._annotationIcon);
                    break;

                // A text annotation gets every icon except the annotation icon.
                case ElementType.TextAnnotation:
                    icons.Add(this._taskIcon);
                    icons.Add(this._gatewayIcon);
                    icons.Add(this._eventIcon);
                    icons.Add(this._endIcon);
                    icons.Add(this._dataObjectIcon);
                    break;

                // Lanes get only the four flow-element icons, without data object or annotation.
                case ElementType.Lane:
                    icons.Add(this._taskIcon);
                    icons.Add(this._gatewayIcon);
                    icons.Add(this._eventIcon);
                    icons.Add(this._endIcon);
                    break;

                // Participants get the same full set of six as tasks.
                case ElementType.Participant:
                    icons.Add(this._taskIcon);
                    icons.Add(this._gatewayIcon);
                    icons.Add(this._eventIcon);
                    icons.Add(this._endIcon);
                    icons.Add(this._dataObjectIcon);
                    icons.Add(this._annotationIcon);
                    break;

                // Call activities also get all six. They are not cast to ActivityShape checks here
                // beyond what ran above.
                case ElementType.CallActivity:
                    icons.Add(this._taskIcon);
                    icons.Add(this._gatewayIcon);
                    icons.Add(this._eventIcon);
                    icons.Add(this._endIcon);
                    icons.Add(this._dataObjectIcon);
                    icons.Add(this._annotationIcon);
                    break;

                // Groups likewise get all six icons.
                case ElementType.Group:
                    icons.Add(this._taskIcon);
                    icons.Add(this._gatewayIcon);
                    icons.Add(this._eventIcon);
                    icons.Add(this._endIcon);
                    icons.Add(this._dataObjectIcon);
                    icons.Add(this._annotationIcon);
                    break;
            }

            return icons;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Each icon is disposed and its field cleared. No field is null-checked, so this
            // relies on InitIcons having run in the constructor.
            this._taskIcon.Dispose();
            this._taskIcon = null;

            this._gatewayIcon.Dispose();
            this._gatewayIcon = null;

            this._eventIcon.Dispose();
            this._eventIcon = null;

            this._endIcon.Dispose();
            this._endIcon = null;

            this._annotationIcon.Dispose();
            this._annotationIcon = null;

            this._dataObjectIcon.Dispose();
            this._dataObjectIcon = null;
        }
    }
}
