using System;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.Resources.General;
using PrireNor.PM.Resources.UI;
using Infragistics.Win.UltraWinToolbars;

namespace PrireNor.PM.UI.Logic
{
    /// <summary>
    /// Defines the behavior of the context menu displayed in diagrams.
    /// </summary>
    public partial class DiagramMenuManager:IDisposable
    {
        ///<summary>
        /// Defines the menu item to launch a dialog to edit the sub process.
        ///</summary>
        public const string EditSubProcessKey = "EditSubProcess";

        /// <summary>
        /// Defines menu item for expand/collapse of subprocess
        /// </summary>
        public const string ExpandCollapseKey = "ExpandCollapse";

        /// <summary>
        /// Defines menu item for to be/not to be atransaction subprocess
        /// </summary>
        public const string IsATransactionKey = "IsATransaction";

        /// <summary>
        /// Defines menu item for ad hoc/not ad hoc subprocess
        /// </summary>
        public const string IsAdHocKey = "IsAdHoc";


        /// <summary>
        /// Key of the state button that shows whether the selected event throws or catches.
        /// </summary>
        public const string IsThrow = "IsThrow";

        /// <summary>
        /// Defines menu item for event subprocess
        /// </summary>
        public const string IsEventSubprocessKey = "IsEventSubprocess";

        /// <summary>
        /// Key for the loop type button tool
        /// </summary>
        protected const string LoopTypeSubMenuKey = "LoopType";

        /// <summary>
        /// Key for the none loop type button tool
        /// </summary>
        protected const string NoneLoopKey = "NoneLoop";

        /// <summary>
        /// Key for the standard loop type button tool
        /// </summary>
        protected const string StandardLoopKey = "StandardLoop";

        /// <summary>
        /// Key for the multi instance loop type
        /// </summary>
        protected const string MultiInstanceLoopKey = "MultiInstance";

        /// <summary>
        /// Key for the task type button tool
        /// </summary>
        protected const string TaskTypeSubMenuKey = "TaskType";

        /// <summary>
        /// Key for the none task type button
        /// </summary>
        protected const string TaskNoneKey = "TaskNone";

        /// <summary>
        /// Key for the task type service button
        /// </summary>
        protected const string TaskServiceKey = "TaskService";

        /// <summary>
        /// Key for the task type receive button
        /// </summary>
        protected const string TaskReceiveKey = "TaskReceive";

        /// <summary>
        /// Key for the task type send button
        /// </summary>
        protected const string TaskSendKey = "TaskSend";

        /// <summary>
        /// Key for the task type user button
        /// </summary>
        protected const string TaskUserKey = "TaskUser";

        /// <summary>
        /// Key for the task type script button
        /// </summary>
        protected const string TaskScriptKey = "TaskScript";

        /// <summary>
        /// Key for the task type Manual button
        /// </summary>
        protected const string TaskManualKey = "TaskManual";

        /// <summary>
        /// Key for the task type business rule button
        /// </summary>
        protected const string TaskBusinessRuleKey = "TaskBusinessRule";

        /// <summary>
        /// Key for the sub process type button tool
        /// </summary>
        protected const string SubProcessTypeSubMenuKey = "SubProcessType";

        /// <summary>
        /// Key for the sub process type embedded
        /// </summary>
        protected const string SubProcessEmbeddedKey = "SubProcessEmbedded";

        /// <summary>
        /// Key for the sub process type call activity
        /// </summary>
        protected const string CallActivityKey = "CallActivity";

        /// <summary>
        /// The menu key to display the event detail menu
        /// </summary>
        protected const string NoneEventDetailKey = "NoneEventDetail";

        /// <summary>
        /// The menu key to display the event detail menu
        /// </summary>
        protected const string ErrorEventDetailKey = "ErrorEventDetail";

        /// <summary>
        /// The menu key to display the event detail menu
        /// </summary>
        protected const string MessageEventDetailKey = "MessageEventDetail";

        /// <summary>
        /// The menu key to display the event detail menu
        /// </summary>
        protected const string ConditionalEventDetailKey = "ConditionalEventDetail";

        /// <summary>
        /// The menu key to display the event detail menu
        /// </summary>
        protected const string TimerEventDetailKey = "TimerEventDetail";

        /// <summary>
        /// The menu key to display the event detail menu
        /// </summary>
        protected const string LinkEventDetailKey = "LinkEventDetail";

