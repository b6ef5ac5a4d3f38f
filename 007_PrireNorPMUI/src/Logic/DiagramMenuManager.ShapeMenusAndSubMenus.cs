/*
 * Builds the right-click context menu for a diagram shape and turns clicks on its items into typed
 * notifications for the active diagram listener. Each ShowMenuItems overload takes one kind of
 * shape (boundary event, event, activity or data object) and adds tool instances to the shared
 * _contextMenuTool root. ShowPopup then opens that root over the listener's control, but only if
 * something was added. OnContextMenuManagerToolClick maps the clicked tool's key to a
 * ContextMenuItemType and an EventArgs payload and passes both to _activeListener.OnMenuItemClick.
 * Dispose clears the listener, releases the submenus and unhooks the click handler before it
 * disposes the toolbar manager.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using DevComponents.DotNetBar;

using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.UI.Controls;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;

using PrireNor.PM.BusinessLogic;

using PrireNor.PM.BusinessEntities.UI.Common;
using DataObject = PrireNor.PM.BusinessEntities.BPMN20.DataObject;


namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// Handle of different toolbars available in de designer (Static in the toolbox and contextual of the 
    /// diagrams
    /// </summary>
    public partial class DiagramMenuManager : IDisposable
    {
        #region GraphicalElementDiagramStyle Attached events handlers
        /// <summary>
        /// Show the menu items to use in the contextual menu or tooltip help 
        /// for a connecting event
        /// </summary>
        /// <param name="connectorEvent"></param>
        private void ShowMenuItems(ConnectingEventShape connectorEvent)
        {
            // Only a DiagramFlowChart listener can answer the validity checks below, so any other
            // listener (or none) leaves the menu untouched.
            DiagramFlowChart diagram = _activeListener as DiagramFlowChart;

            if (diagram == null)
                return;


            BoundaryEvent boundaryEvent = connectorEvent.BpmnEvent as BoundaryEvent;

            // The event's current definition type decides whether any menu is offered for it at
            // all.
            EventDefinitionType eventType = boundaryEvent.EventDefinitions.EventDefinitionType;

            // For a read-only diagram or a compensation boundary event, the method returns before
            // the detail submenu is cleared or anything is added, so this shape gets no
            // event-detail or non-interrupting items.
            if (diagram.IsReadOnly || eventType == EventDefinitionType.CompensateEventDefinition)
                return;
            
            // Retrieving valid element (for current location) descriptor 
            ElementDescriptor descriptor = ElementFactory.GetElementFactory().GetElementType((GraphicalElementBase)boundaryEvent);

            //Clear event detail submenu
            _eventDetailMenu.Tools.Clear();
          
            // Setting root toolbar icons
            _eventDetailMenu.SharedProps.AppearancesSmall.Appearance.Image = PrireNor.PM.Resources.General.ShapeTypeImages.Intermediate_Event_16;
            // These images go on SharedProps, so every instance of each key shows the
            // intermediate-catch icon, including any instance another event kind placed earlier;
            // they are reset here on each call.
            _contextMenuManager.Tools[MessageEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = Resources.General.ShapeTypeImages.Intermediate_Event_Message_Catch_16;            
            _contextMenuManager.Tools[TimerEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = Resources.General.ShapeTypeImages.Intermediate_Event_Timer_16;
            _contextMenuManager.Tools[EscalationEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = Resources.General.ShapeTypeImages.Intermediate_Event_Escalation_Catch_16;
            _contextMenuManager.Tools[ConditionalEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = Resources.General.ShapeTypeImages.Intermediate_Event_Conditional_16;
            _contextMenuManager.Tools[ErrorEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = Resources.General.ShapeTypeImages.Intermediate_Event_Error_16;
            _contextMenuManager.Tools[CancelEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = Resources.General.ShapeTypeImages.Intermediate_Event_Cancel_16;
            _contextMenuManager.Tools[SignalEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = Resources.General.ShapeTypeImages.Intermediate_Event_Signal_Catch_16;
            _contextMenuManager.Tools[ParallelMultipleEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = Resources.General.ShapeTypeImages.Intermediate_Event_ParallelMultiple_16;
            _contextMenuManager.Tools[MultipleEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image = Resources.General.ShapeTypeImages.Intermediate_Event_Multiple_Catch_16;

            // Setting details event items who can occour
            descriptor.Type = ElementType.MessageIntermediate;
            // One descriptor object is reused for nine candidate types: its Type is overwritten
            // just before each call, so each call sees only the type paired with its key. Moving
            // or dropping an assignment would pair a key with the wrong type.
            AddIntermediateEventTypeMenuItemIfValid(descriptor, MessageEventDetailKey);
            descriptor.Type = ElementType.TimerIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(descriptor, TimerEventDetailKey);
            descriptor.Type = ElementType.EscalationIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(descriptor, EscalationEventDetailKey);
            descriptor.Type = ElementType.ConditionalIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(descriptor, ConditionalEventDetailKey);
            descriptor.Type = ElementType.ErrorIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(descriptor, ErrorEventDetailKey);
            descriptor.Type = ElementType.CancelIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(descriptor, CancelEventDetailKey);
            descriptor.Type = ElementType.SignalIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(descriptor, SignalEventDetailKey);
            descriptor.Type = ElementType.ParallelMultipleIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(descriptor, ParallelMultipleEventDetailKey);
            descriptor.Type = ElementType.MultipleIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(descriptor, MultipleEventDetailKey);

            // The local holds the negation of the event's IsInterrupting property, so it is true
            // when the boundary event is currently non-interrupting.
            bool isInterrupting = !boundaryEvent.IsInterrupting;
            // The descriptor is fetched again because the loop above left its Type set to
            // MultipleIntermediate, which would skew the validity check below.
            descriptor = ElementFactory.GetElementFactory().GetElementType(boundaryEvent);
            
            // The options tested are the opposite of the current state. If IsInterrupting is true,
            // the local is false and the non-interrupting variant (IntermediateEventBoundary |
            // IsNonInterruptingEvent) is checked. If IsInterrupting is false, plain
            // IntermediateEventBoundary is checked. The toggle is offered only if switching would
            // be valid.
            if (isInterrupting)
                descriptor.Options = ElementTypeOptions.IntermediateEventBoundary;
            else
                descriptor.Options = ElementTypeOptions.IntermediateEventBoundary | ElementTypeOptions.IsNonInterruptingEvent;

            // If the diagram context rejects the other state, the non-interrupting toggle is left
            // out, but the event-detail submenu is still added below.
            if (diagram.DiagramContext.IsValid(descriptor))
            {
                // The options are forced to the non-interrupting variant whatever the current
                // state, so the toggle's icon always shows the non-interrupting shape. Its Checked
                // state, not its icon, shows the current value.
                descriptor.Options = ElementTypeOptions.IntermediateEventBoundary | ElementTypeOptions.IsNonInterruptingEvent;
                // Update non-interrupting state button icon
                ((Infragistics.Win.UltraWinToolbars.StateButtonTool)(_contextMenuManager.Tools[DiagramMenuManager.IsNonInterruptingKey])).SharedProps.AppearancesSmall.Appearance.Image = PrireNor.PM.Resources.General.ShapeTypeUtil.Load16(descriptor);

                // Set non-interrupting state
                ((Infragistics.Win.UltraWinToolbars.StateButtonTool)(_contextMenuManager.Tools[DiagramMenuManager.IsNonInterruptingKey])).Checked = isInterrupting;

                // Add non-interrupting submetu
                _contextMenuTool.Tools.AddTool(DiagramMenuManager.IsNonInterruptingKey);
            }

            // Setting event definition submenu state
            SetEventDetailMenuItemsState(boundaryEvent.EventDefinitions);

            // Add event details submenu
            _contextMenuTool.Tools.AddTool(EventDetailSubMenuKey);

            // Add first in group separator
            _contextMenuTool.Tools[EventDetailSubMenuKey].InstanceProps.IsFirstInGroup = true;
        }

        /// <summary>
        /// Show the menu items to use in the contextual menu or tooltip help
        /// for events
        /// </summary>
        /// <param name="eventShape"></param>
        private void ShowMenuItems(EventShape eventShape)
        {
            // Same guard as the boundary-event overload: without a DiagramFlowChart listener no
            // items are added.
            DiagramFlowChart diagram = _activeListener as DiagramFlowChart;

            if (diagram == null)
                return;

            //Clear event detail submenu
            _eventDetailMenu.Tools.Clear();
                                
            // A single descriptor for the event's own element is shared with the per-type helpers
            // and then reused for the start-event validity check, so its Options are changed in
            // place.
            ElementDescriptor descriptor = ElementFactory.GetElementFactory().GetElementType(eventShape.BpmnElement);

            // Only start events get the non-interrupting toggle here. Intermediate, boundary and
            // throw events share one path, and end events get only their type items.
            switch (eventShape.EventType)
            {
                case EventType.StartEvent:
                    ShowStartEventTypeMenuItems((StartEvent)eventShape.BpmnElement, descriptor);

                    // As in the boundary case, the local is the negation of IsInterrupting, so
                    // true means the start event is currently non-interrupting.
                    bool isInterrupting = !((StartEvent)eventShape.BpmnElement).IsInterrupting;

                    // Example: for an interrupting start event the local is false, so the options
                    // become IsNonInterruptingEvent, and the toggle appears only if a
                    // non-interrupting start event is valid here. For a non-interrupting one, the
                    // options become None and the check asks whether the plain start event would
                    // be valid.
                    if (isInterrupting)
                        descriptor.Options = ElementTypeOptions.None;
                    else
                        descriptor.Options = ElementTypeOptions.IsNonInterruptingEvent;

                    // The check runs after ShowStartEventTypeMenuItems has been given the same
                    // descriptor, so any change that helper makes to it is part of this test.
                    if (diagram.DiagramContext.IsValid(descriptor))
                    {
                        // The options are forced to IsNonInterruptingEvent so the icon always
                        // shows the non-interrupting look. Checked then reflects the current
                        // state, true when the event is non-interrupting.
                        descriptor.Options = ElementTypeOptions.IsNonInterruptingEvent;
                        // Update non-interrupting state button icon
                        ((Infragistics.Win.UltraWinToolbars.StateButtonTool)(_contextMenuManager.Tools[DiagramMenuManager.IsNonInterruptingKey])).SharedProps.AppearancesSmall.Appearance.Image =
                            PrireNor.PM.Resources.General.ShapeTypeUtil.Load16(descriptor);

                        // Set non-interrupting state
                        ((Infragistics.Win.UltraWinToolbars.StateButtonTool)(_contextMenuManager.Tools[DiagramMenuManager.IsNonInterruptingKey])).Checked = isInterrupting;

                        // Add non-interrupting submetu
                        _contextMenuTool.Tools.AddTool(DiagramMenuManager.IsNonInterruptingKey);
                    }

                    break;
                case EventType.Intermediate:
                case EventType.BoundaryEvent:
                case EventType.IntermediateThrowEvent:
                    // Boundary, plain intermediate and intermediate throw events all take these
                    // two helpers; the cast to the base Event type is what lets one call serve all
                    // three.
                    ShowIntermediateEventMenuItems(eventShape);
                    ShowIntermediateEventTypeMenuItems((PrireNor.PM.BusinessEntities.BPMN20.Event)eventShape.BpmnElement, descriptor);
                    break;
                case EventType.EndEvent:
                    ShowEndEventTypeMenuItems((EndEvent)eventShape.BpmnElement, descriptor);
                    break;
            }

            // The event-detail submenu is added for every event type, even one no case above
            // matched. In that case the submenu was cleared above and nothing was put back by this
            // method.
            _contextMenuTool.Tools.AddTool(EventDetailSubMenuKey);
            // Add first in group separator
            _contextMenuTool.Tools[EventDetailSubMenuKey].InstanceProps.IsFirstInGroup = true;
        }

        /// <summary>
        /// Gets the context specific actions for the activity contained within the shape
        /// and show them in a popup window just over the supplied shape.
        /// </summary>
        /// <param name="activityShape">Shape which identifies single activity in the database.</param>
        private void ShowMenuItems(ActivityShape activityShape)
        {
            // Both casts are tried independently, so a shape that matched both types would get
            // both sets of items.
            SubProcessShape subProcessShape = activityShape as SubProcessShape;
            TaskShape taskShape = activityShape as TaskShape;

            if (subProcessShape != null)
            {
                // Sub-process items come first, ahead of the loop, task and attach groups added
                // below.
                ShowSubProcessMenuItems(activityShape);
            }

            // Only task shapes get the transform-to-sub-process item, which starts its own group.
            if (taskShape != null)
            {
                // Add transform to sub process
                _contextMenuTool.Tools.AddTool(TrasformToSubProcessKey);
                // Add first in group separator
                _contextMenuTool.Tools[TrasformToSubProcessKey].InstanceProps.IsFirstInGroup = true;
            }
            // The flag is passed by reference through each helper in turn, so any change a helper
            // makes is seen by the next. The call order below also sets the order of the groups:
            // loop type, task type, attach event, then sub-process type.
            bool firstInGroup = true;

            ShowLoopTypeMenuItems(activityShape, ref firstInGroup);

            // The task type is read from the task's BPMN element, so the cast to Task assumes a
            // TaskShape always wraps a Task.
            if (taskShape != null)
                ShowTaskTypeMenuItems(((Task)taskShape.BpmnElement).TaskType, ref firstInGroup);

            ShowAttachEventMenuItems(activityShape, ref firstInGroup);

            if (subProcessShape != null)
                ShowSubProcessTypeMenuItems(activityShape, ref firstInGroup);
        }

        /// <summary>
        /// Shows the collection state item for the data object contained within the shape.
        /// </summary>
        /// <param name="dataObjectShape">Shape which identifies a data object.</param>
        private void ShowMenuItems(DataObjectShape dataObjectShape)
        {
            // The element is read with 'as', so the line below depends on every DataObjectShape
            // wrapping a DataObject.
            DataObject dataObject = dataObjectShape.BpmnElement as DataObject;

            ((StateButtonTool)(_contextMenuManager.Tools[DiagramMenuManager.IsCollectionKey])).Checked = dataObject.IsCollection;

            // The state button is checked before the instance is added, so the menu opens showing
            // the data object's current IsCollection value.
            _contextMenuTool.Tools.AddTool(DiagramMenuManager.IsCollectionKey);

            // The item starts its own separator group in the context menu.
            _contextMenuTool.Tools[DiagramMenuManager.IsCollectionKey].InstanceProps.IsFirstInGroup = true;
        }

        /// <summary>
        /// Show the created toolbar
        /// </summary>
        private void ShowPopup()
        {
            // Show when has any children
            if (_contextMenuTool.Tools.Count > 0)
            {
                // The popup is anchored to the listener's control. A listener that is not a
                // Control gets no popup, even when items were added.
                Control obj = _activeListener as Control;

                if (obj != null)
                    _contextMenuManager.ShowPopup(ContextMenuKey, obj);
            }
        }

     
        #endregion

        #region Contextual menu items event handling
        /// <summary>
        /// Called when any item is clicked in the Context Menu
        /// </summary>
        /// <param name="sender">UltrWinToolbarManager</param>
        /// <param name="args">Menu item</param>
        protected virtual void OnContextMenuManagerToolClick(object sender, ToolClickEventArgs args)
        {
            // User sending do nothing
            if (_activeListener == null)
                return;

            // These defaults stand whenever a case leaves them unchanged. Example: GoToParent with
            // no _referenceDiagram breaks out early, so the listener receives ToolType with null
            // data.
            ContextMenuItemType type = ContextMenuItemType.ToolType;
            EventArgs eventData = null;

            #region Filling GraphicalElementDiagramStyle menu items
            // Every keyed case sets a category plus a typed payload. The listener tells the groups
            // apart by the category, not by the args type.
            switch (args.Tool.Key)
            {
                #region ActivityDetailSubMenu
                case DiagramMenuManager.NoneLoopKey:
                    type = ContextMenuItemType.LoopType; 
                    eventData = new LoopTypeEventArgs(LoopType.None);
                    break;

                case DiagramMenuManager.StandardLoopKey:
                    type = ContextMenuItemType.LoopType; 
                    eventData = new LoopTypeEventArgs(LoopType.Standard);
                    break;

                case DiagramMenuManager.MultiInstanceLoopKey:
                    type = ContextMenuItemType.LoopType; 
                    eventData = new LoopTypeEventArgs(LoopType.MultiInstance);
                    break;

                case DiagramMenuManager.TaskNoneKey:
                    type = ContextMenuItemType.TaskType; 
                    eventData = new TaskTypeEventArgs(TaskType.None);
                    break;

                case DiagramMenuManager.TaskServiceKey:
                    type = ContextMenuItemType.TaskType; 
                    eventData = new TaskTypeEventArgs(TaskType.Service);
                    break;

                case DiagramMenuManager.TaskReceiveKey:
                    type = ContextMenuItemType.TaskType; 
                    eventData = new TaskTypeEventArgs(TaskType.Receive);
                    break;

                case DiagramMenuManager.TaskSendKey:
                    type = ContextMenuItemType.TaskType; 
                    eventData = new TaskTypeEventArgs(TaskType.Send);
                    break;

                case DiagramMenuManager.TaskUserKey:
                    type = ContextMenuItemType.TaskType; 
                    eventData = new TaskTypeEventArgs(TaskType.User);
                    break;

                case DiagramMenuManager.TaskScriptKey:
                    type = ContextMenuItemType.TaskType; 
                    eventData = new TaskTypeEventArgs(TaskType.Script);
                    break;

                case DiagramMenuManager.TaskManualKey:
                    type = ContextMenuItemType.TaskType; 
                    eventData = new TaskTypeEventArgs(TaskType.Manual);
                    break;

                case DiagramMenuManager.TaskBusinessRuleKey:
                    type = ContextMenuItemType.TaskType; 
                    eventData = new TaskTypeEventArgs(TaskType.BusinessRule);
                    break;

                case DiagramMenuManager.SubProcessEmbeddedKey:
                    type = ContextMenuItemType.ActivityType;
                    eventData = new ActivityTypeEventArgs(ActivityType.SubProcess);                    
                    break;
                    
                case DiagramMenuManager.CallActivityKey:
                    type = ContextMenuItemType.ActivityType;
                    eventData = new ActivityTypeEventArgs(ActivityType.CallActivity);                    
                    break;

                // The parent link needs a known reference diagram. _referenceDiagram is nullable,
                // so its Value is read only after the null check.
                case DiagramMenuManager.GoToParentKey:
                    if (_referenceDiagram == null)
                        break;

                    type = ContextMenuItemType.GoToParent;
                    // The element name is passed as an empty string. The target is given only by
                    // the referenced diagram id and sub-process id.
                    eventData = new GraphicalElementEventArgs(string.Empty)
                                    {
                                        DiagramId = _referenceDiagram.Value,
                                        SubProcessId = _referenceElement
                                    };
                    break;
                    #endregion

                #region GatewayDetailSubMenu
                case DiagramMenuManager.GatewayExclusiveKey:
                    type = ContextMenuItemType.GatewayType; 
                    eventData = new GatewayTypeEventArgs(GatewayType.Exclusive);
                    break;

                case DiagramMenuManager.GatewayEventBasedKey:
                    type = ContextMenuItemType.GatewayType; 
                    eventData = new GatewayTypeEventArgs(GatewayType.EventBased);
                    break;

                case DiagramMenuManager.GatewayInclusiveKey:
                    type = ContextMenuItemType.GatewayType;                     
                    eventData = new GatewayTypeEventArgs(GatewayType.Inclusive);
                    break;

                case DiagramMenuManager.GatewayComplexKey:
                    type = ContextMenuItemType.GatewayType; 
                    eventData = new GatewayTypeEventArgs(GatewayType.Complex);
                    break;

                case DiagramMenuManager.GatewayParallelKey:
                    type = ContextMenuItemType.GatewayType; 
                    eventData = new GatewayTypeEventArgs(GatewayType.Parallel);
                    break;

                case DiagramMenuManager.GatewayEventBasedParallelKey:
                    type = ContextMenuItemType.GatewayType; 
                    eventData = new GatewayTypeEventArgs(GatewayType.EventBasedParallel);
                    break;

                case DiagramMenuManager.GatewayEventBasedExclusiveKey:
                    type = ContextMenuItemType.GatewayType; 
                    eventData = new GatewayTypeEventArgs(GatewayType.EventBasedExclusive);
                    break;
                    #endregion

                #region EventDetailSubMenu
                case DiagramMenuManager.NoneEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    // Each event-detail key is expected to be a StateButtonTool; any other tool
                    // type under these keys would make the cast throw. The Checked value read here
                    // is the state after the click.
                    StateButtonTool noneEventDetailMenuItem = (StateButtonTool)args.Tool;
                    // A payload is built only when the click left the button checked. Unchecking
                    // sends EventDetail with null data, so the listener receives the category but
                    // no definition.
                    if (noneEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.None);
                    break;
                case DiagramMenuManager.ErrorEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    StateButtonTool errorEventDetailMenuItem = (StateButtonTool)args.Tool;
                    if (errorEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.ErrorEventDefinition);
                    break;
                case DiagramMenuManager.MessageEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    StateButtonTool messageEventDetailMenuItem = (StateButtonTool)args.Tool;
                    if (messageEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.MessageEventDefinition);
                    break;
                case DiagramMenuManager.ConditionalEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    StateButtonTool conditionalEventDetailMenuItem = (StateButtonTool)args.Tool;
                    if (conditionalEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.ConditionalEventDefinition);
                    break;
                case DiagramMenuManager.TimerEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    StateButtonTool timerEventDetailMenuItem = (StateButtonTool)args.Tool;
                    if (timerEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.TimerEventDefinition);    
                    break;
                case DiagramMenuManager.CancelEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    StateButtonTool cancelEventDetailMenuItem = (StateButtonTool)args.Tool;
                    if (cancelEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.CancelEventDefinition);
                    break;
                case DiagramMenuManager.LinkEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    StateButtonTool linkEventDetailMenuItem = (StateButtonTool)args.Tool;
                    if (linkEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.LinkEventDefinition);
                    break;
                case DiagramMenuManager.TerminateEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    StateButtonTool terminateEventDetailMenuItem = (StateButtonTool)args.Tool;
                    if (terminateEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.Terminate);
                    break;
                case DiagramMenuManager.CompensateEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    StateButtonTool compensateEventDetailMenuItem = (StateButtonTool)args.Tool;
                    if (compensateEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.CompensateEventDefinition);
                    break;
                case DiagramMenuManager.SignalEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    StateButtonTool signalEventDetailMenuItem = (StateButtonTool)args.Tool;
                    if (signalEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.SignalEventDefinition);
                    break;
                case DiagramMenuManager.MultipleEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    StateButtonTool multipleEventDetailMenuItem = (StateButtonTool)args.Tool;
                    if (multipleEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.MultipleEventDefinition);
                    break;
                case DiagramMenuManager.ParallelMultipleEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    StateButtonTool parallelMultipleEventDetailMenuItem = (StateButtonTool)args.Tool;
                    if (parallelMultipleEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.MultipleEventDefinition) { IsParallel = true };
                    break;
                case DiagramMenuManager.EscalationEventDetailKey:
                    type = ContextMenuItemType.EventDetail;
                    StateButtonTool escalationEventDetailMenuItem = (StateButtonTool)args.Tool;
                    if (escalationEventDetailMenuItem.Checked)
                        eventData = new EventDefinitionEventArgs(EventDefinitionType.EscalationEventDefinition);
                    break;
                    #endregion

                #region AttachEventMenu
                // Attach items are plain buttons, so unlike event details they always carry a
                // payload, whatever the button's state.
                case DiagramMenuManager.AttachMessageEventKey:
                    type = ContextMenuItemType.AttachEvent;
                    eventData = new EventDefinitionEventArgs(EventDefinitionType.MessageEventDefinition);
                    break;
                case DiagramMenuManager.AttachTimerEventKey:
                    type = ContextMenuItemType.AttachEvent;
                    eventData = new EventDefinitionEventArgs(EventDefinitionType.TimerEventDefinition);
                    break;
                case DiagramMenuManager.AttachErrorEventKey:
                    type = ContextMenuItemType.AttachEvent;
                    eventData = new EventDefinitionEventArgs(EventDefinitionType.ErrorEventDefinition);
                    break;
                case DiagramMenuManager.AttachCancelEventKey:
                    type = ContextMenuItemType.AttachEvent;
                    eventData = new EventDefinitionEventArgs(EventDefinitionType.CancelEventDefinition);
                    break;
                case DiagramMenuManager.AttachCompensateEventKey:
                    type = ContextMenuItemType.AttachEvent;
                    eventData = new EventDefinitionEventArgs(EventDefinitionType.CompensateEventDefinition);
                    break;
                case DiagramMenuManager.AttachConditionalEventKey:
                    type = ContextMenuItemType.AttachEvent;
                    eventData = new EventDefinitionEventArgs(EventDefinitionType.ConditionalEventDefinition);
                    break;
                case DiagramMenuManager.AttachSignalEventKey:
                    type = ContextMenuItemType.AttachEvent;
                    eventData = new EventDefinitionEventArgs(EventDefinitionType.SignalEventDefinition);
                    break;
                case DiagramMenuManager.AttachMultipleEventKey:
                    type = ContextMenuItemType.AttachEvent;
                    eventData = new EventDefinitionEventArgs(EventDefinitionType.MultipleEventDefinition);
                    break;
                case DiagramMenuManager.AttachParallelMultipleEventKey:
                    type = ContextMenuItemType.AttachEvent;
                    // As in the event-detail group, parallel multiple is sent as
                    // MultipleEventDefinition with IsParallel set.
                    eventData = new EventDefinitionEventArgs(EventDefinitionType.MultipleEventDefinition) { IsParallel = true };
                    break;
                case DiagramMenuManager.AttachEscalationEventKey:
                    type = ContextMenuItemType.AttachEvent;
                    eventData = new EventDefinitionEventArgs(EventDefinitionType.EscalationEventDefinition);
                    break;
                #endregion

                #region Reference control menu
                case DiagramMenuManager.GoToRefenceKey:
                    // The category is set before the null check, so with no _refShape the listener
                    // still receives GoToReference, but with null data.
                    type = ContextMenuItemType.GoToReference;
                    if (_refShape == null)
                        break;
                    eventData = new ShapeEventArgs(_refShape);
                    break;
                #endregion

                // Keys not listed above reach the listener as ToolType with the raw
                // ToolClickEventArgs, so it can check args.Tool.Key itself.
                default:
                    // Others
                    type = ContextMenuItemType.ToolType;
                    eventData = args;
                    break;
            }

            #endregion

            // Issue event
            _activeListener.OnMenuItemClick(type, eventData);

        }       

        /// <summary>
        /// Moves the help tooltip so it sits above the item, shifted right by half the item's width
        /// less 5 pixels. Example: a 40-pixel-wide item at (100, 200) gives left = 15 and a tooltip
        /// at (115, 175). Integer division makes a 41-pixel item give the same 15.
        /// </summary>
        void OnTooltipHelpBeforeTooltipDisplay(object sender, SuperTooltipEventArgs e)
        {
            DevComponents.DotNetBar.BaseItem bi = e.Source as BaseItem;

            int left = (bi.DisplayRectangle.Size.Width / 2) - 5;
            e.Location = new System.Drawing.Point(e.Location.X + left, e.Location.Y - 25);
        }
        #endregion

        /// <summary>
        /// Support dispose operation
        /// </summary>
        public virtual void Dispose()
        {
            // Remove reference to dispose
            _activeListener = null;

            

            // The six submenus are released by reference, which lets the helper change the fields
            // themselves.
            DisposeMenuTool(ref _loopTypeContextMenu);            
            DisposeMenuTool(ref _taskTypeContextMenu);
            DisposeMenuTool(ref _subProcessContextMenu);
            DisposeMenuTool(ref _gatewayTypeContextMenu);
            DisposeMenuTool(ref _eventDetailMenu);
            DisposeMenuTool(ref _attachEventMenu);

            // The click handler is removed before the tools are cleared and the manager disposed,
            // so clearing cannot call back into this instance. Setting _activeListener to null
            // first also makes any click that still arrives return early.
            if (_contextMenuManager != null)
            {
                _contextMenuManager.ToolClick -= OnContextMenuManagerToolClick;
                _contextMenuManager.Tools.Clear();
                _contextMenuManager.Dispose();
            }
        }
    }
}
