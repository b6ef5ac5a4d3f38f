/*
 * Builds the right-click menu of a BPMN diagram editor. Each ShowContextMenu overload takes the
 * listener control and either a clicked shape or a connector. It empties the shared popup tool and
 * adds item instances by key, chosen from the element's type, the diagram's read-only and
 * collaboration state, and the element's current data, then shows the popup. Type-specific items
 * are delegated to the ShowMenuItems overloads and ShowGatewayTypeMenuItems. The ToolClick handler
 * is detached while items are rebuilt and reattached just before the popup opens, and
 * _activeListener and _contextMenuTool are reused from one call to the next.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Shapes20;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Images = PrireNor.PM.Resources.UI.Images;
using Line = Crainiate.ERM4.Line;

namespace PrireNor.PM.UI.Logic
{
      /// <summary>
      /// This class provides to the diagram respective the context menu for the elements 
      /// </summary>
      public partial class DiagramMenuManager : IDisposable
      {
            #region Constants

            /// <summary>
            /// Definitions of some constants used
            /// </summary>
            public const string EditTextKey = "EditText";
            /// <summary>
            /// Each value is a tool key: lookups such as Tools[key] and AddTool(key) match on the
            /// string, so changing a value here means the registered tool must carry the new
            /// string.
            /// </summary>
            public const string RemoveKey = "Remove";
            public const string ReverseConnectorKey = "ReverseConnector";
            public const string IsDefaultKey = "IsDefault";
            /// <summary>
            /// The string value carries a Key suffix that the constant name lacks, so lookups must
            /// go through the constant rather than a literal built from the name.
            /// </summary>
            public const string SetOrEditCondition = "SetOrEditConditionKey";
            public const string ClearConditionKey = "ClearCondition";

            public const string PoolDocumentationKey = "MainPoolDocumentation";
            public const string PoolPropertiesKey = "MainPoolProperties";

            /// <summary>
            /// PropertiesKey is the last item added in both overloads; it opens a new group and has
            /// its caption replaced with MenuStrings.ElementProperties each time it is added.
            /// </summary>
            public const string PropertiesKey = "ElementProperties";
            public const string CloseKey = "Close";
            public const string CloseAllKey = "CloseAll";
            public const string CloseAllButThisKey = "CloseAllButThis";

            public const string GoToParentKey = "GoToParent";

            /// <summary>
            /// Cut and Copy are always added as a pair in both overloads, never one without the
            /// other.
            /// </summary>
            public const string CutKey = "Cut";
            public const string CopyKey = "Copy";
            public const string PasteKey = "Paste";

            public const string AttachFileKey = "AttachFile";

            public const string ShowMarkerKey = "ShowMarker";

            /// <summary>
            /// The value is TransformTo, without the SubProcess part of the constant's name.
            /// </summary>
            public const string TrasformToSubProcessKey = "TransformTo";

            public const string AddToPaletteKey = "AddToPalette";

            /// <summary>
            /// ResetSize is offered by shape class: artifact, task, subprocess, event, data object
            /// and data store shapes.
            /// </summary>
            public const string ResetSizeKey = "ResetSize";
            
            /// <summary>
            /// ElementComments is added only when the model is in collaboration, for read-only and
            /// editable diagrams alike.
            /// </summary>
            public const string ElementCommentsKey = "ElementComments";

            public const string IsCollectionKey = "IsCollection";

            /// <summary>
            /// The checked state of this item is recomputed from the participant's multiplicity
            /// each time a pool's menu is built.
            /// </summary>
            public const string ParticipantMultiplicityKey = "ParticipantMultiplicity";

            /// <summary>
            /// The value reads IsInterruptingKey although the constant is named
            /// IsNonInterruptingKey; lookups match on the value.
            /// </summary>
            public const string IsNonInterruptingKey = "IsInterruptingKey";
           
            public const string BringTextKey = "BringText";
            public const string FitToTextKey = "FitToText";
            #endregion
            #region Keys for menu tools in context menu of activities

            /// <summary>
            /// Definition of loop types menu
            /// </summary>

            /// <summary>
            /// Definition of task types menu
            /// </summary>

            /// <summary>
            /// Defitiion of subproces types menu
            /// </summary>
            #endregion

            #region Keys for menu tools in context menu of gateways

            /// <summary>
            /// Definition of gateway types
            /// </summary>
            protected const string GatewayTypeSubMenuKey = "GatewayType";
            protected const string GatewayExclusiveKey = "GatewayExclusive";
            protected const string GatewayEventBasedKey = "GatewayEventBased";
            /// <summary>
            /// The value puts the words in the order ParallelEventBased, unlike the constant name;
            /// lookups match on the value.
            /// </summary>
            protected const string GatewayEventBasedParallelKey = "GatewayParallelEventBased";
            protected const string GatewayEventBasedExclusiveKey = "GatewayEventBasedExclusive";
            protected const string GatewayInclusiveKey = "GatewayInclusive";
            protected const string GatewayComplexKey = "GatewayComplex";
            protected const string GatewayParallelKey = "GatewayParallel";
            #endregion

            #region Keys for menu tools in context menu of events

            protected const string EventDetailSubMenuKey = "EventDetail";
            protected const string CancelEventDetailKey = "CancelEventDetail";
            protected const string TerminateEventDetailKey = "TerminateEventDetail";

            #endregion

            #region Keys for menu tools in context menu of artifacts
            /// <summary>
            /// For a custom artifact exactly one of HideBorder and ShowBorder is added, chosen from
            /// its current BorderVisible flag.
            /// </summary>
            public const string HideBorderKey = "HideBorder";
            public const string ShowBorderKey = "ShowBorder";
            #endregion

            #region keys for menu tools in context menu of boundary events
            protected const string GoToRefenceKey = "GoToReference";
            protected const string AttachEventMenuKey = "AttachEvent";
            protected const string AttachMessageEventKey = "AttachMessageEvent";
            protected const string AttachTimerEventKey = "AttachTimerEvent";
            protected const string AttachErrorEventKey = "AttachErrorEvent";
            protected const string AttachCancelEventKey = "AttachCancelEvent";
            protected const string AttachCompensateEventKey = "AttachCompensateEvent";
            protected const string AttachConditionalEventKey = "AttachConditionalEvent";
            protected const string AttachSignalEventKey = "AttachSignalEvent";
            protected const string AttachMultipleEventKey = "AttachMultipleEvent";
            protected const string AttachEscalationEventKey = "AttachEscalationEvent";
            protected const string AttachParallelMultipleEventKey = "AttachParallelMultipleEvent";

            #endregion

            protected const string ContextMenuKey = "ContextMenu";

            #region Fields
            /// <summary>
            /// Reference to the object that will use this instance of the manager for context menu
            /// </summary>

            /// <summary>
            /// Reference to the shape which ware executing the right click on it
            /// </summary>
            private BaseShape _refShape;
            #endregion

            #region Private fields

            /// <summary>
            /// Reference to the object that manages the menus of de context menu
            /// </summary>

            /// <summary>
            /// Reference to the context menu for shapes
            /// </summary>

            /// <summary>
            /// References to the sub menus context menu for each type of shape
            /// </summary>
            protected PopupMenuTool _gatewayTypeContextMenu;
            /// <summary>
            /// These are popup menu tools, so they open submenus instead of running a command when
            /// clicked.
            /// </summary>
            protected PopupMenuTool _attachEventMenu;

            /// <summary>
            /// Nullable ids, where null means no element or diagram is referenced; both start as
            /// null.
            /// </summary>
            private Guid? _referenceElement = null;
            private Guid? _referenceDiagram;

            #endregion

            #region Public methods
            /// <summary>
            /// The default constructor
            /// </summary>
            public DiagramMenuManager()
            {
                  //Initialize context menu
                  this.Initialize();
            }

            /// <summary>
            /// Property to set a reference to the object taht has the context menu
            /// </summary>
            public IMenuListener ActiveListener
            {
                  // Each ShowContextMenu call overwrites this field with its own listener
                  // argument, so a value set here lasts only until the next menu is shown.
                  get { return _activeListener; }
                  set { _activeListener = value; }
            }

            /// <summary>
            /// Method that enables events
            /// </summary>
            public void EnableEvents()
            {
                  // Removing before adding keeps a single subscription no matter how often
                  // EnableEvents is called, so one click does not run the handler twice.
                  _contextMenuManager.ToolClick -= this.OnContextMenuManagerToolClick;
                  _contextMenuManager.ToolClick += this.OnContextMenuManagerToolClick;
            }

            /// <summary>
            /// Method that disables events
            /// </summary>
            public void DisableEvents()
            {
                  // Removing a handler that is not attached has no effect, so this may be called
                  // repeatedly.
                  _contextMenuManager.ToolClick -= this.OnContextMenuManagerToolClick;
            }

            /// <summary>
            /// Method to show context menu for activities
            /// </summary>
            /// <param name="menuListener">Reference to the control that contains the shape</param>
            /// <param name="shape">Reference to the activity</param>
            public virtual void ShowContextMenu(IMenuListener menuListener, BaseShape shape)
            {
                  //Set listener reference
                  _activeListener = menuListener;
                  // The listener and dock container are set before the diagram check, so they are
                  // updated even when the method returns early without showing a menu.
                  _contextMenuManager.DockWithinContainer = _activeListener as Control;

                  //Get reference to diagram
                  DiagramFlowChart diagram = _activeListener as DiagramFlowChart;
                  // Only a DiagramFlowChart with a model gets a menu; any other listener, or a
                  // null DiagramModel, returns before events are touched or the items cleared.
                  if (diagram == null || diagram.DiagramModel == null)
                        return;

                  //Temporary disables events
                  this.DisableEvents();

                  //Populate context menu items
                  _contextMenuTool.Tools.Clear();
                  // The descriptor's Type drives nearly every choice below; the element's own
                  // ElementType is read only for the attachment test.
                  ElementDescriptor descriptor = shape.BpmnElementType;

                  // A read-only diagram gets at most the comments item here plus the properties
                  // item at the end; all editing items are skipped.
                  if (diagram.IsReadOnly)
                  {
                        //Show comments for elements other than lanes and milestones when in collaboration
                        if (descriptor.Type != ElementType.Lane &&
                              descriptor.Type != ElementType.Milestone &&
                              diagram.DiagramModel.ModelInfo.IsInCollaboration)
                        {
                              this._contextMenuTool.Tools.AddTool(ElementCommentsKey);
                        }
                  }
                  else
                  {
                        // Every element except a process group can have its text edited, with F2
                        // bound as the item's shortcut.
                        if (descriptor.Type != ElementType.ProcessGroup)
                        {
                              _contextMenuTool.Tools.AddTool(EditTextKey);
                              _contextMenuTool.Tools[EditTextKey].SharedProps.Shortcut = Shortcut.F2;
                        }

                        // Lanes and milestones are excluded from the clipboard, bring-text and
                        // comments items.
                        if (descriptor.Type != ElementType.Lane && descriptor.Type != ElementType.Milestone)
                        {
                              // Cut and Copy are withheld only for a participant in a diagram that
                              // holds a single process; for example, a pool in a one-process
                              // diagram gets neither, while a task there gets both.
                              if (!diagram.EditedDiagram.IsOnlyOneProcess ||
                                    descriptor.Type != ElementType.Participant)
                              {
                                    _contextMenuTool.Tools.AddTool(CutKey);
                                    _contextMenuTool.Tools.AddTool(CopyKey);
                              }

                              //If element has not label and has a name then can show the menu to bring back text      
                              bool bringTextAdded = false;
                              // Bring-text needs a hidden label, a non-empty display name and a
                              // stored text location; participants and elements typed Label never
                              // qualify for this test.
                              if (!shape.ShowLabel &&
                                  descriptor.Type != ElementType.Participant &&
                                  descriptor.Type != ElementType.Label &&
                                  !string.IsNullOrEmpty(shape.BpmnElement.DisplayName))
                              {
                                    // An empty text location leaves no position to bring the text
                                    // back to, so the item is left out.
                                    if (!shape.BpmnElement.GraphicalProperties.TextLocation.IsEmpty)
                                    {
                                          this._contextMenuTool.Tools.AddTool(BringTextKey);
                                          bringTextAdded = true;
                                    }
                              }

                              // A data store reference takes its displayed name from its
                              // DataStore, so when the first test did not add the item it is
                              // checked again using that name and the reference's own text
                              // location; this second test does not look at ShowLabel.
                              if (!bringTextAdded && descriptor.Type == ElementType.DataStoreReference)
                              {
                                    DataStoreReference elementToCheck = shape.BpmnElement as DataStoreReference;
                                    if (elementToCheck.DataStore != null && !string.IsNullOrEmpty(elementToCheck.DataStore.DisplayName))
                                    {
                                          if (!elementToCheck.GraphicalProperties.TextLocation.IsEmpty)
                                          {
                                                this._contextMenuTool.Tools.AddTool(BringTextKey);
                                          }
                                    }
                              }

                              //Show menu to add comments 
                              if (diagram.DiagramModel.ModelInfo.IsInCollaboration)
                              {
                                    this._contextMenuTool.Tools.AddTool(ElementCommentsKey);
                              }
                        }
                        
                        if (descriptor.Type == ElementType.Participant)
                        {
                              // The direct cast relies on a Participant descriptor carrying a
                              // Participant element.
                              Participant participant = (Participant)shape.BpmnElement;

                              //Add iscollection property only for pools
                              bool isCollection = false;
                              // A pool counts as a collection only when its multiplicity maximum
                              // exceeds one: a maximum of 1, or no multiplicity at all, leaves the
                              // item unchecked, and a maximum of 3 checks it.
                              if (participant.ParticipantMultiplicity != null &&
                                    participant.ParticipantMultiplicity.Maximum > 1)
                              {
                                    isCollection = true;
                              }
                              ((StateButtonTool)this._contextMenuManager.Tools[ParticipantMultiplicityKey]).Checked =
                                    isCollection;

                              // The checked state is set on the tool in the manager's collection
                              // before the instance is added to the popup; IsFirstInGroup then
                              // starts a new group at this item.
                              this._contextMenuTool.Tools.AddTool(ParticipantMultiplicityKey);
                              this._contextMenuTool.Tools[ParticipantMultiplicityKey].InstanceProps.IsFirstInGroup =
                                    true;
                        }

                        //Add reset size to artifacts, activities, events and data elements
                        if (shape is PrirenorArtifactShape  || shape is TaskShape || shape is SubProcessShape || shape is EventShape || shape is DataObjectShape || shape is DataStoreShape)
                        {
                              // The test above goes by shape class, not descriptor type, so any
                              // shape deriving from one of those classes also gets the item.
                              this._contextMenuTool.Tools.AddTool(ResetSizeKey);
                        }

                        //Add menu item add to palette to custom artifacts
                        if (descriptor.Type == ElementType.CustomArtifact)
                        {
                              CustomArtifact customArtifact = (CustomArtifact)shape.BpmnElement;
                              // Add to palette is offered only when the lookup of the artifact's
                              // type id in the runtime's custom artifact types yields null.
                              if (diagram.ModelerRuntime.CustomArtifactTypes.CustomArtifactTypes[customArtifact.CustomArtifactTypeId] == null)
                              {
                                    this._contextMenuTool.Tools.AddTool(AddToPaletteKey);
                              }
                        }

                        //Add attach menu for all elements except for artifacts other than attachments
                        if (!(shape.BpmnElement is Artifact) || shape.BpmnElement.ElementType == ElementType.Attachment)
                        {
                              // The condition lets through every non-artifact element and, among
                              // artifacts, only attachments; Ctrl+T is bound and the caption is
                              // replaced with the localized attachments text.
                              this._contextMenuTool.Tools.AddTool(AttachFileKey);
                              this._contextMenuTool.Tools[AttachFileKey].SharedProps.Shortcut = Shortcut.CtrlT;
                              this._contextMenuTool.Tools[AttachFileKey].SharedProps.Caption = MenuStrings.Attachments;
                        }

                        //Add menus about types

                        #region Menu about activity type

                        switch (descriptor.Type)
                        {
                              // All task kinds, subprocesses and call activities share the
                              // ActivityShape overload of ShowMenuItems.
                              case ElementType.AbstractTask:
                              case ElementType.UserTask:
                              case ElementType.BusinessRuleTask:
                              case ElementType.ScriptTask:
                              case ElementType.ManualTask:
                              case ElementType.ReceiveTask:
                              case ElementType.SendTask:
                              case ElementType.ServiceTask:
                              case ElementType.SubProcess:
                              case ElementType.CallActivity:
                                    this.ShowMenuItems(shape as ActivityShape);
                                    break;

                              #endregion

                              #region Menu about gateways type

                              // Every gateway kind, including both event-based variants, is handed
                              // to ShowGatewayTypeMenuItems.
                              case ElementType.ComplexGateway:
                              case ElementType.ExclusiveGateway:
                              case ElementType.EventBasedGateway:
                              case ElementType.InclusiveGateway:
                              case ElementType.ParallelGateway:
                              case ElementType.EventBasedGatewayExclusive:
                              case ElementType.EventBasedGatewayParallel:
                                    this.ShowGatewayTypeMenuItems(shape as GatewayShape);
                                    break;

                              #endregion

                              #region Menu about events type

                              //Menu about events type
                              case ElementType.StartEvent:
                              // Start, intermediate and end events of every trigger listed here
                              // share the EventShape overload of ShowMenuItems.
                              case ElementType.EndEvent:
                              case ElementType.IntermediateEvent:
                              case ElementType.ErrorEnd:
                              case ElementType.ErrorIntermediate:
                              case ElementType.ErrorStart:
                              case ElementType.TimerIntermediate:
                              case ElementType.TimerStart:
                              case ElementType.CancelEnd:
                              case ElementType.CancelIntermediate:
                              case ElementType.CompensationEnd:
                              case ElementType.CompensationIntermediate:
                              case ElementType.CompensationStart:
                              case ElementType.ConditionalIntermediate:
                              case ElementType.ConditionalStart:
                              case ElementType.EscalationEnd:
                              case ElementType.EscalationIntermediate:
                              case ElementType.EscalationStart:
                              case ElementType.LinkIntermediateEvent:
                              case ElementType.MessageEnd:
                              case ElementType.MessageIntermediate:
                              case ElementType.MessageStart:
                              case ElementType.MultipleEnd:
                              case ElementType.MultipleIntermediate:
                              case ElementType.MultipleStart:
                              case ElementType.ParallelMultipleIntermediate:
                              case ElementType.ParallelMultipleStart:
                              case ElementType.TerminateEnd:
                              case ElementType.SignalEnd:
                              case ElementType.SignalIntermediate:
                              case ElementType.SignalStart:
                                    this.ShowMenuItems(shape as EventShape);
                                    break;

                              #endregion

                              #region Lanes
                              case ElementType.Lane:
                                    {
                                          //If not is a subprocess diagram then can show the menu remove
                                          Lane lane = shape.BpmnElement as Lane;
                                          // A lane without a parent participant gets no Remove
                                          // item.
                                          if (lane.ParentParticipant != null)
                                          {
                                                // In a single-process diagram the last lane of the
                                                // first lane set cannot be removed. With 1 lane this
                                                // break leaves the whole switch with no Remove item,
                                                // and with 2 lanes Remove is added. Only LaneSets[0]
                                                // is counted.
                                                if (diagram.EditedDiagram.IsOnlyOneProcess && lane.ParentParticipant.Process.LaneSets[0].Lanes.Count <= 1)
                                                      break;

                                                this._contextMenuTool.Tools.AddTool(RemoveKey);
                                                this._contextMenuTool.Tools[RemoveKey].SharedProps.ToolTipText =
                                                  TooltipInformation.Tooltip_Remove;
                                          }

                                          break;
                                    }
                              #endregion

                              #region Milestones
                              case ElementType.Milestone:
                                    {
                                          //If not is a subprocess diagram then can show the menu Remove
                                          Milestone milestone = shape.BpmnElement as Milestone;

                                          //Validation only regular milestones
                                          if (milestone.ParentParticipant != null)
                                          {
                                                // Same rule as for lanes, counted over the parent
                                                // participant's milestones: a single-process diagram
                                                // with one milestone gets no Remove item.
                                                if (diagram.EditedDiagram.IsOnlyOneProcess && milestone.ParentParticipant.Milestones.Count <= 1)
                                                      break;

                                                this._contextMenuTool.Tools.AddTool(RemoveKey);
                                                this._contextMenuTool.Tools[RemoveKey].SharedProps.ToolTipText =
                                                  TooltipInformation.Tooltip_Remove;
                                          }
                                          break;
                                    }

                              #endregion

                              #region Artifact
                              // Both artifact kinds are read as PrireNorArtifact; the border item
                              // toggles, so only the opposite of the current border state is
                              // shown.
                              case ElementType.CustomArtifact:
                                    {
                                          PrireNorArtifact prirenorArtifact = shape.BpmnElement as PrireNorArtifact;
                                          if (prirenorArtifact.GraphicalProperties.BorderVisible)
                                          {
                                                this._contextMenuTool.Tools.AddTool(HideBorderKey);
                                          }
                                          else
                                          {
                                                this._contextMenuTool.Tools.AddTool(ShowBorderKey);
                                          }
                                          break;
                                    }
                                    #endregion

                              #region Dataobject
                              case ElementType.DataObject:
                                    // Data objects go to the DataObjectShape overload through a
                                    // direct cast, unlike the as casts used for activities and
                                    // events.
                                    this.ShowMenuItems((DataObjectShape)shape);
                                    break;
                                    #endregion                             
                        }
                  }
                  //Show the properties menu
                  if (diagram.DiagramContext != null && diagram.DiagramContext.MustShowProperties(descriptor))
                  {
                        // Properties is added last in both modes, but only when the diagram has a
                        // context that allows properties for this descriptor. Events are
                        // reattached after the item set is final and before ShowPopup, so clicks
                        // in the shown popup reach OnContextMenuManagerToolClick.
                        _contextMenuTool.Tools.AddTool(PropertiesKey);
                        _contextMenuTool.Tools[PropertiesKey].InstanceProps.IsFirstInGroup = true;
                        _contextMenuTool.Tools[PropertiesKey].SharedProps.Caption = MenuStrings.ElementProperties;
                  }

                  //Enables the events
                  this.EnableEvents();

                  //Show popup
                  this.ShowPopup();
            }

            /// <summary>
            /// Shows the context menu for connecting objects
            /// </summary>
            /// <param name="menuListener">Reference to the control that contains the shape</param>
            /// <param name="connectingShape">Reference to the connecting shape</param>
            public virtual void ShowContextMenu(IMenuListener menuListener, ConnectingShape connectingShape)
            {
                  //Set listener reference
                  _activeListener = menuListener;
                  // This uses the same preamble as the shape overload: the listener and dock
                  // container are set first, and a non-diagram listener or a missing model ends
                  // the call without rebuilding or showing the menu.
                  _contextMenuManager.DockWithinContainer = _activeListener as Control;

                  //Get reference to diagram
                  DiagramFlowChart diagram = _activeListener as DiagramFlowChart;
                  if (diagram == null || diagram.DiagramModel == null)
                        return;

                  //Temporary disables events
                  this.DisableEvents();

                  //Populate context menu items
                  _contextMenuTool.Tools.Clear();

                  // A read-only connector gets only comments, when the model is in collaboration,
                  // plus the properties item.
                  if (diagram.IsReadOnly)
                  {
                        //Add menu item comments
                        if (diagram.DiagramModel.ModelInfo.IsInCollaboration)
                        {
                              this._contextMenuTool.Tools.AddTool(ElementCommentsKey);
                        }
                  }
                  else
                  {
                        //Add menu items
                        _contextMenuTool.Tools.AddTool(EditTextKey);
                        // Unlike shapes, every editable connector gets edit text, cut and copy
                        // without exception.
                        _contextMenuTool.Tools[EditTextKey].SharedProps.Shortcut = Shortcut.F2;
                        _contextMenuTool.Tools.AddTool(CutKey);
                        _contextMenuTool.Tools.AddTool(CopyKey);

                        //Show menu to bring back text
                        if (!string.IsNullOrEmpty(connectingShape.BpmnConnectingObject.DisplayName))
                        {
                              // Bring-text for a connector needs only a display name and a stored
                              // text location; there is no ShowLabel test here.
                              if (!connectingShape.BpmnConnectingObject.GraphicalProperties.TextLocation.IsEmpty)
                              {
                                    this._contextMenuTool.Tools.AddTool(BringTextKey);
                              }
                        }

                        //Show menu to add comments
                        if (diagram.DiagramModel.ModelInfo.IsInCollaboration)
                        {
                              this._contextMenuTool.Tools.AddTool(ElementCommentsKey);
                        }

                        //Add attach menu
                        _contextMenuTool.Tools.AddTool(AttachFileKey);
                        // Every editable connector can take attachments, with the same Ctrl+T
                        // shortcut and caption as shapes.
                        _contextMenuTool.Tools[AttachFileKey].SharedProps.Shortcut = Shortcut.CtrlT;
                        _contextMenuTool.Tools[AttachFileKey].SharedProps.Caption = MenuStrings.Attachments;

                        //Show menu options based on related shapes
                        BaseShape canvasFromShape = ((Line)connectingShape).Start.DockedElement as BaseShape;
                        // The connector is cast to the diagram library's Line to reach the
                        // elements docked at each end; if either end is not a BaseShape, the
                        // flow-specific items below are skipped.
                        BaseShape canvasToShape = ((Line)connectingShape).End.DockedElement as BaseShape;
                        if (canvasFromShape != null && canvasToShape != null)
                        {
                              // Sequence flows and associations get different items, and other
                              // connector types get none here. A sequence flow may be reversed
                              // unless it leaves a start event or enters an end event, because
                              // reversing would make the start event a target or the end event a
                              // source.
                              if (connectingShape.BpmnConnectingObjectType == ConnectingObjectType.SequenceFlow)
                              {
                                    //Add reverse option            
                                    if (!(canvasFromShape.BpmnElement is StartEvent) &&
                                          !(canvasToShape.BpmnElement is EndEvent))
                                          this._contextMenuTool.Tools.AddTool(ReverseConnectorKey);

                                    //Add default option only  for Activities and Gateways elements
                                    bool isValid = true;

                                    // isValid decides whether the default and condition items
                                    // appear. A flow on a connecting event never qualifies. A flow
                                    // from an activity qualifies unless it is that activity's only
                                    // outgoing flow and has no condition. A flow from anything
                                    // else qualifies only when it leaves an exclusive, inclusive
                                    // or complex gateway.
                                    Activity activity = canvasFromShape.BpmnElement as Activity;
                                    SequenceFlow bpmnSequenceFlow = (SequenceFlow)connectingShape.BpmnConnectingObject;

                                    if (connectingShape.IsConnectingEvent)
                                    {
                                          isValid = false;
                                    }
                                    else if (activity != null)
                                    {
                                          // For example, a task with two outgoing flows shows the
                                          // items on both, while a task with one outgoing flow
                                          // shows them only if that flow already has a condition.
                                          if (activity.OutgoingSequenceFlows.Count == 1 &&
                                                bpmnSequenceFlow.ConditionType == ConditionType.None)
                                          {
                                                //If it's a simple sequence flow, with no conditition hides the menu
                                                isValid = false;
                                          }
                                    }
                                    else
                                    {
                                          ElementDescriptor desc = canvasFromShape.BpmnElementType;
                                          if (!(desc.Type == ElementType.ExclusiveGateway ||
                                              desc.Type == ElementType.InclusiveGateway ||
                                              canvasFromShape.BpmnElementType.Type == ElementType.ComplexGateway))
                                          {
                                                isValid = false;
                                          }
                                    }

                                    if (isValid)
                                    {
                                          // IsDefault starts a new group, and its checked state
                                          // mirrors whether the flow's condition type is Default.
                                          this._contextMenuTool.Tools.AddTool(IsDefaultKey);
                                          this._contextMenuTool.Tools[IsDefaultKey].InstanceProps.IsFirstInGroup =
                                                true;
                                          this._contextMenuTool.Tools.AddTool(SetOrEditCondition);
                                          // Clear condition is offered only for expression
                                          // conditions on flows leaving an activity, so gateway
                                          // flows never get it here.
                                          if (canvasFromShape.BpmnElement is Activity && bpmnSequenceFlow.ConditionType == ConditionType.Expression)
                                          {
                                                this._contextMenuTool.Tools.AddTool(ClearConditionKey);
                                          }

                                          ((StateButtonTool)this._contextMenuTool.Tools[IsDefaultKey]).Checked =
                                                bpmnSequenceFlow.ConditionType ==
                                                ConditionType.Default;

                                          //Changes tool properties according to the type of condition associated with the arrow
                                          ButtonTool tool = ((ButtonTool)this._contextMenuTool.Tools[SetOrEditCondition]);
                                          // None and Default both show the set-condition caption,
                                          // image and tooltip, and Expression shows the edit
                                          // variants. Any other condition type keeps whatever was
                                          // last assigned to these shared properties.
                                          switch (bpmnSequenceFlow.ConditionType)
                                          {
                                                case ConditionType.None:
                                                case ConditionType.Default:
                                                      tool.SharedProps.Caption = MenuStrings.SetCondition;
                                                      tool.SharedProps.AppearancesSmall.Appearance.Image =
                                                              Images.SetCondition_16;
                                                      tool.SharedProps.ToolTipText = TooltipInformation.Tooltip_SetCondition;
                                                      break;

                                                case ConditionType.Expression:
                                                      tool.SharedProps.Caption = MenuStrings.EditCondition;
                                                      tool.SharedProps.AppearancesSmall.Appearance.Image =
                                                              Images.EditCondition_16;
                                                      tool.SharedProps.ToolTipText = TooltipInformation.Tooltip_EditCondition;
                                                      break;
                                          }
                                    }
                              }

                              else if (connectingShape.BpmnConnectingObjectType == ConnectingObjectType.Association)
                              {
                                    // An association may be reversed only between an activity and
                                    // a data object, in either direction.
                                    if ((canvasFromShape is ActivityShape && canvasToShape is DataObjectShape) ||
                                          (canvasFromShape is DataObjectShape && canvasToShape is ActivityShape))
                                    {
                                          //Add reverse option     
                                          _contextMenuTool.Tools.AddTool(ReverseConnectorKey);
                                    }
                              }
                        }

                        //Add again menu option for boundary event
                        if (connectingShape is ConnectingEventShape)
                        {
                              // Connecting event shapes get extra items from their own
                              // ShowMenuItems overload after the common ones.
                              this.ShowMenuItems((ConnectingEventShape)connectingShape);
                        }
                  }

                  //Show the properties menu
                  _contextMenuTool.Tools.AddTool(PropertiesKey);
                  // Unlike the shape overload, a connector past the diagram check always gets
                  // Properties, with no DiagramContext test, in read-only and editable diagrams
                  // alike.
                  _contextMenuTool.Tools[PropertiesKey].InstanceProps.IsFirstInGroup = true;
                  _contextMenuTool.Tools[PropertiesKey].SharedProps.Caption = MenuStrings.ElementProperties;

                  //Enables the events
                  this.EnableEvents();

                  //Show popup
                  this.ShowPopup();
            }



            #endregion
      }
}
