/*
 * Handlers for context-menu actions on the diagram's active element: fitting a label's text,
 * removing a milestone, reversing a connector, toggling a default sequence flow, editing a flow
 * condition, and building color-change commands. Most handlers do not edit the model directly.
 * They build a GraphicalElementEventArgs carrying a target element, often a clone changed
 * beforehand, and pass it to OnExecutingCommand. ReverseConnector is the exception: it changes the
 * connector shape in place between Suspend and Resume and reports it through OnElementsInvalid.
 * CreateGraphicalElementEventArgs stamps each command with the edited diagram id and, while a
 * subprocess is being edited, its id too.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Crainiate.ERM4;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.UI.Controls.Common;
using System.Windows.Forms;
using PrireNor.PM.UI.Controls.Property;
using System.Drawing;
using Crainiate.ERM4.Editing;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.Resources.UI.Controls;
using PrireNor.PM.Resources.UI;
using Messages = PrireNor.PM.Resources.UI.Messages;

namespace PrireNor.PM.UI.Controls
{
    public partial class DiagramFlowChart
    {
        #region Methods

        /// <summary>
        /// Acts only when the active element is a text label. It finds the BPMN element of the
        /// shape or connector the label belongs to, and sends a ChangeElementProperties command
        /// carrying a clone of that element whose TextSize is an empty SizeF (0 by 0).
        /// </summary>
        private void ResizeShapeToFitText()
        {
            TextShape textShape = ActiveElement as TextShape;
            if (textShape != null)
            {
                GraphicalElementBase graphicalElement = null;
                if (textShape.RelatedElement is BaseShape)
                {
                    BaseShape baseShape = (BaseShape)textShape.RelatedElement;
                    if (baseShape != null)
                        graphicalElement = baseShape.BpmnElement;
                }
                else if (textShape.RelatedElement is ConnectingShape)
                {
                    ConnectingShape connectingShape = (ConnectingShape)textShape.RelatedElement;
                    if (connectingShape != null)
                        graphicalElement = connectingShape.BpmnConnectingObject;
                }
                if (graphicalElement != null)
                {
                    GraphicalElementEventArgs args = this.CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);
                    // The clone takes the new size, so the live element keeps its stored TextSize
                    // until the command is handled.
                    args.GraphicalElement = (GraphicalElementBase)graphicalElement.Clone();
                    args.GraphicalElement.GraphicalProperties.TextSize = new SizeF();
                    this.OnExecutingCommand(args);
                }
            }
        }

        /// <summary>
        /// Removes the active milestone shape's BPMN milestone. When the diagram holds only one
        /// process and the milestone's participant has exactly this one milestone, it returns
        /// without doing anything. With a Milestones count of 1 nothing happens; with a count of 2
        /// the removal goes ahead.
        /// </summary>
        private void RemoveMilestone()
        {
            MilestoneShape milestone = ActiveElement as MilestoneShape;
            if (milestone != null)
            {
                Milestone bpmMilestone = (Milestone)milestone.BpmnElement;
                if (_editedDiagram.IsOnlyOneProcess && bpmMilestone.ParentParticipant != null && bpmMilestone.ParentParticipant.Milestones.Count == 1)
                    return;

                // Built directly rather than through CreateGraphicalElementEventArgs, so no
                // SubProcessId is set. The live milestone is passed, not a clone.
                GraphicalElementEventArgs args = new GraphicalElementEventArgs(CommandType.RemoveElement.ToString(), _editedDiagram.Id);
                args.GraphicalElement = bpmMilestone;

                // The user is asked only when the milestone contains elements. Cancel aborts. Yes
                // sets Recursive so the contents go with it. No leaves Recursive unset and still
                // sends the command.
                if (bpmMilestone.GetElements().Count > 0)
                {
                    DialogResult result = MessageBoxPrireNor.Show(string.Format(Resources.UI.Messages.RemoveContainerConfirm, "Milestone"), Messages.ApplicationTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    switch (result)
                    {
                        case DialogResult.Cancel:
                            return;
                        case DialogResult.Yes:
                            args.Recursive = true;
                            break;
                    }
                }
                this.OnExecutingCommand(args);
            }
        }

        /// <summary>
        /// Swaps the two ends of the active connector. Each end is attached to a shape, otherwise
        /// to a port, otherwise to a free location, and that order of preference is kept on the
        /// swapped end.
        /// </summary>
        private void ReverseConnector()
        {
            ConnectingShape connector = ActiveElement as ConnectingShape;
            if (connector != null)
            {
                BaseShape startShape = null;
                BaseShape endShape = null;
                Shapes20.Port startPort = null;
                Shapes20.Port endPort = null;

                // Both ends are read before either is changed. Assigning End first would otherwise
                // overwrite what Start needs to receive.
                PointF startLocation = connector.Start.Location;
                PointF endLocation = connector.End.Location;
                // This is the connector's own point list. It is reversed in place below and handed
                // back through SetRoutePoints.
                ArrayList points = connector.Points;

                if (connector.Start.Shape != null)
                    startShape = (BaseShape)connector.Start.Shape;
                else if (connector.Start.Port != null)
                    startPort = (Shapes20.Port)connector.Start.Port;

                if (connector.End.Shape != null)
                    endShape = (BaseShape)connector.End.Shape;
                else if (connector.End.Port != null)
                    endPort = (Shapes20.Port)connector.End.Port;

                // All endpoint and route changes happen between Suspend and Resume. Refresh then
                // redraws, and OnElementsInvalid reports the single changed connector.
                this.Suspend();

                if (startShape != null)
                    connector.End.Shape = startShape;
                else if (startPort != null)
                    connector.End.Port = startPort;
                else
                    connector.End.Location = startLocation;

                if (endShape != null)
                    connector.Start.Shape = endShape;
                else if (endPort != null)
                    connector.Start.Port = endPort;
                else
                    connector.Start.Location = endLocation;

                // The route is reversed so it keeps its geometry from the new start: points A, B,
                // C become C, B, A.
                points.Reverse();
                connector.SetRoutePoints(points);

                connector.Invalidate();

                List<Element> elements = new List<Element>();
                elements.Add(connector);

                this.Resume();
                this.Refresh();

                this.OnElementsInvalid(elements);
            }
        }

        /// <summary>
        /// Toggles whether the active sequence flow is the default outgoing flow of its source
        /// node. All edits go to a clone of the source, which is sent as a ChangeElementProperties
        /// command. Nodes that are neither activities nor gateways are sent unchanged.
        /// </summary>
        private void SetDefaultSequenceFlow()
        {
            ConnectingShape connector = ActiveElement as ConnectingShape;
            if (connector != null && connector.BpmnConnectingObjectType == ConnectingObjectType.SequenceFlow)
            {
                SequenceFlow activeSequenceFlow = connector.BpmnConnectingObject as SequenceFlow;
                if (activeSequenceFlow == null) return;
                FlowNode flowNodeEdit = activeSequenceFlow.Source.Clone() as FlowNode;
                if (flowNodeEdit == null) return;

                // The clone's outgoing flows are replaced by per-flow clones, so the condition
                // edits below land on these copies and not on the flow objects held by the
                // original source.
                ElementCollection<SequenceFlow> outgoingSequenceFlows = new ElementCollection<SequenceFlow>();
                flowNodeEdit.OutgoingSequenceFlows.ForEach(outgoingSequenceFlow =>
                {
                    outgoingSequenceFlows.Add((SequenceFlow)outgoingSequenceFlow.Clone());
                });

                flowNodeEdit.OutgoingSequenceFlows.Clear();
                flowNodeEdit.OutgoingSequenceFlows.AddRange(outgoingSequenceFlows);

                // Locates the copy of the active flow by Id. If the source no longer lists it,
                // nothing is sent.
                SequenceFlow sequenceFlow = flowNodeEdit.OutgoingSequenceFlows.Find(outgoingSequenceFlow =>
                    outgoingSequenceFlow.Id.CompareTo(activeSequenceFlow.Id) == 0);

                if (sequenceFlow == null)
                    return;

                // Activity: a Default flow goes back to None. Otherwise it becomes Default, and
                // every other flow not of type Expression is reset to None with its expression
                // cleared. Example: active F1 None, F2 Expression, F3 Default gives F1 Default, F2
                // unchanged, F3 None.
                if (flowNodeEdit.FlowNodeType == FlowNodeType.Activity)
                {
                    if (sequenceFlow.ConditionType == ConditionType.Default)
                    {
                        sequenceFlow.ConditionType = ConditionType.None;
                    }
                    else
                    {
                        sequenceFlow.ConditionType = ConditionType.Default;
                        flowNodeEdit.OutgoingSequenceFlows.FindAll(outgoingSequenceFlow => 
                            outgoingSequenceFlow.Id.CompareTo(activeSequenceFlow.Id) != 0 && 
                            outgoingSequenceFlow.ConditionType != ConditionType.Expression)
                            .ForEach(outgoingSequeceFlow =>
                                {
                                    outgoingSequeceFlow.ConditionType = ConditionType.None; 
                                    outgoingSequeceFlow.ConditionExpression = null;
                                });
                    }
                    // Runs in both activity cases, so the toggled flow never keeps an expression.
                    sequenceFlow.ConditionExpression = null;
                }
                else if (flowNodeEdit.FlowNodeType == FlowNodeType.Gateway)
                {
                    // A gateway that does not implement IGatewayWithDefaultSequenceFlow ends the
                    // method without a command.
                    IGatewayWithDefaultSequenceFlow gateway = flowNodeEdit as IGatewayWithDefaultSequenceFlow;
                    if (gateway == null) return;

                    // Unsetting gives the flow an empty Expression and clears the gateway's
                    // default. Setting records the flow on the gateway and turns each other
                    // non-Expression flow into Expression with a new empty expression. Example: F1
                    // None becomes default, F2 Default becomes Expression.
                    if (sequenceFlow.ConditionType == ConditionType.Default)
                    {
                        sequenceFlow.ConditionType = ConditionType.Expression;
                        sequenceFlow.ConditionExpression = new Expression();
                        gateway.DefaultSequenceFlow = null;
                    }
                    else
                    {
                        sequenceFlow.ConditionType = ConditionType.Default;
                        gateway.DefaultSequenceFlow = sequenceFlow;
                        sequenceFlow.ConditionExpression = null;
                        flowNodeEdit.OutgoingSequenceFlows.FindAll(outgoingSequenceFlow =>
                            outgoingSequenceFlow.Id.CompareTo(activeSequenceFlow.Id) != 0
                            && outgoingSequenceFlow.ConditionType != ConditionType.Expression)
                            .ForEach(outgoingSequeceFlow =>
                            {
                                outgoingSequeceFlow.ConditionType = ConditionType.Expression;
                                outgoingSequeceFlow.ConditionExpression = new Expression();
                            });
                    }
                }

                GraphicalElementEventArgs args = CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);
                args.GraphicalElement = flowNodeEdit;

                this.OnExecutingCommand(args);
            }
        }

        /// <summary>
        /// Opens the expression editor for the active sequence flow's condition, working on a clone
        /// of its source node prepared as in SetDefaultSequenceFlow. The command is sent only when
        /// the dialog returns OK. On any other result the clone is dropped, so the conversion below
        /// has no effect on the model.
        /// </summary>
        private void SetOrEditCondition()
        {
            ConnectingShape connector = ActiveElement as ConnectingShape;
            if(connector != null && connector.BpmnConnectingObjectType == ConnectingObjectType.SequenceFlow)
            {
                SequenceFlow activeSequenceFlow = (SequenceFlow)connector.BpmnConnectingObject;
                FlowNode flowNodeEdit = activeSequenceFlow.Source.Clone() as FlowNode;
                if (flowNodeEdit == null) return;

                ElementCollection<SequenceFlow> outgoingSequenceFlows = new ElementCollection<SequenceFlow>();
                flowNodeEdit.OutgoingSequenceFlows.ForEach(outgoingSequenceFlow =>
                {
                    outgoingSequenceFlows.Add((SequenceFlow)outgoingSequenceFlow.Clone());
                });

                flowNodeEdit.OutgoingSequenceFlows.Clear();
                flowNodeEdit.OutgoingSequenceFlows.AddRange(outgoingSequenceFlows);

                SequenceFlow sequenceFlow = flowNodeEdit.OutgoingSequenceFlows.Find(outgoingSequenceFlow =>
                    outgoingSequenceFlow.Id.Equals(activeSequenceFlow.Id));

                if (sequenceFlow == null)
                    return;

                // A flow without a condition, or a default one, becomes Conditional with an empty
                // expression before editing, so choosing a condition also removes the default
                // marking, from the flow and from its gateway.
                if (sequenceFlow.ConditionType == ConditionType.None || sequenceFlow.ConditionType == ConditionType.Default)
                {
                    if (sequenceFlow.ConditionType == ConditionType.Default && flowNodeEdit is IGatewayWithDefaultSequenceFlow)
                        ((IGatewayWithDefaultSequenceFlow)flowNodeEdit).DefaultSequenceFlow = null;
                    sequenceFlow.ConditionType = ConditionType.Expression;
                    sequenceFlow.ConditionExpression = new Expression();
                }

                using (ControlDialog dialog = new ControlDialog())
                using (ExpressionEditor editor = new ExpressionEditor())
                {
                    // The editor starts from the flow's current expression, or from the empty one
                    // created just above.
                    editor.setExpression(sequenceFlow.ConditionExpression);
                    dialog.Control = editor;
                    dialog.Text = CaptionStrings.ElementProperties_EditExpression;
                    dialog.MaximizeBox = false;
                    dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // The editor's result replaces the copy's expression before the whole
                        // cloned node is sent.
                        sequenceFlow.ConditionExpression = editor.getExpression(sequenceFlow.ConditionExpression);

                        GraphicalElementEventArgs args = CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);
                        args.GraphicalElement = flowNodeEdit;
                        
                        this.OnExecutingCommand(args);
                    }
                }
            }

        }

        /// <summary>
        /// The command name is the enum value's ToString text. SubProcessId is filled only while
        /// _editedSubProcess is set, which ties the command to the subprocess view being edited.
        /// </summary>
        private GraphicalElementEventArgs CreateGraphicalElementEventArgs(CommandType commandType)
        {
            GraphicalElementEventArgs args = new GraphicalElementEventArgs(commandType.ToString(), _editedDiagram.Id);
            if (_editedSubProcess != null)
            {
                args.SubProcessId = _editedSubProcess.Id;
            }
            return args;
        }

        /// <summary>
        /// Uses the given colors, with restoreColors set to false.
        /// </summary>
        private GraphicalElementEventArgs GetChangeColorEventArgs(Element element, Color bordercolor, Color backgroundColor)
        {
            return this.GetChangeColorEventArgs(element, bordercolor, backgroundColor, false);
        }

        /// <summary>
        /// Returns null when element is null, or when it (or, for a label, its related element) is
        /// neither a BaseShape nor a ConnectingShape. A label's color change targets the BPMN
        /// element of the shape or connector it belongs to. With restoreColors, the passed colors
        /// are ignored and replaced by the element's DefaultGraphicalProperties border and
        /// background colors.
        /// </summary>
        private GraphicalElementEventArgs GetChangeColorEventArgs(Element element, Color bordercolor, Color backgroundColor, bool restoreColors)
        {
            if (element != null)
            {
                GraphicalProperties graphicalProperties = new GraphicalProperties();
                graphicalProperties.BorderColor = bordercolor;
                graphicalProperties.BackgroundColor = backgroundColor;

                GraphicalElementEventArgs args = this.CreateGraphicalElementEventArgs(CommandType.ChangeElementColor);

                Element tempElement = element as Element;
                TextShape textShape = element as TextShape;
                if (textShape != null)
                    tempElement = textShape.RelatedElement;

                BaseShape baseShape = tempElement as BaseShape;

                if (baseShape != null)
                    args.GraphicalElement = baseShape.BpmnElement;
                else
                {
                    ConnectingShape connectingShape = tempElement as ConnectingShape;
                    if (connectingShape != null)
                        args.GraphicalElement = connectingShape.BpmnConnectingObject;
                    else
                        return null;
                }

                if (restoreColors)
                {
                    GraphicalProperties gProp = args.GraphicalElement.DefaultGraphicalProperties;
                    graphicalProperties.BorderColor = gProp.BorderColor;
                    graphicalProperties.BackgroundColor = gProp.BackgroundColor;
                }

                args.GraphicalProperties = graphicalProperties;

                // The test uses the original element, so a label belonging to a subprocess does
                // not reach this step. For an expanded subprocess shape, its SubProcessImage is
                // regenerated through the project manager, which changes the shape while the args
                // are being built.
                if (element is SubProcessShape)
                {
                    SubProcessShape subProcessShape = element as SubProcessShape;
                    if (subProcessShape != null && subProcessShape.Expanded)
                    {
                        if (_projectManager != null)
                        {
                            Activity activity = subProcessShape.BpmnElement as Activity;
                            if (activity != null)
                            {
                                subProcessShape.SubProcessImage = _projectManager.GetProcessImage(_editedDiagram.Id, activity);
                            }
                        }
                    }
                }

                return args;
            }
            return null;
        }

        #endregion
    }
}