        /// <summary>
        /// The menu key to display the event detail menu
        /// </summary>
        protected const string CompensateEventDetailKey = "CompensateEventDetail";

        /// <summary>
        /// The menu key to display the event detail menu
        /// </summary>
        protected const string SignalEventDetailKey = "SignalEventDetail";

        /// <summary>
        /// The menu key to display the event detail menu
        /// </summary>
        protected const string MultipleEventDetailKey = "MultipleEventDetail";

        /// <summary>
        /// The menu key to display the event detail menu
        /// </summary>
        protected const string EscalationEventDetailKey = "EscalationEventDetail";

        /// <summary>
        /// The menu key to display the event detail menu
        /// </summary>
        protected const string ParallelMultipleEventDetailKey = "ParallelMultipleEventDetail";

        #region Protected Fields
        /// <summary>
        /// The active listener of the context menu
        /// </summary>
        protected IMenuListener _activeListener;
        
        /// <summary>
        /// Toolbars manager for the context menu
        /// </summary>
        protected UltraToolbarsManager _contextMenuManager;

        /// <summary>
        /// Popup menu tools for the context diagram menu
        /// </summary>
        protected PopupMenuTool _contextMenuTool;

        /// <summary>
        /// Sub menu with the derived loop types 
        /// </summary>
        protected PopupMenuTool _loopTypeContextMenu;

        /// <summary>
        /// Sub menu with the derived task types
        /// </summary>
        protected PopupMenuTool _taskTypeContextMenu;

        /// <summary>
        /// Sub menu with the derived sub process types
        /// </summary>
        protected PopupMenuTool _subProcessContextMenu;

        /// <summary>
        /// Popup tool for the derived intermediate event type
        /// </summary>
        protected PopupMenuTool _eventDetailMenu;
        #endregion
    
        #region Protected Methods

        /// <summary>
        /// Logic to show current derived intermediate event types
        /// </summary>
        /// <param name="intermediateEvent">The selected intermediate event</param>
        /// <param name="elementDescriptor">Descriptor of the selected element</param>
        protected virtual void ShowIntermediateEventTypeMenuItems(Event intermediateEvent, 
            ElementDescriptor elementDescriptor)
        {
            // Trigger items are only built when the active listener is a DiagramFlowChart; any
            // other listener leaves the submenu untouched.
            DiagramFlowChart diagram = _activeListener as DiagramFlowChart;
            if (diagram == null)
                return;

            //Associate images for events detail menu tool
            _eventDetailMenu.SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.Intermediate_Event_16;
            _eventDetailMenu.SharedProps.Caption = MenuStrings.Trigger;

            // The image and caption above are set even when there is no context. Returning here
            // also skips SetEventDetailMenuItemsState, so the check marks are not refreshed.
            if (diagram.DiagramContext == null)
                return;

            // This overwrites the caller's descriptor Type. After the method returns, the
            // descriptor holds the last type tried (Multiple). The order of these calls sets the
            // order of the items in the trigger submenu.
            elementDescriptor.Type = ElementType.NoneIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(elementDescriptor, DiagramMenuManager.NoneEventDetailKey);

            elementDescriptor.Type = ElementType.TimerIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(elementDescriptor, DiagramMenuManager.TimerEventDetailKey);

            elementDescriptor.Type = ElementType.MessageIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(elementDescriptor, DiagramMenuManager.MessageEventDetailKey);

            elementDescriptor.Type = ElementType.SignalIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(elementDescriptor, DiagramMenuManager.SignalEventDetailKey);
            
            elementDescriptor.Type = ElementType.LinkIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(elementDescriptor, DiagramMenuManager.LinkEventDetailKey);

            elementDescriptor.Type = ElementType.CompensationIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(elementDescriptor, DiagramMenuManager.CompensateEventDetailKey);

            elementDescriptor.Type = ElementType.EscalationIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(elementDescriptor, DiagramMenuManager.EscalationEventDetailKey);

            elementDescriptor.Type = ElementType.ConditionalIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(elementDescriptor, DiagramMenuManager.ConditionalEventDetailKey);

            elementDescriptor.Type = ElementType.ParallelMultipleIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(elementDescriptor, DiagramMenuManager.ParallelMultipleEventDetailKey);

            elementDescriptor.Type = ElementType.MultipleIntermediate;
            AddIntermediateEventTypeMenuItemIfValid(elementDescriptor, DiagramMenuManager.MultipleEventDetailKey);
            
            //Check the proper event detail menu
            this.SetEventDetailMenuItemsState(intermediateEvent.EventDefinitions);
        }

