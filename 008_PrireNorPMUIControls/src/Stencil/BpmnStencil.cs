/*
 * Shows a palette of BPMN shape buttons in four ribbon bars (flow objects, artifacts, swimlanes,
 * connecting objects). It turns presses, clicks and double-clicks on any button into
 * ItemMouseDown, ItemClick and ItemDoubleClick events, each carrying a GraphicalElementDescriptor.
 * Each button's press, click and double-click go to the same shared handlers, which pass the
 * sender's Name to getItemType, so the button names are what tie the layout to the model.
 * InitializeComponent must run before setToolTipInfo copies each button's resource-applied text
 * into the shared SuperTooltip. Hosts then call OrientateByDock when docking the stencil, and
 * SetBasicMode or SetAdvancedMode to hide or show the flow-object sub-menus.
 */
namespace PrireNor.PM.UI.Controls.Stencil
{
    #region Imports

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevComponents.DotNetBar;
    using PrireNor.PM.BusinessEntities.BPMN;
    using ActivityType = PrireNor.PM.BusinessEntities.BPMN20.ActivityType;

    #endregion

    /// <summary>
    /// Class of BpmnStencil control
    /// </summary>
    public partial class BpmnStencil : UserControl
    {
        #region Events

        /// <summary>
        /// Event to mouse down to stencil item
        /// </summary>
        [Category("Stencil Items")] 
        public event EventHandler<StencilItemEventArgs> ItemMouseDown;

        /// <summary>
        /// Event to stencil item click
        /// </summary>
        [Category("Stencil Items")] 
        public event EventHandler<StencilItemEventArgs> ItemClick;

        /// <summary>
        /// Event to stencil item double clic
        /// </summary>
        [Category("Stencil Items")] 
        public event EventHandler<StencilItemEventArgs> ItemDoubleClick;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of BpmnStencil Class
        /// </summary>
        public BpmnStencil()
        {
            // InitializeComponent creates the bars and buttons and applies their Text and Tooltip
            // from resources, so it must come first: setToolTipInfo reads those values and each
            // bar's Items collection.
            this.InitializeComponent();
            // Each of the four bars gets tooltips for its top-level buttons and their direct
            // sub-menu entries; each call touches only its own bar, so their order does not
            // matter.
            this.setToolTipInfo(this.rbFlow);
            this.setToolTipInfo(this.rbArtifacts);
            this.setToolTipInfo(this.rbConnecting);
            this.setToolTipInfo(this.rbSwimlane);
        }

        #endregion

        #region Events

        /// <summary>
        /// Mouse down to items.
        /// </summary>
        /// <param name="sender">Element</param>
        /// <param name="e">Event arguments</param>
        private void StencilItem_MouseDown(object sender, MouseEventArgs e)
        {
            // Every stencil button shares this handler, so the pressed button is recovered from
            // sender, and its Name later selects the element type.
            ButtonItem button = sender as ButtonItem;

            // Only a left press starts an item interaction; right or middle presses neither raise
            // the event nor change the button's look.
            if (button != null && e.Button == MouseButtons.Left)
            {
                // The descriptor is built only when something subscribes, so with no listener
                // getItemType never runs, but the hot-tracking change below still happens.
                if (this.ItemMouseDown != null)
                {
                    this.ItemMouseDown(this, new StencilItemEventArgs(this.getItemType(button.Name)));
                }

                // A press switches the button's hot-tracking to the Color style, and
                // StencilItem_MouseHover sets it back to Default the next time the pointer rests
                // on a button, so the pressed look lasts until then.
                button.HotTrackingStyle = eHotTrackingStyle.Color;
            }
        }

        /// <summary>
        /// Mouse hover to items.
        /// </summary>
        /// <param name="sender">Element</param>
        /// <param name="e">EventArgs</param>
        private void StencilItem_MouseHover(object sender, EventArgs e)
        {
            // Undoes the Color hot-tracking style that StencilItem_MouseDown set on a pressed
            // button.
            ButtonItem button = sender as ButtonItem;

            if (button != null)
            {
                button.HotTrackingStyle = eHotTrackingStyle.Default;
            }
        }

