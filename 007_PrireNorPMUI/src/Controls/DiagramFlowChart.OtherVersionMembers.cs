/*
 * Adds to DiagramFlowChart three small behaviours used by its event and menu handlers. When a
 * model element's properties change, its shape's caption and redraw are updated. When the active
 * task should become a sub-process, a ChangeElementType command is raised for the listeners that
 * change the model. While longer work runs, the wait cursor is shown. The sub-process change does
 * not touch the diagram directly; the shape is replaced only when the model change comes back as
 * an event.
 */
using SubProcessType = PrireNor.PM.BusinessEntities.BPMN20.SubProcessType;
using SubProcess = PrireNor.PM.BusinessEntities.BPMN20.SubProcess;
using Activity = PrireNor.PM.BusinessEntities.BPMN20.Activity;
using DataObject = PrireNor.PM.BusinessEntities.BPMN20.DataObject;
using ElementType = PrireNor.PM.BusinessEntities.BPMN20.ElementType;
using Event = PrireNor.PM.BusinessEntities.BPMN20.Event;
using Lane = PrireNor.PM.BusinessEntities.BPMN20.Lane;
using SequenceFlow = PrireNor.PM.BusinessEntities.BPMN20.SequenceFlow;
using StartEvent = PrireNor.PM.BusinessEntities.BPMN20.StartEvent;
using ConditionType = PrireNor.PM.BusinessEntities.BPMN20.ConditionType;
using ConnectingObjectType = PrireNor.PM.BusinessEntities.BPMN20.ConnectingObjectType;
using ExclusiveGateway = PrireNor.PM.BusinessEntities.BPMN20.ExclusiveGateway;
using Participant = PrireNor.PM.BusinessEntities.BPMN20.Participant;

namespace PrireNor.PM.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    using Crainiate.Diagramming;
    using Crainiate.Diagramming.Forms;
    using Crainiate.ERM4;
    using PrireNor.PM.BusinessEntities.Util;
    using PrireNor.PM.UI.Properties;
    using PrireNor.PM.UI.Shapes20;
    using PrireNor.PM.UI.Logic;
    using PrireNor.PM.UI.Controls.Common;
    using PrireNor.PM.BusinessLogic;
    using PrireNor.PM.BusinessEntities.Interfaces;
    using PrireNor.PM.BusinessEntities;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.EventArgs;
    using PrireNor.PM.BusinessEntities.Common;
    using PrireNor.PM.BusinessLogic.Command;
    using PrireNor.PM.BusinessEntities.BPMN;
    using PrireNor.PM.Resources.General;
    using Resources = PrireNor.PM.Resources;
    using IGProps = Infragistics.Win.UltraWinToolbars;
    using xmlData = PrireNor.PM.Resources;
using SubProcessType = PrireNor.PM.BusinessEntities.BPMN20.SubProcessType;
using SubProcess = PrireNor.PM.BusinessEntities.BPMN20.SubProcess;
using Activity = PrireNor.PM.BusinessEntities.BPMN20.Activity;
using DataObject = PrireNor.PM.BusinessEntities.BPMN20.DataObject;
using ElementType = PrireNor.PM.BusinessEntities.BPMN20.ElementType;
using Event = PrireNor.PM.BusinessEntities.BPMN20.Event;
using Lane = PrireNor.PM.BusinessEntities.BPMN20.Lane;
using SequenceFlow = PrireNor.PM.BusinessEntities.BPMN20.SequenceFlow;
using StartEvent = PrireNor.PM.BusinessEntities.BPMN20.StartEvent;
using ConditionType = PrireNor.PM.BusinessEntities.BPMN20.ConditionType;
using ConnectingObjectType = PrireNor.PM.BusinessEntities.BPMN20.ConnectingObjectType;
using ExclusiveGateway = PrireNor.PM.BusinessEntities.BPMN20.ExclusiveGateway;
using Participant = PrireNor.PM.BusinessEntities.BPMN20.Participant;
    // Members of another version of DiagramFlowChart that its callers name.
    public partial class DiagramFlowChart
    {
        /// <summary>
        /// Redraws the shape of an element whose properties changed; a flow object's or a pool's shape shows
        /// the element's name (as it takes it when configured; a pool in its band)
        /// </summary>
        private void DoElementPropertiesChanged(PrireNor.PM.BusinessEntities.EventArgs.GraphicalElementEventArgs args)
        {
            // Guards against events that carry no element, so the id lookups below never run on
            // null.
            if (args == null || args.GraphicalElement == null)
                return;
            // Looks the shape up by the element's id; an element with no shape on this diagram
            // gives null and no caption is changed.
            BaseShape shape = this[args.GraphicalElement.Id] as BaseShape;
            // Only flow objects and pools show the element's name as their text; a null
            // DisplayName keeps the current caption instead of clearing it.
            if ((shape is FlowObjectShape || shape is ParticipantShape) && args.GraphicalElement.DisplayName != null)
                shape.Text = args.GraphicalElement.DisplayName;
            // The indexer is read again instead of using the cast result, so an element whose
            // shape is not a BaseShape still causes a repaint, while elements not shown here cause
            // none.
            if (this[args.GraphicalElement.Id] != null)
                this.Invalidate();
        }

        /// <summary>
        /// Turns the selected task into a sub-process
        /// </summary>
        private void TransformToSubProcess()
        {
            // Only activity shapes can be turned into sub-processes; with any other selection, or
            // none, nothing happens.
            ActivityShape activityShape = ActiveElement as ActivityShape;
            if (activityShape == null)
                return;
            // The args carry the command type, so handlers of OnExecutingCommand know to change
            // the element's type rather than its properties.
            GraphicalElementEventArgs args = CreateGraphicalElementEventArgs(CommandType.ChangeElementType);
            // Starts from the descriptor the element factory gives for the current element and
            // changes only its Type, so the other parts of the descriptor come from the existing
            // element.
            ElementDescriptor type = ElementFactory.GetElementFactory().GetElementType(activityShape.BpmnElement);
            type.Type = ElementType.SubProcess;
            args.GraphicalElement = activityShape.BpmnElement;
            args.ElementType = type;
            // Raises the command; the diagram itself is changed only when the model reports the
            // new element back.
            this.OnExecutingCommand(args);
        }

        // Stand for the progress bar of that version: the wait cursor shows while the work runs.
        private void ShowProgressBar()
        {
            // A method of the same shape as HideProgressBar, so callers can wrap long work between
            // the two calls.
            this.Cursor = Cursors.WaitCursor;
        }

        private void HideProgressBar()
        {
            // Restores the default cursor whatever cursor was set before ShowProgressBar.
            this.Cursor = Cursors.Default;
        }
    }
}