        /// <summary>
        /// Logic to show current derived loop types
        /// </summary>
        /// <param name="activityShape">The selected activity shape</param>
        /// <param name="isFirstInGoup">Whether the item starts a new group</param>
        protected virtual void ShowLoopTypeMenuItems(ActivityShape activityShape, ref bool isFirstInGoup)
        {
            // Assumes the shape's BpmnElement is an Activity; any other type throws
            // InvalidCastException.
            Activity activity = (Activity) activityShape.BpmnElement;

            //Uncheck all
            ((StateButtonTool)_contextMenuManager.Tools[NoneLoopKey]).Checked = false;
            ((StateButtonTool)_contextMenuManager.Tools[StandardLoopKey]).Checked = false;
            ((StateButtonTool)_contextMenuManager.Tools[MultiInstanceLoopKey]).Checked = false;

            //Checking
            switch (activity.LoopType)
            {
                // A loop type outside these three leaves all items unchecked.
                case LoopType.None:
                    ((StateButtonTool)_contextMenuManager.Tools[NoneLoopKey]).Checked = true;
                    break;
                case LoopType.Standard:
                    ((StateButtonTool)_contextMenuManager.Tools[StandardLoopKey]).Checked = true;
                    break;
                case LoopType.MultiInstance:
                    ((StateButtonTool)_contextMenuManager.Tools[MultiInstanceLoopKey]).Checked = true;
                    break;
            }

            // Cleared and rebuilt on each opening so the submenu never holds duplicate tools.
            this._loopTypeContextMenu.Tools.Clear();
            this._loopTypeContextMenu.Tools.AddTool(NoneLoopKey);
            this._loopTypeContextMenu.Tools.AddTool(StandardLoopKey);
            this._loopTypeContextMenu.Tools.AddTool(MultiInstanceLoopKey);

            _contextMenuTool.Tools.AddTool(LoopTypeSubMenuKey);
            // Only the first submenu added in a chain of calls gets the group separator. Passing
            // false back through the ref makes the later items join the same group.
            _contextMenuTool.Tools[LoopTypeSubMenuKey].InstanceProps.IsFirstInGroup = isFirstInGoup;
            isFirstInGoup = false;

        }

