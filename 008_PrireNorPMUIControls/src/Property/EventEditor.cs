/*
 * Edits which event details (message, timer, signal, error and the like) a start, end or
 * intermediate event carries, shown as a list beside one add button per detail kind. Setting Value
 * stores the event in the list's Tag, fills the list from the event's Trigger or Result details
 * and calls ChangeTypes to decide which add buttons show. Clicking a button adds a list entry
 * keyed by the detail type name and hides that button. The Delete key or the context menu's Remove
 * removes an entry from both the list and the event, then shows buttons again. Reading Value
 * appends a new detail object to the event for each listed type it does not yet hold. The Tag is
 * the shared state that the handlers test to pick images and rules for the event kind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinListView;
using PrireNor.PM.BusinessEntities.EventArgs;
using Infragistics.Win.UltraWinToolbars;
using PrireNor.PM.BusinessEntities.BPMN;
using Infragistics.Win.Misc;
using PrireNor.PM.UI.Controls.Common;
using Events = PrireNor.PM.Resources.UI.Controls.CaptionStrings;
using Images = PrireNor.PM.Resources.UI.Controls.Images;
using PrireNor.PM.BusinessEntities;
using System.Windows.Forms.Design;
using DevComponents.DotNetBar;

namespace PrireNor.PM.UI.Controls.Property
{
    public partial class EventEditor : UserControl
    {
        /// <summary>
        /// Owns the right-click popup named "Menu" for list entries; it is built in code in the
        /// constructor rather than in InitializeComponent.
        /// </summary>
        UltraToolbarsManager contextMenuManager;

        /// <summary>
        /// Builds the designer controls first, then the popup menu, so the manager and its tools
        /// exist before any handler can fire.
        /// </summary>
        public EventEditor()
        {
            InitializeComponent();
            contextMenuManager = new UltraToolbarsManager();
            contextMenuManager.Style = ToolbarStyle.Office2007;
            // Both menu entries come back through OnToolClick, which tells them apart by the tool
            // key.
            contextMenuManager.ToolClick += new ToolClickEventHandler(OnToolClick);

            // The key "Menu" is what ulvEventDetail_MouseUp passes to ShowPopup, so the two must
            // stay the same.
            PopupMenuTool popup = new PopupMenuTool("Menu");
            popup.AllowTearaway = false;
            contextMenuManager.Tools.Add(popup);
            // The caption string doubles as the tool key, and OnToolClick compares e.Tool.Key
            // against this same resource string.
            ButtonTool EditMenu = new ButtonTool(PrireNor.PM.Resources.UI.Controls.CaptionStrings.EventEditor_EditMenu);
            EditMenu.SharedProps.Caption = PrireNor.PM.Resources.UI.Controls.CaptionStrings.EventEditor_EditMenu;
            EditMenu.SharedProps.AppearancesSmall.Appearance.Image = Images.EditText;
            // Hidden, so the popup currently offers only Remove; the edit branch in OnToolClick
            // runs only if this is made visible.
            EditMenu.SharedProps.Visible = false;
            ButtonTool RemoveMenu = new ButtonTool(PrireNor.PM.Resources.UI.Controls.CaptionStrings.EventEditor_RemoveMenu);
            RemoveMenu.SharedProps.Caption = PrireNor.PM.Resources.UI.Controls.CaptionStrings.EventEditor_RemoveMenu;
            RemoveMenu.SharedProps.AppearancesSmall.Appearance.Image = Images.Delete;
            // The tools are registered with the manager first because popup.Tools.AddTool below
            // refers to them by key.
            contextMenuManager.Tools.Add(EditMenu);
            contextMenuManager.Tools.Add(RemoveMenu);

            popup.Tools.AddTool(PrireNor.PM.Resources.UI.Controls.CaptionStrings.EventEditor_EditMenu);
            popup.Tools.AddTool(PrireNor.PM.Resources.UI.Controls.CaptionStrings.EventEditor_RemoveMenu);
        }

        /// <summary>
        /// The event being edited; the getter writes the list state back into the event held in the
        /// Tag and returns it.
        /// </summary>
        public Event Value
        {
            get
            {
                // Stays null when the Tag holds none of the three event kinds, and null is then
                // returned.
                Event element = null;
                EventDetail eventDetail = null;
                if (ulvEventDetail.Tag is StartEvent)
                    element = ulvEventDetail.Tag as StartEvent;
                if (ulvEventDetail.Tag is EndEvent)
                    element = ulvEventDetail.Tag as EndEvent;
                if (ulvEventDetail.Tag is IntermediateEvent)
                    element = ulvEventDetail.Tag as IntermediateEvent;

                // Walks every list entry and turns its key back into a fresh detail object of the
                // matching class, e.g. key "Timer" gives a TimerEventDetail.
                foreach (UltraListViewItem item in ulvEventDetail.Items.All)
                {
                    if (item.Key == EventDetailType.Message.ToString())
                        eventDetail = new MessageEventDetail();
                    if (item.Key == EventDetailType.Timer.ToString())
                        eventDetail = new TimerEventDetail();
                    // The key and enum member are spelled Condicional, while the detail class is
                    // ConditionalEventDetail.
                    if (item.Key == EventDetailType.Condicional.ToString())
                        eventDetail = new ConditionalEventDetail();
                    if (item.Key == EventDetailType.Signal.ToString())
                        eventDetail = new SignalEventDetail();
                    if (item.Key == EventDetailType.Error.ToString())
                        eventDetail = new ErrorEventDetail();
                    if (item.Key == EventDetailType.Cancel.ToString())
                        eventDetail = new CancelEventDetail();
                    if (item.Key == EventDetailType.Compensate.ToString())
                        eventDetail = new CompensateEventDetail();
                    if (item.Key == EventDetailType.Terminate.ToString())
                        eventDetail = new TerminateEventDetail();
                    if (item.Key == EventDetailType.Link.ToString())
                        eventDetail = new LinkEventDetail();          

                    // Each newly made detail gets a new Guid, so reading Value twice makes
                    // different ids for objects that are then dropped as duplicates.
                    eventDetail.Id.Id = Guid.NewGuid();
                    // A detail is appended only if the event lacks that type, so each type appears
                    // at most once per event no matter how often Value is read; start and
                    // intermediate events use Trigger, end events use Result.
                    if (element is StartEvent && !existEventDetail((element as StartEvent).Trigger,eventDetail.EventDetailType))
                        (element as StartEvent).Trigger.Add(eventDetail);
                    else if (element is EndEvent && !existEventDetail((element as EndEvent).Result, eventDetail.EventDetailType))
                        (element as EndEvent).Result.Add(eventDetail);
                    else if (element is IntermediateEvent && !existEventDetail((element as IntermediateEvent).Trigger, eventDetail.EventDetailType))
                        (element as IntermediateEvent).Trigger.Add(eventDetail);
                }
                return element;
            }
            set
            {
                // A null value is ignored, which leaves the list, Tag and buttons as they were.
                if (value != null)
                {
                    // The list is cleared before refilling, so setting Value twice does not
                    // duplicate entries.
                    ulvEventDetail.Items.Clear();
                    // Later reads of Value and all click handlers act on this object, so details
                    // are added to and removed from it directly.
                    ulvEventDetail.Tag = value;
                    #region StartEvent
                    if (value is StartEvent)
                    {
                        StartEvent item = value as StartEvent;
                        // Only the buttons that start events can use get start images here; the
                        // others keep whatever image they had before.
                        btnMessage.Image = Images.Start_Message_24;
                        btnSignal.Image = Images.Start_Signal_24;
                        btnTimer.Image = Images.Start_Timer_24;
                        btnConditional.Image = Images.Start_Conditional_24;

                        foreach (EventDetail item_2 in item.Trigger)
                        {
                            // The display name comes from the visual element whose ElementType
                            // name is the detail type plus "Start", e.g. "Message" gives
                            // "MessageStart".
                            CVisualElem element = CVisualElemManager.GetVisualElement(GetElementType(item_2.EventDetailType.ToString() + "Start"));
                            // Only these four kinds are listed for a start event; a trigger of any
                            // other type adds no entry.
                            if (item_2.EventDetailType == EventDetailType.Condicional)
                            {
                                // The list key is the enum name, which the other methods later use
                                // to find, rebuild and remove the entry.
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.Start_Conditional_24;
                            }
                            if (item_2.EventDetailType == EventDetailType.Message)
                            {
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.Start_Message_24;
                            }
                            if (item_2.EventDetailType == EventDetailType.Timer)
                            {
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.Start_Timer_24;
                            }
                            if (item_2.EventDetailType == EventDetailType.Signal)
                            {
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.Start_Signal_24;
                            }
                        }
                    }
                    #endregion
                    #region EndEvent
                    if (value is EndEvent)
                    {
                        // End events keep their details in Result, not Trigger.
                        EndEvent item = value as EndEvent;
                        btnMessage.Image = Images.End_Message_24;
                        btnSignal.Image = Images.End_Signal_24;
                        btnCompensate.Image = Images.End_Compensate_24;
                        foreach (EventDetail item_2 in item.Result)
                        {
                            // The lookup name uses the "End" suffix, e.g. "ErrorEnd" for an Error
                            // detail.
                            CVisualElem element = CVisualElemManager.GetVisualElement(GetElementType(item_2.EventDetailType.ToString() + "End"));
                            if (item_2.EventDetailType == EventDetailType.Message)
                            {
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.End_Message_24;
                            }
                            if (item_2.EventDetailType == EventDetailType.Error)
                            {
                                // Error, Cancel and Terminate have no image set on their buttons
                                // here and keep their designer images.
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.End_Error_24;
                            }
                            if (item_2.EventDetailType == EventDetailType.Cancel)
                            {
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.End_Cancel_24;
                            }
                            if (item_2.EventDetailType == EventDetailType.Compensate)
                            {
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.End_Compensate_24;
                            }
                            if (item_2.EventDetailType == EventDetailType.Signal)
                            {
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.End_Signal_24;
                            }
                            if (item_2.EventDetailType == EventDetailType.Terminate)
                            {
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.End_Terminate_24;
                            }
                        }
                    }
                    #endregion
                    #region IntermediateEvent
                    // Intermediate events list six kinds, including Link, which only this event
                    // kind offers.
                    if (value is IntermediateEvent)
                    {
                        IntermediateEvent item = value as IntermediateEvent;
                        btnMessage.Image = Images.Intermediate_Event_Message_24;
                        btnSignal.Image = Images.Intermediate_Event_Signal_24;
                        btnTimer.Image = Images.Intermediate_Event_Timer_24;
                        btnCompensate.Image = Images.Intermediate_Event_Compensate_24;
                        btnConditional.Image = Images.Intermediate_Event_Conditional_24;
                        foreach (EventDetail item_2 in item.Trigger)
                        {
                            // The lookup name uses the "Intermediate" suffix, e.g.
                            // "LinkIntermediate".
                            CVisualElem element = CVisualElemManager.GetVisualElement(GetElementType(item_2.EventDetailType.ToString() + "Intermediate"));
                            if (item_2.EventDetailType == EventDetailType.Message)
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.Intermediate_Event_Message_24;
                            if (item_2.EventDetailType == EventDetailType.Timer)
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.Intermediate_Event_Timer_24;
                            if (item_2.EventDetailType == EventDetailType.Compensate)
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.Intermediate_Event_Compensate_24;
                            if (item_2.EventDetailType == EventDetailType.Condicional)
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.Intermediate_Event_Conditional_24;
                            if (item_2.EventDetailType == EventDetailType.Signal)
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.Intermediate_Event_Signal_24;
                            if (item_2.EventDetailType == EventDetailType.Link)
                                ulvEventDetail.Items.Add(item_2.EventDetailType.ToString(), element.DisplayName).Appearance.Image = Images.Intermediate_Event_Link_24;
                        }
                    }
                    #endregion
                    // Runs after the list is filled, because which buttons show depends on the
                    // entries already present.
                    ChangeTypes();
                }
            }
        }

        /// <summary>
        /// Linear search that tells whether a detail of the given type is already in the event's
        /// list; an empty list gives false.
        /// </summary>
        private bool existEventDetail(List<EventDetail> list, EventDetailType type)
        {
            foreach (EventDetail item in list)
            {
                if (item.EventDetailType == type)
                    return true;
            }
            return false;
        }

        #region Events
        /// <summary>
        /// Adds a Message entry for the current event kind; the lookup always uses the "Start"
        /// suffix, so every kind shows the start element's display name.
        /// </summary>
        private void btnMessage_Click(object sender, EventArgs e)
        {
            // The Exists check keeps the key unique in the list; the button is hidden below either
            // way.
            if (!ulvEventDetail.Items.Exists(EventDetailType.Message.ToString()))
            {
                CVisualElem element = CVisualElemManager.GetVisualElement(GetElementType(EventDetailType.Message.ToString() + "Start"));
                if (ulvEventDetail.Tag is StartEvent)                
                {
                    ulvEventDetail.Items.Add(EventDetailType.Message.ToString(), element.DisplayName).Appearance.Image = Images.Start_Message_24;                    
                }
                if (ulvEventDetail.Tag is EndEvent)
                {
                    
                    // On an end event, any detail other than Cancel or Terminate hides both, since
                    // those two are only offered while the list is empty.
                    btnCancel.Visible = false;
                    // Finds the button by its control name, which InitializeComponent gives to
                    // btnTerminate.
                    this.Controls.Find("btnTerminate", true)[0].Visible = false;
                    ulvEventDetail.Items.Add(EventDetailType.Message.ToString(), element.DisplayName).Appearance.Image = Images.End_Message_24;
                }
                if (ulvEventDetail.Tag is IntermediateEvent)
                {                    
                    ulvEventDetail.Items.Add(EventDetailType.Message.ToString(), element.DisplayName).Appearance.Image = Images.Intermediate_Event_Message_24;
                }
            }
            (sender as ButtonX).Visible = false;
        }

        /// <summary>
        /// Adds a Timer entry; only start and intermediate events are handled, as ChangeTypes shows
        /// this button only for them.
        /// </summary>
        private void btnTimer_Click(object sender, EventArgs e)
        {
            if (!ulvEventDetail.Items.Exists(EventDetailType.Timer.ToString()))
            {
                CVisualElem element = CVisualElemManager.GetVisualElement(GetElementType(EventDetailType.Timer.ToString() + "Start"));
                if (ulvEventDetail.Tag is StartEvent)
                {
                    ulvEventDetail.Items.Add(EventDetailType.Timer.ToString(), element.DisplayName).Appearance.Image = Images.Start_Timer_24;
                }
                if (ulvEventDetail.Tag is IntermediateEvent)
                {
                    ulvEventDetail.Items.Add(EventDetailType.Timer.ToString(), element.DisplayName).Appearance.Image = Images.Intermediate_Event_Timer_24;
                }
            }
            (sender as ButtonX).Visible = false;
        }

        /// <summary>
        /// Adds a Signal entry, with the end-event case also hiding Cancel and Terminate like the
        /// message handler.
        /// </summary>
        private void btnSignal_Click(object sender, EventArgs e)
        {
            if (!ulvEventDetail.Items.Exists(EventDetailType.Signal.ToString()))
            {
                CVisualElem element = CVisualElemManager.GetVisualElement(GetElementType(EventDetailType.Signal.ToString() + "Start"));
                if (ulvEventDetail.Tag is StartEvent)
                {
                    ulvEventDetail.Items.Add(EventDetailType.Signal.ToString(), element.DisplayName).Appearance.Image = Images.Start_Signal_24;
                }
                if (ulvEventDetail.Tag is IntermediateEvent)
                {
                    ulvEventDetail.Items.Add(EventDetailType.Signal.ToString(), element.DisplayName).Appearance.Image = Images.Intermediate_Event_Signal_24;
                }
                if (ulvEventDetail.Tag is EndEvent)
                {
                    btnCancel.Visible = false;
                    this.Controls.Find("btnTerminate", true)[0].Visible = false;
                    // For an end event the entry text is the plain type name "Signal" rather than
                    // a looked-up display name.
                    ulvEventDetail.Items.Add(EventDetailType.Signal.ToString(), EventDetailType.Signal.ToString()).Appearance.Image = Images.End_Signal_24;
                }
            }
            (sender as ButtonX).Visible = false;
        }

        /// <summary>
        /// Adding Cancel hides the Error, Compensate, Signal, Message and Terminate buttons, as
        /// Cancel is listed alone; removeItem shows them again.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (!ulvEventDetail.Items.Exists(EventDetailType.Cancel.ToString()))
            {
                btnError.Visible = false;
                btnCompensate.Visible = false;
                btnSignal.Visible = false;
                btnMessage.Visible = false;
                CVisualElem element = CVisualElemManager.GetVisualElement(GetElementType(EventDetailType.Cancel.ToString() + "Start"));
                this.Controls.Find("btnTerminate", true)[0].Visible = false;
                // The end-event image is used without checking the Tag, as ChangeTypes offers
                // Cancel only for end events.
                ulvEventDetail.Items.Add(EventDetailType.Cancel.ToString(), element.DisplayName).Appearance.Image = Images.End_Cancel_24;
            }
            (sender as ButtonX).Visible = false;
        }

        /// <summary>
        /// Adds a Compensate entry; the display name is always looked up with the "End" suffix,
        /// also for intermediate events.
        /// </summary>
        private void btnCompensate_Click(object sender, EventArgs e)
        {
            if (!ulvEventDetail.Items.Exists(EventDetailType.Compensate.ToString()))
            {
                CVisualElem element = CVisualElemManager.GetVisualElement(GetElementType(EventDetailType.Compensate.ToString() + "End"));
                if (ulvEventDetail.Tag is IntermediateEvent)
                {                    
                    ulvEventDetail.Items.Add(EventDetailType.Compensate.ToString(), element.DisplayName).Appearance.Image = Images.Intermediate_Event_Compensate_24;
                }
                if (ulvEventDetail.Tag is EndEvent)
                {
                    
                    btnCancel.Visible = false;
                    this.Controls.Find("btnTerminate", true)[0].Visible = false;
                    ulvEventDetail.Items.Add(EventDetailType.Compensate.ToString(), element.DisplayName).Appearance.Image = Images.End_Compensate_24;
                }                
            }
            (sender as ButtonX).Visible = false;
        }

        /// <summary>
        /// Terminate, like Cancel, hides the other end-event buttons so it stays the only entry.
        /// </summary>
        private void btnTerminate_Click(object sender, EventArgs e)
        {
            if (!ulvEventDetail.Items.Exists(EventDetailType.Terminate.ToString()))
            {
                CVisualElem element = CVisualElemManager.GetVisualElement(GetElementType(EventDetailType.Terminate.ToString() + "End"));
                ulvEventDetail.Items.Add(EventDetailType.Terminate.ToString(), element.DisplayName).Appearance.Image = Images.End_Terminate_24;
                btnError.Visible = false;
                btnCompensate.Visible = false;
                btnSignal.Visible = false;
                btnMessage.Visible = false;
                btnCancel.Visible = false;
            }
            (sender as ButtonX).Visible = false;
        }

        /// <summary>
        /// Link is offered only for intermediate events, so this adds its entry without checking
        /// the Tag; the Cancel and Terminate hiding has no visible effect there since ChangeTypes
        /// keeps them hidden for that kind.
        /// </summary>
        private void btnLink_Click(object sender, EventArgs e)
        {
            btnCancel.Visible = false;
            this.Controls.Find("btnTerminate", true)[0].Visible = false;
            CVisualElem element = CVisualElemManager.GetVisualElement(GetElementType(EventDetailType.Link.ToString() + "Intermediate"));
            if (!ulvEventDetail.Items.Exists(EventDetailType.Link.ToString()))
            {
                ulvEventDetail.Items.Add(EventDetailType.Link.ToString(), element.DisplayName).Appearance.Image = Images.Intermediate_Event_Link_24;
            }
            (sender as ButtonX).Visible = false;
        }

        /// <summary>
        /// Adds a Condicional entry for start or intermediate events; the button name is spelled
        /// Conditional while the key keeps the enum spelling.
        /// </summary>
        private void btnConditional_Click(object sender, EventArgs e)
        {
            if (!ulvEventDetail.Items.Exists(EventDetailType.Condicional.ToString()))
            {
                CVisualElem element = CVisualElemManager.GetVisualElement(GetElementType(EventDetailType.Condicional.ToString() + "Start"));
                if (ulvEventDetail.Tag is StartEvent)
                {
                    ulvEventDetail.Items.Add(EventDetailType.Condicional.ToString(), element.DisplayName).Appearance.Image = Images.Start_Conditional_24;
                }
                if (ulvEventDetail.Tag is IntermediateEvent)
                {
                    ulvEventDetail.Items.Add(EventDetailType.Condicional.ToString(), element.DisplayName).Appearance.Image = Images.Intermediate_Event_Conditional_24;
                }                                
            }
            (sender as ButtonX).Visible = false;
        }

        /// <summary>
        /// Error is offered only for end events, so Cancel and Terminate are hidden first, as for
        /// any other end detail.
        /// </summary>
        private void btnError_Click(object sender, EventArgs e)
        {
            btnCancel.Visible = false;
            this.Controls.Find("btnTerminate", true)[0].Visible = false;
            CVisualElem element = CVisualElemManager.GetVisualElement(GetElementType(EventDetailType.Error.ToString() + "End"));
            if (!ulvEventDetail.Items.Exists(EventDetailType.Error.ToString()))
            {
                ulvEventDetail.Items.Add(EventDetailType.Error.ToString(), element.DisplayName).Appearance.Image = Images.End_Error_24;
            }                
            (sender as ButtonX).Visible = false;
        }

        /// <summary>
        /// Key value 46 is Keys.Delete; with an entry selected it is removed just like the context
        /// menu's Remove.
        /// </summary>
        private void ulvEventDetail_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyValue == 46 && (sender as UltraListView).SelectedItems.Count > 0)
            {
                UltraListViewItem item = (sender as UltraListView).SelectedItems[0];
                if (item != null)
                {
                    removeItem(item);
                }
            }
        }

        /// <summary>
        /// Removes one entry from the event and the list and shows the buttons it had hidden again;
        /// the event's detail list is indexed by the entry's position, so both lists are taken to
        /// be in the same order.
        /// </summary>
        private void removeItem(UltraListViewItem item)
        {
            if (item != null)
            {
                // Reading Value first appends any entries added since the last read, so the
                // entry's index also points into the event's list.
                if (ulvEventDetail.Tag is StartEvent)
                    (Value as StartEvent).Trigger.RemoveAt(item.Index);

                if (ulvEventDetail.Tag is EndEvent)
                {
                    // Removing Cancel or Terminate restores the four buttons those two hid, and
                    // then the other exclusive button: Terminate's removal shows Cancel and the
                    // reverse.
                    if (item.Key == "Terminate" || item.Key == "Cancel")
                    {
                        btnError.Visible = true;
                        btnCompensate.Visible = true;
                        btnSignal.Visible = true;
                        btnMessage.Visible = true;
                        if (item.Key == "Terminate")
                            btnCancel.Visible = true;
                        if (item.Key == "Cancel")
                            this.Controls.Find("btnTerminate", true)[0].Visible = true;
                    }
                    else if (ulvEventDetail.Items.Count == 1)
                    {
                        btnCancel.Visible = true;
                        this.Controls.Find("btnTerminate", true)[0].Visible = true;
                    }
                    (Value as EndEvent).Result.RemoveAt(item.Index);
                }

                if (ulvEventDetail.Tag is IntermediateEvent)
                    (Value as IntermediateEvent).Trigger.RemoveAt(item.Index);

                // Maps the key to the button name, e.g. "Message" to "btnMessage" and
                // "Condicional" to "btnConditional", and shows that button again.
                string buttonKey = item.Key == EventDetailType.Condicional.ToString() ? "Conditional" : item.Key;
                (this.panelEx1.Controls.Find("btn" + buttonKey, true)[0] as ButtonX).Visible = true;
                // The list entry goes last, after every use of its Index and Key above.
                ulvEventDetail.Items.RemoveAt(item.Index);
            }
        }

        /// <summary>
        /// Handles a click on a tool of the context menu.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Infragistics.Win.UltraWinToolbars.ToolClickEventArgs"/> instance containing the event data.</param>
        protected virtual void OnToolClick(object sender, ToolClickEventArgs e)
        {
            // The tool key is the resource caption set in the constructor, so the caption string
            // identifies the chosen command.
            if (e.Tool.Key == PrireNor.PM.Resources.UI.Controls.CaptionStrings.EventEditor_RemoveMenu)
            {
                if (ulvEventDetail.SelectedItems.Count > 0)
                {
                    UltraListViewItem item = ulvEventDetail.SelectedItems[0];
                    if (item != null)
                    {
                        removeItem(item);
                        return;
                    }
                }
            }
            else if (e.Tool.Key == PrireNor.PM.Resources.UI.Controls.CaptionStrings.EventEditor_EditMenu)
            {
                // The properties panel gets the detail at the selected entry's position, using
                // Value so the event includes entries added since the last read.
                using (ElementProperties config = new ElementProperties())
                {
                    int index = ulvEventDetail.SelectedItems[0].Index;
                    // The panel is told which control opened it through the class name in its Tag.
                    config.Tag = this.GetType().Name;
                    if (ulvEventDetail.Tag is StartEvent)
                        config.Element = (Value as StartEvent).Trigger[index];
                    else if (ulvEventDetail.Tag is EndEvent)
                        config.Element = (Value as EndEvent).Result[index];
                    else if (ulvEventDetail.Tag is IntermediateEvent)
                        config.Element = (Value as IntermediateEvent).Trigger[index];
                    using (ControlDialog dialog = new ControlDialog())
                    {
                        // The title is the edit caption followed by the entry key and "
                        // Properties".
                        dialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.EventEditor_EditMenu + ulvEventDetail.SelectedItems[0].Key + " Properties";
                        Infragistics.Win.UltraWinTabControl.UltraTabControl tabControl = config.Controls.Find("utcProperties", true)[0] as Infragistics.Win.UltraWinTabControl.UltraTabControl;
                        // The dialog is shown only when the panel's "utcProperties" tab control
                        // has at least one tab, so a detail with nothing to edit opens no dialog.
                        if (tabControl.Tabs.Count > 0)
                        {
                            dialog.Control = config;
                            if (dialog.ShowDialog() == DialogResult.OK)
                            {
                                GraphicalElementEventArgs eventArgs = new GraphicalElementEventArgs();
                                eventArgs.GraphicalElement = Value;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens the context menu only for a right click with exactly one entry selected and the
        /// pointer inside that entry's bounds.
        /// </summary>
        private void ulvEventDetail_MouseUp(object sender, MouseEventArgs e)
        {
            if (ulvEventDetail.SelectedItems.Count == 1 && e.Button == MouseButtons.Right)
            {
                // The mouse position is in list coordinates, the same space as the entry's
                // UIElement rectangle.
                if (ulvEventDetail.SelectedItems[0].UIElement.Rect.Contains(new Point(e.X, e.Y)))
                    contextMenuManager.ShowPopup("Menu", this);                     
            }
        }

        /// <summary>
        /// Turns a name into the ElementType member whose name matches it exactly, e.g.
        /// "TimerStart", by checking every member in turn; a name with no match gives
        /// ElementType.Unknown.
        /// </summary>
        PrireNor.PM.BusinessEntities.BPMN.ElementType GetElementType(string name)
        {
            foreach (PrireNor.PM.BusinessEntities.BPMN.ElementType item in Enum.GetValues(typeof(PrireNor.PM.BusinessEntities.BPMN.ElementType)))
            {
                if (item.ToString().CompareTo(name) == 0)
                    return item;
            }
            return PrireNor.PM.BusinessEntities.BPMN.ElementType.Unknown;
        }

        /// <summary>
        /// Decides which add buttons show for the current event kind and list, starting from all
        /// hidden and showing each allowed kind not yet listed.
        /// </summary>
        private void ChangeTypes()
        {
            if (true)
            {
                btnCancel.Visible = false;
                btnTerminate.Visible = false;
                btnCompensate.Visible = false;
                btnConditional.Visible = false;
                btnError.Visible = false;
                btnMessage.Visible = false;
                btnSignal.Visible = false;
                btnTimer.Visible = false;
                btnLink.Visible = false;
                // Uses GetTypesEventDetail for the allowed kinds; e.g. an empty start event shows
                // Message, Signal, Conditional and Timer.
                foreach (EventDetailType item in GetTypesEventDetail())
                {
                    // A Terminate kind only hides Cancel here; the Terminate button is shown by
                    // the empty-end-event step at the bottom.
                    if (item == EventDetailType.Terminate)
                        btnCancel.Visible = false;
                    else if (item == EventDetailType.Terminate && !ulvEventDetail.Items.Exists(item.ToString()))
                        btnTerminate.Visible = true;
                    else if (item == EventDetailType.Cancel && !ulvEventDetail.Items.Exists(item.ToString()))
                        btnCancel.Visible = true;
                    else if (item == EventDetailType.Compensate && !ulvEventDetail.Items.Exists(item.ToString()))
                        btnCompensate.Visible = true;
                    else if (item == EventDetailType.Condicional && !ulvEventDetail.Items.Exists(item.ToString()))
                        btnConditional.Visible = true;
                    else if (item == EventDetailType.Error && !ulvEventDetail.Items.Exists(item.ToString()))
                        btnError.Visible = true;
                    else if (item == EventDetailType.Link && !ulvEventDetail.Items.Exists(item.ToString()))
                        btnLink.Visible = true;
                    else if (item == EventDetailType.Message && !ulvEventDetail.Items.Exists(item.ToString()))
                        btnMessage.Visible = true;
                    else if (item == EventDetailType.Signal && !ulvEventDetail.Items.Exists(item.ToString()))
                        btnSignal.Visible = true;
                    else if (item == EventDetailType.Timer && !ulvEventDetail.Items.Exists(item.ToString()))
                        btnTimer.Visible = true;
                }

                // When Cancel or Terminate is listed, every other add button is hidden; e.g. an
                // end event holding Cancel shows no buttons at all.
                if (ulvEventDetail.Items.Exists(EventDetailType.Terminate.ToString()) || ulvEventDetail.Items.Exists(EventDetailType.Cancel.ToString()))
                {
                    btnCompensate.Visible = false;
                    btnConditional.Visible = false;
                    btnError.Visible = false;
                    btnLink.Visible = false;
                    btnMessage.Visible = false;
                    btnSignal.Visible = false;
                    btnTimer.Visible = false;
                    return;
                }
                // Any other entry hides Cancel and Terminate, so an end event holding Message
                // still shows Signal, Error and Compensate.
                if (ulvEventDetail.Items.Count > 0)
                {
                    btnTerminate.Visible = false;
                    btnCancel.Visible = false;
                    return;
                }
                // Only an end event with an empty list reaches here, and it then offers Terminate
                // and Cancel next to its other kinds.
                if (ulvEventDetail.Tag is EndEvent)
                {
                   btnTerminate.Visible = true;
                    btnCancel.Visible = true;
                }

            }


        }

        /// <summary>
        /// Lists the kinds each event type may carry. Message and Signal are allowed for all three.
        /// End adds Error, Cancel, Compensate and Terminate. Start adds Condicional and Timer.
        /// Intermediate adds Compensate, Condicional, Timer and Link.
        /// </summary>
        private List<EventDetailType> GetTypesEventDetail()
        {
            // Message and Signal go first because every event kind allows them; the list order is
            // the order ChangeTypes checks the buttons in.
            List<EventDetailType> res = new List<EventDetailType>();
            res.Add(EventDetailType.Message);
            res.Add(EventDetailType.Signal);
            if (ulvEventDetail.Tag is StartEvent)
            {
                res.Add(EventDetailType.Condicional);
                res.Add(EventDetailType.Timer);
            }
            if (ulvEventDetail.Tag is EndEvent)
            {
                res.Add(EventDetailType.Error);
                res.Add(EventDetailType.Cancel);
                res.Add(EventDetailType.Compensate);
                res.Add(EventDetailType.Terminate);
            }
            if (ulvEventDetail.Tag is IntermediateEvent)
            {
                res.Add(EventDetailType.Compensate);
                res.Add(EventDetailType.Condicional);
                res.Add(EventDetailType.Timer);
                res.Add(EventDetailType.Link);
            }
            return res;
        }
        #endregion
    }
}
