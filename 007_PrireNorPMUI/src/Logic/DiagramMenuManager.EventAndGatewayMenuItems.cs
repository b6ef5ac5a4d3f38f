/*
 * Builds and adjusts the diagram's context menu for event and gateway shapes, working on the tools
 * in _contextMenuManager and the menus _contextMenuTool, _attachEventMenu, _eventDetailMenu and
 * _gatewayTypeContextMenu. Each Show method adds tool keys to a menu. End events then pass their
 * event definitions to SetEventDetailMenuItemsState, which unchecks every event-detail item and
 * hides the one matching the current type. Gateways are offered every other gateway type that
 * IsValidInContext allows. Link events get a go-to item when exactly one partner with the same
 * name exists, and that partner is recorded in _refShape.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;

using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.Resources.General;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Shapes20;
using System.ComponentModel;

namespace PrireNor.PM.UI.Logic
{
	public partial class DiagramMenuManager:IDisposable
	{
		/// <summary>
		/// Resets all thirteen event-detail items to unchecked and visible, then hides the entry
		/// that would leave the event unchanged. Because Visible is set through SharedProps on the
		/// tools of _contextMenuManager, the reset clears any hiding left over from a previously
		/// shown shape. Nothing is changed unless the active listener is a DiagramFlowChart.
		/// </summary>
		protected void SetEventDetailMenuItemsState(List<EventDefinition> eventDefinitions)
		{
			var diagram = _activeListener as DiagramFlowChart;

			if (diagram == null)
			{
				return;
			}

			((StateButtonTool)_contextMenuManager.Tools[NoneEventDetailKey]).Checked = false;
			((StateButtonTool)_contextMenuManager.Tools[ErrorEventDetailKey]).Checked = false;
			((StateButtonTool)_contextMenuManager.Tools[MessageEventDetailKey]).Checked = false;
			((StateButtonTool)_contextMenuManager.Tools[ConditionalEventDetailKey]).Checked = false;
			((StateButtonTool)_contextMenuManager.Tools[TimerEventDetailKey]).Checked = false;
			((StateButtonTool)_contextMenuManager.Tools[CancelEventDetailKey]).Checked = false;
			((StateButtonTool)_contextMenuManager.Tools[LinkEventDetailKey]).Checked = false;
			((StateButtonTool)_contextMenuManager.Tools[TerminateEventDetailKey]).Checked = false;
			((StateButtonTool)_contextMenuManager.Tools[CompensateEventDetailKey]).Checked = false;
			((StateButtonTool)_contextMenuManager.Tools[SignalEventDetailKey]).Checked = false;
			((StateButtonTool)_contextMenuManager.Tools[MultipleEventDetailKey]).Checked = false;
			((StateButtonTool)_contextMenuManager.Tools[EscalationEventDetailKey]).Checked = false;
			((StateButtonTool)_contextMenuManager.Tools[ParallelMultipleEventDetailKey]).Checked = false;

			((StateButtonTool)_contextMenuManager.Tools[NoneEventDetailKey]).SharedProps.Visible = true;
			((StateButtonTool)_contextMenuManager.Tools[ErrorEventDetailKey]).SharedProps.Visible = true;
			((StateButtonTool)_contextMenuManager.Tools[MessageEventDetailKey]).SharedProps.Visible = true;
			((StateButtonTool)_contextMenuManager.Tools[ConditionalEventDetailKey]).SharedProps.Visible = true;
			((StateButtonTool)_contextMenuManager.Tools[TimerEventDetailKey]).SharedProps.Visible = true;
			((StateButtonTool)_contextMenuManager.Tools[CancelEventDetailKey]).SharedProps.Visible = true;
			((StateButtonTool)_contextMenuManager.Tools[LinkEventDetailKey]).SharedProps.Visible = true;
			((StateButtonTool)_contextMenuManager.Tools[TerminateEventDetailKey]).SharedProps.Visible = true;
			((StateButtonTool)_contextMenuManager.Tools[CompensateEventDetailKey]).SharedProps.Visible = true;
			((StateButtonTool)_contextMenuManager.Tools[SignalEventDetailKey]).SharedProps.Visible = true;
			((StateButtonTool)_contextMenuManager.Tools[MultipleEventDetailKey]).SharedProps.Visible = true;
			((StateButtonTool)_contextMenuManager.Tools[EscalationEventDetailKey]).SharedProps.Visible = true;
			((StateButtonTool)_contextMenuManager.Tools[ParallelMultipleEventDetailKey]).SharedProps.Visible = true;

			// No definitions means a plain event, so the None item is hidden.
			if (eventDefinitions.Count == 0)
			{
				((StateButtonTool)_contextMenuManager.Tools[NoneEventDetailKey]).SharedProps.Visible = false;
			}
			else
			{
				// With exactly one definition, only the item of that type is hidden; for example,
				// a single Timer definition hides only TimerEventDetailKey. Types without a case
				// here, such as Multiple, leave every item visible.
				if (eventDefinitions.Count == 1)
				{
					var eventDefinition = eventDefinitions[0];

					switch (eventDefinition.EventDefinitionType)
					{
						case EventDefinitionType.Error:
							((StateButtonTool)_contextMenuManager.Tools[ErrorEventDetailKey]).SharedProps.Visible = false;
							break;
						case EventDefinitionType.Message:
							((StateButtonTool)_contextMenuManager.Tools[MessageEventDetailKey]).SharedProps.Visible = false;
							break;
						case EventDefinitionType.Conditional:
							((StateButtonTool)_contextMenuManager.Tools[ConditionalEventDetailKey]).SharedProps.Visible = false;
							break;
						case EventDefinitionType.Timer:
							((StateButtonTool)_contextMenuManager.Tools[TimerEventDetailKey]).SharedProps.Visible = false;
							break;
						case EventDefinitionType.Cancel:
							((StateButtonTool)_contextMenuManager.Tools[CancelEventDetailKey]).SharedProps.Visible = false;
							break;
						case EventDefinitionType.Link:
							((StateButtonTool)_contextMenuManager.Tools[LinkEventDetailKey]).SharedProps.Visible = false;
							break;
						case EventDefinitionType.Terminate:
							((StateButtonTool)_contextMenuManager.Tools[TerminateEventDetailKey]).SharedProps.Visible = false;
							break;
						case EventDefinitionType.Compensate:
							((StateButtonTool)_contextMenuManager.Tools[CompensateEventDetailKey]).SharedProps.Visible = false;
							break;
						case EventDefinitionType.Signal:
							((StateButtonTool)_contextMenuManager.Tools[SignalEventDetailKey]).SharedProps.Visible = false;
							break;
						case EventDefinitionType.Escalation:
							((StateButtonTool)_contextMenuManager.Tools[EscalationEventDetailKey]).SharedProps.Visible = false;
							break;
					}
				}
				else
				{
					// With several definitions, the item that is hidden depends on the selected
					// shape. A start or intermediate event hides ParallelMultipleEventDetailKey,
					// and any other shape hides MultipleEventDetailKey. If the active element is
					// not a BaseShape, nothing is hidden.
					var shape = diagram.ActiveElement as BaseShape;

					if (shape != null)
					{
						var type = shape.BpmnElementType;

						if (type.Type == ElementType.StartEvent ||
							 shape.BpmnElementType.Type == ElementType.IntermediateEvent)
						{
							((StateButtonTool)_contextMenuManager.Tools[ParallelMultipleEventDetailKey]).SharedProps.Visible = false;
						}
						else
						{
							((StateButtonTool)_contextMenuManager.Tools[MultipleEventDetailKey]).SharedProps.Visible = false;
						}
					}
				}
			}
		}
		/// <summary>
		/// Adds the attach-event submenu to the context menu unless the activity is for
		/// compensation or is an event-triggered subprocess; in those cases nothing is added and
		/// isFirstInGroup keeps its value. The ref flag carries the caller's grouping state across
		/// successive item groups.
		/// </summary>
		protected virtual void ShowAttachEventMenuItems(ActivityShape activityShape,ref bool isFirstInGroup)
		{
            var subProcess = activityShape.BpmnElement as  PrireNor.PM.BusinessEntities.BPMN20.SubProcess;
            

			if (!activityShape.IsForCompensation && (subProcess == null || !subProcess.TriggeredByEvent))
			{
					// The submenu is cleared first because its contents vary by activity: the
					// cancel entry appears only for a transaction subprocess.
					_attachEventMenu.Tools.Clear();
					_attachEventMenu.Tools.AddTool(AttachMessageEventKey);
					_attachEventMenu.Tools.AddTool(AttachTimerEventKey);
					_attachEventMenu.Tools.AddTool(AttachErrorEventKey);
					// The cancel entry is offered only on a transaction subprocess.
					if (activityShape.BpmnElementType.Options == ElementTypeOptions.TransactionSubProcess)
					{
						_attachEventMenu.Tools.AddTool(AttachCancelEventKey);
					}
					_attachEventMenu.Tools.AddTool(AttachCompensateEventKey);
					_attachEventMenu.Tools.AddTool(AttachConditionalEventKey);
					_attachEventMenu.Tools.AddTool(AttachSignalEventKey);
					_attachEventMenu.Tools.AddTool(AttachMultipleEventKey);
					_attachEventMenu.Tools.AddTool(AttachParallelMultipleEventKey);
					_contextMenuTool.Tools.AddTool(AttachEventMenuKey);
					_contextMenuTool.Tools[AttachEventMenuKey].InstanceProps.IsFirstInGroup = isFirstInGroup;
					// Escalation is appended after the submenu has been placed in the context
					// menu, so it ends up as the submenu's last entry.
					_attachEventMenu.Tools.AddTool(AttachEscalationEventKey);
					// This group has now opened a section, so groups the caller adds afterwards do
					// not start another.
					isFirstInGroup = false;
			}
		}
		/// <summary>
		/// Switches the event-detail submenu to its end-event look, with the Result caption and
		/// end-event icons. It then fills the submenu with nine result types and hides the current
		/// type through SetEventDetailMenuItemsState. Conditional, Timer, Link and ParallelMultiple
		/// are not added here, so the state set on them has no visible effect in this menu.
		/// </summary>
		protected virtual void ShowEndEventTypeMenuItems(EndEvent endEvent, ElementDescriptor elementDescriptor)
		{
			_eventDetailMenu.SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.End_16;
			_eventDetailMenu.SharedProps.Caption = MenuStrings.Result;

			// Icons are set on SharedProps, so each one applies wherever the tool is shown until
			// something sets it again.
			_contextMenuManager.Tools[NoneEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.End_16;
			_contextMenuManager.Tools[MessageEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.End_Message_16;
			_contextMenuManager.Tools[EscalationEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.End_Escalation_16;
			_contextMenuManager.Tools[ErrorEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.End_Error_16;
			_contextMenuManager.Tools[CancelEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.End_Cancel_16;
			_contextMenuManager.Tools[CompensateEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.End_Compensate_16;
			_contextMenuManager.Tools[SignalEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.End_Signal_16;
			_contextMenuManager.Tools[MultipleEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.End_Multiple_16;
			_contextMenuManager.Tools[TerminateEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.End_Terminate_16;

			// The order of these AddTool calls is the order in which the items appear in the
			// submenu.
			_eventDetailMenu.Tools.AddTool(NoneEventDetailKey);
			_eventDetailMenu.Tools.AddTool(TerminateEventDetailKey);
			_eventDetailMenu.Tools.AddTool(MessageEventDetailKey);
			_eventDetailMenu.Tools.AddTool(SignalEventDetailKey);
			_eventDetailMenu.Tools.AddTool(CompensateEventDetailKey);
			_eventDetailMenu.Tools.AddTool(EscalationEventDetailKey);
			_eventDetailMenu.Tools.AddTool(ErrorEventDetailKey);
			_eventDetailMenu.Tools.AddTool(CancelEventDetailKey);
			_eventDetailMenu.Tools.AddTool(MultipleEventDetailKey);
			SetEventDetailMenuItemsState(endEvent.EventDefinitions);
		}
		
		/// <summary>
		/// Offers to convert the gateway into each other gateway type allowed in the current
		/// context, plus a marker toggle for exclusive gateways. The casts assume the shape's
		/// element is a Gateway, and that an Exclusive gateway type is an ExclusiveGateway.
		/// </summary>
		protected virtual void ShowGatewayTypeMenuItems(GatewayShape gatewayShape)
		{
			var gateway = (Gateway)gatewayShape.BpmnElement;

			// Only the type submenu is cleared; the marker item and the submenu entry are appended
			// to _contextMenuTool.
			_gatewayTypeContextMenu.Tools.Clear();

			// For an exclusive gateway, the Show Marker item reflects MarkerVisible and opens a
			// new group.
			if (gateway.GatewayType == GatewayType.Exclusive)
			{
				((StateButtonTool)_contextMenuManager.Tools[ShowMarkerKey]).Checked = ((ExclusiveGateway)gateway).MarkerVisible;
				_contextMenuTool.Tools.AddTool(ShowMarkerKey);
				_contextMenuTool.Tools[ShowMarkerKey].InstanceProps.IsFirstInGroup = true;
			}

			// Each check skips the gateway's own type and any type that IsValidInContext rejects.
			// For example, a Parallel gateway can be offered Exclusive, Inclusive, the three
			// event-based kinds and Complex, but not Parallel.
			if (gateway.GatewayType != GatewayType.Exclusive && IsValidInContext(ElementType.ExclusiveGateway))
			{
				_gatewayTypeContextMenu.Tools.AddTool(GatewayExclusiveKey);
			}

			if (gateway.GatewayType != GatewayType.Parallel && IsValidInContext(ElementType.ParallelGateway))
			{
				_gatewayTypeContextMenu.Tools.AddTool(GatewayParallelKey);
			}

			if (gateway.GatewayType != GatewayType.Inclusive && IsValidInContext(ElementType.InclusiveGateway))
			{
				_gatewayTypeContextMenu.Tools.AddTool(GatewayInclusiveKey);
			}

			if (gateway.GatewayType != GatewayType.EventBased && IsValidInContext(ElementType.EventBasedGateway))
			{
				_gatewayTypeContextMenu.Tools.AddTool(GatewayEventBasedKey);
			}

			if (gateway.GatewayType != GatewayType.EventBasedExclusive && IsValidInContext(ElementType.EventBasedGatewayExclusive))
			{
				_gatewayTypeContextMenu.Tools.AddTool(GatewayEventBasedExclusiveKey);
			}

			if (gateway.GatewayType != GatewayType.EventBasedParallel && IsValidInContext(ElementType.EventBasedGatewayParallel))
			{
				_gatewayTypeContextMenu.Tools.AddTool(GatewayEventBasedParallelKey);
			}

			if (gateway.GatewayType != GatewayType.Complex && IsValidInContext(ElementType.ComplexGateway))
			{
				_gatewayTypeContextMenu.Tools.AddTool(GatewayComplexKey);
			}
			
			// The submenu entry is added and starts its own group even when every check above
			// failed and the submenu is empty.
			_contextMenuTool.Tools.AddTool(GatewayTypeSubMenuKey);
			_contextMenuTool.Tools[GatewayTypeSubMenuKey].InstanceProps.IsFirstInGroup = true;
		}
		
		/// <summary>
		/// Adds a go-to item for a link intermediate event that leads to its paired link event.
		/// Partners are other link events in the same scope that are neither start, end nor
		/// undefined and have the same display name. The item appears only if exactly one partner
		/// of the opposite direction exists, and that partner's shape is stored in _refShape.
		/// </summary>
		protected virtual void ShowIntermediateEventLinkMenuItems(EventShape eventShape)
		{
			var diagram = _activeListener as DiagramFlowChart;

			if (diagram == null)
			{
				return;
			}

			// Only intermediate throw or catch events are searched for link partners.
			if (eventShape.EventType != EventType.IntermediateThrow &&
				 eventShape.EventType != EventType.IntermediateCatch)
			{
				return;
			}
			
			var gatewayEvent = (Event)eventShape.BpmnElement;

			if (gatewayEvent.EventDefinitions.EventDefinitionType != EventDefinitionType.Link)
			{
				return;
			}

			var catchingShapes = new List<BaseShape>();
			var throwingShapes = new List<BaseShape>();
			List<GraphicalElementBase> graphicalElements = null;

			// The search scope is the subprocess being edited; otherwise it is the process of the
			// participant that contains this event, found by its Id.
			if (diagram.EditedSubProcess==null)
			{
				var diagramParticipant = diagram.EditedDiagram;
				var participant = BPMN20ModelUtil.GetParentParticipant(diagramParticipant, gatewayEvent.Id);

				if (participant != null)
				{
					graphicalElements = participant.Process.GraphicalElements;
				}
			}
			else
			{
				graphicalElements = diagram.EditedSubProcess.GraphicalElements;
			}

			// If no scope is found, for example when the event lies in no participant, there is
			// nothing to search.
			if (graphicalElements == null)
			{
				return;
			}
			
			foreach (var item in graphicalElements)
			{
				// Skips the event itself so it is not counted as its own partner.
				if (item != gatewayEvent)
				{
					var gatewayEvent2 = item as Event;

					// String.Compare without options is case-sensitive and culture-aware, so names
					// that differ only in case do not pair.
					if (gatewayEvent2 != null && gatewayEvent2.EventType != EventType.End &&
						gatewayEvent2.EventType != EventType.Undefined && gatewayEvent2.EventType !=EventType.Start &&
						gatewayEvent2.EventDefinitions.EventDefinitionType == EventDefinitionType.Link &&
						String.Compare(gatewayEvent.DisplayName, gatewayEvent2.DisplayName)==0)
					{
						// Partners without an EventShape in the current diagram are ignored. A
						// partner's direction is read from its shape's marker.
						var destEventShape = diagram[gatewayEvent2.Id] as EventShape;

						if (destEventShape != null)
						{
							if (destEventShape.EventDetailMarker.IsThrow)
							{
								throwingShapes.Add(destEventShape);									
							}
							else
							{
								catchingShapes.Add(destEventShape);												
							}
						}
					}
				}
			}

			// Example: a throwing link with one catching partner of the same name gets Go To
			// Target. With two catching partners neither branch matches, so no item is added.
			if (gatewayEvent.IsThrow && catchingShapes.Count == 1)
			{
				// The caption is set on SharedProps, so the single GoToRefenceKey tool serves both
				// directions, labelled by whichever branch ran last.
				_contextMenuManager.Tools[GoToRefenceKey].SharedProps.Caption = MenuStrings.GoToTarget;
				_contextMenuTool.Tools.AddTool(GoToRefenceKey);
                _refShape = catchingShapes[0];
            }
			else if (!gatewayEvent.IsThrow && throwingShapes.Count == 1)
			{
				_contextMenuManager.Tools[GoToRefenceKey].SharedProps.Caption = MenuStrings.GoToSource;
				_contextMenuTool.Tools.AddTool(GoToRefenceKey);
                _refShape = throwingShapes[0];
            }
		}

        /// <summary>
        /// Adds items for an intermediate event based on its definition type. Link gets the
        /// navigation item and ShowIsThrowItem, and Message and Signal get ShowIsThrowItem.
        /// Multiple gets ShowIsThrowItem only when the element type is IntermediateEvent, and any
        /// other type adds nothing.
        /// </summary>
        protected virtual void ShowIntermediateEventMenuItems(EventShape eventShape)
		{
			var intermediateEvent = (Event)eventShape.BpmnElement;

			switch (intermediateEvent.EventDefinitions.EventDefinitionType)
			{
				case EventDefinitionType.Link:
					ShowIntermediateEventLinkMenuItems(eventShape);
					ShowIsThrowItem(intermediateEvent);
					break;
                case EventDefinitionType.Multiple:
                    if (intermediateEvent.ElementType == ElementType.IntermediateEvent)
                        ShowIsThrowItem(intermediateEvent);
                    break;
				case EventDefinitionType.Message:
				case EventDefinitionType.Signal:
					ShowIsThrowItem(intermediateEvent);
					break;
			}
		}
	}
}