        /// <summary>
        /// Logic to show current derived start event types
        /// </summary>
        /// <param name="startEvent">The selected start event</param>
        /// <param name="elementDescriptor">Descriptor of the selected element</param>
        protected virtual void ShowStartEventTypeMenuItems(StartEvent startEvent, 
            ElementDescriptor elementDescriptor)
        {
            DiagramFlowChart diagram = _activeListener as DiagramFlowChart;
            if (diagram == null)
                return;

            //Associate images for events detail menu tool
            _eventDetailMenu.SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.Start_None_16;
            _eventDetailMenu.SharedProps.Caption = MenuStrings.Trigger;

            // Unlike intermediate events, start event triggers are validated only as given, with
            // no retry in the opposite catch/throw direction. The caller's descriptor Type is
            // overwritten on each step and ends as StartEventDetailMultiple.
            if (diagram.DiagramContext != null)
            {
                elementDescriptor.Type = ElementType.NoneStart;
                // Each trigger is added only if the diagram context accepts it, so the submenu can
                // be empty when no trigger is valid.
                if (diagram.DiagramContext.IsValid(elementDescriptor))
                {
                    // The icon is set on the shared tool, so every instance of this key shows the
                    // image for the start event variant until it is set again.
                    _contextMenuManager.Tools[NoneEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image
                        = ShapeTypeUtil.Load16(elementDescriptor);
                    _eventDetailMenu.Tools.AddTool(NoneEventDetailKey);
                }

                elementDescriptor.Type = ElementType.TimerStart;
                if (diagram.DiagramContext.IsValid(elementDescriptor))
                {
                    _contextMenuManager.Tools[TimerEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image
                        = ShapeTypeUtil.Load16(elementDescriptor);
                    _eventDetailMenu.Tools.AddTool(TimerEventDetailKey);
                }

                elementDescriptor.Type = ElementType.MessageStart;
                if (diagram.DiagramContext.IsValid(elementDescriptor))
                {
                    _contextMenuManager.Tools[MessageEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image
                        = ShapeTypeUtil.Load16(elementDescriptor);
                    _eventDetailMenu.Tools.AddTool(MessageEventDetailKey);
                }

                elementDescriptor.Type = ElementType.SignalStart;
                if (diagram.DiagramContext.IsValid(elementDescriptor))
                {
                    _contextMenuManager.Tools[SignalEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image
                        = ShapeTypeUtil.Load16(elementDescriptor);
                    _eventDetailMenu.Tools.AddTool(SignalEventDetailKey);
                }

                elementDescriptor.Type = ElementType.EscalationStart;
                if (diagram.DiagramContext.IsValid(elementDescriptor))
                {
                    _contextMenuManager.Tools[EscalationEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image
                        = ShapeTypeUtil.Load16(elementDescriptor);
                    _eventDetailMenu.Tools.AddTool(EscalationEventDetailKey);
                }

                elementDescriptor.Type = ElementType.ConditionalStart;
                if (diagram.DiagramContext.IsValid(elementDescriptor))
                {
                    _contextMenuManager.Tools[ConditionalEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image
                        = ShapeTypeUtil.Load16(elementDescriptor);
                    _eventDetailMenu.Tools.AddTool(ConditionalEventDetailKey);
                }

                elementDescriptor.Type = ElementType.ErrorStart;
                if (diagram.DiagramContext.IsValid(elementDescriptor))
                {
                    _contextMenuManager.Tools[ErrorEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image
                        = ShapeTypeUtil.Load16(elementDescriptor);
                    _eventDetailMenu.Tools.AddTool(ErrorEventDetailKey);
                }

                elementDescriptor.Type = ElementType.CompensationStart;
                if (diagram.DiagramContext.IsValid(elementDescriptor))
                {
                    _contextMenuManager.Tools[CompensateEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image
                        = ShapeTypeUtil.Load16(elementDescriptor);
                    _eventDetailMenu.Tools.AddTool(CompensateEventDetailKey);
                }

                elementDescriptor.Type = ElementType.ParallelMultipleStart;
                if (diagram.DiagramContext.IsValid(elementDescriptor))
                {
                    _contextMenuManager.Tools[ParallelMultipleEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image
                        = ShapeTypeUtil.Load16(elementDescriptor);
                    _eventDetailMenu.Tools.AddTool(ParallelMultipleEventDetailKey);
                }

                elementDescriptor.Type = ElementType.MultipleStart;
                if (diagram.DiagramContext.IsValid(elementDescriptor))
                {
                    _contextMenuManager.Tools[MultipleEventDetailKey].SharedProps.AppearancesSmall.Appearance.Image
                        = ShapeTypeUtil.Load16(elementDescriptor);
                    _eventDetailMenu.Tools.AddTool(MultipleEventDetailKey);
                }
            }

            //Check the proper event detail menu
            this.SetEventDetailMenuItemsState(((Event)startEvent).EventDefinitions);
        }

        /// <summary>
        /// Logic to show the sub process options
        /// </summary>
        /// <param name="activityShape">The selected activity shape</param>
        protected virtual void ShowSubProcessMenuItems(ActivityShape activityShape)
        {
            // Non-sub-process activities return before the cast below, which would otherwise fail.
            if (!activityShape.IsSubProcess)
                return;

            // Assumes every activity shape with IsSubProcess set is a SubProcessShape.
            SubProcessShape subProcessShape=(SubProcessShape)activityShape;
            ISubProcessElement subProcessElement = (ISubProcessElement) subProcessShape.BpmnElement;
            // Only normal sub-processes and call activities get options; any other sub-process
            // type adds nothing.
            if (subProcessElement.SubProcessType == SubProcessElementType.SubProcess)
            {
                // The cast relies on NormalSubprocess elements always being SubProcess instances.
                SubProcess subProcess = (SubProcess) subProcessElement;

                _contextMenuTool.Tools.AddTool(EditSubProcessKey);
                // The edit item always begins its own group, separated from whatever was added
                // before it.
                _contextMenuTool.Tools[EditSubProcessKey].InstanceProps.IsFirstInGroup = true;

                // The caption and image live in shared props, so they must be reset on every
                // opening to match the current expanded state.
                if (subProcessShape.Expanded)
                {
                    _contextMenuManager.Tools[ExpandCollapseKey].SharedProps.Caption=MenuStrings.Collapse;
                    _contextMenuManager.Tools[ExpandCollapseKey].SharedProps.AppearancesSmall.Appearance.Image
                        = Images.Collapse_24;
                    _contextMenuManager.Tools[ExpandCollapseKey].SharedProps.ToolTipText = TooltipInformation.Tooltip_Collapse;
                    _contextMenuTool.Tools.AddTool(ExpandCollapseKey);
                }
                else
                {
                    _contextMenuManager.Tools[ExpandCollapseKey].SharedProps.Caption=MenuStrings.Expand;
                    _contextMenuManager.Tools[ExpandCollapseKey].SharedProps.AppearancesSmall.Appearance.Image
                        = Images.Expand_24;
                    _contextMenuTool.Tools.AddTool(ExpandCollapseKey);
                }

                ElementDescriptor elementDescriptor = activityShape.BpmnElementType;

                //Transaction
                if ((elementDescriptor.Options & ElementTypeOptions.TransactionSubProcess) ==
                    ElementTypeOptions.TransactionSubProcess)
                {
                    ((StateButtonTool) (_contextMenuManager.Tools[IsATransactionKey])).Checked = true;
                }
                else
                {
                    ((StateButtonTool)(_contextMenuManager.Tools[IsATransactionKey])).Checked = false;
                }

                //Ad Hoc
                if ((elementDescriptor.Options & ElementTypeOptions.AdHocSubProcess) ==
                    ElementTypeOptions.AdHocSubProcess)
                {
                    ((StateButtonTool)(_contextMenuManager.Tools[IsAdHocKey])).Checked = true;
                }
                else
                {
                    ((StateButtonTool)(_contextMenuManager.Tools[IsAdHocKey])).Checked = false;
                }

                //Is Event sub process
                if (subProcess.TriggeredByEvent)
                {
                    ((StateButtonTool)(_contextMenuManager.Tools[IsEventSubprocessKey])).Checked = true;
                }
                else
                {
                    ((StateButtonTool)(_contextMenuManager.Tools[IsEventSubprocessKey])).Checked = false;
                }

                // When the sub-process is a transaction or ad hoc, the event sub-process item is
                // left out. When it is triggered by an event, only the event sub-process item is
                // shown. Otherwise all three items are shown. The check states above are set
                // before this, whichever items end up visible.
                if (((elementDescriptor.Options & ElementTypeOptions.TransactionSubProcess) ==
                    ElementTypeOptions.TransactionSubProcess) ||
                    ((elementDescriptor.Options & ElementTypeOptions.AdHocSubProcess) ==
                    ElementTypeOptions.AdHocSubProcess))
                {
                    _contextMenuTool.Tools.AddTool(IsATransactionKey);
                    _contextMenuTool.Tools[IsATransactionKey].InstanceProps.IsFirstInGroup = true;
                    _contextMenuTool.Tools.AddTool(IsAdHocKey);
                }
                else
                {
                    if (subProcess.TriggeredByEvent)
                    {
                        _contextMenuTool.Tools.AddTool(IsEventSubprocessKey);
                        _contextMenuTool.Tools[IsEventSubprocessKey].InstanceProps.IsFirstInGroup = true;
                    }
                    else
                    {
                        _contextMenuTool.Tools.AddTool(IsATransactionKey);
                        _contextMenuTool.Tools[IsATransactionKey].InstanceProps.IsFirstInGroup = true;
                        _contextMenuTool.Tools.AddTool(IsAdHocKey);
                        _contextMenuTool.Tools.AddTool(IsEventSubprocessKey);
                    }
                }
            }
            else if (subProcessElement.SubProcessType == SubProcessElementType.CallActivity)
            {
                CallActivity callActivity = (CallActivity)subProcessElement;

                _contextMenuTool.Tools.AddTool(EditSubProcessKey); 
                _contextMenuTool.Tools[EditSubProcessKey].InstanceProps.IsFirstInGroup = true;

                if (subProcessShape.Expanded)
                {
                    _contextMenuManager.Tools[ExpandCollapseKey].SharedProps.Caption=MenuStrings.Collapse;
                    _contextMenuManager.Tools[ExpandCollapseKey].SharedProps.AppearancesSmall.Appearance.Image
                        = Images.Collapse_24;
                    _contextMenuManager.Tools[ExpandCollapseKey].SharedProps.ToolTipText = TooltipInformation.Tooltip_Collapse;
                    _contextMenuTool.Tools.AddTool(ExpandCollapseKey);
                    
                }
                else //If callActivity has a called element it can be expanded
                {
                    // A collapsed call activity with no called element gets no expand/collapse
                    // item, because there is nothing to expand.
                    if (callActivity.CalledElementRef != null)
                    {
                        _contextMenuManager.Tools[ExpandCollapseKey].SharedProps.Caption = MenuStrings.Expand;
                        _contextMenuManager.Tools[ExpandCollapseKey].SharedProps.AppearancesSmall.Appearance.Image
                            = Images.Expand_24;
                        _contextMenuTool.Tools.AddTool(ExpandCollapseKey);
                    }
                }
            }
        }

        /// <summary>
        /// Logic to show current derived sub process types
        /// </summary>
        /// <param name="activityShape">The selected activity shape</param>
        /// <param name="isFirstInGoup">Whether the item starts a new group</param>
        protected virtual void ShowSubProcessTypeMenuItems(ActivityShape activityShape, ref bool isFirstInGoup)
        {
            // Assumes the element implements ISubProcessElement; any other element makes this cast
            // throw.
            ISubProcessElement subProcess = (ISubProcessElement) activityShape.BpmnElement;
            // The submenu is cleared first because it is rebuilt every time the menu opens;
            // otherwise items would pile up.
            _subProcessContextMenu.Tools.Clear();
            // The type submenu offers only the other kind. For example, an embedded sub-process
            // shows just "call activity".
            if (subProcess.SubProcessType == SubProcessElementType.SubProcess)
            {
                _subProcessContextMenu.Tools.AddTool(CallActivityKey);
            }
            else
            {
                _subProcessContextMenu.Tools.AddTool(SubProcessEmbeddedKey);
            }

            // The || short-circuits, so the cast to SubProcess runs only for non-call-activity
            // elements. Event-triggered sub-processes get no type submenu at all.
            if (subProcess.SubProcessType == SubProcessElementType.CallActivity || !((SubProcess)subProcess).TriggeredByEvent)
            {
                _contextMenuTool.Tools.AddTool(SubProcessTypeSubMenuKey);
                _contextMenuTool.Tools[SubProcessTypeSubMenuKey].InstanceProps.IsFirstInGroup = isFirstInGoup;
                isFirstInGoup = false;
            }
            
        }

        /// <summary>
        /// Logic to show current derived task types
        /// </summary>
        /// <param name="taskType">The current task type</param>
        /// <param name="isFirstInGoup">Whether the item starts a new group</param>
        protected virtual void ShowTaskTypeMenuItems(TaskType taskType, ref bool isFirstInGoup)
        {
            // Cleared first so items from a previous opening with another task type do not remain.
            this._taskTypeContextMenu.Tools.Clear();
            // Every task type except the current one is offered. For example, with TaskType.USER
            // the submenu holds seven items and no "user" entry.
            if (taskType != TaskType.None)
                this._taskTypeContextMenu.Tools.AddTool(TaskNoneKey);
            if (taskType != TaskType.User)
                this._taskTypeContextMenu.Tools.AddTool(TaskUserKey);
            if (taskType != TaskType.Service)
                this._taskTypeContextMenu.Tools.AddTool(TaskServiceKey);
            if (taskType != TaskType.Receive)
                this._taskTypeContextMenu.Tools.AddTool(TaskReceiveKey);
            if (taskType != TaskType.Send)
                this._taskTypeContextMenu.Tools.AddTool(TaskSendKey);
            if (taskType != TaskType.Script)
                this._taskTypeContextMenu.Tools.AddTool(TaskScriptKey);
            if (taskType != TaskType.Manual)
                this._taskTypeContextMenu.Tools.AddTool(TaskManualKey);
            if (taskType != TaskType.BusinessRule)
                this._taskTypeContextMenu.Tools.AddTool(TaskBusinessRuleKey);
            // The task type submenu is always added, even if its contents are unchanged.
            _contextMenuTool.Tools.AddTool(TaskTypeSubMenuKey);
            _contextMenuTool.Tools[TaskTypeSubMenuKey].InstanceProps.IsFirstInGroup = isFirstInGoup;
            isFirstInGoup = false;
        }

        #endregion
    
        #region Private Methods

        /// <summary>
        /// Verifies if the derived element is valid and if it is adds it to the contextual menu 
        /// </summary>
        /// <param name="elementDescriptor">The element to evaluate</param>
        /// <param name="itemKey">The item menu Key</param>
        private void AddIntermediateEventTypeMenuItemIfValid(ElementDescriptor elementDescriptor, string itemKey)
        {
            // There is no null check here. Callers must first make sure the listener is a
            // DiagramFlowChart with a non-null DiagramContext, as
            // ShowIntermediateEventTypeMenuItems does.
            DiagramFlowChart diagram = _activeListener as DiagramFlowChart;
            // Works on a clone so that the catch/throw swap below never leaks into the caller's
            // descriptor, which the caller reuses for the next trigger type.
            ElementDescriptor clonElementDescriptor = (ElementDescriptor)elementDescriptor.Clone();
            bool isValid = diagram.DiagramContext.IsValid(clonElementDescriptor);
            if (!isValid)
            {
                // When a trigger is not valid in the current direction, it is tried once more with
                // the opposite catch/throw direction. Options is replaced outright rather than
                // toggled, so any other option flags are dropped for the retry. A descriptor with
                // neither flag gets no retry and no menu item.
                if ((clonElementDescriptor.Options & ElementTypeOptions.IntermediateEventCatch) ==
                    ElementTypeOptions.IntermediateEventCatch)
                    clonElementDescriptor.Options = ElementTypeOptions.IntermediateEventThrow;
                else if ((clonElementDescriptor.Options & ElementTypeOptions.IntermediateEventThrow) ==
                    ElementTypeOptions.IntermediateEventThrow)
                    clonElementDescriptor.Options = ElementTypeOptions.IntermediateEventCatch;
                else
                    return;
                isValid = diagram.DiagramContext.IsValid(clonElementDescriptor);
            }
            

            if (isValid)
            {
                // The icon is loaded from the clone, so it shows whichever direction (original or
                // swapped) passed validation.
                _contextMenuManager.Tools[itemKey].SharedProps.AppearancesSmall.Appearance.Image
                    = ShapeTypeUtil.Load16(clonElementDescriptor);

                _eventDetailMenu.Tools.AddTool(itemKey);
            }
        }

        /// <summary>
        /// Checks if a given element type is valid in the current diagram context
        /// </summary>
        /// <param name="elementType">Element type descriptor to create shapes for the contextual menu</param>
        /// <returns>
        /// True if the current element type is valid in the diagram context, false in other case.
        /// </returns>
        private bool IsValidInContext(ElementType elementType)
        {
            DiagramFlowChart diagram = _activeListener as DiagramFlowChart;
            // Returns false rather than throwing when the listener is not a DiagramFlowChart or
            // has no context.
            if (diagram == null)
                return false;

            if (diagram.DiagramContext != null)
            {
                // Only Type is set; every other descriptor field keeps its default value when
                // validated.
                ElementDescriptor elementDescriptor = default(ElementDescriptor);
                elementDescriptor.Type = elementType;
                return diagram.DiagramContext.IsValid(elementDescriptor);
            }
            return false;
        }

        /// <summary>
        /// Shows the transition type option
        /// </summary>
        /// <param name="theEvent">The selected event</param>
        private void ShowIsThrowItem(Event theEvent)
        {
            // The check state and icon both follow the event direction: checked with the throw
            // icon, unchecked with the catch icon.
            if (theEvent.IsThrow)
            {
                ((StateButtonTool)_contextMenuManager.Tools[IsThrow]).Checked = true;
                ((StateButtonTool)_contextMenuManager.Tools[IsThrow]).SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.Intermediate_Event_Message_Throw_16;
            }
            else
            {
                ((StateButtonTool)_contextMenuManager.Tools[IsThrow]).Checked = false;
                ((StateButtonTool)_contextMenuManager.Tools[IsThrow]).SharedProps.AppearancesSmall.Appearance.Image = ShapeTypeImages.Intermediate_Event_Message_Catch_16;
            }
            // The item is added with no group flag, so it joins the group of the preceding item.
            _contextMenuTool.Tools.AddTool(IsThrow);
        }
        #endregion
    }
}