        /// <summary>
        ///  Mouse leave to items.
        /// </summary>
        /// <param name="sender">Element</param>
        /// <param name="e">EventArgs</param>
        private void StencilItem_MouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Click to items
        /// </summary>
        /// <param name="sender">Element</param>
        /// <param name="e">EventArgs</param>
        private void StencilItem_Click(object sender, EventArgs e)
        {
            // Click and double click follow the MouseDown pattern without the left-button check or
            // the hot-tracking change; a sender that is not a ButtonItem is ignored.
            ButtonItem button = sender as ButtonItem;

            if (button != null && this.ItemClick != null)
            {
                this.ItemClick(this, new StencilItemEventArgs(this.getItemType(button.Name)));
            }
        }

        /// <summary>
        /// Double click to items.
        /// </summary>
        /// <param name="sender">Element</param>
        /// <param name="e">EventArgs</param>
        private void StencilItem_DoubleClick(object sender, EventArgs e)
        {
            ButtonItem button = sender as ButtonItem;

            if (button != null && this.ItemDoubleClick != null)
            {
                // A new descriptor is built for every raised event, so a listener may keep or
                // change it without affecting later events.
                this.ItemDoubleClick(this, new StencilItemEventArgs(this.getItemType(button.Name)));
            }
        }

        /// <summary>
        /// Before tooltip display
        /// </summary>
        /// <param name="sender">Element</param>
        /// <param name="e">Event arguments</param>
        private void superToolTipAux_BeforeTooltipDisplay(object sender, SuperTooltipEventArgs e)
        {
            // The tooltip is placed relative to the stencil rather than the hovered item; the
            // source must be a BaseItem with a Parent, since the parent's first sub item supplies
            // the width used for the offset.
            BaseItem item = e.Source as BaseItem;
            // For a top-level button the parent is its ItemContainer, giving the width of the
            // group's first button; for a sub-menu entry the parent is the owning button, giving
            // the width of that sub-menu's first entry.
            int location = item.Parent.SubItems[0].DisplayRectangle.Size.Width;
            Point p = MousePosition;
            // X is the stencil's left edge in screen coordinates plus that width plus 10 pixels,
            // and Y follows the pointer; a stencil at screen x 200 with a 56-pixel first item puts
            // the tip at x 266, level with the cursor.
            e.Location = new Point(this.PointToScreen(new Point(0, 0)).X + location + 10, p.Y);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Orientate by dock style
        /// </summary>
        /// <param name="eDock">Dock style</param>
        public void OrientateByDock(eDockSide eDock)
        {
            // Layout is suspended so that the dock and size changes of all four bars are laid out
            // once at ResumeLayout rather than after each bar.
            this.SuspendLayout();
            Size buttonSizes = this.btnTask.Size;

            eOrientation itemsOrientation = eOrientation.Vertical;
            DockStyle barDockStyle = DockStyle.Top;

            // Top and Bottom docking set the bars side by side (each docked Left) with their
            // buttons in a row; Left and Right docking stack the bars (each docked Top) with their
            // buttons in a column.
            switch (eDock)
            {
                case eDockSide.Top:
                case eDockSide.Bottom:
                    itemsOrientation = eOrientation.Horizontal;
                    barDockStyle = DockStyle.Left;
                    break;

                case eDockSide.Left:
                case eDockSide.Right:
                    itemsOrientation = eOrientation.Vertical;
                    barDockStyle = DockStyle.Top;
                    break;

                // Any other eDockSide value gets the same horizontal layout as Top and Bottom.
                default:
                    itemsOrientation = eOrientation.Horizontal;
                    barDockStyle = DockStyle.Left;
                    break;
            }

            // orientateBar handles each bar on its own and swaps a bar's fixed size only when its
            // current shape does not already match the requested orientation.
            this.orientateBar(this.icFlow, this.rbFlow, barDockStyle, itemsOrientation);
            this.orientateBar(this.icArtifact, this.rbArtifacts, barDockStyle, itemsOrientation);
            this.orientateBar(this.icSwinlane, this.rbSwimlane, barDockStyle, itemsOrientation);
            this.orientateBar(this.icConnecting, this.rbConnecting, barDockStyle, itemsOrientation);
            
            this.ResumeLayout();
        }

        /// <summary>
        /// Set the stencil in basic mode
        /// </summary>
        public void SetBasicMode()
        {
            // Basic mode hides the sub-process button and turns off the sub-menus of the remaining
            // flow buttons, so only the parent buttons can be pressed; getItemType maps each of
            // them to its default variant, such as btnTask to a task of type None.
            this.btnSubProcess.Visible = false;
            this.enableDisableItems(false);

            // rbFlow drops from the 208-pixel height used in advanced mode to 184; both
            // MinimumSize and Size are set so the bar takes the new height straight away.
            this.rbFlow.MinimumSize = new System.Drawing.Size(63, 184);
            this.rbFlow.Size = new System.Drawing.Size(63, 184);
        }

        /// <summary>
        /// Set the stencil in advanced mode
        /// </summary>
        public void SetAdvancedMode()
        {
            // Reverses SetBasicMode: the sub-process button and all flow sub-menus return, and
            // rbFlow goes back to the designer's 63 by 208 size.
            this.btnSubProcess.Visible = true;
            this.enableDisableItems(true);
            this.rbFlow.MinimumSize = new System.Drawing.Size(63, 208);
            this.rbFlow.Size = new System.Drawing.Size(63, 208);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Enable all items
        /// </summary>
        /// <param name="bEnable">Enable</param>
        private void enableDisableItems(bool bEnable)
        {
            // rbFlow is hidden while ShowSubItems changes on its buttons and shown again
            // afterwards, so it ends visible whatever its state was before the call.
            this.rbFlow.Visible = false;
            // Only the six top-level flow buttons are touched, not their sub-menu entries; the
            // loop casts each entry to ButtonItem, and every designer item in icFlow is one.
            foreach (ButtonItem item in this.icFlow.SubItems)
            {
                item.ShowSubItems = bEnable;
            }
            this.rbFlow.Visible = true;
        }

        /// <summary>
        /// Returns an object type by items name
        /// </summary>
        /// <param name="itemName">Name of the button item</param>
        /// <returns>Item type</returns>
        private GraphicalElementDescriptor getItemType(string itemName)
        {
            // The descriptor starts as a flow object, so any name that the first switch does not
            // claim goes on to the flow-object switch below.
            GraphicalElementDescriptor elementDescriptor = new GraphicalElementDescriptor();
            elementDescriptor.Type = GraphicalElementType.FlowObject;

            // Artifacts, swimlanes and connecting objects are matched by exact, case-sensitive
            // button name; a button renamed in the designer without updating these strings falls
            // back to being a flow object.
            switch (itemName)
            {
                // Artifacts
                case "btnGroup":
                    elementDescriptor.Type = GraphicalElementType.Artifact;
                    elementDescriptor.ArtifactDescription = ArtifactType.Group;
                    break;
                case "btnAnnotation":
                    elementDescriptor.Type = GraphicalElementType.Artifact;
                    elementDescriptor.ArtifactDescription = ArtifactType.Annotation;
                    break;
                case "btnDataObject":
                    elementDescriptor.Type = GraphicalElementType.Artifact;
                    elementDescriptor.ArtifactDescription = ArtifactType.DataObject;
                    break;

                // Swimlines
                case "btnPool":
                    elementDescriptor.Type = GraphicalElementType.Swimlane;
                    elementDescriptor.SwimlaneDescription = SwimlaneType.Pool;
                    break;
                case "btnLane":
                    elementDescriptor.Type = GraphicalElementType.Swimlane;
                    elementDescriptor.SwimlaneDescription = SwimlaneType.Lane;
                    break;
                case "btnMilestone":
                    elementDescriptor.Type = GraphicalElementType.Swimlane;
                    elementDescriptor.SwimlaneDescription = SwimlaneType.Milestone;
                    break;

                // Connecting Objects
                case "btnSequenceFlow":
                    elementDescriptor.Type = GraphicalElementType.ConnectingObject;
                    elementDescriptor.ConnectingObjectDescription = ConnectingObjectType.SequenceFlow;
                    break;
                case "btnMessageFlow":
                    elementDescriptor.Type = GraphicalElementType.ConnectingObject;
                    elementDescriptor.ConnectingObjectDescription = ConnectingObjectType.MessageFlow;
                    break;
                case "btnAssociation":
                    elementDescriptor.Type = GraphicalElementType.ConnectingObject;
                    elementDescriptor.ConnectingObjectDescription = ConnectingObjectType.Association;
                    break;

            }

            // Reached only for names the first switch left untouched; a name unknown to both
            // switches returns a FlowObject descriptor whose FlowObjectDescription is left as the
            // constructor made it.
            if (elementDescriptor.Type == GraphicalElementType.FlowObject)
            {
                // Task
                switch (itemName)
                {
                    // Sub-menu parents share their default child's mapping: pressing btnTask
                    // itself yields the same Task with TaskType None as btnNoneTask.
                    case "btnTask":
                    case "btnNoneTask":
                    case "btnUserTask":
                    case "btnServiceTask":
                    case "btnReceiveTask":
                    case "btnSendTask":
                    case "btnScriptTask":
                    case "btnManualTask":
                    case "btnReferenceTask":
                        elementDescriptor.FlowObjectDescription.Type = FlowObjectType.Activity;
                        elementDescriptor.FlowObjectDescription.ActivityDescription.Type = ActivityType.Task;
                        // None is set first and overridden only for the named variants, which is
                        // why btnTask and btnNoneTask need no inner case.
                        elementDescriptor.FlowObjectDescription.ActivityDescription.TaskType = TaskType.None;
                        switch (itemName)
                        {
                            case "btnUserTask":
                                elementDescriptor.FlowObjectDescription.ActivityDescription.TaskType = TaskType.User;
                                break;
                            case "btnServiceTask":
                                elementDescriptor.FlowObjectDescription.ActivityDescription.TaskType = TaskType.Service;
                                break;
                            case "btnReceiveTask":
                                elementDescriptor.FlowObjectDescription.ActivityDescription.TaskType = TaskType.Receive;
                                break;
                            case "btnSendTask":
                                elementDescriptor.FlowObjectDescription.ActivityDescription.TaskType = TaskType.Send;
                                break;
                            case "btnScriptTask":
                                elementDescriptor.FlowObjectDescription.ActivityDescription.TaskType = TaskType.Script;
                                break;
                            case "btnManualTask":
                                elementDescriptor.FlowObjectDescription.ActivityDescription.TaskType = TaskType.Manual;
                                break;
                            case "btnReferenceTask":
                                elementDescriptor.FlowObjectDescription.ActivityDescription.TaskType = TaskType.Reference;
                                break;
                        }
                        break;

                    case "btnSubProcess":
                    // btnEmbeddedSubProcess and the parent btnSubProcess have no case of their own
                    // in the inner switch, so both stay at SubProcessType.Embedded.
                    case "btnEmbeddedSubProcess":
                    case "btnReusableSubProcess":
                    case "btnReferenceSubProcess":
                        elementDescriptor.FlowObjectDescription.Type = FlowObjectType.Activity;
                        elementDescriptor.FlowObjectDescription.ActivityDescription.Type = ActivityType.SubProcess;
                        elementDescriptor.FlowObjectDescription.ActivityDescription.SubProcessType = SubProcessType.Embedded;
                        switch (itemName)
                        {
                            case "btnReusableSubProcess":
                                elementDescriptor.FlowObjectDescription.ActivityDescription.SubProcessType = SubProcessType.Reusable;
                                break;
                            case "btnReferenceSubProcess":
                                elementDescriptor.FlowObjectDescription.ActivityDescription.SubProcessType = SubProcessType.Reference;
                                break;
                        }
                        break;

                    // Gateways
                    case "btnGateways":
                    // The btnGateways parent maps to the data-based exclusive gateway, exactly
                    // like btnDataBased.
                    case "btnDataBased":
                        elementDescriptor.FlowObjectDescription.Type = FlowObjectType.Gateway;
                        elementDescriptor.FlowObjectDescription.GatewayDescription.Type = GatewayType.Exclusive;
                        elementDescriptor.FlowObjectDescription.GatewayDescription.ExclusiveType =
                           ExclusiveType.Data;
                        break;

                    case "btnEventBased":
                        elementDescriptor.FlowObjectDescription.Type = FlowObjectType.Gateway;
                        elementDescriptor.FlowObjectDescription.GatewayDescription.Type = GatewayType.Exclusive;
                        elementDescriptor.FlowObjectDescription.GatewayDescription.ExclusiveType =
                           ExclusiveType.Event;
                        break;

                    // Inclusive, complex and parallel gateways set only the gateway type and leave
                    // ExclusiveType at whatever the descriptor already holds.
                    case "btnInclusive":
                        elementDescriptor.FlowObjectDescription.Type = FlowObjectType.Gateway;
                        elementDescriptor.FlowObjectDescription.GatewayDescription.Type = GatewayType.Inclusive;

                        break;

                    case "btnComplex":
                        elementDescriptor.FlowObjectDescription.Type = FlowObjectType.Gateway;
                        elementDescriptor.FlowObjectDescription.GatewayDescription.Type =
                           GatewayType.Complex;

                        break;

                    case "btnParallel":
                        elementDescriptor.FlowObjectDescription.Type = FlowObjectType.Gateway;
                        elementDescriptor.FlowObjectDescription.GatewayDescription.Type = GatewayType.Parallel;

                        break;
                    // Start Events
                    case "btnStartEvents":
                    // For example, "btnTimerStart" sets Type Event, EventType Start and detail
                    // None, and the inner switch then overrides the detail to Timer.
                    case "btnStart":
                    case "btnMessageStart":
                    case "btnTimerStart":
                    case "btnConditionalStart":
                    case "btnSignalStart":
                    case "btnMultipleStart":
                        elementDescriptor.FlowObjectDescription.Type = FlowObjectType.Event;
                        elementDescriptor.FlowObjectDescription.EventDescription.Type = EventType.Start;
                        elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType = EventDetailType.None;

                        switch (itemName)
                        {
                            case "btnMessageStart":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType = EventDetailType.Message;
                                break;
                            case "btnTimerStart":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType = EventDetailType.Timer;
                                break;
                            case "btnConditionalStart":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType = EventDetailType.Condition;
                                break;
                            case "btnSignalStart":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType = EventDetailType.Signal;
                                break;

                            case "btnMultipleStart":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType =
                                   EventDetailType.Multiple;
                                break;
                        }

                        break;

                    // Intermediate Events
                    case "btnIntermediateEvents":
                    // Intermediate events add Compensate and Link details to the start-event set;
                    // btnIntermediateEvents and btnEvent both stay at detail None.
                    case "btnEvent":
                    case "btnMessageEvent":
                    case "btnTimerEvent":
                    case "btnCompensateEvent":
                    case "btnConditionalEvent":
                    case "btnLinkEvent":
                    case "btnSignalEvent":
                    case "btnMultipleEvent":
                        elementDescriptor.FlowObjectDescription.Type = FlowObjectType.Event;
                        elementDescriptor.FlowObjectDescription.EventDescription.Type =
                           EventType.Intermediate;
                        elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType =
                           EventDetailType.None;

                        switch (itemName)
                        {
                            case "btnMessageEvent":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType =
                                   EventDetailType.Message;
                                break;
                            case "btnTimerEvent":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType =
                                   EventDetailType.Timer;
                                break;
                            case "btnCompensateEvent":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType =
                                   EventDetailType.Compensate;
                                break;
                            case "btnConditionalEvent":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType =
                                   EventDetailType.Condition;
                                break;
                            case "btnLinkEvent":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType =
                                   EventDetailType.Link;
                                break;
                            case "btnSignalEvent":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType =
                                   EventDetailType.Signal;
                                break;

                            case "btnMultipleEvent":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType =
                                   EventDetailType.Multiple;
                                break;
                        }

                        break;

                    // End Events
                    case "btnEndEvents":
                    // End events add Error, Cancel, Compensate and Terminate details; btnEndEvents
                    // and btnEnd both stay at detail None.
                    case "btnEnd":
                    case "btnMessageEnd":
                    case "btnErrorEnd":
                    case "btnCancelEnd":
                    case "btnCompensateEnd":
                    case "btnSignalEnd":
                    case "btnTerminateEnd":
                    case "btnMultipleEnd":
                        elementDescriptor.FlowObjectDescription.Type = FlowObjectType.Event;
                        elementDescriptor.FlowObjectDescription.EventDescription.Type = EventType.End;
                        elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType = EventDetailType.None;

                        switch (itemName)
                        {
                            case "btnMessageEnd":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType = EventDetailType.Message;
                                break;
                            case "btnErrorEnd":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType = EventDetailType.Error;
                                break;
                            case "btnCancelEnd":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType = EventDetailType.Cancel;
                                break;
                            case "btnCompensateEnd":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType = EventDetailType.Compensate;
                                break;
                            case "btnSignalEnd":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType = EventDetailType.Signal;
                                break;
                            case "btnTerminateEnd":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType = EventDetailType.Terminate;
                                break;

                            case "btnMultipleEnd":
                                elementDescriptor.FlowObjectDescription.EventDescription.EventDetailType =
                                   EventDetailType.Multiple;
                                break;
                        }

                        break;
                }
            }

            // Every call returns a new descriptor, so two presses of the same button never share
            // an instance.
            return elementDescriptor;
        }

        /// <summary>
        /// Orientate ribbonbar container
        /// </summary>
        /// <param name="ic">Items Container</param>
        /// <param name="rb">RibbonbBar</param>
        /// <param name="eDockStyle">Dock style</param>
        /// <param name="eOrient">Orientation</param>
        private void orientateBar(ItemContainer ic, RibbonBar rb, DockStyle eDockStyle, eOrientation eOrient)
        {
            // The container's orientation decides whether the buttons run in a row or a column,
            // and the bar's dock decides how the bars sit next to each other.
            ic.LayoutOrientation = eOrient;
            rb.Dock = eDockStyle;

            // Switching to horizontal swaps a tall bar's size when its minimum width is below its
            // height, giving (height + 120, width); rbFlow's 63 by 208 becomes 328 by 63.
            if (eOrient == eOrientation.Horizontal)
            {
                Size s = rb.MinimumSize;

                if (s.Width < rb.MinimumSize.Height)
                {
                    rb.MinimumSize = new Size(rb.MinimumSize.Height + 120, rb.MinimumSize.Width);
                    // MaximumSize is pinned to the same value, so after any swap the bar has a
                    // fixed size; rbArtifacts' designer maximum of 114 over a minimum of 88 is not
                    // brought back by swapping.
                    rb.MaximumSize = rb.MinimumSize;
                }
            }

            if (eOrient == eOrientation.Vertical)
            {
                Size s = rb.MinimumSize;

                // Switching to vertical reverses the swap with (height, width - 120), so 328 by 63
                // returns to 63 by 208; a bar already in the requested shape fails the comparison,
                // so repeated calls with the same orientation do not keep swapping.
                if (s.Height < rb.MinimumSize.Width)
                {
                    rb.MinimumSize = new Size(rb.MinimumSize.Height, rb.MinimumSize.Width - 120);
                    rb.MaximumSize = rb.MinimumSize;
                }
            }
        }

        /// <summary>
        /// Set tooltip info
        /// </summary>
        /// <param name="rbBar">RibbonBar</param>
        private void setToolTipInfo(RibbonBar rbBar)
        {
            // Each designer bar holds exactly one ItemContainer as its first item, and this method
            // relies on that.
            ItemContainer itemContainer = rbBar.Items[0] as ItemContainer;

            foreach (ButtonItem buttonItem in itemContainer.SubItems)
            {
                // The button's Text becomes the heading and its Tooltip string the body of the
                // SuperTooltip, with an empty second string.
                SuperTooltipInfo superTooltip = new SuperTooltipInfo(buttonItem.Text, string.Empty, buttonItem.Tooltip, null, null, eTooltipColor.Default, true, false, new Size(0, 0));
                // Once an item is registered here, superToolTipAux_BeforeTooltipDisplay can
                // reposition its tip when it is about to show.
                this.superToolTipAux.SetSuperTooltip(buttonItem, superTooltip);

                // Only two levels are covered, the top-level buttons and their direct sub-menu
                // entries, and every entry is cast to ButtonItem.
                if (buttonItem.SubItems.Count > 0)
                {
                    foreach (ButtonItem buttonSubItem in buttonItem.SubItems)
                    {
                        SuperTooltipInfo auxSuperTooltip = new SuperTooltipInfo(buttonSubItem.Text, string.Empty, buttonSubItem.Tooltip, null, null, eTooltipColor.Default, true, false, new Size(0, 0));
                        this.superToolTipAux.SetSuperTooltip(buttonSubItem, auxSuperTooltip);
                    }
                }
            }
        }
        #endregion
    }
}
